using System;
using System.IO;
using DSUtilities.IO;

namespace TransferEngine.FileManager
{
    /// <summary>
    /// The disk, network and shell calls the local file manager makes, so that they can be replaced.
    /// </summary>
    public interface ILocalFileManagerHelper
    {
        DirectoryValidationResult CheckFolderPath(string directoryPath);
        bool IsNetworkAvailable();
        bool IsReadPermissionAvailable(string path);
        bool IsNetworkPath(string path);
        bool DeleteFile(string path);
        bool FileExists(string path);
        bool DirectoryExists(string path);
        bool IsFileInUse(string filePath);
        IFileStream GetFileStream(string path, FileMode mode, FileAccess access);
        DateTime GetModifiedFileTime(string path);
        void SetLastWriteTime(string FilePath, DateTime LastWriteTime);
        DeleteOperationResult DeleteFileOrFolderToRecycleBin(string fileOrFolderPath);
    }
}
