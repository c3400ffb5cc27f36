using System.IO;

namespace App.Tagging
{
	/// <summary>
	/// Holds the open file stream.
	/// </summary>
	internal abstract class FileHandleBase
	{
		internal Stream m;
	}

	internal static class FileOpener
	{
		internal static Stream c(string path, FileMode mode, FileAccess access, FileShare share)
		{
			return new FileStream(path, mode, access, share);
		}
	}
}
