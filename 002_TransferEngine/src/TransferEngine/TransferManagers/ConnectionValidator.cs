/*
 * Decides whether a transfer request can go ahead by checking the file manager on each side that
 * the request's direction involves. If a connection is not already open, it tries to open one.
 * Local managers get folder-path checks. FTP managers get connection checks, using the FTP
 * settings from the profile's source or destination folder. Each failure is reported through
 * LogMessageArrived, and one lock guards subscribing, unsubscribing and raising that event.
 */
using System;
using TransferEngine.FileManager;
using TransferEngine.FileManager.Settings;
using TransferEngine.TransferManagers.TransferProfiles;

namespace TransferEngine.TransferManagers
{
    public sealed class ConnectionValidator : IConnectionValidator
    {
        private readonly ITransferProfile transferProfile;        
        EventHandler<LogArrivedEventArgs>? logMessageArrived;
        /// <summary>
        /// One lock shared by the event's add, remove and raise, so the delegate is never changed
        /// while it is being read or invoked.
        /// </summary>
        private readonly object logMessageArrivedLock;

        public ConnectionValidator(ITransferProfile transferProfile)
        {
            logMessageArrivedLock = new object();
            this.transferProfile = transferProfile;
        }

        /// <summary>
        /// Returns true as soon as one check decides the outcome, so later blocks run only when an
        /// earlier block returned nothing. A Left request whose left manager is not local falls
        /// through to the blocks for Left and RightToLeft. Unmatched directions or
        /// manager types return false.
        /// </summary>
        public bool IsConnected(ITransferRequest transferRequest, IFileManager? leftFileManager, IFileManager? rightFileManager)
        {
            if (transferRequest.TransferDirection == TransferDirection.Left || transferRequest.TransferDirection == TransferDirection.LeftToRight)
            {
                // For a Left request with a local left manager, that one manager must reach both
                // the source and destination folders, and its answer is final.
                if (leftFileManager is ILocalFileManager && transferRequest.TransferDirection == TransferDirection.Left)
                    return IsLocalProcessable(transferRequest, leftFileManager as ILocalFileManager);

                // A reachable local or FTP source does not return here, so the right side is still
                // checked for LeftToRight.
                if (leftFileManager is ILocalFileManager && !IsLocalPathConnectable(leftFileManager as ILocalFileManager, transferRequest.SourceFolderPath, transferRequest.FileName))
                    return false;

                // An FTP manager on the left side is always checked with the profile's
                // source-folder settings.
                if (leftFileManager is IFtpFileManager && !IsAvailableFtp(leftFileManager as IFtpFileManager, transferProfile.SourceFolder.FtpSettings))
                    return false;
            }

            if (transferRequest.TransferDirection == TransferDirection.Right || transferRequest.TransferDirection == TransferDirection.LeftToRight)
            {
                // For a Right request with a local right manager, that manager alone is checked
                // against both folders.
                if (rightFileManager is ILocalFileManager && transferRequest.TransferDirection == TransferDirection.Right)
                    return IsLocalProcessable(transferRequest, rightFileManager as ILocalFileManager);

                // For LeftToRight, a local or FTP right manager gives the final answer here. That
                // leaves LeftToRight no later block, so it can only end in false below.
                if (rightFileManager is ILocalFileManager)
                    return IsLocalPathConnectable(rightFileManager as ILocalFileManager, transferRequest.DestinationFolderPath, transferRequest.FileName);

                if (rightFileManager is IFtpFileManager)
                    return IsAvailableFtp(rightFileManager as IFtpFileManager, transferProfile.DestinationFolder.FtpSettings);
            }

            if (transferRequest.TransferDirection == TransferDirection.Right || transferRequest.TransferDirection == TransferDirection.RightToLeft)
            {
                if (rightFileManager is ILocalFileManager && transferRequest.TransferDirection == TransferDirection.Left)
                    return IsLocalProcessable(transferRequest, rightFileManager as ILocalFileManager);

                // For RightToLeft, the right manager is the source side and is checked against
                // SourceFolderPath. The next block then checks the left manager as the
                // destination.
                if (rightFileManager is ILocalFileManager && !IsLocalPathConnectable(rightFileManager as ILocalFileManager, transferRequest.SourceFolderPath, transferRequest.FileName))
                    return false;

                // A right-side FTP manager uses the destination-folder settings even when it is
                // the source of a RightToLeft transfer.
                if (rightFileManager is IFtpFileManager && !IsAvailableFtp(rightFileManager as IFtpFileManager, transferProfile.DestinationFolder.FtpSettings))
                    return false;
            }

            if (transferRequest.TransferDirection == TransferDirection.Left || transferRequest.TransferDirection == TransferDirection.RightToLeft)
            {
                if (leftFileManager is ILocalFileManager && transferRequest.TransferDirection == TransferDirection.Right)
                    return IsLocalProcessable(transferRequest, leftFileManager as ILocalFileManager);

                // A local left manager is checked against DestinationFolderPath, and its result
                // ends the method. For example, RightToLeft with a reachable local right and a
                // local left gives the left manager's destination check.
                if (leftFileManager is ILocalFileManager)
                    return IsLocalPathConnectable(leftFileManager as ILocalFileManager, transferRequest.DestinationFolderPath, transferRequest.FileName);

                if (leftFileManager is IFtpFileManager)
                    return IsAvailableFtp(leftFileManager as IFtpFileManager, transferProfile.SourceFolder.FtpSettings);
            }

            // Reached when no check decided the outcome. One case is LeftToRight whose right
            // manager is neither local nor FTP. Another is a direction matching none of the
            // blocks.
            return false;
        }

