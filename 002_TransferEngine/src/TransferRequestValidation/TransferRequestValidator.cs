/*
 * Checks a transfer request before it runs, for local and FTP sources and destinations and for
 * copies within one side. Each public method first calls transferRequest.Validate and stamps
 * SourceName with the source manager's name. It then runs source checks and destination checks in
 * that order and stops at the first failure, raising ErrorOccurred with a localized message and
 * returning false. The checks have side effects: they change the file managers' working directory,
 * may create the destination folder, and, for same-folder copies, set NewFileName to a name that
 * is not yet taken.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using App.Resources;
using TransferEngine.FileManager;
using TransferEngine.Language;
using TransferEngine.TransferManagers;
using TransferEngine.TransferManagers.TransferProfiles;

namespace TransferRequestValidation
{
    /// <summary>
    /// This class is used to validate the transfer request in the specified folder paths.
    /// </summary>
    sealed class TransferRequestValidator : ITransferRequestValidator
    {
        /// <summary>
        /// Backing delegate for ErrorOccurred; the custom add and remove accessors change it only
        /// while holding _lockObject.
        /// </summary>
        private EventHandler<ErrorOccurredEventArgs> _errorOccurred;
        private readonly object _lockObject;
        private readonly ITransferManagerHelper _transferManagerHelper;
        private readonly ITransferProfile _transferProfile;

        /// <summary>
        /// Event is fired when any error occurs during validation.
        /// </summary>
        public event EventHandler<ErrorOccurredEventArgs> ErrorOccurred
        {
            add
            {
                lock (_lockObject)
                {
                    _errorOccurred += value;
                }
            }
            remove
            {
                lock (_lockObject)
                {
                    _errorOccurred -= value;
                }
            }
        }

        /// <summary>
        /// This method raised the error occurred event.
        /// </summary>
        /// <param name="errorOccurredEventArgs"></param>
        private void OnErrorOccurredEvent(ErrorOccurredEventArgs errorOccurredEventArgs)
        {
            // Handlers run while the lock is held, so a subscribe or unsubscribe from another
            // thread waits until they return. A handler on the same thread can still subscribe,
            // because Monitor locks are reentrant.
            lock (_lockObject)
            {
                if (_errorOccurred != null)
                    _errorOccurred(this, errorOccurredEventArgs);
            }
        }

        #region ITransferRequestValidator Members

        /// <summary>
        /// Initializes the class with the given transfer profile.
        /// </summary>
        /// <param name="transferProfile"></param>
        /// <param name="transferManagerHelper"></param>
        public TransferRequestValidator(ITransferProfile transferProfile, ITransferManagerHelper transferManagerHelper)
        {
            // The lock object has to exist before anything subscribes, and the readonly field can
            // only be set here.
            _lockObject = new object();
            _transferManagerHelper = transferManagerHelper;
            _transferProfile = transferProfile;
        }

        /// <summary>
        /// Order: same-folder rejection, folder-into-itself rejection, then source and destination
        /// access. SourceName stays the source manager's name on every failure here.
        /// </summary>
        public bool ValidateLocalToLocalTransferRequest(IFileManager sourceFileManger, IFileManager destinationFileManager, ITransferRequest transferRequest)
        {
            transferRequest.Validate();

            transferRequest.SourceName = sourceFileManger.FileManagerName;

            // The comparison is ordinal and case-sensitive, so folders whose paths differ only in
            // letter case are not caught by this check.
            if (transferRequest.SourceFolderPath.Equals(transferRequest.DestinationFolderPath))
            {
                OnErrorOccurredEvent(new ErrorOccurredEventArgs(LocalizedStrings.LocalizedText083()));

                return false;
            }

            if (transferRequest.IsFolder)
            {
                string directoryPath = Path.Combine(transferRequest.SourceFolderPath, transferRequest.FileName);
                // Rejects copying a folder into itself or a subfolder, for example source "C:\a"
                // with folder "b" and destination "C:\a\b\c". Whole path segments are compared, so
                // the sibling "C:\a\bc" is accepted.
                if ((transferRequest.DestinationFolderPath + Path.DirectorySeparatorChar).StartsWith(directoryPath + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                {
                    OnErrorOccurredEvent(new ErrorOccurredEventArgs(LocalizedStrings.LocalizedText083()));

                    return false;
                }
            }

            if (!IsSourcePathAccessible(sourceFileManger, transferRequest))
                return false;

            if (!IsDestinationPathAccessible(destinationFileManager, transferRequest))
                return false;

            return true;
        }

        /// <summary>
        /// Neither the same-folder check nor the containment check is run here, because source and
        /// destination sit on different file managers.
        /// </summary>
        public bool ValidateLocalToFtpTransferRequest(IFileManager sourceFileManger, IFileManager destinationFileManager, ITransferRequest transferRequest)
        {
            transferRequest.Validate();

            transferRequest.SourceName = sourceFileManger.FileManagerName;

            if (!IsSourcePathAccessible(sourceFileManger, transferRequest))
                return false;

            if (!IsDestinationPathAccessibleForFtp(destinationFileManager, transferRequest))
            {
                // After a destination failure, SourceName holds the destination manager's name; a
                // source failure leaves it as the source name.
                transferRequest.SourceName = destinationFileManager.FileManagerName;

                return false;
            }

            return true;
        }

        public bool ValidateFtpToLocalTransferRequest(IFileManager sourceFileManger, IFileManager destinationFileManager, ITransferRequest transferRequest)
        {
            transferRequest.Validate();

            transferRequest.SourceName = sourceFileManger.FileManagerName;

            // The FTP source check confirms that the folder and item exist but makes no permission
            // checks.
            if (!IsSourcePathAccessibleForFtp(sourceFileManger, transferRequest))
                return false;

            if (!IsDestinationPathAccessible(destinationFileManager, transferRequest))
            {
                transferRequest.SourceName = destinationFileManager.FileManagerName;

                return false;
            }

            return true;
        }

        public bool ValidateFtpToFtpTransferRequest(IFileManager sourceFileManger, IFileManager destinationFileManager, ITransferRequest transferRequest)
        {
            transferRequest.Validate();

            transferRequest.SourceName = sourceFileManger.FileManagerName;

            if (!IsSourcePathAccessibleForFtp(sourceFileManger, transferRequest))
                return false;

            if (!IsDestinationPathAccessibleForFtp(destinationFileManager, transferRequest))
            {
                transferRequest.SourceName = destinationFileManager.FileManagerName;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Unlike the local-to-local case, an identical source and destination folder is accepted:
        /// the copy is given a fresh name instead. Both the source and destination checks use the
        /// single manager passed in.
        /// </summary>
        public bool ValidateSameSideRequestForLocal(IFileManager sourceFileManger, ITransferRequest transferRequest)
        {
            transferRequest.Validate();

            transferRequest.SourceName = sourceFileManger.FileManagerName;

            // Example: copying "a.txt" within its own folder, where "a.txt" exists, leaves
            // NewFileName as "a" + CopyString + "1" + CloseParenthesisString + ".txt", or a higher
            // number if that name is taken too.
            if (transferRequest.SourceFolderPath == transferRequest.DestinationFolderPath)
                GenerateNewNameForTransferRequestForLocal(transferRequest, sourceFileManger);

            if (transferRequest.IsFolder)
            {
                var directoryPath = Path.Combine(transferRequest.SourceFolderPath, transferRequest.FileName);
                // This uses the same whole-segment containment test as the local-to-local method,
                // with the platform directory separator appended to both sides.
                if ((transferRequest.DestinationFolderPath + Path.DirectorySeparatorChar).StartsWith(directoryPath + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                {
                    OnErrorOccurredEvent(new ErrorOccurredEventArgs(LocalizedStrings.LocalizedText083()));

                    return false;
                }
            }

            if (!IsSourcePathAccessible(sourceFileManger, transferRequest))
                return false;

            if (!IsDestinationPathAccessible(sourceFileManger, transferRequest))
                return false;

            return true;
        }

        public bool ValidateSameSideRequestForFtp(IFileManager sourceFileManger, ITransferRequest transferRequest)
        {
            transferRequest.Validate();

            transferRequest.SourceName = sourceFileManger.FileManagerName;

            // The naming routine uses only IFileManager calls (ChangeCurrentWorkingDirectory,
            // CheckIfFileExists, DirectoryExists), so here it probes the FTP manager's listing.
            if (transferRequest.SourceFolderPath == transferRequest.DestinationFolderPath)
                GenerateNewNameForTransferRequestForLocal(transferRequest, sourceFileManger);

            if (transferRequest.IsFolder)
            {
                var directoryPath = sourceFileManger.CombinePath(transferRequest.SourceFolderPath, transferRequest.FileName);
                // FTP paths are joined by the manager's CombinePath and tested with "/" as the
                // separator. For example, source "/a" with folder "b" rejects the destination
                // "/a/b/c" but accepts "/a/bc".
                if ((transferRequest.DestinationFolderPath + "/").StartsWith(directoryPath + "/", StringComparison.Ordinal))
                {
                    OnErrorOccurredEvent(new ErrorOccurredEventArgs(LocalizedStrings.LocalizedText083()));

                    return false;
                }
            }

            if (!IsSourcePathAccessibleForFtp(sourceFileManger, transferRequest))
                return false;

            if (!IsDestinationPathAccessibleForFtp(sourceFileManger, transferRequest))
                return false;

            return true;
        }

        /// <summary>
        /// Changing the working directory first matters: the later DirectoryExists and
        /// CheckIfFileExists calls receive only FileName, so they resolve it relative to
        /// SourceFolderPath.
        /// </summary>
        private bool IsSourcePathAccessible(IFileManager sourceFileManger, ITransferRequest transferRequest)
        {
            sourceFileManger.ChangeCurrentWorkingDirectory(transferRequest.SourceFolderPath);
            // Failure is read from the manager's IsErrorOccurred flag after the call, not from a
            // return value.
            if (sourceFileManger.IsErrorOccurred)
            {
                OnErrorOccurredEvent(new ErrorOccurredEventArgs(string.Format(LocalizedStrings.LocalizedText082(), transferRequest.SourceFolderPath, transferRequest.FileName)));

                return false;
            }

            if (!_transferManagerHelper.IsReadPermissionAvailable(transferRequest.SourceFolderPath))
            {
                OnErrorOccurredEvent(new ErrorOccurredEventArgs(string.Format(LocalizedStrings.LocalizedText082(), transferRequest.SourceFolderPath,
                    transferRequest.FileName)));

                return false;
            }

            if (transferRequest.IsFolder)
            {
                if (!IsFolderSourceAccessible(sourceFileManger, transferRequest))
                    return false;
            }
            else
            {
                if (!IsFileSourceAccessible(sourceFileManger, transferRequest))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Existence is checked through the manager with the relative name, while read permission
        /// is checked through the helper with the absolute path built by Path.Combine. The message
        /// names CurrentSelectedDirectory, which is the folder just switched to.
        /// </summary>
        private bool IsFolderSourceAccessible(IFileManager sourceFileManger, ITransferRequest transferRequest)
        {
            if (!sourceFileManger.DirectoryExists(transferRequest.FileName))
            {
                OnErrorOccurredEvent(new ErrorOccurredEventArgs(string.Format(LocalizedStrings.LocalizedText082(), sourceFileManger.CurrentSelectedDirectory, transferRequest.FileName)));

                return false;
            }

            if (!_transferManagerHelper.IsReadPermissionAvailable(Path.Combine(transferRequest.SourceFolderPath, transferRequest.FileName)))
            {
                OnErrorOccurredEvent(new ErrorOccurredEventArgs(string.Format(LocalizedStrings.LocalizedText082(), sourceFileManger.CurrentSelectedDirectory, transferRequest.FileName)));

                return false;
            }

            return true;
        }

        /// <summary>
        /// This mirrors the folder check, but uses the file-specific permission test and the
        /// LocalizedText078 message.
        /// </summary>
        private bool IsFileSourceAccessible(IFileManager sourceFileManger, ITransferRequest transferRequest)
        {
            if (!sourceFileManger.CheckIfFileExists(transferRequest.FileName))
            {
                OnErrorOccurredEvent(new ErrorOccurredEventArgs(string.Format(LocalizedStrings.LocalizedText078(), sourceFileManger.CurrentSelectedDirectory, transferRequest.FileName)));

                return false;
            }

            if (!_transferManagerHelper.IsReadPermissionAvailableForFile(Path.Combine(transferRequest.SourceFolderPath, transferRequest.FileName)))
            {
                OnErrorOccurredEvent(new ErrorOccurredEventArgs(string.Format(LocalizedStrings.LocalizedText078(), sourceFileManger.CurrentSelectedDirectory, transferRequest.FileName)));

                return false;
            }

            return true;
        }

        private bool IsSourcePathAccessibleForFtp(IFileManager sourceFileManger, ITransferRequest transferRequest)
        {
            // As in the local source check, the change of directory lets the existence checks
            // below use the bare FileName.
            sourceFileManger.ChangeCurrentWorkingDirectory(transferRequest.SourceFolderPath);
            if (sourceFileManger.IsErrorOccurred)
            {
                OnErrorOccurredEvent(new ErrorOccurredEventArgs(string.Format(LocalizedStrings.LocalizedText082(), transferRequest.SourceFolderPath, transferRequest.FileName)));

                return false;
            }

            if (transferRequest.IsFolder)
            {
                if (!sourceFileManger.DirectoryExists(transferRequest.FileName))
                {
                    OnErrorOccurredEvent(new ErrorOccurredEventArgs(string.Format(LocalizedStrings.LocalizedText082(), transferRequest.SourceFolderPath,
                        transferRequest.FileName)));

                    return false;
                }
            }
            else
            {
                if (!sourceFileManger.CheckIfFileExists(transferRequest.FileName))
                {
                    OnErrorOccurredEvent(new ErrorOccurredEventArgs(string.Format(LocalizedStrings.LocalizedText078(), transferRequest.SourceFolderPath,
                        transferRequest.FileName)));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The FTP destination allows a combined path of at most 200 characters. No read, write or
        /// disk-space checks are made here.
        /// </summary>
        private bool IsDestinationPathAccessibleForFtp(IFileManager destinationFileManager, ITransferRequest transferRequest)
        {
            // If CombinePath adds one separator, a 195-character folder with the name "abcdef"
            // gives 202 characters and is rejected; a total of exactly 200 passes.
            if (destinationFileManager.CombinePath(transferRequest.DestinationFolderPath, transferRequest.NewFileName).Length > 200)
            {
                OnErrorOccurredEvent(new ErrorOccurredEventArgs(LocalizedStrings.LocalizedText077()));

                return false;
            }

            // The destination folder is created at this point, so it can remain even if the
            // transfer is never run.
            if (!destinationFileManager.CreateDirectoryIfNotExist(transferRequest.DestinationFolderPath))
            {
                OnErrorOccurredEvent(new ErrorOccurredEventArgs(destinationFileManager.PreviousErrorMessage));

                return false;
            }

            return true;
        }

        /// <summary>
        /// Order: path length of at most 247, create the destination folder, folder write and read
        /// permission, permissions on an existing folder at the target path, then free disk space.
        /// </summary>
        private bool IsDestinationPathAccessible(IFileManager destinationFileManager, ITransferRequest transferRequest)
        {
            var directory = destinationFileManager.CombinePath(transferRequest.DestinationFolderPath, transferRequest.NewFileName);
            // A null combined path skips the length check. Example: a 240-character folder plus a
            // separator plus "report.txt" gives 251 characters and is rejected.
            if (directory != null && directory.Length > 247)
            {
                OnErrorOccurredEvent(new ErrorOccurredEventArgs(LocalizedStrings.LocalizedText077()));

                return false;
            }

            if (!destinationFileManager.CreateDirectoryIfNotExist(transferRequest.DestinationFolderPath))
            {
                // Only an exact match with Constants.AccessDeniedMessage selects the folder-only
                // LocalizedText079 message. A null or any other message falls through to the
                // write-permission text, which also names the file.
                string errorMessage = destinationFileManager.PreviousErrorMessage != null && destinationFileManager.PreviousErrorMessage.Equals(Constants.AccessDeniedMessage)
                                          ? string.Format(LocalizedStrings.LocalizedText079(), transferRequest.DestinationFolderPath)
                                          : string.Format(LocalizedStrings.YouDoNotHaveWritePermissionForSelectedFile(), transferRequest.DestinationFolderPath, transferRequest.NewFileName);

                OnErrorOccurredEvent(new ErrorOccurredEventArgs(errorMessage));

                return false;
            }

            if (!_transferManagerHelper.IsWritePermissionAvailable(transferRequest.DestinationFolderPath))
            {
                OnErrorOccurredEvent(new ErrorOccurredEventArgs(string.Format(LocalizedStrings.YouDoNotHaveWritePermissionForSelectedFile(), transferRequest.DestinationFolderPath, transferRequest.NewFileName)));

                return false;
            }

            // A missing read permission on the destination folder is reported with the same
            // write-permission message.
            if (!_transferManagerHelper.IsReadPermissionAvailable(transferRequest.DestinationFolderPath))
            {
                OnErrorOccurredEvent(new ErrorOccurredEventArgs(string.Format(LocalizedStrings.YouDoNotHaveWritePermissionForSelectedFile(), transferRequest.DestinationFolderPath, transferRequest.NewFileName)));

                return false;
            }

            // The full target path is probed as a directory, so a file target, or one that does
            // not exist yet, skips these two checks. Only an existing folder with that name gets
            // its own permission checks.
            if (destinationFileManager.DirectoryExists(directory))
            {
                if (!_transferManagerHelper.IsWritePermissionAvailable(directory))
                {
                    OnErrorOccurredEvent(new ErrorOccurredEventArgs(string.Format(LocalizedStrings.YouDoNotHaveWritePermissionForSelectedFile(), transferRequest.DestinationFolderPath, transferRequest.NewFileName)));

                    return false;
                }

                if (!_transferManagerHelper.IsReadPermissionAvailable(directory))
                {
                    OnErrorOccurredEvent(new ErrorOccurredEventArgs(string.Format(LocalizedStrings.YouDoNotHaveWritePermissionForSelectedFile(), transferRequest.DestinationFolderPath, transferRequest.NewFileName)));

                    return false;
                }
            }

            // For a path beginning with Constants.NetworkPathIndicator, the message names the
            // whole folder. Otherwise it names only the drive root, for example "C:\" for
            // "C:\data\out".
            if (_transferManagerHelper.CheckIsDiskSpaceIsLow(transferRequest.DestinationFolderPath))
            {
                if (transferRequest.DestinationFolderPath.StartsWith(Constants.NetworkPathIndicator))
                    OnErrorOccurredEvent(new ErrorOccurredEventArgs(String.Format(LocalizedStrings.LocalizedText081(), transferRequest.DestinationFolderPath, transferRequest.NewFileName)));
                else
                    OnErrorOccurredEvent(new ErrorOccurredEventArgs(String.Format(LocalizedStrings.LocalizedText080(), Path.GetPathRoot(transferRequest.DestinationFolderPath), transferRequest.NewFileName)));

                return false;
            }

            return true;
        }

        /// <summary>
        /// Files and folders follow different naming schemes: files keep their extension after the
        /// number, while folders start from a resource-formatted name.
        /// </summary>
        private static void GenerateNewNameForTransferRequestForLocal(ITransferRequest transferRequest, IFileManager sourceFileManger)
        {
            if (transferRequest.IsFolder)
                GenerateNewNameForTransferRequestForLocalDirectory(transferRequest, sourceFileManger);
            else
                GenerateNewNameForTransferRequestForLocalFile(transferRequest, sourceFileManger);
        }

        private static void GenerateNewNameForTransferRequestForLocalFile(ITransferRequest transferRequest, IFileManager sourceFileManger)
        {
            // The working directory is set to the source folder so that CheckIfFileExists can be
            // given bare names.
            sourceFileManger.ChangeCurrentWorkingDirectory(transferRequest.SourceFolderPath);

            var newFileName = transferRequest.FileName;

            var i = 1;

            // The first candidate is the unchanged FileName, and numbering starts at 1 only once
            // that name is taken. The loop ends only when CheckIfFileExists returns false for a
            // candidate.
            while (sourceFileManger.CheckIfFileExists(newFileName))
            {
                newFileName = GenerateNewFileName(transferRequest, i);
                i++;
            }
            // If the original name is free, NewFileName ends up equal to FileName.
            transferRequest.NewFileName = newFileName;
        }

        /// <summary>
        /// The closing parenthesis is inserted before the extension, and the extension taken from
        /// LastIndexOf already begins with a dot. For "a.txt" and i = 2 the result is "a" +
        /// CopyString + "2" + CloseParenthesisString + ".txt".
        /// </summary>
        private static String GenerateNewFileName(ITransferRequest transferRequest, int i)
        {
            String newFileName;
            // Only the last dot splits name and extension, so "a.tar.gz" keeps "a.tar" as the
            // name. A name with no dot still gets CloseParenthesisString appended.
            if (transferRequest.FileName.Contains('.'))
            {
                // For a name that starts with its only dot, such as ".gitignore", the extension is
                // the whole name and the base is empty, giving CopyString + "1" +
                // CloseParenthesisString + ".gitignore".
                string extension = transferRequest.FileName.Substring(transferRequest.FileName.LastIndexOf('.'));
                string fileName = transferRequest.FileName.Remove(transferRequest.FileName.LastIndexOf('.'));

                // The invariant culture keeps the number in plain ASCII digits whatever the thread
                // culture is.
                newFileName = String.Format(CultureInfo.InvariantCulture, @"{0}{1}{2}{3}{4}", fileName,
                                               Constants.CopyString, i.ToString(CultureInfo.InvariantCulture), Constants.CloseParenthesisString, extension);
            }
            else
                newFileName = String.Format(CultureInfo.InvariantCulture, @"{0}{1}{2}{3}", transferRequest.FileName,
                                               Constants.CopyString, i.ToString(CultureInfo.InvariantCulture), Constants.CloseParenthesisString);

            return newFileName;
        }

        private static void GenerateNewNameForTransferRequestForLocalDirectory(ITransferRequest transferRequest, IFileManager sourceFileManger)
        {
            sourceFileManger.ChangeCurrentWorkingDirectory(transferRequest.SourceFolderPath);

            // The first candidate is Resources.CopyTextForFolder formatted with the folder name,
            // not the folder name itself.
            var newFileName = String.Format(CultureInfo.InvariantCulture, Resources.CopyTextForFolder, transferRequest.FileName);

            var i = 1;

            // If that candidate exists, numbered names are tried from 1 upward. These numbered
            // names are built from FileName and do not reuse the resource text.
            while (sourceFileManger.DirectoryExists(newFileName))
            {
                newFileName = GenerateNewDirectoryName(transferRequest, i);
                i++;
            }
            transferRequest.NewFileName = newFileName;
        }

        /// <summary>
        /// No extension is split off for folders, so "v1.2" with i = 1 becomes "v1.2" + CopyString
        /// + "1" + CloseParenthesisString.
        /// </summary>
        private static String GenerateNewDirectoryName(ITransferRequest transferRequest, int i)
        {
            return String.Format(CultureInfo.InvariantCulture, @"{0}{1}{2}{3}", transferRequest.FileName,
                                             Constants.CopyString, i.ToString(CultureInfo.InvariantCulture), Constants.CloseParenthesisString);
        }

        #endregion

    }
}
