using System;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// A Tagged data class to handle the Windows NT UserDate Extra Data block
	/// </summary>
	public class NTTaggedData : ITaggedData
	{
		/// <summary>
		/// Get the ID for this tagged data value.
		/// </summary>
		public short TagID {
			// Tag 10 (0x000A) is the ZIP extra field ID for NTFS times.
			get { return 10; }
		}

		/// <summary>
		/// Set the data from the raw values provided.
		/// </summary>
		/// <param name="data">The raw data to extract values from.</param>
		/// <param name="index">The index to start extracting values from.</param>
		/// <param name="count">The number of bytes available.</param>
		public void SetData(byte[] data, int index, int count)
		{
			using ( System.IO.MemoryStream ms = new System.IO.MemoryStream(data, index, count, false) )
			using ( ZipHelperStream helperStream = new ZipHelperStream(ms) ) {
				// The first four bytes are reserved and are written as zero by GetData, so they
				// are skipped before reading attributes.
				helperStream.ReadLEInt();
				for(; helperStream.Position<helperStream.Length;) {
					int header = helperStream.ReadLEShort();
					int len = helperStream.ReadLEShort();
					if (header==0x0001) {
						// A block shorter than 24 bytes is ignored, and the times keep their
						// previous values.
						if (len >= 24) {
							Int64 lastModU = helperStream.ReadLELong();
							_lastModificationTime = System.DateTime.FromFileTime(lastModU);
							Int64 lastAccU = helperStream.ReadLELong();
							_lastAccessTime = System.DateTime.FromFileTime(lastAccU);
							Int64 createU = helperStream.ReadLELong();
							_createTime = System.DateTime.FromFileTime(createU);
						}
						// Only the first tag 0x0001 attribute is used; any that follow are never
						// read.
						break;
					}
					// Other attributes are skipped by their declared size so the next tag header
					// lines up.
					helperStream.Seek(len, System.IO.SeekOrigin.Current);
				}
			}
		}

		/// <summary>
		/// Get the binary data representing this instance.
		/// </summary>
		/// <returns>The raw binary data representing this instance.</returns>
		public byte[] GetData()
		{
			using(System.IO.MemoryStream ms = new System.IO.MemoryStream())
				using(ZipHelperStream helperStream = new ZipHelperStream(ms)) {
				helperStream.IsStreamOwner = false;
				helperStream.WriteLEInt(0);
				helperStream.WriteLEShort(0x0001);
				// 24 is the size of three 8-byte file times, so the output is always 32 bytes (4 +
				// 2 + 2 + 24).
				helperStream.WriteLEShort(24);
				helperStream.WriteLELong(LastModificationTime.ToFileTime());
				helperStream.WriteLELong(LastAccessTime.ToFileTime());
				helperStream.WriteLELong(CreateTime.ToFileTime());
				return ms.ToArray();
			}
		}

		/// <summary>
		/// Test a <see cref="DateTime"/> value to see if is valid and can be represented here.
		/// </summary>
		/// <param name="value">The value to test.</param>
		/// <returns>Returns true if the value is valid and can be represented; false if not.</returns>
		/// <remarks>
		/// NTFS filetimes are 64-bit unsigned integers, stored in Intel
		/// (least significant byte first) byte order. They determine the
		/// number of 1.0E-07 seconds (1/10th microseconds!) past WinNT "epoch",
		/// which is "01-Jan-1601 00:00:00 UTC". 28 May 60056 is the upper limit
		/// </remarks>
		public static bool IsValidValue(System.DateTime value)
		{
			bool result = true;
			try {
				// This is called only to see whether it throws; the result is discarded.
				value.ToFileTimeUtc();
			}
			catch {
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Get/set the <see cref="DateTime">last modfication time</see>.
		/// </summary>
		public System.DateTime LastModificationTime {
			get { return _lastModificationTime; }
			set {
				if ( !IsValidValue(value)) {
					throw new System.ArgumentOutOfRangeException("value");
				}
				_lastModificationTime = value;
			}
		}

		/// <summary>
		/// Get/set the <see cref="DateTime">create time</see>.
		/// </summary>
		public System.DateTime CreateTime {
			get { return _createTime; }
			set {
				if ( !IsValidValue(value)) {
					throw new System.ArgumentOutOfRangeException("value");
				}
				_createTime = value;
			}
		}

		/// <summary>
		/// Get/set the <see cref="DateTime">last access time</see>.
		/// </summary>
		public System.DateTime LastAccessTime {
			get { return _lastAccessTime; }
			set {
				if ( !IsValidValue(value) ) {
					throw new System.ArgumentOutOfRangeException("value");
				}
				_lastAccessTime = value;
			}
		}

		// Flags, times here.
		private System.DateTime _lastAccessTime = System.DateTime.FromFileTime(0x00L);
		/// <summary>
		/// Defaults are file time zero, so an unset time is written back as 0.
		/// </summary>
		private System.DateTime _lastModificationTime = System.DateTime.FromFileTime(0x00L);
		private System.DateTime _createTime = System.DateTime.FromFileTime(0x00L);
	}
}