        /// <summary>
        /// An open connection counts as available straight away. Otherwise OpenConnection is tried
        /// with the given settings. If it fails, the manager's PreviousErrorMessage is logged as an
        /// error. Callers pass the result of an 'as' cast made after a matching 'is' test, so the
        /// argument is not null.
        /// </summary>
        private bool IsAvailableFtp(IFtpFileManager? ftpFileManager, IFtpConnectionSettings ftpSettings)
        {
            if (ftpFileManager!.IsConnectionOpen())
                return true;

            if (ftpFileManager.OpenConnection(ftpSettings))
                return true;
            
            OnLogMessageArrived(new LogArrivedEventArgs(ftpFileManager.PreviousErrorMessage!, LogMessageType.Error, ftpFileManager.FileManagerName));

            return false;
        }

        /// <summary>
        /// Both folders must be reachable. Because &amp;&amp; short-circuits, a failed source check
        /// skips the destination check and its log message.
        /// </summary>
        private bool IsLocalProcessable(ITransferRequest transferRequest, ILocalFileManager? localFileManager) 
            => IsLocalPathConnectable(localFileManager, transferRequest.SourceFolderPath, transferRequest.FileName) && IsLocalPathConnectable(localFileManager, transferRequest.DestinationFolderPath, transferRequest.FileName);

        /// <summary>
        /// A failure is logged only after CanConnectTo and OpenConnection have both returned false.
        /// The message names the path and the file.
        /// </summary>
        private bool IsLocalPathConnectable(ILocalFileManager? localFileManager, string path, string fileName)
        {
            if (localFileManager!.CanConnectTo(path))
                return true;
            if (localFileManager.OpenConnection(path))
                return true;

            OnLogMessageArrived(new LogArrivedEventArgs($"\"{path}\" unavailable. the connection to {fileName} will be closed.", LogMessageType.Error, localFileManager.FileManagerName));
            return false;
        }

        public event EventHandler<LogArrivedEventArgs>? LogMessageArrived
        {
            add
            {
                lock (logMessageArrivedLock)
                {
                    logMessageArrived += value;
                }

            }
            remove
            {
                lock (logMessageArrivedLock)
                {
                    logMessageArrived -= value;
                }
            }
        }

        /// <summary>
        /// Handlers run while the lock is held, so a thread adding or removing a handler waits
        /// until every handler has returned.
        /// </summary>
        private void OnLogMessageArrived(LogArrivedEventArgs eventArgs)
        {
            lock (logMessageArrivedLock)
            {
                if (logMessageArrived is not null)
                    logMessageArrived(this, eventArgs);
            }
        }
    }
}
