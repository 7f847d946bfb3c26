namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Creates tagged extra data from raw bytes.
	/// </summary>
	interface ITaggedDataFactory
	{
		/// <summary>
		/// Create tagged data for the given tag.
		/// </summary>
		ITaggedData Create(short tag, byte[] data, int offset, int count);
	}
}
