using System;

namespace ICSharpCode.SharpZipLib.Tar
{
	/// <summary>
	/// Delegate used to report progress messages while working on a tar archive.
	/// </summary>
	public delegate void ProgressMessageHandler(TarArchive archive, TarEntry entry, string message);
}
