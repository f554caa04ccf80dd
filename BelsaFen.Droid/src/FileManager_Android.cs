using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BelsaFen;
using BelsaFen.Droid;
using Xamarin.Forms;

[assembly: Dependency(typeof(FileManager_Android))]

namespace BelsaFen.Droid
{
    /// <summary>
    /// FileManager_Android class to get Android file directories and store files
    /// </summary>
    public class FileManager_Android : IFileManager
    {
        /// <summary>
        /// GetUserDocumentsPath platform specific app documents folder
        /// </summary>
        /// <returns>String platform specific documents folder path</returns>
        public string GetUserDocumentsPath()
        {
            // Personal resolves to the app's private files directory, the same root used for the
            // database and saved files.
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
        }

        /// <summary>
        /// SaveStreamToFile platform specific save stream to file
        /// </summary>
        /// <param name="folderName">Folder name string to save file</param>
        /// <param name="fileName">File name string to save stream</param>
        /// <param name="stream">Stream to write to file</param>
        /// <returns>String platform specific file save location</returns>
        public async Task<string> SaveStreamToFile(string folderName, string fileName, Stream stream)
        {
            var libraryPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

            // Free space is block size times available blocks; for example 4096 bytes times 1000
            // blocks is 4,096,000 bytes, so a longer stream fails before any file is created.
            if (new Android.OS.StatFs(libraryPath).BlockSizeLong * new Android.OS.StatFs(libraryPath).AvailableBlocksLong < stream.Length)
            {
                throw new FileManagerNotEnoughStorageException();
            }

            string pathToSaveInside = System.IO.Path.Combine(libraryPath, folderName);
            // CreateDirectory does nothing if the folder already exists, so repeated saves into
            // one folder are fine.
            Directory.CreateDirectory(pathToSaveInside);
            var filePath = System.IO.Path.Combine(pathToSaveInside, fileName);
            // File.Create truncates an existing file of the same name, so a second save replaces
            // the first.
            var fileStream = File.Create(filePath);
            try
            {
                await stream.CopyToAsync(fileStream);
            }
            catch (Exception ex)
            {
                // Any copy failure closes the file and is reported as FileManagerSaveFileException,
                // and the original exception is not passed on.
                fileStream.Close();
                throw new FileManagerSaveFileException();
            }
            fileStream.Close();

            return filePath;
        }

        /// <summary>
        /// Returns false rather than throwing when the file is missing or cannot be removed.
        /// </summary>
        public bool DeleteFile(string Path)
        {

            Java.IO.File fdelete = new Java.IO.File(Path);
            return fdelete.Delete();

        }

        public List<string> FilesPathsInFolder(string folderName)
        {
            String path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            String folderPath = Path.Combine(path, folderName);

            // Directory.GetFiles throws if the folder does not exist, and it already returns full
            // paths.
            List<string> files = Directory.GetFiles(folderPath).ToList();
            List<string> filePaths = new List<string>();
            foreach (var file in files)
            {
                // Path.Combine returns the second argument unchanged when it is rooted, so each
                // path passes through as is.
                string filePath = Path.Combine(folderPath, file);
                filePaths.Add(filePath);
            }
            return filePaths;
        }

        public string HTMLFilePath(string fileName)
        {
            return $"file:///android_asset/{fileName}.html";
        }
    }
}
