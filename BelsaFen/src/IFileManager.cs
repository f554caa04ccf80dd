/*
 * Declares file storage: the documents path, saving a stream into a named folder, listing and
 * deleting files, and HTML file paths.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace BelsaFen
{
    public interface IFileManager
    {
        string GetUserDocumentsPath();
        Task<string> SaveStreamToFile(string folderName, string fileName, Stream stream );
        List<string> FilesPathsInFolder(string folderName);
        bool DeleteFile(string Path);
        string HTMLFilePath(string fileName);
    }
}
