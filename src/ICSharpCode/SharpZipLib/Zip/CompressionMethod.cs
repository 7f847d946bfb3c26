namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Compression methods known for zip entries.
	/// </summary>
	public enum CompressionMethod
	{
		/// <summary>
		/// Data is stored without compression.
		/// </summary>
		Stored = 0,

		/// <summary>
		/// Deflate compression.
		/// </summary>
		Deflated = 8,

		/// <summary>
		/// Deflate64 compression.
		/// </summary>
		Deflate64 = 9,

		/// <summary>
		/// BZip2 compression.
		/// </summary>
		BZip2 = 11,

		/// <summary>
		/// WinZip AES encryption.
		/// </summary>
		WinZipAES = 99,
	}
}
