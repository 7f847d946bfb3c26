namespace ICSharpCode.SharpZipLib.Core
{
	/// <summary>
	/// Provides a means to determine if a string value matches specified criteria.
	/// </summary>
	public interface IScanFilter 
	{
		/// <summary>
		/// Test a value to see if it is a valid match.
		/// </summary>
		/// <param name="name">The value to test.</param>
		/// <returns>True if the value is a match; otherwise false.</returns>
		bool IsMatch(string name);
	}
}
