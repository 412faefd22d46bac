/*
 * Checks a pending copy or move request before any data moves, for each pairing of local
 * (including network share) and FTP sides and for copies that stay on one side. Each public entry
 * point runs the same ordered chain: the request's own Validate, connection preconditions,
 * folder-relationship checks, source existence and readability, then destination path length,
 * creation, permissions and free space. Every failure is reported through the ErrorOccurred event
 * and a false result. The request is changed along the way: SourceName tracks the side being
 * blamed, TransferRequestState may become NetworkFailed, and NewFileName may receive a numbered
 * copy name. The checks change the file managers' current working directory, and later relative
 * lookups rely on that order.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;

using Localization.Messages;

using Lookup;

using TransferEngine.FileManager;
using TransferEngine.TransferManagers;
using TransferEngine.TransferManagers.TransferProfiles;

namespace TransferValidation
{
    using TransferEngine.TransferManagers;

    using System.Runtime.CompilerServices;

    /// <summary>
    /// Holds no per-request state; the profile and helper are shared by every request checked
    /// through one instance, and only the event handler list changes after construction.
    /// </summary>
    internal sealed class TransferRequestValidator : ITransferRequestValidator
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TransferRequestValidator(ITransferProfile transferProfile, ITransferManagerHelper transferManagerHelper)
        {
            // One lock object guards both the handler delegate and the raising of the event, so a
            // subscribe or unsubscribe from another thread cannot run during a raise.
            m_syncObj = new object();
            m_transferManagerHelper = transferManagerHelper;
            m_transferProfile = transferProfile;
        }

        #region Implementation of ITransferRequestValidator

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ValidateLocalToLocalTransferRequest(IFileManager sourceFileManager, IFileManager destinationFileManager, ITransferRequest transferRequest)
        {
            // The request checks itself first, before any file manager is touched.
            transferRequest.Validate();
            // SourceName starts as the source side's name; failure branches overwrite it with the
            // name of the side that failed, so whoever handles the error can tell which side it
            // came from.
            transferRequest.SourceName = sourceFileManager.FileManagerName;

            // Connections must be open before any directory change or existence check below, since
            // those calls go through the file managers.
            if (!CheckIfPreConditionsForLocalTransferIsSatisfied(sourceFileManager, destinationFileManager, transferRequest))
                return false;

            // Unlike the same-side entry points, a local-to-local request into its own folder is
            // rejected rather than renamed; the folders are compared by plain string equality.
            if (transferRequest.SourceFolderPath.Equals(transferRequest.DestinationFolderPath))
            {
                RaiseOnErrorOccurred(new ErrorOccurredEventArgs(ResourceStrings.LocalizedString79()));
                return false;
            }

            if (transferRequest.IsFolder)
            {
                string sourceFolderName = Path.Combine(transferRequest.SourceFolderPath, transferRequest.FileName);

                // Rejects copying a folder into itself or a folder below it: with source C:\a and
                // folder b the path is C:\a\b, and a destination of C:\a\b\c starts with that path
                // and a separator, so the request fails; the sibling C:\a\bc passes.
                if ((transferRequest.DestinationFolderPath + Path.DirectorySeparatorChar).StartsWith(sourceFolderName + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                {
                    RaiseOnErrorOccurred(new ErrorOccurredEventArgs(ResourceStrings.LocalizedString79()));
                    return false;
                }
            }

            // The source checks come before the destination checks, and the first failing check
            // ends validation with false.
            if (!CheckIfSourceExists(sourceFileManager, transferRequest))
                return false;

            // The destination checks use NewFileName, not FileName, so the request must already
            // carry the name that will be written.
            return CheckIfDestinationIsValid(destinationFileManager, transferRequest);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ValidateLocalToFtpTransferRequest(IFileManager sourceFileManager, IFileManager destinationFileManager, ITransferRequest transferRequest)
        {
            transferRequest.Validate();
            transferRequest.SourceName = sourceFileManager.FileManagerName;

            if (!CheckIfPreConditionsForLocalTransferIsSatisfied(sourceFileManager, destinationFileManager, transferRequest))
                return false;

            if (!CheckIfSourceExists(sourceFileManager, transferRequest))
                return false;

            if (!CheckIfFtpDestinationIsValid(destinationFileManager, transferRequest))
            {
                // When the FTP destination fails, SourceName is switched to the destination
                // manager's name so the error is attributed to that side.
                transferRequest.SourceName = destinationFileManager.FileManagerName;
                return false;
            }

            return true;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ValidateFtpToLocalTransferRequest(IFileManager sourceFileManager, IFileManager destinationFileManager, ITransferRequest transferRequest)
        {
            transferRequest.Validate();
            transferRequest.SourceName = sourceFileManager.FileManagerName;

            if (!CheckIfPreConditionsForLocalTransferIsSatisfied(sourceFileManager, destinationFileManager, transferRequest))
                return false;

            // An FTP source only gets the directory change and existence checks; the helper's
            // read-permission checks are used only for local sources.
            if (!CheckIfFtpSourceIsValid(sourceFileManager, transferRequest))
                return false;

            if (!CheckIfDestinationIsValid(destinationFileManager, transferRequest))
            {
                // A destination failure is attributed to the destination manager, as in the
                // local-to-FTP case.
                transferRequest.SourceName = destinationFileManager.FileManagerName;
                return false;
            }

            return true;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ValidateFtpToFtpTransferRequest(IFileManager sourceFileManager, IFileManager destinationFileManager, ITransferRequest transferRequest)
        {
            transferRequest.Validate();
            transferRequest.SourceName = sourceFileManager.FileManagerName;
            if (!CheckIfPreConditionsForLocalTransferIsSatisfied(sourceFileManager, destinationFileManager, transferRequest))
                return false;

            if (!CheckIfFtpSourceIsValid(sourceFileManager, transferRequest))
                return false;

            if (!CheckIfFtpDestinationIsValid(destinationFileManager, transferRequest))
            {
                // Same attribution rule as the other mixed entry points: only a destination
                // failure renames SourceName.
                transferRequest.SourceName = destinationFileManager.FileManagerName;
                return false;
            }

            return true;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ValidateSameSideRequestForLocal(IFileManager sourceFileManager, ITransferRequest transferRequest)
        {
            transferRequest.Validate();
            transferRequest.SourceName = sourceFileManager.FileManagerName;
            // The same manager is passed as both source and destination, so the connection checks
            // cover this one side twice.
            if (!CheckIfPreConditionsForLocalTransferIsSatisfied(sourceFileManager, sourceFileManager, transferRequest))
                return false;

            // A copy into its own folder gets a free numbered name in NewFileName instead of an
            // error. This must happen before the destination checks, which test NewFileName.
            if (transferRequest.SourceFolderPath == transferRequest.DestinationFolderPath)
                RenameFileOrFolderBasedUponType(transferRequest, sourceFileManager);

            if (transferRequest.IsFolder)
            {
                // In the same-folder case this check cannot fire, because the destination folder
                // is shorter than the source folder joined with the item name.
                string sourceFolderName = Path.Combine(transferRequest.SourceFolderPath, transferRequest.FileName);

                if ((transferRequest.DestinationFolderPath + Path.DirectorySeparatorChar).StartsWith(sourceFolderName + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                {
                    RaiseOnErrorOccurred(new ErrorOccurredEventArgs(ResourceStrings.LocalizedString79()));
                    return false;
                }
            }

            if (!CheckIfSourceExists(sourceFileManager, transferRequest))
                return false;

            // The source manager doubles as the destination, since both ends are the same store.
            return CheckIfDestinationIsValid(sourceFileManager, transferRequest);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ValidateSameSideRequestForFtp(IFileManager sourceFileManager, ITransferRequest transferRequest)
        {
            transferRequest.Validate();
            transferRequest.SourceName = sourceFileManager.FileManagerName;
            if (!CheckIfPreConditionsForLocalTransferIsSatisfied(sourceFileManager, sourceFileManager, transferRequest))
                return false;

            if (transferRequest.SourceFolderPath == transferRequest.DestinationFolderPath)
                RenameFileOrFolderBasedUponType(transferRequest, sourceFileManager);

            if (transferRequest.IsFolder)
            {
                // Uses the manager's own CombinePath rather than Path.Combine, so the joined path
                // follows that manager's path form.
                string sourceFolderName = sourceFileManager.CombinePath(transferRequest.SourceFolderPath, transferRequest.FileName);

                if ((transferRequest.DestinationFolderPath + "/").StartsWith(sourceFolderName + "/", StringComparison.Ordinal))
                {
                    RaiseOnErrorOccurred(new ErrorOccurredEventArgs(ResourceStrings.LocalizedString79()));
                    return false;
                }
            }

            if (!CheckIfFtpSourceIsValid(sourceFileManager, transferRequest))
                return false;

            return CheckIfFtpDestinationIsValid(sourceFileManager, transferRequest);
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckIfSourceExists(IFileManager sourceFileManager, ITransferRequest transferRequest)
        {
            // Changing to the source folder both tests that it is reachable and makes the later
            // lookups by the bare FileName resolve inside it; IsErrorOccurred is the only failure
            // signal read from the change.
            sourceFileManager.ChangeCurrentWorkingDirectory(transferRequest.SourceFolderPath);
            if (sourceFileManager.IsErrorOccurred)
            {
                RaiseOnErrorOccurred(new ErrorOccurredEventArgs(string.Format(ResourceStrings.LocalizedString78(), transferRequest.SourceFolderPath, transferRequest.FileName)));
                return false;
            }

            // Read permission on the containing folder is required before the item itself is
            // looked at.
            if (!m_transferManagerHelper.IsReadPermissionAvailable(transferRequest.SourceFolderPath))
            {
                RaiseOnErrorOccurred(new ErrorOccurredEventArgs(string.Format(ResourceStrings.LocalizedString78(), transferRequest.SourceFolderPath, transferRequest.FileName)));
                return false;
            }


            // Folders and files use different existence calls and different error messages.
            if (transferRequest.IsFolder)
            {
                if (!CheckIfDirectoryExistsGivenFileManager(sourceFileManager, transferRequest))
                    return false;
            }
            else
            {
                if (!CheckIfFileExistsForGivenFileManager(sourceFileManager, transferRequest))
                    return false;
            }

            return true;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckIfDirectoryExistsGivenFileManager(IFileManager sourceFileManager, ITransferRequest transferRequest)
        {
            // FileName is relative here, resolved against the working directory that
            // CheckIfSourceExists set just before, so this must not be called on its own.
            if (!sourceFileManager.DirectoryExists(transferRequest.FileName))
            {
                RaiseOnErrorOccurred(new ErrorOccurredEventArgs(string.Format(ResourceStrings.LocalizedString78(), sourceFileManager.CurrentSelectedDirectory, transferRequest.FileName)));
                return false;
            }

            // The permission test uses the full path built from the request rather than the
            // manager's working directory.
            if (!m_transferManagerHelper.IsReadPermissionAvailable(Path.Combine(transferRequest.SourceFolderPath, transferRequest.FileName)))
            {
                RaiseOnErrorOccurred(new ErrorOccurredEventArgs(string.Format(ResourceStrings.LocalizedString78(), sourceFileManager.CurrentSelectedDirectory, transferRequest.FileName)));
                return false;
            }

            return true;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckIfFileExistsForGivenFileManager(IFileManager sourceFileManager, ITransferRequest transferRequest)
        {
            if (!sourceFileManager.CheckIfFileExists(transferRequest.FileName))
            {
                RaiseOnErrorOccurred(new ErrorOccurredEventArgs(string.Format(ResourceStrings.LocalizedString74(), sourceFileManager.CurrentSelectedDirectory, transferRequest.FileName)));
                return false;
            }

            // Files use the helper's file-level permission call instead of the folder one.
            if (!m_transferManagerHelper.IsReadPermissionAvailableForFile(Path.Combine(transferRequest.SourceFolderPath, transferRequest.FileName)))
            {
                RaiseOnErrorOccurred(new ErrorOccurredEventArgs(string.Format(ResourceStrings.LocalizedString74(), sourceFileManager.CurrentSelectedDirectory, transferRequest.FileName)));
                return false;
            }
            return true;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckIfFtpSourceIsValid(IFileManager sourceFileManager, ITransferRequest transferRequest)
        {
            // The same directory change as the local check, but without the helper's permission
            // tests.
            sourceFileManager.ChangeCurrentWorkingDirectory(transferRequest.SourceFolderPath);
            if (sourceFileManager.IsErrorOccurred)
            {
                RaiseOnErrorOccurred(new ErrorOccurredEventArgs(string.Format(ResourceStrings.LocalizedString78(), transferRequest.SourceFolderPath, transferRequest.FileName)));
                return false;
            }

            if (transferRequest.IsFolder)
            {
                if (!sourceFileManager.DirectoryExists(transferRequest.FileName))
                {
                    RaiseOnErrorOccurred(new ErrorOccurredEventArgs(string.Format(ResourceStrings.LocalizedString78(), transferRequest.SourceFolderPath, transferRequest.FileName)));
                    return false;
                }
            }
            else
            {
                if (!sourceFileManager.CheckIfFileExists(transferRequest.FileName))
                {
                    RaiseOnErrorOccurred(new ErrorOccurredEventArgs(string.Format(ResourceStrings.LocalizedString74(), transferRequest.SourceFolderPath, transferRequest.FileName)));
                    return false;
                }
            }
            return true;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckIfFtpDestinationIsValid(IFileManager destinationFileManager, ITransferRequest transferRequest)
        {
            // The path is joined by the manager itself; more than 200 characters is rejected, a
            // lower limit than the 247 used for local destinations.
            if (destinationFileManager.CombinePath(transferRequest.DestinationFolderPath, transferRequest.NewFileName).Length > 200)
            {
                RaiseOnErrorOccurred(new ErrorOccurredEventArgs(ResourceStrings.LocalizedString73()));
                return false;
            }

            // Creates the destination folder when absent; on failure the manager's own last error
            // text is passed on unchanged.
            if (!destinationFileManager.CreateDirectoryIfNotExist(transferRequest.DestinationFolderPath))
            {
                RaiseOnErrorOccurred(new ErrorOccurredEventArgs(destinationFileManager.PreviousErrorMessage));
                return false;
            }

            return true;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckIfDestinationIsValid(IFileManager destinationFileManager, ITransferRequest transferRequest)
        {
            // The full target uses NewFileName, so for a same-folder copy this is the numbered
            // name.
            string destinationFilePath = destinationFileManager.CombinePath(transferRequest.DestinationFolderPath, transferRequest.NewFileName);

            // A null combined path skips the length test but is still passed to the directory
            // check below.
            if ((destinationFilePath != null) && destinationFilePath.Length > 247)
            {
                RaiseOnErrorOccurred(new ErrorOccurredEventArgs(ResourceStrings.LocalizedString73()));
                return false;
            }

            if (!destinationFileManager.CreateDirectoryIfNotExist(transferRequest.DestinationFolderPath))
            {
                // Picks between two messages: one naming only the folder when the manager's last
                // error equals a specific lookup string, otherwise the general message naming
                // folder and file.
                string error = destinationFileManager.PreviousErrorMessage != null && destinationFileManager.PreviousErrorMessage.Equals(KeyTable.GetString(1082)) ? string.Format(ResourceStrings.LocalizedString75(), transferRequest.DestinationFolderPath)
                                                                                                                        : string.Format(ResourceStrings.LocalizedString72(), transferRequest.DestinationFolderPath, transferRequest.NewFileName);
                RaiseOnErrorOccurred(new ErrorOccurredEventArgs(error));
                return false;
            }

            // Both write and read permission on the destination folder are required; failing
            // either gives the same message.
            if (!m_transferManagerHelper.IsWritePermissionAvailable(transferRequest.DestinationFolderPath))
            {
                RaiseOnErrorOccurred(new ErrorOccurredEventArgs(string.Format(ResourceStrings.LocalizedString72(), transferRequest.DestinationFolderPath, transferRequest.NewFileName)));
                return false;
            }

            if (!m_transferManagerHelper.IsReadPermissionAvailable(transferRequest.DestinationFolderPath))
            {
                RaiseOnErrorOccurred(new ErrorOccurredEventArgs(string.Format(ResourceStrings.LocalizedString72(), transferRequest.DestinationFolderPath, transferRequest.NewFileName)));
                return false;
            }

            // When the target name already exists as a folder, that folder must also be writable
            // and readable; an existing file with that name gets no extra check here.
            if (destinationFileManager.DirectoryExists(destinationFilePath))
            {
                if (!m_transferManagerHelper.IsWritePermissionAvailable(destinationFilePath))
                {
                    RaiseOnErrorOccurred(new ErrorOccurredEventArgs(string.Format(ResourceStrings.LocalizedString72(), transferRequest.DestinationFolderPath, transferRequest.NewFileName)));

                    return false;
                }

                if (!m_transferManagerHelper.IsReadPermissionAvailable(destinationFilePath))
                {
                    RaiseOnErrorOccurred(new ErrorOccurredEventArgs(string.Format(ResourceStrings.LocalizedString72(), transferRequest.DestinationFolderPath, transferRequest.NewFileName)));

                    return false;
                }
            }

            // Low disk space fails the request. If the folder path starts with a specific lookup
            // string, the message shows the full folder path; otherwise it shows only the root,
            // e.g. D:\data\out gives D:\.
            if (m_transferManagerHelper.CheckIsDiskSpaceIsLow(transferRequest.DestinationFolderPath))
            {
                if (transferRequest.DestinationFolderPath.StartsWith(KeyTable.GetString(432)))
                    RaiseOnErrorOccurred(new ErrorOccurredEventArgs(string.Format(ResourceStrings.LocalizedString77(), transferRequest.DestinationFolderPath, transferRequest.NewFileName)));
                else
                    RaiseOnErrorOccurred(new ErrorOccurredEventArgs(string.Format(ResourceStrings.LocalizedString76(), Path.GetPathRoot(transferRequest.DestinationFolderPath), transferRequest.NewFileName)));
                return false;
            }

            return true;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckIfPreConditionsForLocalTransferIsSatisfied(IFileManager sourceFileManager, IFileManager destinationFileManager, ITransferRequest transferRequest)
        {
            // Local source on a network path with a closed connection: a notice is raised, then
            // one attempt is made to open the connection for the source folder.
            if (sourceFileManager is ILocalFileManager)
            {
                ILocalFileManager localFileManager = sourceFileManager as ILocalFileManager;
                if (m_transferManagerHelper.IsNetworkPath(transferRequest.SourceFolderPath))
                {
                    if (!localFileManager.IsConnectionOpen())
                    {
                        transferRequest.SourceName = localFileManager.FileManagerName;
                        RaiseOnErrorOccurred(new ErrorOccurredEventArgs(ResourceStrings.LocalizedString04()));
                        bool succeeded = localFileManager.OpenConnection(transferRequest.SourceFolderPath);
                        if (!succeeded)
                        {
                            transferRequest.TransferRequestState = TransferRequestState.NetworkFailed;
                            // A failed open ends validation here; after a successful one the
                            // destination connection checks below still run.
                            return false;
                        }
                    }
                }
            }

            // An FTP source must be connected, or validation stops here.
            if (sourceFileManager is IFtpFileManager && !CheckIfSourceFileManagerIsConnected(sourceFileManager, transferRequest)) return false;

            if (destinationFileManager is ILocalFileManager)
            {
                ILocalFileManager localFileManager = destinationFileManager as ILocalFileManager;
                // Local destination on a network path: the same notice and open attempt, but a
                // failure only marks the request NetworkFailed and checking continues.
                if (m_transferManagerHelper.IsNetworkPath(transferRequest.DestinationFolderPath))
                {
                    if (!destinationFileManager.IsConnectionOpen())
                    {
                        transferRequest.SourceName = localFileManager.FileManagerName;
                        RaiseOnErrorOccurred(new ErrorOccurredEventArgs(ResourceStrings.LocalizedString04()));
                        bool succeeded = localFileManager.OpenConnection(transferRequest.DestinationFolderPath);
                        if (!succeeded)
                            transferRequest.TransferRequestState = TransferRequestState.NetworkFailed;
                    }
                }
            }

            // A local destination always passes this last step; only an FTP destination can still
            // fail here.
            if (destinationFileManager is IFtpFileManager && !CheckIfDestinationFileManagerIsConnected(destinationFileManager, transferRequest)) return false;
            return true;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckIfDestinationFileManagerIsConnected(IFileManager destinationFileManager, ITransferRequest transferRequest)
        {
            // The as-cast gives null for a non-FTP manager, which passes; an already open
            // connection also passes without any action.
            IFtpFileManager destinationFtpFileManager = destinationFileManager as IFtpFileManager;
            if (destinationFtpFileManager != null && !destinationFtpFileManager.IsConnectionOpen())
            {
                bool status = false;
                transferRequest.SourceName = destinationFtpFileManager.FileManagerName;
                // The profile's sides swap with direction. For Left or LeftToRight the destination
                // manager connects with DestinationFolder settings, for RightToLeft or Right with
                // SourceFolder settings. Any other direction leaves status false and fails.
                switch (transferRequest.TransferDirection)
                {
                    case TransferDirection.Left:
                    case TransferDirection.LeftToRight:
                        // A quick attempt comes first; success returns at once without raising
                        // anything.
                        if (destinationFtpFileManager.OpenConnectionDoNotRetry(m_transferProfile.DestinationFolder.FtpSettings))
                            return true;
                        // Only a network failure or a full connection limit leads to a notice and
                        // a second attempt through OpenConnection; any other status fails straight
                        // away.
                        if (destinationFtpFileManager.ConnectionStatus == ConnectionStatus.NetworkFailure || destinationFtpFileManager.ConnectionStatus == ConnectionStatus.MaxNoOfConnectionsReached)
                        {
                            RaiseOnErrorOccurred(new ErrorOccurredEventArgs(ResourceStrings.LocalizedString03()));
                            status = destinationFtpFileManager.OpenConnection(m_transferProfile.DestinationFolder.FtpSettings);
                        }
                        break;
                    case TransferDirection.RightToLeft:
                    case TransferDirection.Right:
                        if (destinationFtpFileManager.OpenConnectionDoNotRetry(m_transferProfile.SourceFolder.FtpSettings))
                            return true;
                        if (destinationFtpFileManager.ConnectionStatus == ConnectionStatus.NetworkFailure || destinationFtpFileManager.ConnectionStatus == ConnectionStatus.MaxNoOfConnectionsReached)
                        {
                            RaiseOnErrorOccurred(new ErrorOccurredEventArgs(ResourceStrings.LocalizedString03()));
                            status = destinationFtpFileManager.OpenConnection(m_transferProfile.SourceFolder.FtpSettings);
                        }
                        break;
                }
                // On failure the manager's last error is raised. A rejected SSL certificate leaves
                // the request's state unchanged, while any other cause marks it NetworkFailed.
                if (!status)
                {
                    RaiseOnErrorOccurred(new ErrorOccurredEventArgs(destinationFtpFileManager.PreviousErrorMessage));
                    if (destinationFtpFileManager.ConnectionStatus != ConnectionStatus.SSLCertificateRejected)
                        transferRequest.TransferRequestState = TransferRequestState.NetworkFailed;
                }
                return status;
            }
            return true;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckIfSourceFileManagerIsConnected(IFileManager sourceFileManager, ITransferRequest transferRequest)
        {
            IFtpFileManager sourceFtpFileManager = sourceFileManager as IFtpFileManager;
            if (sourceFtpFileManager != null && !sourceFtpFileManager.IsConnectionOpen())
            {
                transferRequest.SourceName = sourceFtpFileManager.FileManagerName;
                bool status = false;
                // Mirrors the destination method with the settings reversed: Left or LeftToRight
                // uses SourceFolder settings, RightToLeft or Right uses DestinationFolder
                // settings.
                switch (transferRequest.TransferDirection)
                {
                    case TransferDirection.Left:
                    case TransferDirection.LeftToRight:
                        if (sourceFtpFileManager.OpenConnectionDoNotRetry(m_transferProfile.SourceFolder.FtpSettings))
                            return true;
                        if (sourceFtpFileManager.ConnectionStatus == ConnectionStatus.NetworkFailure || sourceFtpFileManager.ConnectionStatus == ConnectionStatus.MaxNoOfConnectionsReached)
                        {
                            RaiseOnErrorOccurred(new ErrorOccurredEventArgs(ResourceStrings.LocalizedString03()));
                            status = sourceFtpFileManager.OpenConnection(m_transferProfile.SourceFolder.FtpSettings);
                        }
                        break;
                    case TransferDirection.RightToLeft:
                    case TransferDirection.Right:
                        if (sourceFtpFileManager.OpenConnectionDoNotRetry(m_transferProfile.DestinationFolder.FtpSettings))
                            return true;
                        if (sourceFtpFileManager.ConnectionStatus == ConnectionStatus.NetworkFailure || sourceFtpFileManager.ConnectionStatus == ConnectionStatus.MaxNoOfConnectionsReached)
                        {
                            RaiseOnErrorOccurred(new ErrorOccurredEventArgs(ResourceStrings.LocalizedString03()));
                            status = sourceFtpFileManager.OpenConnection(m_transferProfile.DestinationFolder.FtpSettings);
                        }
                        break;
                }
                // Same failure reporting as the destination side: the last error is raised, and
                // the state is marked NetworkFailed unless the certificate was rejected.
                if (!status)
                {
                    RaiseOnErrorOccurred(new ErrorOccurredEventArgs(sourceFtpFileManager.PreviousErrorMessage));
                    if (sourceFtpFileManager.ConnectionStatus != ConnectionStatus.SSLCertificateRejected)
                        transferRequest.TransferRequestState = TransferRequestState.NetworkFailed;
                }
                return status;
            }
            return true;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RenameFileOrFolderBasedUponType(ITransferRequest transferRequest, IFileManager sourceFileManager)
        {
            // Folders and files follow different naming schemes, so the choice is made on
            // IsFolder.
            if (transferRequest.IsFolder)
                RenameFolderName(transferRequest, sourceFileManager);
            else
                RenameFileName(transferRequest, sourceFileManager);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RenameFileName(ITransferRequest transferRequest, IFileManager sourceFileManager)
        {
            // The working directory is set to the source folder, which is also the destination
            // here, so the relative existence checks look in the right place.
            sourceFileManager.ChangeCurrentWorkingDirectory(transferRequest.SourceFolderPath);
            string fileName = transferRequest.FileName;
            int count = 1;
            // Starts with the unchanged name, then tries counter 1, 2, and so on until a name is
            // free. Each candidate is rebuilt from the original FileName, so numbers do not stack.
            // If a.txt and its counter-1 name both exist, the counter-2 name is chosen.
            while (sourceFileManager.CheckIfFileExists(fileName))
            {
                fileName = RenameToCopyNumberedFile(transferRequest, count);
                count++;
            }
            // With no clash, NewFileName is just FileName unchanged.
            transferRequest.NewFileName = fileName;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string RenameToCopyNumberedFile(ITransferRequest transferRequest, int counter)
        {
            string fileName;
            string extension;
            string filenameWithoutExtension;
            // Splits at the last dot, so report.tar.gz gives base report.tar and extension .gz;
            // the counter goes between them, which keeps the extension last. A name like .cfg
            // gives an empty base.
            if (transferRequest.FileName.Contains('.'))
            {
                extension = transferRequest.FileName.Substring(transferRequest.FileName.LastIndexOf('.'));
                filenameWithoutExtension = transferRequest.FileName.Remove(transferRequest.FileName.LastIndexOf('.'));
                fileName = string.Format(CultureInfo.InvariantCulture, KeyTable.GetString(2838), filenameWithoutExtension, KeyTable.GetString(2874), counter.ToString(CultureInfo.InvariantCulture), KeyTable.GetString(2880), extension);

            }
            else
                fileName = string.Format(CultureInfo.InvariantCulture, KeyTable.GetString(2886), transferRequest.FileName, KeyTable.GetString(2874), counter.ToString(CultureInfo.InvariantCulture), KeyTable.GetString(2880));
            return fileName;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RenameFolderName(ITransferRequest transferRequest, IFileManager sourceFileManager)
        {
            sourceFileManager.ChangeCurrentWorkingDirectory(transferRequest.SourceFolderPath);
            // Unlike files, the first folder candidate is already a formatted variant of the name,
            // not the name itself; numbered names are tried only if that variant exists.
            string fileName = string.Format(CultureInfo.InvariantCulture, KeyTable.GetString(2916), transferRequest.FileName);
            int count = 1;
            while (sourceFileManager.DirectoryExists(fileName))
            {
                // Numbered folder names never split at a dot, so a folder named v1.2 keeps its
                // full name before the counter.
                fileName = RenameToCopyNumberedFileOrFolder(transferRequest, count);
                count++;
            }
            transferRequest.NewFileName = fileName;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string RenameToCopyNumberedFileOrFolder(ITransferRequest transferRequest, int counter)
        {
            // Builds the same pattern as the extension-less file branch, from the original
            // FileName each time.
            return string.Format(CultureInfo.InvariantCulture, KeyTable.GetString(2886), transferRequest.FileName, KeyTable.GetString(2874), counter.ToString(CultureInfo.InvariantCulture), KeyTable.GetString(2880));
        }

        /// <summary>
        /// The custom accessors take the same lock as the raise, so handler changes and raises
        /// never overlap.
        /// </summary>
        public event System.EventHandler<ErrorOccurredEventArgs> ErrorOccurred
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                lock (m_syncObj)
                {
                    m_ev_ErrorOccurred += value;
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                lock (m_syncObj)
                {
                    m_ev_ErrorOccurred -= value;
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RaiseOnErrorOccurred(ErrorOccurredEventArgs errorOccurredEventArgs)
        {
            // Handlers run synchronously on the validating thread while the lock is held. With no
            // subscribers the error text is dropped, and only the false result remains.
            lock (m_syncObj)
            {
                if (m_ev_ErrorOccurred != null)
                    m_ev_ErrorOccurred(this, errorOccurredEventArgs);
            }
        }
        System.EventHandler<ErrorOccurredEventArgs> m_ev_ErrorOccurred;
        readonly object m_syncObj;
        /// <summary>
        /// Supplies network-path detection, read and write permission tests and the low-disk-space
        /// test used for local paths.
        /// </summary>
        readonly ITransferManagerHelper m_transferManagerHelper;
        /// <summary>
        /// Supplies the FTP settings for both sides, chosen by transfer direction when a connection
        /// has to be opened.
        /// </summary>
        readonly ITransferProfile m_transferProfile;
    }
}
