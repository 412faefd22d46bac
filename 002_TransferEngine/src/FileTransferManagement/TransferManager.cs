/*
 * Runs copy, move and delete requests for one transfer profile between two file managers: the left
 * side, built from the profile's SourceFolder, and the right side, built from its
 * DestinationFolder. Each side can be local or FTP-family. ProcessTransferRequest checks the
 * connection, then hands the request to a per-direction method. That method picks a validator and
 * processor pair from the concrete kinds of the two managers, and after a successful file move it
 * deletes the source file. Events from the validator, the processor, the connection validator and
 * the file managers come back through handlers. These write state, error text and progress into
 * CurrentTransferRequest and re-raise log and directory-expanded events. CurrentTransferRequest
 * and TransferManagerState are written both by the request flow and by those callbacks.
 * StopTransfer marks the manager Stopped, and ResetTransferManagerState must run before further
 * requests are accepted.
 */
namespace FileTransferManagement
{
    using System;
    using System.ComponentModel;
    using System.Threading;
    using App.Resources;
    using TransferEngine.FileManager;
    using TransferEngine.FileManager.Settings;
    using TransferEngine.TransferManagers;
    using TransferEngine.TransferManagers.TransferProfiles;

    /// <summary>
    /// Holds the two sides of a transfer and the shared request and manager state. It is disposable
    /// because it subscribes to events on the file managers and owns them: Dispose disposes both.
    /// </summary>
    internal sealed class TransferManager : ITransferManager, IDisposable
    {
        /// <summary>
        /// Re-raised when the request processor reports an expanded directory. Adding and removing
        /// handlers are serialized on directoryExpandedLock, the same lock held while the event is
        /// raised.
        /// </summary>
        public event EventHandler<DirectoryExpandedEventArgs> DirectoryExpanded
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                lock (directoryExpandedLock)
                {
                    this.directoryExpanded += value;
                }
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                lock (directoryExpandedLock)
                {
                    this.directoryExpanded -= value;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnDirectoryExpanded(DirectoryExpandedEventArgs e)
        {
            // Handlers run while this lock is held, so a handler added or removed from another
            // thread waits until the invocation returns. Testing for null inside the lock means
            // the delegate cannot become null between the test and the call.
            lock (directoryExpandedLock)
            {
                if (this.directoryExpanded != null)
                {
                    this.directoryExpanded(this, e);
                }
            }
        }

        /// <summary>
        /// Carries error lines from the request validator, the processor, the connection validator
        /// and the network-failure notices. Subscriptions are guarded by logMessageLock in the same
        /// way as DirectoryExpanded.
        /// </summary>
        public event EventHandler<LogArrivedEventArgs> LogMessageArrived
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                lock (logMessageLock)
                {
                    this.logMessageArrived += value;
                }
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                lock (logMessageLock)
                {
                    this.logMessageArrived -= value;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnLogMessageArrived(LogArrivedEventArgs e)
        {
            // As with OnDirectoryExpanded, subscribers are called under the lock, so they run one
            // event at a time for this manager.
            lock (logMessageLock)
            {
                if (this.logMessageArrived != null)
                {
                    this.logMessageArrived(this, e);
                }
            }
        }

        /// <summary>
        /// Source side. The profile-only constructor builds it from the profile's SourceFolder; the
        /// other constructors take it as an argument. DeleteSourceAfterMove deletes from this side
        /// for Left and LeftToRight requests.
        /// </summary>
        public IFileManager LeftFileManager { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Destination side. It is null when the profile has no DestinationFolder, which is why
        /// most members test it before use. In the single-manager constructor it is the same
        /// instance as LeftFileManager.
        /// </summary>
        public IFileManager RightFileManager { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }

        public ITransferProfile TransferProfile { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Moves through Running while a request is processed and back to Idle afterwards.
        /// StopTransfer sets Stopping and then Stopped. Connection problems set UnableToConnect.
        /// </summary>
        public TransferManagerState TransferManagerState { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// The request that every event handler writes into. ProcessTransferRequest sets it before
        /// the connection check, so callbacks raised during validation already target the new
        /// request.
        /// </summary>
        public ITransferRequest CurrentTransferRequest { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set; }

        public bool IsBusy { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Read by OnServerCertificateAuthenticationRequested: while false, the FTPS
        /// server-certificate check is cancelled.
        /// </summary>
        public bool IsCertificateValidatedByUser { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal TransferManager(ITransferProfile transferProfile)
        {
            this.directoryExpandedLock = new object();
            this.logMessageLock = new object();
            // Created before the null check, so the factory runs even when the constructor then
            // throws.
            this.transferRequestProcessor = TransferManagerFactory.CreateTransferRequestProcessor();
            if (transferProfile == null)
                throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(8650));
            this.TransferProfile = transferProfile;
            this.transferRequestValidator = TransferManagerFactory.CreateTransferRequestValidator(transferProfile);
            this.IsCertificateValidatedByUser = false;
            // Must run before SubscribeEvents, which attaches handlers to LeftFileManager and so
            // needs it assigned.
            this.CreateFileManagers();
            // Every collaborator used by SubscribeEvents (validator, processor, file managers,
            // connection validator) is assigned before the next call.
            this.connectionValidator = new ConnectionValidator(transferProfile);
            this.SubscribeEvents();
        }

        /// <summary>
        /// Gives both sides the same manager instance. SubscribeEvents then attaches the left and
        /// right progress handlers and two ConnectionStatusChanged subscriptions to that one
        /// object. PropertyChanged is hooked only in CreateFileManagers, so an injected manager
        /// does not drive the Resumed state.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal TransferManager(ITransferProfile transferProfile, IFileManager fileManager)
        {
            this.directoryExpandedLock = new object();
            this.logMessageLock = new object();
            this.transferRequestProcessor = TransferManagerFactory.CreateTransferRequestProcessor();
            if (transferProfile == null)
                throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(8650));
            if (fileManager == null)
                throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(8684));
            this.TransferProfile = transferProfile;
            this.LeftFileManager = this.RightFileManager = fileManager;
            this.transferRequestValidator = TransferManagerFactory.CreateTransferRequestValidator(transferProfile);
            this.connectionValidator = new ConnectionValidator(transferProfile);
            this.SubscribeEvents();
        }

        /// <summary>
        /// Injects separate left and right managers and rejects a null for either. As in the
        /// single-manager constructor, PropertyChanged is not hooked here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal TransferManager(ITransferProfile transferProfile, IFileManager leftFileManager, IFileManager rightFileManager)
        {
            this.directoryExpandedLock = new object();
            this.logMessageLock = new object();
            this.transferRequestProcessor = TransferManagerFactory.CreateTransferRequestProcessor();
            if (transferProfile == null)
                throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(8650));
            if (leftFileManager == null)
                throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(8684));
            if (rightFileManager == null)
                throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(8718));
            this.TransferProfile = transferProfile;
            this.LeftFileManager = leftFileManager;
            this.RightFileManager = rightFileManager;
            this.transferRequestValidator = TransferManagerFactory.CreateTransferRequestValidator(transferProfile);
            this.connectionValidator = new ConnectionValidator(transferProfile);
            this.SubscribeEvents();
        }

        /// <summary>
        /// Takes every collaborator from its arguments, with no null checks. The requestProcessor
        /// argument replaces the factory-made processor assigned first, so the injected one is the
        /// processor that receives the event subscriptions.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal TransferManager(ITransferProfile transferProfile, IFileManager leftFileManager, IFileManager rightFileManager, ITransferRequestValidator transferRequestValidator, ITransferRequestProcessor requestProcessor, IConnectionValidator connectionValidator)
        {
            this.directoryExpandedLock = new object();
            this.logMessageLock = new object();
            this.transferRequestProcessor = TransferManagerFactory.CreateTransferRequestProcessor();
            this.TransferProfile = transferProfile;
            this.LeftFileManager = leftFileManager;
            this.RightFileManager = rightFileManager;
            this.transferRequestValidator = transferRequestValidator;
            this.transferRequestProcessor = requestProcessor;
            this.connectionValidator = connectionValidator;
            this.SubscribeEvents();
        }

        /// <summary>
        /// Returns true when the request was handled. On the way it moves the request through
        /// Validating and then Completed, NetworkFailed or Skipped, and sets manager state. It
        /// assumes ParentDirectoryInfo is not null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool ProcessTransferRequest(ITransferRequest request)
        {
            // A request under a parent directory that was already expanded counts as done at once.
            // Neither the connection nor the manager state is touched.
            if (request.ParentDirectoryInfo.IsDirectoryExpanded)
            {
                request.TransferRequestState = TransferRequestState.Completed;
                return true;
            }

            // After StopTransfer, every new request is refused until ResetTransferManagerState
            // sets Idle again.
            if (this.TransferManagerState == TransferManagerState.Stopping || this.TransferManagerState == TransferManagerState.Stopped)
                return false;
            // The target name starts out equal to the source name.
            request.NewFileName = request.FileName;
            this.CurrentTransferRequest = request;
            this.TransferManagerState = TransferManagerState.Running;
            this.LeftFileManager.CurrentState = FileManagerState.Running;
            if (this.RightFileManager != null)
                this.RightFileManager.CurrentState = FileManagerState.Running;
            request.TransferRequestState = TransferRequestState.Validating;
            // When the request has been stopped meanwhile, the method returns false and keeps the
            // Stopped state StopTransfer set. Otherwise both the manager and the request record
            // the connection failure.
            if (!this.connectionValidator.IsConnected(request, this.LeftFileManager, this.RightFileManager))
            {
                if (this.CurrentTransferRequest == null || this.CurrentTransferRequest.TransferRequestState == TransferRequestState.Stopped)
                {
                    return false;
                }

                this.TransferManagerState = TransferManagerState.UnableToConnect;
                request.TransferRequestState = TransferRequestState.NetworkFailed;
                return false;
            }

            var result = false;
            // Left and Right are operations within one side; LeftToRight and RightToLeft cross
            // between the sides. A direction matching no case leaves result false.
            switch (request.TransferDirection)
            {
                case TransferDirection.Left:
                    result = this.ProcessLeftSideRequest(this.CurrentTransferRequest);
                    break;
                case TransferDirection.LeftToRight:
                    result = this.ProcessLeftToRightRequest(this.CurrentTransferRequest);
                    break;
                case TransferDirection.RightToLeft:
                    result = this.ProcessRightToLeftRequest(this.CurrentTransferRequest);
                    break;
                case TransferDirection.Right:
                    result = this.ProcessRightSideRequest(this.CurrentTransferRequest);
                    break;
            }

            // A stop that arrived while the request was running is not overwritten by Idle.
            if (this.TransferManagerState != TransferManagerState.Stopping && this.TransferManagerState != TransferManagerState.Stopped)
                this.TransferManagerState = TransferManagerState.Idle;
            // Skipped survives even when the processor returned true. Any other state after
            // success, for example Running, becomes Completed.
            if (result && request.TransferRequestState != TransferRequestState.Skipped)
                request.TransferRequestState = TransferRequestState.Completed;
            // A folder that was skipped reports false to the caller even if the processor
            // succeeded.
            if (this.CurrentTransferRequest.IsFolder && request.TransferRequestState == TransferRequestState.Skipped)
            {
                return false;
            }

            // A network failure recorded on the request during processing replaces the state set
            // above with UnableToConnect.
            if (!result && request.TransferRequestState == TransferRequestState.NetworkFailed)
                this.TransferManagerState = TransferManagerState.UnableToConnect;
            return result;
        }

        /// <summary>
        /// Always returns true. Stopping is set first, so a ProcessTransferRequest still running
        /// does not reset the state to Idle when it finishes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool StopTransfer()
        {
            this.TransferManagerState = TransferManagerState.Stopping;
            if (this.LeftFileManager != null)
            {
                // FTP-family managers also abort a pending open and close their connection; local
                // managers only get Abort.
                var leftFtpFileManager = this.LeftFileManager as IFtpFileManager;
                this.LeftFileManager.Abort();
                if (leftFtpFileManager != null)
                {
                    leftFtpFileManager.AbortOpenConnection();
                    leftFtpFileManager.CloseConnection();
                }
            }

            if (this.RightFileManager != null)
            {
                var rightFtpFileManager = this.RightFileManager as IFtpFileManager;
                this.RightFileManager.Abort();
                if (rightFtpFileManager != null)
                {
                    rightFtpFileManager.AbortOpenConnection();
                    rightFtpFileManager.CloseConnection();
                }
            }

            if (this.CurrentTransferRequest != null)
            {
                // Only active states become Stopped. Validating, Completed, Failed and Skipped are
                // left as they are. The error handlers test for Stopped so that late errors do not
                // turn a stopped request into Failed.
                switch (this.CurrentTransferRequest.TransferRequestState)
                {
                    case TransferRequestState.Running:
                    case TransferRequestState.Resumed:
                    case TransferRequestState.Retrying:
                    case TransferRequestState.WaitingForNextRetry:
                        this.CurrentTransferRequest.TransferRequestState = TransferRequestState.Stopped;
                        break;
                }
            }

            // The state stays Stopped until ResetTransferManagerState is called.
            this.TransferManagerState = TransferManagerState.Stopped;
            return true;
        }

        /// <summary>
        /// Left uses the left manager and every other direction uses the right manager. The outcome
        /// is reported only through the request's Status and ErrorMessage.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ProcessDeleteRequest(ITransferRequest request)
        {
            var fileManager = request.TransferDirection == TransferDirection.Left ? this.LeftFileManager : this.RightFileManager;
            request.SourceName = fileManager.FileManagerName;
            // DeleteItem addresses the item by FileName alone, so the working directory must be
            // the item's folder first.
            fileManager.ChangeCurrentWorkingDirectory(request.SourceFolderPath);
            // If changing directory flags an error, an FTP-family manager gives up and records the
            // error with folder or file wording. A local manager still attempts the delete.
            if (!fileManager.IsErrorOccurred)
            {
                DeleteItem(request, fileManager);
            }
            else if (fileManager is IFtpFileManager)
            {
                request.ErrorMessage = string.Format(request.IsFolder ? LocalizedStrings.LocalizedText035() : LocalizedStrings.LocalizedText025(), fileManager.PreviousErrorMessage);
            }
            else
            {
                DeleteItem(request, fileManager);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool OpenConnectionsSync()
        {
            return this.OpenLeftConnection() && this.OpenRightConnection();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CloseConnection()
        {
            IFtpFileManager ftpFileManager;
            if (this.LeftFileManager != null)
            {
                ftpFileManager = this.LeftFileManager as IFtpFileManager;
                if (ftpFileManager != null)
                    ftpFileManager.CloseConnection();
            }

            if (this.RightFileManager != null)
            {
                ftpFileManager = this.RightFileManager as IFtpFileManager;
                if (ftpFileManager != null)
                    ftpFileManager.CloseConnection();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ResetTransferManagerState()
        {
            this.TransferManagerState = TransferManagerState.Idle;
        }

        /// <summary>
        /// A local manager counts as open at once. An FTP manager gets one open attempt without
        /// retry. Only a final MaxNoOfConnectionsReached status yields false; other statuses, such
        /// as IncorrectUserNameOrPassword, still yield true.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool OpenRightConnection()
        {
            // Nothing is opened when the profile has no destination or the connection is already
            // open.
            if (this.TransferProfile.DestinationFolder != null && !this.RightFileManager.IsConnectionOpen())
            {
                var ftpFileManager = this.RightFileManager as IFtpFileManager;
                if (ftpFileManager == null)
                {
                    var localFileManager = this.RightFileManager as ILocalFileManager;
                    if (localFileManager != null)
                        return true;
                }
                else
                {
                    ftpFileManager.OpenConnectionDoNotRetry(this.TransferProfile.DestinationFolder.FtpSettings);
                }
            }

            // A missing right manager counts as success.
            return this.RightFileManager == null || this.RightFileManager.ConnectionStatus != ConnectionStatus.MaxNoOfConnectionsReached;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool OpenLeftConnection()
        {
            if (this.TransferProfile.SourceFolder != null && !this.LeftFileManager.IsConnectionOpen())
            {
                var ftpFileManager = this.LeftFileManager as IFtpFileManager;
                if (ftpFileManager == null)
                {
                    var localFileManager = this.LeftFileManager as ILocalFileManager;
                    if (localFileManager != null)
                        return true;
                }
                else
                {
                    ftpFileManager.OpenConnectionDoNotRetry(this.TransferProfile.SourceFolder.FtpSettings);
                }
            }

            return this.LeftFileManager.ConnectionStatus != ConnectionStatus.MaxNoOfConnectionsReached;
        }

        /// <summary>
        /// Handles an operation within the right side. The concrete LocalFileManager class is
        /// checked first, then the IFtpFileManager interface; any other kind leaves result false.
        /// The processor runs only if validation passes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ProcessRightSideRequest(ITransferRequest request)
        {
            var result = false;
            if (this.RightFileManager is RemoteFileAccess.LocalFileManager)
            {
                if (this.transferRequestValidator.ValidateSameSideRequestForLocal(this.RightFileManager, request))
                    result = this.transferRequestProcessor.ProcessSameSideRequestForLocal(this.RightFileManager, request);
            }
            else if (this.RightFileManager is IFtpFileManager)
                if (this.transferRequestValidator.ValidateSameSideRequestForFtp(this.RightFileManager, request))
                    result = this.transferRequestProcessor.ProcessSameSideRequestForFtp(this.RightFileManager, request);
            // On success for a Move, this removes the original file from the right side.
            this.DeleteSourceAfterMove(request, result);
            return result;
        }

        /// <summary>
        /// The right side is the source here, so every call passes the right manager first and the
        /// left second. For example, with a local left and an FTP right, FtpToLocal(right, left)
        /// copies from the server into the left folder.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ProcessRightToLeftRequest(ITransferRequest request)
        {
            var result = false;
            // The four type-pair checks are separate if statements rather than else-if; each
            // validates first and assigns result only when validation passes.
            if (this.LeftFileManager is RemoteFileAccess.LocalFileManager && this.RightFileManager is RemoteFileAccess.LocalFileManager)
                if (this.transferRequestValidator.ValidateLocalToLocalTransferRequest(this.RightFileManager, this.LeftFileManager, request))
                    result = this.transferRequestProcessor.ProcessLocalToLocalTransferRequest(this.RightFileManager, this.LeftFileManager, request);
            if (this.LeftFileManager is RemoteFileAccess.LocalFileManager && this.RightFileManager is IFtpFileManager)
                if (this.transferRequestValidator.ValidateFtpToLocalTransferRequest(this.RightFileManager, this.LeftFileManager, request))
                    result = this.transferRequestProcessor.ProcessFtpToLocalTransferRequest(this.RightFileManager, this.LeftFileManager, request);
            if (this.LeftFileManager is IFtpFileManager && this.RightFileManager is RemoteFileAccess.LocalFileManager)
                if (this.transferRequestValidator.ValidateLocalToFtpTransferRequest(this.RightFileManager, this.LeftFileManager, request))
                    result = this.transferRequestProcessor.ProcessLocalToFtpTransferRequest(this.RightFileManager, this.LeftFileManager, request);
            if (this.LeftFileManager is IFtpFileManager && this.RightFileManager is IFtpFileManager)
                if (this.transferRequestValidator.ValidateFtpToFtpTransferRequest(this.RightFileManager, this.LeftFileManager, request))
                    result = this.transferRequestProcessor.ProcessFtpToFtpTransferRequest(this.RightFileManager, this.LeftFileManager, request);
            this.DeleteSourceAfterMove(request, result);
            return result;
        }

        /// <summary>
        /// The left side is the source. With a local left and an FTP right, LocalToFtp(left, right)
        /// runs; with both local, LocalToLocal runs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ProcessLeftToRightRequest(ITransferRequest request)
        {
            var result = false;
            if (this.LeftFileManager is RemoteFileAccess.LocalFileManager && this.RightFileManager is RemoteFileAccess.LocalFileManager)
                if (this.transferRequestValidator.ValidateLocalToLocalTransferRequest(this.LeftFileManager, this.RightFileManager, request))
                    result = this.transferRequestProcessor.ProcessLocalToLocalTransferRequest(this.LeftFileManager, this.RightFileManager, request);
            if (this.LeftFileManager is RemoteFileAccess.LocalFileManager && this.RightFileManager is IFtpFileManager)
                if (this.transferRequestValidator.ValidateLocalToFtpTransferRequest(this.LeftFileManager, this.RightFileManager, request))
                    result = this.transferRequestProcessor.ProcessLocalToFtpTransferRequest(this.LeftFileManager, this.RightFileManager, request);
            if (this.LeftFileManager is IFtpFileManager && this.RightFileManager is RemoteFileAccess.LocalFileManager)
                if (this.transferRequestValidator.ValidateFtpToLocalTransferRequest(this.LeftFileManager, this.RightFileManager, request))
                    result = this.transferRequestProcessor.ProcessFtpToLocalTransferRequest(this.LeftFileManager, this.RightFileManager, request);
            if (this.LeftFileManager is IFtpFileManager && this.RightFileManager is IFtpFileManager)
                if (this.transferRequestValidator.ValidateFtpToFtpTransferRequest(this.LeftFileManager, this.RightFileManager, request))
                    result = this.transferRequestProcessor.ProcessFtpToFtpTransferRequest(this.LeftFileManager, this.RightFileManager, request);
            // Runs even when no type pair matched, in which case result is false and nothing is
            // deleted.
            this.DeleteSourceAfterMove(request, result);
            return result;
        }

        /// <summary>
        /// Same-side handling for the left manager, structured like ProcessRightSideRequest.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ProcessLeftSideRequest(ITransferRequest request)
        {
            var result = false;
            if (this.LeftFileManager is RemoteFileAccess.LocalFileManager)
            {
                if (this.transferRequestValidator.ValidateSameSideRequestForLocal(this.LeftFileManager, request))
                    result = this.transferRequestProcessor.ProcessSameSideRequestForLocal(this.LeftFileManager, request);
            }
            else if (this.LeftFileManager is IFtpFileManager)
                if (this.transferRequestValidator.ValidateSameSideRequestForFtp(this.LeftFileManager, request))
                    result = this.transferRequestProcessor.ProcessSameSideRequestForFtp(this.LeftFileManager, request);
            this.DeleteSourceAfterMove(request, result);
            return result;
        }

        /// <summary>
        /// Sends validator, processor and connection-validator callbacks and file-manager progress
        /// and status events to this instance. The right side is hooked only when present.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SubscribeEvents()
        {
            this.transferRequestValidator.ErrorOccurred += this.OnValidatorErrorOccurred;
            this.transferRequestProcessor.ErrorOccurred += this.OnProcessorErrorOccurred;
            this.transferRequestProcessor.DirectoryExpanded += this.OnProcessorDirectoryExpanded;
            // LeftFileManager is dereferenced without a check, so construction needs a non-null
            // left side.
            this.LeftFileManager.TransferProgressChanged += this.OnLeftTransferProgressChanged;
            this.LeftFileManager.ConnectionStatusChanged += this.OnConnectionStatusChanged;
            if (this.RightFileManager != null)
            {
                this.RightFileManager.TransferProgressChanged += this.OnRightTransferProgressChanged;
                this.RightFileManager.ConnectionStatusChanged += this.OnConnectionStatusChanged;
            }
            this.connectionValidator.LogMessageArrived += this.OnConnectionValidatorLogMessageArrived;
        }

        /// <summary>
        /// Detaches only the two error handlers. Dispose detaches the file-manager handlers
        /// separately.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UnsubscribeEvents()
        {
            this.transferRequestValidator.ErrorOccurred -= this.OnValidatorErrorOccurred;
            this.transferRequestProcessor.ErrorOccurred -= this.OnProcessorErrorOccurred;
        }

        /// <summary>
        /// Copies the file manager's progress figures onto the current request.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateTransferProgress(TransferProgressChangedEventArgs e)
        {
            // Reads the property once, so the null check and the writes refer to the same request.
            var currentTransferRequest = this.CurrentTransferRequest;
            if (currentTransferRequest == null)
                return;
            ((TransferRequest)currentTransferRequest).BytesTransferred = e.BytesTransferred;
            ((TransferRequest)currentTransferRequest).ProgressPercent = e.ProgressPercent;
            ((TransferRequest)currentTransferRequest).CurrentTransferSpeed = e.BytesPerSecond;
            ((TransferRequest)currentTransferRequest).TotalBytesToTransfer = e.FileSize;
        }

        /// <summary>
        /// Stores a display string in the profile. LoggedIn stores the current time, formatted with
        /// a resource format string. Bad credentials and the connection limit also set
        /// UnableToConnect. LoggedOut leaves the value unchanged, and every other status stores the
        /// same localized text.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateLastConnectedTime(ConnectionStatusChangedEventArgs e)
        {
            switch (e.ConnectionStatus)
            {
                case ConnectionStatus.IncorrectUserNameOrPassword:
                case ConnectionStatus.MaxNoOfConnectionsReached:
                    this.TransferManagerState = TransferManagerState.UnableToConnect;
                    this.TransferProfile.LastConnectedTime = LocalizedStrings.LocalizedText074();
                    break;
                case ConnectionStatus.Failure:
                case ConnectionStatus.Rejected:
                case ConnectionStatus.NetworkFailure:
                    this.TransferProfile.LastConnectedTime = LocalizedStrings.LocalizedText074();
                    break;
                case ConnectionStatus.LoggedIn:
                    this.TransferProfile.LastConnectedTime = DateTime.Now.ToString(ResourceLookup.StringLookup.DecodeString(8754));
                    break;
                // Constant case labels are matched by value, so placing default before LoggedOut
                // does not change which branch LoggedOut takes.
                default:
                    this.TransferProfile.LastConnectedTime = LocalizedStrings.LocalizedText074();
                    break;
                case ConnectionStatus.LoggedOut:
                    break;
            }
        }

        /// <summary>
        /// Blocks the thread raising the event for two seconds. After that, unless the request was
        /// stopped meanwhile, it schedules the next retry. For example, with the event at time T,
        /// the request is Retrying until T+2s, then WaitingForNextRetry with RetryTime near T+32s.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HandleRetryingConnection(ConnectionStatusChangedEventArgs e)
        {
            if (e.ConnectionStatus != ConnectionStatus.RetryingConnection)
                return;
            if (this.CurrentTransferRequest != null)
                this.CurrentTransferRequest.TransferRequestState = TransferRequestState.Retrying;
            Thread.Sleep(2000);
            // The two-second pause leaves room for StopTransfer to mark the request Stopped; this
            // check keeps that state rather than scheduling a retry.
            if (this.CurrentTransferRequest == null || this.CurrentTransferRequest.TransferRequestState == TransferRequestState.Stopped)
                return;
            this.CurrentTransferRequest.RetryTime = DateTime.Now.AddSeconds(30.0);
            this.CurrentTransferRequest.TransferRequestState = TransferRequestState.WaitingForNextRetry;
        }

        /// <summary>
        /// Completes a file Move by deleting the source file. Nothing happens for copies, failures
        /// or folders. Left and LeftToRight delete from the left side; RightToLeft and Right delete
        /// from the right side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DeleteSourceAfterMove(ITransferRequest request, bool succeeded)
        {
            if (request.Action != ActionType.Move || !succeeded || request.IsFolder)
                return;
            switch (request.TransferDirection)
            {
                case TransferDirection.Left:
                    this.LeftFileManager.ChangeCurrentWorkingDirectory(request.SourceFolderPath);
                    // The false flag is the argument DeleteItem sets to true only for recycle-bin
                    // deletes. The result of the delete is not read.
                    this.LeftFileManager.DeleteFile(request.FileName, false);
                    break;
                case TransferDirection.LeftToRight:
                    this.LeftFileManager.ChangeCurrentWorkingDirectory(request.SourceFolderPath);
                    this.LeftFileManager.DeleteFile(request.FileName, false);
                    break;
                case TransferDirection.RightToLeft:
                    this.RightFileManager.ChangeCurrentWorkingDirectory(request.SourceFolderPath);
                    this.RightFileManager.DeleteFile(request.FileName, false);
                    break;
                case TransferDirection.Right:
                    this.RightFileManager.ChangeCurrentWorkingDirectory(request.SourceFolderPath);
                    this.RightFileManager.DeleteFile(request.FileName, false);
                    break;
            }
        }

        /// <summary>
        /// Folders go to DeleteDirectory, using RecycleBin or Recursive mode depending on the
        /// action; files go to DeleteFile with the matching flag. Status is set only when the
        /// delete returns true.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void DeleteItem(ITransferRequest request, IFileManager fileManager)
        {
            if (request.IsFolder)
            {
                if (fileManager.DeleteDirectory(request.FileName, request.Action == ActionType.DeleteToRecycleBin ? DeleteMode.RecycleBin : DeleteMode.Recursive))
                    request.Status = string.Format(LocalizedStrings.LocalizedText028(), request.SourceFolderPath, request.FileName);
            }
            else
            {
                if (fileManager.DeleteFile(request.FileName, request.Action == ActionType.DeleteToRecycleBin))
                    request.Status = string.Format(LocalizedStrings.LocalizedText018(), request.SourceFolderPath, request.FileName);
            }

            // This runs after either branch, so any error flagged on the manager is copied into
            // the request.
            if (fileManager.IsErrorOccurred)
                request.ErrorMessage = fileManager.PreviousErrorMessage;
        }

        /// <summary>
        /// Without a SourceFolder neither side is created. Without a DestinationFolder only the
        /// left side is created and RightFileManager stays null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CreateFileManagers()
        {
            if (this.TransferProfile.SourceFolder == null)
                return;
            this.LeftFileManager = this.CreateFileManager(this.TransferProfile.SourceFolder);
            // Lets OnFileManagerPropertyChanged mark the current request Resumed when this
            // manager's state changes.
            this.LeftFileManager.PropertyChanged += this.OnFileManagerPropertyChanged;
            if (this.TransferProfile.DestinationFolder == null)
                return;
            this.RightFileManager = this.CreateFileManager(this.TransferProfile.DestinationFolder);
            this.RightFileManager.PropertyChanged += this.OnFileManagerPropertyChanged;
        }

        /// <summary>
        /// Returns null for a null settings object, an unknown folder type or an unknown protocol.
        /// Local managers come from the shared FileManagerFactory.Instance; FTP-family managers
        /// come from the profile's own factory.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private IFileManager CreateFileManager(IFolderSettings folderSettings)
        {
            if (folderSettings == null)
                return null;
            if (folderSettings.Type == FolderType.System)
            {
                var fileManager = FileManagerFactory.Instance.CreateLocalFileManager();
                // The local manager's display name is a resource format string filled with the
                // current OS user name. Its working directory starts at the folder path.
                fileManager.FileManagerName = string.Format(ResourceLookup.StringLookup.DecodeString(8800), Environment.UserName);
                fileManager.ChangeCurrentWorkingDirectory(folderSettings.Path);
                return fileManager;
            }

            if (folderSettings.Type == FolderType.Ftp)
            {
                IFtpFileManager ftpFileManager = null;
                if (folderSettings.FtpSettings.Protocol == TransferProtocol.Ftp)
                    ftpFileManager = this.TransferProfile.FileManagerFactory.CreateFtpFileManager();
                if (folderSettings.FtpSettings.Protocol == TransferProtocol.Ftps)
                {
                    // Only FTPS turns on server validation and routes the certificate decision to
                    // this class.
                    ftpFileManager = this.TransferProfile.FileManagerFactory.CreateFtpsFileManager();
                    ftpFileManager.ValidateServer = true;
                    ftpFileManager.ServerCertificateAuthenticationRequested += this.OnServerCertificateAuthenticationRequested;
                }

                if (folderSettings.FtpSettings.Protocol == TransferProtocol.Sftp)
                    ftpFileManager = this.TransferProfile.FileManagerFactory.CreateSftpFileManager();
                if (ftpFileManager != null)
                {
                    // Every FTP-family manager reconnects automatically, and the host name serves
                    // as its display name in log messages.
                    ftpFileManager.AutoReconnect = true;
                    ftpFileManager.FileManagerName = folderSettings.FtpSettings.Host;
                    return ftpFileManager;
                }
            }

            return null;
        }

        /// <summary>
        /// IsCertificateValidatedByUser must be true before an FTPS connection is opened, or the
        /// certificate check is cancelled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnServerCertificateAuthenticationRequested(object sender, SslAuthenticationEventArgs e)
        {
            e.Cancel = !this.IsCertificateValidatedByUser;
        }

        /// <summary>
        /// Ignores errors for a stopped request. Otherwise it marks the request Failed and logs the
        /// message under the request's SourceName. It reads CurrentTransferRequest without a null
        /// check.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnValidatorErrorOccurred(object sender, ErrorOccurredEventArgs e)
        {
            if (this.CurrentTransferRequest.TransferRequestState == TransferRequestState.Stopped)
                return;
            this.CurrentTransferRequest.ErrorMessage = e.ErrorMessage;
            this.CurrentTransferRequest.TransferRequestState = TransferRequestState.Failed;
            this.OnLogMessageArrived(new LogArrivedEventArgs(e.ErrorMessage, LogMessageType.Error, this.CurrentTransferRequest.SourceName));
        }

        /// <summary>
        /// Prefixes the validator's message with a localized text, using a resource format string,
        /// and stores it on the request. It keeps the event's own log type and error source when
        /// re-raising.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnConnectionValidatorLogMessageArrived(object sender, LogArrivedEventArgs e)
        {
            if (this.CurrentTransferRequest.TransferRequestState == TransferRequestState.Stopped)
                return;
            var msg = string.Format(ResourceLookup.StringLookup.DecodeString(8818), LocalizedStrings.LocalizedText071(), e.Message);
            this.CurrentTransferRequest.ErrorMessage = msg;
            this.CurrentTransferRequest.TransferRequestState = TransferRequestState.Failed;
            this.OnLogMessageArrived(new LogArrivedEventArgs(msg, e.LogType, e.ErrorSource));
        }

        /// <summary>
        /// A message exactly equal to LocalizedStrings.PinhTUASrq marks the request Stopped and
        /// logs nothing. Any other message is prefixed in the same way as connection-validator
        /// messages, marks the request Failed, and is logged as an Error.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnProcessorErrorOccurred(object sender, ErrorOccurredEventArgs e)
        {
            if (this.CurrentTransferRequest.TransferRequestState == TransferRequestState.Stopped)
                return;
            if (e.ErrorMessage.Equals(LocalizedStrings.PinhTUASrq()))
            {
                this.CurrentTransferRequest.TransferRequestState = TransferRequestState.Stopped;
            }
            else
            {
                var msg = string.Format(ResourceLookup.StringLookup.DecodeString(8818), LocalizedStrings.LocalizedText071(), e.ErrorMessage);
                this.CurrentTransferRequest.ErrorMessage = msg;
                this.CurrentTransferRequest.TransferRequestState = TransferRequestState.Failed;
                this.OnLogMessageArrived(new LogArrivedEventArgs(msg, LogMessageType.Error, this.CurrentTransferRequest.SourceName));
            }
        }

        /// <summary>
        /// Passes the processor's event on to this class's subscribers through the locked raise
        /// method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnProcessorDirectoryExpanded(object sender, DirectoryExpandedEventArgs e)
        {
            this.OnDirectoryExpanded(e);
        }

        /// <summary>
        /// Progress from either side updates the same current request.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnRightTransferProgressChanged(object sender, TransferProgressChangedEventArgs e)
        {
            this.UpdateTransferProgress(e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnLeftTransferProgressChanged(object sender, TransferProgressChangedEventArgs e)
        {
            this.UpdateTransferProgress(e);
        }

        /// <summary>
        /// Runs in a fixed order: the last-connected text is updated, then retry handling, which
        /// may block for two seconds, then network-failure logging.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnConnectionStatusChanged(object sender, ConnectionStatusChangedEventArgs e)
        {
            this.UpdateLastConnectedTime(e);
            this.HandleRetryingConnection(e);
            if (e.ConnectionStatus != ConnectionStatus.NetworkFailure)
                return;
            // A network failure is logged only while the request is Validating, Running or
            // Resumed. Local and remote managers get different texts, and a sender that is not an
            // IFileManager logs nothing.
            if (this.CurrentTransferRequest != null && (this.CurrentTransferRequest.TransferRequestState == TransferRequestState.Validating || this.CurrentTransferRequest.TransferRequestState == TransferRequestState.Running || this.CurrentTransferRequest.TransferRequestState == TransferRequestState.Resumed))
            {
                var fileManager = sender as IFileManager;
                if (fileManager is ILocalFileManager)
                    this.OnLogMessageArrived(new LogArrivedEventArgs(LocalizedStrings.LocalizedText004(), LogMessageType.Error, fileManager.FileManagerName));
                else if (fileManager != null)
                    this.OnLogMessageArrived(new LogArrivedEventArgs(LocalizedStrings.LocalizedText003(), LogMessageType.Error, fileManager.FileManagerName));
            }
        }

        /// <summary>
        /// Reacts only to the one property name held in a resource string. When the sending
        /// manager's state is Resumed, the current request becomes Resumed too.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnFileManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!e.PropertyName.Equals(ResourceLookup.StringLookup.DecodeString(76)))
                return;
            var fileManager = (IFileManager)sender;
            if (fileManager.CurrentState == FileManagerState.Resumed)
                this.CurrentTransferRequest.TransferRequestState = TransferRequestState.Resumed;
        }

        /// <summary>
        /// Runs only if Dispose was never called, because Dispose suppresses finalization.
        /// Dispose(false) touches no other objects.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        ~TransferManager()
        {
            this.Dispose(false);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Calls after the first do nothing. When disposing, each side's handlers are detached
        /// before that manager is disposed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Dispose(bool disposing)
        {
            if (this.disposed)
                return;
            if (disposing)
            {
                this.UnsubscribeEvents();
                IFtpFileManager ftpFileManager;
                if (this.LeftFileManager != null)
                {
                    this.LeftFileManager.TransferProgressChanged -= this.OnLeftTransferProgressChanged;
                    this.LeftFileManager.ConnectionStatusChanged -= this.OnConnectionStatusChanged;
                    this.LeftFileManager.PropertyChanged -= this.OnFileManagerPropertyChanged;
                    ftpFileManager = this.LeftFileManager as IFtpFileManager;
                    if (ftpFileManager != null)
                        ftpFileManager.ServerCertificateAuthenticationRequested -= this.OnServerCertificateAuthenticationRequested;
                    this.LeftFileManager.Dispose();
                }

                if (this.RightFileManager != null)
                {
                    this.RightFileManager.TransferProgressChanged -= this.OnRightTransferProgressChanged;
                    this.RightFileManager.ConnectionStatusChanged -= this.OnConnectionStatusChanged;
                    this.RightFileManager.PropertyChanged -= this.OnFileManagerPropertyChanged;
                    ftpFileManager = this.RightFileManager as IFtpFileManager;
                    if (ftpFileManager != null)
                        ftpFileManager.ServerCertificateAuthenticationRequested -= this.OnServerCertificateAuthenticationRequested;
                    this.RightFileManager.Dispose();
                }
            }

            // Set on the finalizer path as well, so later calls return at once.
            this.disposed = true;
        }

        /// <summary>
        /// Backing delegate for DirectoryExpanded; it is read and written only under
        /// directoryExpandedLock.
        /// </summary>
        private EventHandler<DirectoryExpandedEventArgs> directoryExpanded;
        private readonly object directoryExpandedLock;
        /// <summary>
        /// Backing delegate for LogMessageArrived; it is read and written only under
        /// logMessageLock.
        /// </summary>
        private EventHandler<LogArrivedEventArgs> logMessageArrived;
        private readonly object logMessageLock;
        private readonly ITransferRequestValidator transferRequestValidator;
        private readonly IConnectionValidator connectionValidator;
        private readonly ITransferRequestProcessor transferRequestProcessor;
        private bool disposed;
    }
}
