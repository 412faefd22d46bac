using System;
using System.Collections.Generic;
using System.Linq;
using TransferEngine.FileManager;
using FileSystemUtilities;
using System.Collections.ObjectModel;
using TransferEngine.TransferManagers;

namespace TransferEngine.Processors
{
    /// <summary>
    /// This sealed class helps in processing the transfer requests.
    /// </summary>
    internal sealed class TransferRequestProcessor : ITransferRequestProcessor
    {
        #region ErrorOccurred Event

        /// <summary>
        /// This member variable is used to synchronize the the subscribing and unsubscribing 
        /// from the event called ErrorOccurred.
        /// </summary>
        private readonly object _lockObj_ErrorOccurred;

        /// <summary>
        /// ErrorOccurred event handler.
        /// </summary>
        private EventHandler<ErrorOccurredEventArgs> _errorOccurred;
        /// <summary>
        /// Used to wire up or un wire 'handler' to the event 'ErrorOccurred'.
        /// </summary>
        public event EventHandler<ErrorOccurredEventArgs> ErrorOccurred
        {
            [System.Diagnostics.DebuggerHidden]
            add
            {
                lock (_lockObj_ErrorOccurred)
                {
                    _errorOccurred += value;
                }
            }
            [System.Diagnostics.DebuggerHidden]
            remove
            {
                lock (_lockObj_ErrorOccurred)
                {
                    _errorOccurred -= value;
                }
            }
        }

        /// <summary>
        /// This function is used to raise or invoke ErrorOccurred event.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        private void OnErrorOccurred(ErrorOccurredEventArgs args)
        {
            // The handler is called while the lock is held, so a handler that subscribes or
            // unsubscribes from another thread blocks until the call returns.
            lock (_lockObj_ErrorOccurred)
            {
                // Raise ErrorOccurred event.
                if (_errorOccurred != null)
                {
                    _errorOccurred(this, args);
                }
            }
        }
        #endregion

        #region DirectoryExpanded Event

        /// <summary>
        /// This member variable is used to synchronize the the subscribing and unsubscribing 
        /// from the event called DirectoryExpanded.
        /// </summary>
        private readonly object _lockObj_DirectoryExpanded;

        /// <summary>
        /// DirectoryExpanded event handler.
        /// </summary>
        private EventHandler<DirectoryExpandedEventArgs> _directoryExpanded;
        /// <summary>
        /// Used to wire up or un wire 'handler' to the event 'DirectoryExpanded'.
        /// </summary>
        public event EventHandler<DirectoryExpandedEventArgs> DirectoryExpanded
        {
            [System.Diagnostics.DebuggerHidden]
            add
            {
                lock (_lockObj_DirectoryExpanded)
                {
                    _directoryExpanded += value;
                }
            }
            [System.Diagnostics.DebuggerHidden]
            remove
            {
                lock (_lockObj_DirectoryExpanded)
                {
                    _directoryExpanded -= value;
                }
            }
        }

        /// <summary>
        /// This function is used to raise or invoke DirectoryExpanded event.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        internal void OnDirectoryExpanded(DirectoryExpandedEventArgs args)
        {
            // As with ErrorOccurred, handlers run inside the lock, and they add the expanded child
            // requests synchronously before FindItemsAndRaiseEvent returns.
            lock (_lockObj_DirectoryExpanded)
            {
                // Raise DirectoryExpanded event.
                if (_directoryExpanded != null)
                {
                    _directoryExpanded(this, args);
                }
            }
        }
        #endregion

        #region Member Variables

        /// <summary>
        /// This member variable holds the 
        /// source file manager reference.
        /// </summary>
        private IFileManager sourceFileManager;

        /// <summary>
        /// This member variable holds the 
        /// destination file manager reference.
        /// </summary>
        private IFileManager destinationFileManager;

        /// <summary>
        /// This member variable holds the 
        /// ITransferRequest reference.
        /// </summary>
        private ITransferRequest transferRequest;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of the class.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        public TransferRequestProcessor()
        {
            _lockObj_ErrorOccurred = new object();
            _lockObj_DirectoryExpanded = new object();
        }
        #endregion

        #region ITransferRequestProcessor Members
        /// <summary>
        /// This function processes the local to local transfer requests.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        public bool ProcessLocalToLocalTransferRequest(IFileManager sourceFileManager,
            IFileManager destinationFileManager, ITransferRequest transferRequest)
        {
            this.sourceFileManager = sourceFileManager;
            this.destinationFileManager = destinationFileManager;
            this.transferRequest = transferRequest;
            this.transferRequest.SourceName = sourceFileManager.FileManagerName;

            return RunLocalToLocalTransfer();
        }

