using System.IO;

namespace App.Tagging
{
	/// <summary>
	/// Holds the open file stream.
	/// </summary>
	internal abstract class FileHandleBase
	{
		internal Stream stream;
	}
}
