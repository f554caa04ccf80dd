using System;

namespace BelsaFen
{
	/// <summary>
	/// Thrown by IFileManager when the free space is smaller than the file to save.
	/// </summary>
	public class FileManagerNotEnoughStorageException : Exception
	{
		public FileManagerNotEnoughStorageException()
			: base("Not enough free storage to save the file.")
		{
		}
	}

	/// <summary>
	/// Thrown by IFileManager when writing the file fails.
	/// </summary>
	public class FileManagerSaveFileException : Exception
	{
		public FileManagerSaveFileException()
			: base("The file could not be saved.")
		{
		}
	}
}