        /// <summary>
        /// This function processes the local to FTP transfer requests.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        public bool ProcessLocalToFtpTransferRequest(IFileManager sourceFileManager,
            IFileManager destinationFileManager, ITransferRequest transferRequest)
        {
            this.sourceFileManager = sourceFileManager;
            this.destinationFileManager = destinationFileManager;
            this.transferRequest = transferRequest;
            this.transferRequest.SourceName = sourceFileManager.FileManagerName;

            // Local-to-FTP uses the same path as local-to-local, because the destination manager's
            // UploadFile does the actual transfer.
            return RunLocalToLocalTransfer();
        }

        /// <summary>
        /// This function processes the FTP to local transfer requests.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        public bool ProcessFtpToLocalTransferRequest(IFileManager sourceFileManager,
            IFileManager destinationFileManager, ITransferRequest transferRequest)
        {
            this.sourceFileManager = sourceFileManager;
            this.destinationFileManager = destinationFileManager;
            this.transferRequest = transferRequest;
            this.transferRequest.SourceName = sourceFileManager.FileManagerName;

            return RunFtpToLocalTransfer();
        }

        /// <summary>
        /// This function processes the FTP to FTP transfer requests.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        public bool ProcessFtpToFtpTransferRequest(IFileManager sourceFileManager,
            IFileManager destinationFileManager, ITransferRequest transferRequest)
        {
            this.sourceFileManager = sourceFileManager;
            this.destinationFileManager = destinationFileManager;
            this.transferRequest = transferRequest;
            this.transferRequest.SourceName = sourceFileManager.FileManagerName;

            // Change the current working directory of the destination.
            this.destinationFileManager.ChangeCurrentWorkingDirectory(transferRequest.DestinationFolderPath);

            if (this.transferRequest.IsFolder == true)
            {
                return ProcessFolderOnTransfer();
            }
            else
            {
                // Combine file name and source folder path.
                string fileLocation = Path.Combine(this.transferRequest.SourceFolderPath, this.transferRequest.FileName);
                string newFileLocation = this.destinationFileManager.CombinePath(this.transferRequest.DestinationFolderPath, this.transferRequest.FileName);
                // The source manager is cast here and pushes the file to the destination server.
                // Both managers must implement IFtpFileManager, or these casts throw
                // InvalidCastException.
                IFtpFileManager sourceFtpFileManager = (IFtpFileManager)this.sourceFileManager;

                // Check the file transfer mode and take decisions accordingly.
                switch (this.transferRequest.FileTransferMode)
                {
                    // If Skip, we don't want to overwrite the file.
                    case FileTransferMode.Skip:
                        // The existence check uses the plain FileName, not NewFileName, so a
                        // rename target is not considered when deciding to skip.
                        if (this.destinationFileManager.CheckIfFileExists(this.transferRequest.FileName) == true)
                        {
                            this.transferRequest.TransferRequestState = TransferRequestState.Skipped;
                        }
                        else
                        {
                            MakeTransferRequestRunning();
                            sourceFtpFileManager.CopyToAnotherServer((IFtpFileManager)this.destinationFileManager, fileLocation,
                                newFileLocation);
                        }
                        break;
                    // If AppendDate, we want to add date at the end of the file and then upload it.
                    case FileTransferMode.AppendDate:
                        if (this.destinationFileManager.CheckIfFileExists(this.transferRequest.FileName) == true)
                        {
                            MakeTransferRequestRunning();
                            sourceFtpFileManager.CopyToAnotherServer((IFtpFileManager)this.destinationFileManager,
                                fileLocation, this.destinationFileManager.CombinePath(
                                    this.transferRequest.DestinationFolderPath, CreateNewFileName(this.transferRequest.FileName)));
                        }
                        else
                        {
                            MakeTransferRequestRunning();
                            sourceFtpFileManager.CopyToAnotherServer((IFtpFileManager)this.destinationFileManager,
                                fileLocation, newFileLocation);
                        }
                        break;
                    default:
                        MakeTransferRequestRunning();
                        sourceFtpFileManager.CopyToAnotherServer((IFtpFileManager)this.destinationFileManager, fileLocation,
                            newFileLocation);
                        break;
                }

                // Only the source manager's error flag is read after a server-to-server copy, so
                // an error recorded by the destination manager is not reported here.
                if (this.sourceFileManager.IsErrorOccurred == true)
                {
                    this.OnErrorOccurred(new ErrorOccurredEventArgs
                        (this.sourceFileManager.PreviousErrorMessage));
                }
                else
                {
                    // Mark the request as completed unless it was skipped.
                    if (this.transferRequest.TransferRequestState != TransferRequestState.Skipped)
                    {
                        this.transferRequest.TransferRequestState = TransferRequestState.Completed;
                    }
                }
            }

            // Return true/false depending upon error.
            return !this.sourceFileManager.IsErrorOccurred;
        }

        /// <summary>
        /// This function processes the same side transfer requests for local file managers.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        public bool ProcessSameSideRequestForLocal(IFileManager fileManager, ITransferRequest transferRequest)
        {
            this.sourceFileManager = fileManager;
            this.destinationFileManager = fileManager;
            this.transferRequest = transferRequest;
            this.transferRequest.SourceName = fileManager.FileManagerName;

            return RunLocalToLocalTransfer();
        }

        /// <summary>
        /// This function processes the same side transfer requests for FTP file managers.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        public bool ProcessSameSideRequestForFtp(IFileManager fileManager, ITransferRequest transferRequest)
        {
            this.sourceFileManager = fileManager;
            this.destinationFileManager = fileManager;
            this.transferRequest = transferRequest;
            this.transferRequest.SourceName = fileManager.FileManagerName;

            if (this.transferRequest.IsFolder == true)
            {
                return CreateDirectoryAndExpandItReturnSuccess();
            }
            else
            {
                // HandleTransfer returns true on no path, so this branch is never taken and the
                // result always comes from the source manager's error flag.
                if (HandleTransfer())
                {
                    return true;
                }
                else
                {
                    if (this.sourceFileManager.IsErrorOccurred == true)
                    {
                        this.OnErrorOccurred(new ErrorOccurredEventArgs
                            (this.sourceFileManager.PreviousErrorMessage));
                    }
                }

                // Return true/false depending upon error.
                return !this.sourceFileManager.IsErrorOccurred;
            }
        }
        #endregion

        #region Private Functions Which Performs Transfer Operation

        /// <summary>
        /// This function is used to handle the transfer.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        private bool HandleTransfer()
        {
            switch (this.transferRequest.FileTransferMode)
            {
                // Overwrite the file if already exists.
                case FileTransferMode.Overwrite:
                    MakeTransferRequestRunning();
                    this.sourceFileManager.TransferFile(TransferFileAction.Copy,
                        GetTransferFileDetails());
                    break;
                // Skip the file on the transfer if already exists.
                case FileTransferMode.Skip:
                    // The source and destination are the same manager here, so changing the source
                    // working directory also positions the destination check that follows.
                    this.sourceFileManager.ChangeCurrentWorkingDirectory(this.transferRequest.DestinationFolderPath);

                    // A file is skipped only when it exists and is not being renamed. When
                    // NewFileName differs from FileName, the copy goes ahead even if a file of
                    // that name exists.
                    if (this.destinationFileManager.CheckIfFileExists(transferRequest.FileName) &&
                        transferRequest.FileName == transferRequest.NewFileName)
                    {
                        this.transferRequest.TransferRequestState = TransferRequestState.Skipped;
                        return false;
                    }
                    else
                    {
                        MakeTransferRequestRunning();
                        this.sourceFileManager.TransferFile(TransferFileAction.Copy,
                            GetTransferFileDetails());
                    }
                    break;
                // Date is appended to the file if it exists already.
                case FileTransferMode.AppendDate:
                    this.sourceFileManager.ChangeCurrentWorkingDirectory(
                        this.transferRequest.DestinationFolderPath);
                    // The request is marked running before the existence check, because both
                    // branches transfer a file.
                    MakeTransferRequestRunning();
                    if (this.sourceFileManager.CheckIfFileExists(this.transferRequest.FileName)
                        && this.transferRequest.FileName == this.transferRequest.NewFileName)
                    {
                        TransferFileDetails transferFileDetails = this.GetTransferFileDetails();
                        transferFileDetails.NewFileName = CreateNewFileName(transferRequest.FileName);
                        this.sourceFileManager.TransferFile(TransferFileAction.Copy,
                            transferFileDetails);
                    }
                    else
                    {
                        this.sourceFileManager.TransferFile(TransferFileAction.Copy,
                           GetTransferFileDetails());
                    }
                    break;
            }

            // The result is false even after a copy, and callers rely on the manager's error flag
            // instead.
            return false;
        }

        /// <summary>
        /// This function is used to perform the local to local transfer
        /// operation.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        private bool RunLocalToLocalTransfer()
        {
            // Change the current working directory.
            this.destinationFileManager.ChangeCurrentWorkingDirectory(this.transferRequest.DestinationFolderPath);

            if (this.transferRequest.IsFolder == true)
            {
                return this.ProcessFolderOnTransfer();
            }
            else
            {
                string source = Path.Combine(this.transferRequest.SourceFolderPath, this.transferRequest.FileName);

                // Check file transfer mode.
                switch (this.transferRequest.FileTransferMode)
                {
                    case FileTransferMode.Skip:
                        // The check is made against NewFileName, the name the file will have at
                        // the destination.
                        if (this.destinationFileManager.CheckIfFileExists(transferRequest.NewFileName) &&
                        transferRequest.FileName == transferRequest.NewFileName)
                        {
                            this.transferRequest.TransferRequestState = TransferRequestState.Skipped;
                            return false;
                        }
                        else
                        {
                            MakeTransferRequestRunning();
                            // Upload the file.
                            this.destinationFileManager.UploadFile(source,
                                this.transferRequest.NewFileName, 0);
                        }
                        break;
                    case FileTransferMode.AppendDate:
                        MakeTransferRequestRunning();
                        if (this.destinationFileManager.CheckIfFileExists(this.transferRequest.NewFileName)
                            && this.transferRequest.FileName == this.transferRequest.NewFileName)
                        {
                            this.destinationFileManager.UploadFile(source,
                                CreateNewFileName(this.transferRequest.NewFileName), 0);
                        }
                        else
                        {
                            this.destinationFileManager.UploadFile(source,
                                this.transferRequest.NewFileName, 0);
                        }
                        break;
                    default:
                        MakeTransferRequestRunning();
                        // Upload the file.
                        this.destinationFileManager.UploadFile(source,
                            this.transferRequest.NewFileName, 0);
                        break;
                }

                // Errors here are read from the destination manager, because the upload is done by
                // the destination.
                if (this.destinationFileManager.IsErrorOccurred == true)
                {
                    this.OnErrorOccurred(new ErrorOccurredEventArgs
                        (this.destinationFileManager.PreviousErrorMessage));
                }

                // Return true/false depending upon error.
                return !this.destinationFileManager.IsErrorOccurred;
            }
        }

        /// <summary>
        /// This function changes the transfer request state to
        /// running if it is not already 'resumed'.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        private void MakeTransferRequestRunning()
        {
            // Don't change the transfer request state if it is the resumed state.
            if (this.transferRequest.TransferRequestState != TransferRequestState.Resumed)
            {
                this.transferRequest.TransferRequestState = TransferRequestState.Running;
            }
        }

        /// <summary>
        /// This function is used to perform the ftp to local transfer
        /// operation.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        private bool RunFtpToLocalTransfer()
        {
            // Change the current working directory.
            this.destinationFileManager.ChangeCurrentWorkingDirectory(this.transferRequest.DestinationFolderPath);

            if (this.transferRequest.IsFolder == true)
            {
                return this.ProcessFolderOnTransfer();
            }
            else
            {
                string source = this.sourceFileManager.CombinePath(this.transferRequest.SourceFolderPath,
                    this.transferRequest.FileName);

                string destinationFilePath = this.destinationFileManager.CombinePath(
                    this.transferRequest.DestinationFolderPath, this.transferRequest.FileName);

                IFtpFileManager sourceFtpFileManager = (IFtpFileManager)this.sourceFileManager;

                switch (this.transferRequest.FileTransferMode)
                {
                    case FileTransferMode.Skip:
                        // Unlike the local path, this check uses FileName, because downloads here
                        // are always saved under the source name.
                        if (this.destinationFileManager.CheckIfFileExists(this.transferRequest.FileName))
                        {
                            this.transferRequest.TransferRequestState = TransferRequestState.Skipped;
                            return false;
                        }
                        else
                        {
                            MakeTransferRequestRunning();
                            // Download the file.
                            sourceFtpFileManager.DownloadFile(source, destinationFilePath);
                        }
                        break;
                    case FileTransferMode.AppendDate:
                        MakeTransferRequestRunning();
                        if (this.destinationFileManager.CheckIfFileExists(this.transferRequest.FileName))
                        {
                            // This is the only download call that passes a third argument, 0.
                            sourceFtpFileManager.DownloadFile(source,
                                this.destinationFileManager.CombinePath(
                                this.transferRequest.DestinationFolderPath,
                                CreateNewFileName(this.transferRequest.FileName)), 0);
                        }
                        else
                        {
                            sourceFtpFileManager.DownloadFile(source, destinationFilePath);
                        }
                        break;
                    default:
                        MakeTransferRequestRunning();
                        // Download the file.
                        sourceFtpFileManager.DownloadFile(source, destinationFilePath);
                        break;
                }

                if (this.sourceFileManager.IsErrorOccurred == true)
                {
                    this.OnErrorOccurred(new ErrorOccurredEventArgs
                        (this.sourceFileManager.PreviousErrorMessage));
                }

                // Return true/false depending upon error.
                return !this.sourceFileManager.IsErrorOccurred;
            }
        }

        /// <summary>
        /// This function handles a folder request according to the folder
        /// transfer mode: an existing folder is skipped in skip mode, otherwise
        /// the folder is created and expanded. Other modes return 'false'.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        private bool ProcessFolderOnTransfer()
        {
            switch (this.transferRequest.FolderTransferMode)
            {
                case FolderTransferMode.Skip:
                    // The folder must exist under its NewFileName for it to be skipped. Merge goes
                    // ahead even when the folder already exists.
                    if (this.destinationFileManager.DirectoryExists(this.transferRequest.NewFileName))
                    {
                        this.transferRequest.TransferRequestState = TransferRequestState.Skipped;
                        return true;
                    }
                    else
                    {
                        return CreateDirectoryAndExpandItReturnSuccess();
                    }
                case FolderTransferMode.Merge:
                    return CreateDirectoryAndExpandItReturnSuccess();
                // Folder modes other than Skip and Merge report failure without changing the
                // request state.
                default:
                    return false;
            }
        }

        /// <summary>
        /// This function creates new file name by attaching date to it.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        private static string CreateNewFileName(string fileName)
        {
            // First get the date, with the year and a 24-hour clock.
            string date = DateTime.Now.ToString("_dd_MM_yyyy_HH_mm_ss");
            return System.IO.Path.GetFileNameWithoutExtension(fileName) + date + System.IO.Path.GetExtension(fileName);
        }

        /// <summary>
        /// This function is used to create directory on the fly.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        private bool CreateDirectoryAndExpandItReturnSuccess()
        {
            MakeTransferRequestRunning();
            // Get source folder path.
            string sourceFileLocation = this.sourceFileManager.CombinePath(this.transferRequest.SourceFolderPath,
                this.transferRequest.FileName);

            // The source is moved into the folder being expanded, so that the later listing reads
            // the folder's contents.
            this.sourceFileManager.ChangeCurrentWorkingDirectory(sourceFileLocation);

            // First change the directory.
            this.destinationFileManager.ChangeCurrentWorkingDirectory(this.transferRequest.DestinationFolderPath);
            // Create directory if it doesn't exists.
            if (!this.destinationFileManager.DirectoryExists(this.transferRequest.NewFileName)
                && !this.destinationFileManager.CreateDirectory(this.transferRequest.NewFileName, true))
            {
                this.OnErrorOccurred(new ErrorOccurredEventArgs
                    (this.destinationFileManager.PreviousErrorMessage));
                return false;
            }
            else
            {
                // The destination is entered using FileName even though the folder was created as
                // NewFileName, so the two names are expected to match.
                string newSource = this.destinationFileManager.CombinePath(this.transferRequest.DestinationFolderPath,
                    this.transferRequest.FileName);

                this.destinationFileManager.ChangeCurrentWorkingDirectory(newSource);

                // Changing the destination directory may have moved the source working directory
                // when both sides share one manager, so the source is moved back into the folder
                // before listing.
                if (this.sourceFileManager.CurrentWorkingDirectory != sourceFileLocation)
                {
                    this.sourceFileManager.ChangeCurrentWorkingDirectory(sourceFileLocation);
                }

                // Expand the directory.
                if (!this.sourceFileManager.IsErrorOccurred)
                {
                    return FindItemsAndRaiseEvent();
                }
                else
                {
                    this.OnErrorOccurred(new ErrorOccurredEventArgs
                        (this.sourceFileManager.PreviousErrorMessage));
                    return false;
                }
            }
        }

        /// <summary>
        /// This function is used to find items inside a parent directory, convert
        /// them in transfer request, set guid which belongs to parent and raise
        /// an event for expanded directory on top of it.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        private bool FindItemsAndRaiseEvent()
        {
            // Get the directory listing.
            Collection<IFileSystemItem> directories =
                this.sourceFileManager.GetDirectoryListing(ListingType.DirectoriesOnly);

            // An empty or null listing means nothing is left to expand. For a move, the now-empty
            // source folder is deleted non-recursively from its parent.
            if (directories == null || directories.Count == 0)
            {
                if (this.transferRequest.Action == ActionType.Move)
                {
                    // Change the current working directory of the source.
                    this.sourceFileManager.ChangeCurrentWorkingDirectory(this.transferRequest.SourceFolderPath);
                    // Delete directory.
                    this.sourceFileManager.DeleteDirectory(this.transferRequest.FileName, DeleteMode.NonRecursive);
                }
                return true;
            }
            else
            {
                // Convert file system item into transfer request.
                Collection<ITransferRequest> transferRequests = ConvertFileSystemItemsToTransferRequests(directories);
                // Raise directory expanded event.
                OnDirectoryExpanded(new DirectoryExpandedEventArgs(transferRequests));
                // For a move, false keeps the parent request unfinished while its children are
                // still pending, so the folder is not treated as done before its contents move.
                return this.transferRequest.Action != ActionType.Move;
            }
        }

        /// <summary>
        /// This function takes a collection of file system items and converts each
        /// item into transfer request and returns a collection of transfer requests
        /// so prepared.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        private Collection<ITransferRequest> ConvertFileSystemItemsToTransferRequests(IEnumerable<IFileSystemItem> fileSystemItems)
        {
            // Each child inherits the parent's action, direction and both modes. The child's
            // source path is the parent folder under its old name, and its destination path is the
            // folder under its new name.
            Collection<ITransferRequest> transferRequests = new Collection<ITransferRequest>();

            // Convert all file system items into transfer requests.
            foreach (TransferRequest transferRequest in fileSystemItems.Select(fileSystemItem => new TransferRequest(
                this.transferRequest.Action, this.transferRequest.TransferDirection,
                this.transferRequest.FileTransferMode, this.transferRequest.FolderTransferMode)
                {
                    FileName = fileSystemItem.Name,
                    IsFolder = fileSystemItem.IsDirectory,
                    SourceFolderPath = this.sourceFileManager.CombinePath(this.transferRequest.SourceFolderPath,
                        this.transferRequest.FileName),
                    DestinationFolderPath = this.destinationFileManager.CombinePath(this.transferRequest.DestinationFolderPath,
                        this.transferRequest.NewFileName),
                    TotalBytesToTransfer = fileSystemItem.Size
                }))
            {
                // The parent's Guid links each child back to this folder request.
                transferRequest.ParentDirectoryInfo.Guid = this.transferRequest.Guid;
                transferRequests.Add(transferRequest);
            }

            // Bring all the directories to the end.
            return BringFoldersToEnd(transferRequests);
        }

        /// <summary>
        /// This function is used to bring all the 'folders' to the end of the 
        /// collection so that file deletion operation don't fail.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        private static Collection<ITransferRequest> BringFoldersToEnd(IEnumerable<ITransferRequest> transferRequests)
        {
            // Bring all the 'folders' to the end.
            Collection<ITransferRequest> items = new Collection<ITransferRequest>();
            Collection<ITransferRequest> folders = new Collection<ITransferRequest>();
            foreach (ITransferRequest transferRequest in transferRequests)
            {
                if (transferRequest.IsFolder == true)
                {
                    // Add to the folders collection.
                    folders.Add(transferRequest);
                }
                else
                {
                    // Add to the final collection.
                    items.Add(transferRequest);
                }
            }

            // Add all the folders to final collection.
            foreach (ITransferRequest folderTransferRequest in folders)
            {
                // Add directory to the final collection.
                items.Add(folderTransferRequest);
            }

            return items;
        }

        /// <summary>
        /// This function gets the transfer file details from the 
        /// transfer request and returns it in the form of
        /// transfer file details.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        private TransferFileDetails GetTransferFileDetails()
        {
            TransferFileDetails transferFileDetails =
                new TransferFileDetails(this.transferRequest.SourceFolderPath,
                    this.transferRequest.DestinationFolderPath,
                    this.transferRequest.FileName,
                    String.Empty)
                {
                    NewFileName = this.transferRequest.NewFileName
                };

            return transferFileDetails;
        }

		#endregion
    }
}
