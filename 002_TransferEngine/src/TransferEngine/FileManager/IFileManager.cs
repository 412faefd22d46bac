/*
 * Declares what the transfer code asks of one side of a transfer: its state and errors, browsing,
 * creating, renaming and deleting files and folders, uploads and copies. Results come back in two
 * ways. Methods return them directly, and four events carry progress, connection changes, log
 * lines and listings. INotifyPropertyChanged covers property changes. IFtpFileManager and
 * ILocalFileManager build on it, and callers dispose it when done.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using FileSystemUtilities;

namespace TransferEngine.FileManager
{
    /// <summary>
    /// One side of a transfer: a file system that can be browsed, changed and copied into.
    /// </summary>
    public interface IFileManager : INotifyPropertyChanged, IDisposable
    {
        FileManagerState CurrentState { get; set; }
        string FileManagerName { get; set; }
        string CurrentWorkingDirectory { get; }
        string CurrentSelectedDirectory { get; }
        bool IsErrorOccurred { get; }
        string PreviousErrorMessage { get; }
        ConnectionStatus ConnectionStatus { get; }

        event EventHandler<TransferProgressChangedEventArgs> TransferProgressChanged;
        event EventHandler<ConnectionStatusChangedEventArgs> ConnectionStatusChanged;
        event EventHandler<LogMessageArrivedEventArgs> LogMessageArrived;
        event EventHandler<DirectoryListingArrivedEventArgs> DirectoryListingArrived;

        void Abort();
        bool IsConnectionOpen();
        void ChangeCurrentWorkingDirectory(string newWorkingDirPath);
        string CombinePath(string path1, string path2);
        bool DirectoryExists(string directoryPath);
        bool CheckIfFileExists(string fileName);
        bool CreateDirectory(string directoryName, bool isFullDirectoryPath);
        bool CreateDirectoryIfNotExist(string directoryPath);
        bool Rename(string oldName, string newName, bool isDirectory);
        bool DeleteFile(string fileName, bool deleteToRecycleBin);
        /// <summary>
        /// DeleteMode.RecycleBin and DeleteToRecycleBin are one value, so an implementation cannot
        /// tell them apart.
        /// </summary>
        bool DeleteDirectory(string directoryName, DeleteMode deleteMode);
        long UploadFile(string sourceFilePath, string newFileName, long resumeOffset);
        /// <summary>
        /// TransferFileAction names only Copy.
        /// </summary>
        bool TransferFile(TransferFileAction transferFileAction, TransferFileDetails transferFileDetails);
        decimal GetFileSize(string fileName);
        DateTime GetModifiedFileTime(string fileName);
        /// <summary>
        /// As the local DirectoryInfo lists, DirectoriesOnly still returns files; only
        /// ShowOnlyFolders leaves them out.
        /// </summary>
        Collection<IFileSystemItem> GetDirectoryListing(ListingType listingType);

        /// <summary>
        /// Lists in the background and hands the result to DirectoryListingArrived.
        /// </summary>
        void ListDirectory(ListingType listingType);
    }
}
