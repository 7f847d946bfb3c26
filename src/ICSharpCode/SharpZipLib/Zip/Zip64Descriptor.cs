using ICSharpCode.SharpZipLib.Core;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Indicates wether standard or Zip64 sizes should be used
	/// </summary>
	public enum UseZip64
	{
		/// <summary>
		/// Zip64 will not be forced on entries
		/// </summary>
		Off,

		/// <summary>
		/// Zip64 will always be used for entries
		/// </summary>
		On,

		/// <summary>
		/// If the size is unknown it will be assumed to be Zip64 sized
		/// </summary>
		Dynamic,
	}

	/// <summary>
	/// Delay constructed delegate for testing in archives
	/// </summary>
	public delegate void ZipTestResultHandler(TestStatus status, string message);
}
