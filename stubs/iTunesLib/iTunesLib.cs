// Stand-in for iTunes' COM type library (iTunesLib), with only what Caprow calls: AddFile
// copies the file into a library folder under the user's Music folder, and the returned
// status is in progress until the copy is done.
using System;
using System.IO;
using System.Threading.Tasks;

namespace iTunesLib
{
	public interface iTunesApp
	{
		IITLibraryPlaylist LibraryPlaylist { get; }
	}

	public interface IITLibraryPlaylist
	{
		IITOperationStatus AddFile(string filePath);
	}

	public interface IITOperationStatus
	{
		bool InProgress { get; }
	}

	public class iTunesAppClass : iTunesApp
	{
		static readonly string LibraryFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic), "iTunes Library");

		public IITLibraryPlaylist LibraryPlaylist
		{
			get { return new Library(); }
		}

		class Library : IITLibraryPlaylist
		{
			public IITOperationStatus AddFile(string filePath)
			{
				// The caller builds Windows paths.
				string source = filePath.Replace('\\', Path.DirectorySeparatorChar);
				Directory.CreateDirectory(LibraryFolder);
				return new OperationStatus(Task.Run(() => File.Copy(source, Path.Combine(LibraryFolder, Path.GetFileName(source)), true)));
			}
		}

		class OperationStatus : IITOperationStatus
		{
			readonly Task _copy;

			public OperationStatus(Task copy)
			{
				_copy = copy;
			}

			public bool InProgress
			{
				get { return !_copy.IsCompleted; }
			}
		}
	}
}
