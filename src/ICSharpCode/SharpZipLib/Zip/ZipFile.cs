using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// How archive updates are written.
	/// </summary>
	public enum FileUpdateMode
	{
		/// <summary>
		/// Changes go to a temporary copy first.
		/// </summary>
		Safe = 0,

		/// <summary>
		/// Changes go straight into the archive.
		/// </summary>
		Direct = 1,
	}

	/// <summary>
	/// Storage used while an archive is updated.
	/// </summary>
	public interface IArchiveStorage
	{
		/// <summary>
		/// The update mode this storage supports.
		/// </summary>
		FileUpdateMode UpdateMode { get; }

		/// <summary>
		/// Get a stream for temporary output.
		/// </summary>
		Stream GetTemporaryOutput();

		/// <summary>
		/// Turn the temporary output into the final stream.
		/// </summary>
		Stream ConvertTemporaryToFinal();

		/// <summary>
		/// Make a temporary copy of the given stream.
		/// </summary>
		Stream MakeTemporaryCopy(Stream stream);

		/// <summary>
		/// Open the given stream for direct updating.
		/// </summary>
		Stream OpenForDirectUpdate(Stream stream);

		/// <summary>
		/// Release the storage.
		/// </summary>
		void Dispose();
	}

	/// <summary>
	/// Provides data for an entry on demand.
	/// </summary>
	public interface IDynamicDataSource
	{
		/// <summary>
		/// Get the data stream for an entry.
		/// </summary>
		Stream GetSource(ZipEntry entry, string name);
	}

	/// <summary>
	/// Provides a fixed data stream.
	/// </summary>
	public interface IStaticDataSource
	{
		/// <summary>
		/// Get the data stream.
		/// </summary>
		Stream GetSource();
	}

	/// <summary>
	/// Stages of an archive test.
	/// </summary>
	public enum TestOperation
	{
		/// <summary>
		/// Test is starting.
		/// </summary>
		Initialising = 0,

		/// <summary>
		/// Testing an entry header.
		/// </summary>
		EntryHeader = 1,

		/// <summary>
		/// Testing entry data.
		/// </summary>
		EntryData = 2,

		/// <summary>
		/// An entry has been tested.
		/// </summary>
		EntryComplete = 3,

		/// <summary>
		/// Other checks.
		/// </summary>
		MiscellaneousTests = 4,

		/// <summary>
		/// Test has finished.
		/// </summary>
		Complete = 5,
	}

	/// <summary>
	/// How far an archive test goes.
	/// </summary>
	public enum TestStrategy
	{
		/// <summary>
		/// Stop at the first error.
		/// </summary>
		FindFirstError = 0,

		/// <summary>
		/// Go on and report all errors.
		/// </summary>
		FindAllErrors = 1,
	}
}
