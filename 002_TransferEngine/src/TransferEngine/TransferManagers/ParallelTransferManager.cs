namespace TransferEngine.TransferManagers
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using TransferEngine.TransferManagers.TransferProfiles;


    /// <summary>
    /// This is a implementation of IParallelTransferManager which transfers files in parallel.
    /// This class internally uses instances of implementations of ITransferManager.
    /// </summary>
    public sealed class ParallelTransferManager : IParallelTransferManager, IDisposable
    {
        // Fields.
        /// <summary>
        /// Represents field for the CurrentState property.
        /// </summary>
        private TransferState currentState;

        /// <summary>
        /// Represents the field for DeleteInProgress property.
        /// </summary>
        private bool deleteInProgress;

        /// <summary>
        /// Represents field for the IsSingleCcnnectionMode property.
        /// </summary>
        private bool isSingleConnectionMode;

        /// <summary>
        /// Represents a queue of ITransferRequest whose files are in the queue to be processed.
        /// </summary>
        private readonly System.Collections.Generic.List<ITransferRequest> transferRequestQueue;

        /// <summary>
        /// Represents a queue of delete requests.
        /// </summary>
        private readonly System.Collections.Generic.List<ITransferRequest> deleteRequestQueue;

        /// <summary>
        /// Stores all the directories which are going to be moved in the queue.
        /// </summary>
        private readonly System.Collections.Generic.List<ITransferRequest> dateStampUpdateListForDirectories;

        /// <summary>
        /// Represents collection of transfer managers.
        /// </summary>
        private readonly System.Collections.Generic.List<ITransferManager> transferManagers;

        /// <summary>
        /// This transfer manager is used to execute delete requests.
        /// </summary>
        private ITransferManager deletionTransferManager;

        /// <summary>
        /// Represents an internal transfer manager to be used when all other transfer managers are pending while trying to open the connections.
        /// </summary>
        private ITransferManager singleConnectionTransferManager;
        
        // Locks.
        /// <summary>
        /// Represents object for locking statements.
        /// </summary>
        private readonly object commonLock = new object();

        /// <summary>
        /// Represents object for locking statements.
        /// Put transfer requests in transferRequests queue.
        /// </summary>
        private readonly object transferRequestLock = new object();

        /// <summary>
        /// Represents object lock for locking statements.
        /// Put delete requests in transferRequests queue.
        /// </summary>
        private readonly object deleteRequestLock = new object();

        /// <summary>
        /// Represents the lock when there is only one connection available and we are processing transfer requests in this connection itself.
        /// </summary>
        private readonly object singleConnectionLock = new object();

        /// <summary>
        /// Factory used to create the internal transfer managers.
        /// </summary>
        private readonly ITransferManagerFactory transferManagerFactory;

        // Events.
        /// <summary>
        /// Fires when a directory is programatically expanded into transfer requests and added queue.
        /// </summary>
        private EventHandler<DirectoryExpandedEventArgs> directoryExpanded;

        /// <summary>
        /// Represents an object to be locked for DirectoryExpanded event.
        /// </summary>
        private readonly object directoryExpandedLock = new object();

        /// <summary>
        /// Fires after completing all the transfer requests in the transferRequests queue.
        /// </summary>
        private EventHandler<RefreshSideEventArgs> refreshSide;

        /// <summary>
        /// Represents an object to be locked for RefreshSide event.
        /// </summary>
        private readonly object refreshSideLock = new object();

        /// <summary>
        /// Fires when a directory is programatically expanded into transfer requests and added queue.
        /// </summary>
        private EventHandler<SingleConnectionModeDetectedEventArgs> singleConnectionModeDetected;

        /// <summary>
        /// Represents an object to be locked for SingleConnectionModeDetected event.
        /// </summary>
        private readonly object singleConnectionModeDetectedLock = new object();

        /// <summary>
        /// Use this event to get notifications for various log messages.
        /// </summary>
        private EventHandler<LogArrivedEventArgs> logMessageArrived;

        /// <summary>
        /// Represents an object to be locked for LogMessageArrived event.
        /// </summary>
        private readonly object logMessageArrivedLock = new object();

        /// <summary>
        /// This event is fired when value of a property in this class is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        // Properties.
        /// <summary>
        /// Use this property to get current state of transfer.
        /// </summary>
        public TransferState CurrentState
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return currentState;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                switch (value)
                {
                    case TransferState.Idle:
                        if (this.currentState == TransferState.Running)
                        {
                            // Each move into Running increments the counter, and leaving Running
                            // for Idle or Stopping decrements it. Dispose decrements it when still
                            // Running. A direct change from Running to Stopped does not decrement.
                            RunningTransferManagerCounter.Decrement();
                        }

                        break;
                    case TransferState.Running:
                        // This increments on every set to Running. StartTransfers sets Running
                        // only when the state is not already Running.
                        RunningTransferManagerCounter.Increment();
                        break;
                    case TransferState.Stopping:
                        if (this.currentState == TransferState.Running)
                        {
                            RunningTransferManagerCounter.Decrement();
                        }

                        break;
                }
                
                // The field is written after the counter update and before listeners are told.
                // PropertyChanged is raised even when the value has not changed.
                currentState = value;
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentState"));
            }
        }
        
        /// <summary>
        /// Use this property to set or get processing status of delete request.
        /// </summary>
        public bool DeleteInProgress
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return deleteInProgress;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                deleteInProgress = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DeleteInProgress"));
            }
        }

        /// <summary>
        /// Stores how many transfer managers this class will be capable to use.
        /// </summary>
        public int ParallelTransferCapacity
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// Stores the transfer profile which is to be use when calling TransferManagerFactory.CreateTransferManager to get a new instance of ITransferManager interface.
        /// Here this class internally uses this transfer profile to create transfer managers.
        /// </summary>
        public ITransferProfile TransferProfile
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// Tells whether any transfer request failed to complete in latest transfer process.
        /// </summary>
        public bool IsAnyRequestFailed { get; private set; }
        
        /// <summary>
        /// Set or get single connection mode state.
        /// </summary>
        public bool IsSingleConnectionMode
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isSingleConnectionMode;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.isSingleConnectionMode = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IsSingleConnectionMode"));
            }
        }

        // Events.
        /// <summary>
        /// Fires when a directory is programatically expanded into transfer requests and added queue.
        /// </summary>
        public event EventHandler<DirectoryExpandedEventArgs> DirectoryExpanded
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                lock (directoryExpandedLock)
                {
                    directoryExpanded += value;
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                lock (directoryExpandedLock)
                {
                    directoryExpanded -= value;
                }
            }
        }

        /// <summary>
        /// Fires after completing all the transfer requests in the transferRequests queue.
        /// </summary>
        public event EventHandler<RefreshSideEventArgs> RefreshSide
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                lock (refreshSideLock)
                {
                    refreshSide += value;
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                lock (refreshSideLock)
                {
                    refreshSide -= value;
                }
            }
        }

        /// <summary>
        /// This will be fired when the connections are busy in transferring files and all the threads are pending.
        /// So that the delete requests can be processed.
        /// We need to create a temporary transfer manager in this case and do deletion.
        /// </summary>
        public event EventHandler<SingleConnectionModeDetectedEventArgs> SingleConnectionModeDetected
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                lock (singleConnectionModeDetectedLock)
                {
                    singleConnectionModeDetected += value;
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                lock (singleConnectionModeDetectedLock)
                {
                    singleConnectionModeDetected -= value;
                }
            }
        }

        /// <summary>
        /// Use this event to get notifications for various log messages.
        /// </summary>
        public event EventHandler<LogArrivedEventArgs> LogMessageArrived
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                lock (logMessageArrivedLock)
                {
                    logMessageArrived += value;
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                lock (logMessageArrivedLock)
                {
                    logMessageArrived -= value;
                }
            }
        }

        // Constructors and finalizer.
        /// <summary>
        /// Initializes a new instance of the ParallelTransferManager class with specified parameters.
        /// </summary>
        /// <param name="transferProfile">
        /// Transfer prifile to be used.
        /// This is the profile needed when using TransferManagerFactory.CreateTransferManager.
        /// So this class internally uses this transfer manager factory to create transfer managers.
        /// </param>
        /// <param name="parallelTransferCapacity">Stores how many transfer managers should be used.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ParallelTransferManager(ITransferProfile transferProfile, int parallelTransferCapacity)
        {
            transferRequestQueue = new System.Collections.Generic.List<ITransferRequest>();
            deleteRequestQueue = new System.Collections.Generic.List<ITransferRequest>();
            dateStampUpdateListForDirectories = new System.Collections.Generic.List<ITransferRequest>();
            transferManagers = new System.Collections.Generic.List<ITransferManager>(); 

            TransferProfile = transferProfile;
            ParallelTransferCapacity = parallelTransferCapacity;
            this.transferManagerFactory = TransferManagerFactory.Instance;
            
            CreateTransferManagers();
        }
        
        /// <summary>
        /// Initializes a new instance of the ParallelTransferManager class with specified parameters.
        /// </summary>
        /// <param name="transferProfile">
        /// Transfer prifile to be used.
        /// This is the profile needed when using TransferManagerFactory.CreateTransferManager.
        /// So this class internally uses this transfer manager factory to create transfer managers.
        /// </param>
        /// <param name="parallelTransferCapacity">Stores how many transfer managers should be used.</param>
        /// <param name="transferManagerFactory">This will be used to create transfer managers interanally. This is used for Unit Testing so that it will be easy to inject mock transfer managers.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ParallelTransferManager(ITransferProfile transferProfile, int parallelTransferCapacity, ITransferManagerFactory transferManagerFactory)
        {
            transferRequestQueue = new System.Collections.Generic.List<ITransferRequest>();
            deleteRequestQueue = new System.Collections.Generic.List<ITransferRequest>();
            dateStampUpdateListForDirectories = new System.Collections.Generic.List<ITransferRequest>();
            transferManagers = new System.Collections.Generic.List<ITransferManager>();

            TransferProfile = transferProfile;
            ParallelTransferCapacity = parallelTransferCapacity;
            this.transferManagerFactory = transferManagerFactory;

            CreateTransferManagers();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        ~ParallelTransferManager()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        // Methods.
        /// <summary>
        /// Queues specified transferRequests in the queue.
        /// Contructure an example:
        /// Source path: E:\abc
        /// Target path: C:\
        /// Consider A, B and C are files then queued items will be like
        /// E:\, C:\, A
        /// E:\, C:\, B
        /// E:\, C:\, C.
        /// </summary>
        /// <param name="transferRequests">Requests to be troubleshot.</param>
        /// <param name="fileTransferMode">This specifies behavior of transfer manager when files are copied to the destination.</param>
        /// <param name="folderTransferMode">This specifies behavior of transfer manager when folders are copied to the destination.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void QueueTransferRequest(System.Collections.Generic.IEnumerable<ITransferRequest> transferRequests, FileTransferMode fileTransferMode, FolderTransferMode folderTransferMode)
        {
            if (transferRequests != null)
            {
                foreach (ITransferRequest transferRequest in transferRequests)
                {
                    // The modes are written onto each request before it is queued. The isProcessed
                    // reset lets requests that were used before be picked again.
                    transferRequest.FileTransferMode = fileTransferMode;
                    transferRequest.FolderTransferMode = folderTransferMode;
                    transferRequest.isProcessed = false;
                    this.QueueTransferRequest(transferRequest);
                }
            }
        }

        /// <summary>
        /// Queues one transferRequest in the queue.
        /// Contructure an example:
        /// Source path: E:\abc
        /// Target path: C:\
        /// Consider A, B and C are files then queued items will be like
        /// E:\, C:\, A
        /// E:\, C:\, B
        /// E:\, C:\, C.
        /// </summary>
        /// <param name="transferRequest">Requests to be troubleshot.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void QueueTransferRequest(ITransferRequest transferRequest)
        {
            lock (transferRequestLock)
            {
                transferRequestQueue.Add(transferRequest);
            }
        }

        /// <summary>
        /// Initializes all the transfer managers if all of them are not already running.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StartTransfers()
        {
            // Start is ignored while a stop is still in progress. StopTransfers sets Stopped only
            // after its waits end.
            if (CurrentState == TransferState.Stopping)
            {
                // Stopping signal has been given, but its not actually stopped yet.
                return;
            }

            // The failure flag is reset only when a new run begins, so directory expansion during
            // a run does not clear it.
            if (CurrentState != TransferState.Running)
            {
                IsAnyRequestFailed = false;
                CurrentState = TransferState.Running;
            }

            // Only idle workers get a thread. A busy worker is already looping over the shared
            // queue and will reach the new requests. The idle workers are picked and marked busy
            // under the lock, so a second call at the same time cannot give one of them another
            // thread.
            System.Collections.Generic.List<ITransferManager> idleTransferManagers;
            lock (commonLock)
            {
                idleTransferManagers = transferManagers.Where(transferManager => !transferManager.IsBusy).ToList();
                idleTransferManagers.ForEach(transferManager => transferManager.IsBusy = true);
            }

            var transferThreads = 
                from transferManager in idleTransferManagers
                select new System.Threading.Thread(() =>
                {
                    transferManager.ResetTransferManagerState();
                    this.OpenConnectionsAndExecuteQueue(transferManager);
                })
                {
                    Name = "ParallelTransferManager.Transfer_Thread",
                    IsBackground = true
                };

            // ToList runs the query once, so every thread is created before the first one starts.
            transferThreads.ToList().ForEach(thread => thread.Start());
        }

        /// <summary>
        /// Stops all the transfer managers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StopTransfers()
        {
            if (CurrentState == TransferState.Stopping)
            {
                // Stopping signal has been given, but its not actually stopped yet.
                return;
            }

            // Stopping is set first so that worker loops and PickRequestToProcess stop taking new
            // requests before the managers are told to stop.
            CurrentState = TransferState.Stopping;

            if (IsSingleConnectionMode && this.singleConnectionTransferManager != null)
            {
                this.singleConnectionTransferManager.StopTransfer();
            }

            foreach (ITransferManager transferManager in transferManagers)
            {
                transferManager.StopTransfer();
                // Busy is cleared here because workers leaving on Stopping return before they
                // reset it themselves.
                transferManager.IsBusy = false;
            }

            lock (commonLock)
            {
                foreach (ITransferRequest transferRequest in dateStampUpdateListForDirectories)
                {
                    // Pending moved folders are turned back into plain transfers and forgotten. This
                    // way no source folder is deleted for a move that was cut short.
                    transferRequest.Action = ActionType.Transfer;
                }

                dateStampUpdateListForDirectories.Clear();
            }

            // This is introduced due to CloseConnection is not guaranteeing actual stopping of the connection on Windows 7 and 8.0 (Ubuntu works fine).
            // So we will timeout before clearing the transfer manager queue.
            System.Threading.Thread.Sleep(1500);

            lock (transferRequestLock)
            {
                // The queue is cleared only after the first wait, so requests still finishing
                // inside the managers are not pulled out from under them.
                this.transferRequestQueue.Clear();
            }

            IsSingleConnectionMode = false;

            // Still after clearing the queues some requests might be running because of CloseConnection implementation.
            // So wait for few more secs before changing state to Stopped.
            System.Threading.Thread.Sleep(1500);
            CurrentState = TransferState.Stopped;
            
            // Fire RefreshSide event so that client would be able refresh thier transfer browsers.
            OnRefreshSide(new RefreshSideEventArgs(Location.Both));
        }

        /// <summary>
        /// Delete the requests.
        /// </summary>
        /// <param name="transferRequests">Requests to be deleted.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ProcessDeleteRequests(System.Collections.Generic.IEnumerable<ITransferRequest> transferRequests)
        {
            this.EnsureAtleastOneTransferManagerExists();

            lock (this.deleteRequestLock)
            {
                // A request is skipped when one with the same folder and name is already queued
                // for deletion. Duplicates within one call are also dropped, since each one added
                // is then seen by the later checks.
                foreach (ITransferRequest transferToDelete in transferRequests.Where(request => !this.transferRequestExistsInQueue(request)))
                {
                    this.deleteRequestQueue.Add(transferToDelete);
                }
            }

            // A new thread is started on every call. ExecuteDeleteQueue drops it at once if a
            // delete is already running.
            System.Threading.Thread deleteThread = new System.Threading.Thread(this.ExecuteDeleteQueue) { IsBackground = true, Name = "ParallelTransferManager.Delete_Thread" };
            deleteThread.Start();
        }

        /// <summary>
        /// Set SSL certificate validation state by marking the state of certificates at all sites.
        /// </summary>
        /// <param name="isValid">True means that certificate is valid and False means certificate is invalid.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetSSLCertificateValidationState(bool isValid)
        {
            if (this.transferManagers != null)
            {
                foreach (ITransferManager transferManager in this.transferManagers.Where(transferManager => transferManager != null))
                {
                    transferManager.IsCertificateValidatedByUser = isValid;
                }
            }
        }

        /// <summary>
        /// Clears the queued requests.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ClearRequests()
        {
            lock (transferRequestLock)
            {
                this.transferRequestQueue.Clear();
            }
        }
        
        /// <summary>
        /// Called from constructures and creates transfer managers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CreateTransferManagers()
        {
            // One worker is created per unit of capacity. Only workers forward logs and expansion
            // events. The separate delete manager is given no handlers.
            for (int i = 0; i < ParallelTransferCapacity; i++)
            {
                ITransferManager transferManager = transferManagerFactory.CreateTransferManager(TransferProfile);
                transferManager.DirectoryExpanded += OnDirectoryExpanded;
                transferManager.LogMessageArrived += this.LogArrived;
                transferManagers.Add(transferManager);
            }

            // The delete manager is kept apart from the workers so that deletions do not wait
            // behind the transfer queue.
            deletionTransferManager = transferManagerFactory.CreateTransferManager(TransferProfile);
        }

        /// <summary>
        /// Fires when the LogMessageArrived event is raised by this class.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="transferManagerLogEventArgs">EventArgs for the event.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LogArrived(object sender, LogArrivedEventArgs transferManagerLogEventArgs)
        {
            OnLogMessageArrived(transferManagerLogEventArgs);
        }

        /// <summary>
        /// Ensures that there exists atleast one transfer manager always.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void EnsureAtleastOneTransferManagerExists()
        {
            if (deletionTransferManager == null)
            {
                // This is only reached if the factory returned null for the delete manager. It
                // builds one directly from the profile.
                deletionTransferManager = new global::FileTransferManagement.TransferManager(TransferProfile);
            }
        }

        /// <summary>
        /// Opens the connections of the specified transfer manager and executes the queue with it.
        /// If the connections can't be opened, single connection mode is tried.
        /// </summary>
        /// <param name="transferManager">Transfer manager to be executed.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OpenConnectionsAndExecuteQueue(ITransferManager transferManager)
        {
            transferManager.IsBusy = true;

            // OpenConnectionsSync blocks this worker's thread until it either connects or fails.
            if (!transferManager.OpenConnectionsSync())
            {
                // Single connection mode starts only when every worker reports UnableToConnect. A
                // worker that fails while others connect just becomes free again.
                this.TransferInSingleConnectionModeIfNoManagerCanConnect();
                transferManager.IsBusy = false;
            }
            else
            {
                this.ExecuteTransferManagerQueues(transferManager);
            }
        }

        /// <summary>
        /// Switches to single connection mode when none of the transfer managers was able to connect.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void TransferInSingleConnectionModeIfNoManagerCanConnect()
        {
            int unableToConnectCount = transferManagers.Count(transferManager => transferManager.TransferManagerState == TransferManagerState.UnableToConnect);
            // Counted against ParallelTransferCapacity. If the capacity were zero, no worker
            // threads would exist to reach this point.
            if (unableToConnectCount == ParallelTransferCapacity)
            {
                this.TransferInSingleConnectionMode();
            }
        }

        /// <summary>
        /// Executes a transfer manager queue one at a time when running till all the transfer requests are processed.
        /// </summary>
        /// <param name="transferManager">Transfer manager to be executed.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ExecuteTransferManagerQueues(ITransferManager transferManager)
        {
            transferManager.IsBusy = true;

            ITransferRequest currentTransferRequest;
            do
            {
                // Each loop pass waits the number of milliseconds returned by GetCounter before
                // picking. When this returns zero there is no pause.
                System.Threading.Thread.Sleep(RunningTransferManagerCounter.GetCounter());

                // Stop is checked before each pick. A worker leaving here skips the connection
                // close and the IsBusy reset below, and StopTransfers does those instead.
                if (CurrentState == TransferState.Stopped || CurrentState == TransferState.Stopping)
                {
                    return;
                }

                currentTransferRequest = this.PickRequestToProcess(transferManager);
            } while (currentTransferRequest != null);

            // If currentTransferRequest is null then either queued request are processed or stopTransfer functions gets called.
            // CurrentState can be in Stopping state if StopTransfers is called.
            // Here we will take care if only queued request are done or failed both cases.
            // For latter case we need not handle anything and StopTransfers will handle it.
            if (IsSingleConnectionMode)
            {
                // When transfer request is a directory then directory expanded event is added to this instance of transfer manager.
                // So removing the event to avoid flooding of directories queuing.
                // So in single connection mode when the request is done this event was handled again (which is to queue progeny of directory after expansion).
                // So removed this to fix this issue.
                transferManager.DirectoryExpanded -= this.OnDirectoryExpanded;
            }
            else
            {
                transferManager.CloseConnection();
            }

            // The mode is cleared whenever any worker finishes its loop, not only the single
            // connection worker.
            IsSingleConnectionMode = false;
            transferManager.IsBusy = false;
            // With one worker, going to Idle here pairs the Running counter increment with its
            // decrement. With more workers,
            // EqueueFolderUpdateRequestsIfNoMoreTransferRequestsPending makes that change.
            if (ParallelTransferCapacity == 1 && CurrentState == TransferState.Running)
            {
                CurrentState = TransferState.Idle;
            }
        }

        /// <summary>
        /// Picks a request to be processed.
        /// If there exists any queued request then one request is removed from queue and processed.
        /// If queue is empty then folder informations are being updated (to updation the date stamp).
        /// </summary>
        /// <param name="transferManager">Transfer manager to process the request.</param>
        /// <returns>Request which is processed in this call.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private ITransferRequest PickRequestToProcess(ITransferManager transferManager)
        {
            ITransferRequest currentTransferRequest = this.GetNextUnprocessedRequest();
            if (currentTransferRequest != null)
            {
                // A request picked just before Stop is not run, but it is still removed below. As
                // it is not Completed, it does not count toward its moved folder.
                if (CurrentState != TransferState.Stopping)
                {
                    if (!transferManager.ProcessTransferRequest(currentTransferRequest))
                    {
                        IsAnyRequestFailed = true;
                    }
                }

                // The request is removed even when it was skipped because of Stopping. This keeps
                // a stopping worker from finding the same request again.
                lock (transferRequestLock)
                {
                    transferRequestQueue.Remove(currentTransferRequest);
                }

                // The flag is reset after the request leaves the queue, so the same object can be
                // queued again later and still be picked.
                currentTransferRequest.isProcessed = false;
                // A file or folder request counts as a finished child only once it reports
                // Completed. A failed child keeps the parent's count above zero, so the source
                // folder that still holds it is not deleted.
                bool isTransferCompleted = currentTransferRequest.TransferRequestState == TransferRequestState.Completed;
                if (currentTransferRequest.Action == ActionType.Move && isTransferCompleted)
                {
                    this.UpdateDateStampAndDeleteIfThisIsLastRequest(transferManager, currentTransferRequest);
                }
            }

            // This runs after every pick, including the empty one that ends a worker's loop. The
            // last worker to drain the queue is the one that switches state to Idle.
            this.EqueueFolderUpdateRequestsIfNoMoreTransferRequestsPending();

            return currentTransferRequest;
        }

        /// <summary>
        /// Updates date stamp only for directory transfer request by using another tranfer manager.
        /// Updates date stamp by checking number of queued request. 
        /// If all request completed then deletes the directory.
        /// </summary>
        /// <param name="transferManager">Transfer manager to execute update queue.</param>
        /// <param name="transferRequest">Request to be processed (delete directory if this was the last request).</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateDateStampAndDeleteIfThisIsLastRequest(ITransferManager transferManager, ITransferRequest transferRequest)
        {
            // The parent is found by matching the finished request's ParentDirectoryInfo.Guid
            // against the moved folders recorded in OnDirectoryExpanded. A request whose parent
            // folder was never recorded, such as a top-level file or a plain copy, ends the walk
            // here.
            TransferRequest requestToProcess;
            lock (commonLock)
            {
                requestToProcess = dateStampUpdateListForDirectories.Find(request => request.Guid == transferRequest.ParentDirectoryInfo.Guid) as TransferRequest;
            }

            if (requestToProcess == null)
            {
                return;
            }
            else
            {
                // The decrement and the zero test must happen under one lock. Otherwise two
                // workers finishing the last two files at once could both see zero, or neither
                // could.
                lock (commonLock)
                {
                    // The count starts at the number of requests the folder expanded into (see
                    // OnDirectoryExpanded) and drops by one per finished child. Only the child
                    // that takes it to zero deletes the folder. For example, with 3 files the
                    // folder is deleted after the third one, and the first two return here.
                    requestToProcess.ParentDirectoryInfo.TotalFilesToTransfer--;
                    if (requestToProcess.ParentDirectoryInfo.TotalFilesToTransfer != 0)
                    {
                        return;
                    }
                    else
                    {
                        // The folder is deleted on the side it came from. Left or LeftToRight means the
                        // left side is the source. The calling worker's own file managers do the
                        // deletion, so this runs on that worker's connection.
                        FileManager.IFileManager sourceFileManager = requestToProcess.TransferDirection == TransferDirection.LeftToRight || requestToProcess.TransferDirection == TransferDirection.Left ? transferManager.LeftFileManager : transferManager.RightFileManager;
                        sourceFileManager.ChangeCurrentWorkingDirectory(requestToProcess.SourceFolderPath);
                        // The delete is recursive, so sub-folders that are still listed are
                        // removed too. The recursion below then settles their parents.
                        sourceFileManager.DeleteDirectory(requestToProcess.FileName, TransferEngine.FileManager.DeleteMode.Recursive);

                        requestToProcess.TransferRequestState = TransferRequestState.Completed;
                        // Removing the folder from the list means a later child pointing at it
                        // finds nothing and stops at the null check above.
                        dateStampUpdateListForDirectories.Remove(requestToProcess);
                    }
                }

                // Go for recursion and update parent folder.
                UpdateDateStampAndDeleteIfThisIsLastRequest(transferManager, requestToProcess);
            }
        }

        /// <summary>
        /// Enqueues Folder update requests if there exists no more requests in queue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void EqueueFolderUpdateRequestsIfNoMoreTransferRequestsPending()
        {
            // The count is read without the queue lock. It only decides whether to move to Idle
            // and raise a refresh.
            if (transferRequestQueue.Count == 0)
            {
                // Idle, Stopped and Stopping are left alone. This means the refresh fires once per
                // drain, and a stop in progress is not turned back into Idle.
                if (CurrentState != TransferState.Idle && CurrentState != TransferState.Stopped && CurrentState != TransferState.Stopping)
                {
                    CurrentState = TransferState.Idle;
                    OnRefreshSide(new RefreshSideEventArgs(Location.Both));
                }
            }
        }

        /// <summary>
        /// Gets queued request to be processed.
        /// </summary>
        /// <returns>Unprocessed transfer request.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private ITransferRequest GetNextUnprocessedRequest()
        {
            lock (transferRequestLock)
            {
                // The snapshot taken by ToList lets the flag be set inside the loop. The first
                // unclaimed request is taken, and null entries are skipped. Marking it under the
                // lock makes sure two workers never claim the same request.
                foreach (var request in this.transferRequestQueue.ToList().Where(request => request != null && !request.isProcessed))
                {
                    request.isProcessed = true;
                    return request;
                }

                return null;
            }
        }

        /// <summary>
        /// Use a transfer manager to process delete queue.
        /// This has to be called using a thread.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ExecuteDeleteQueue()
        {
            // Only one delete thread works at a time. A thread started while another is busy
            // returns at once, and the running one picks up the new requests because it reads the
            // queue on every pass. The check and the mark are made under the lock, so two
            // threads cannot both pass it.
            lock (this.deleteRequestLock)
            {
                if (this.deletionTransferManager.IsBusy)
                {
                    return;
                }

                DeleteInProgress = true;

                this.deletionTransferManager.IsBusy = true;
            }
            // A delete on a side served by a local file manager runs at once, without opening a
            // connection. Only the first queued request's direction is checked, so the whole batch
            // goes this way.
            if (deleteRequestQueue.Count > 0 && deleteRequestQueue[0].TransferDirection == TransferDirection.Left 
                && this.deletionTransferManager.LeftFileManager is TransferEngine.FileManager.ILocalFileManager)
            {
                // This is because SFTP connection could be possibly blocked by other threads.
                this.ProcessDeleteTransferRequest(deletionTransferManager);
                return;
            }
            else if (deleteRequestQueue.Count > 0 && deleteRequestQueue[0].TransferDirection == TransferDirection.Right 
                && this.deletionTransferManager.RightFileManager is TransferEngine.FileManager.ILocalFileManager)
            {
                this.ProcessDeleteTransferRequest(deletionTransferManager);
                return;
            }
            else if (!this.deletionTransferManager.OpenConnectionsSync())
            {
                // If the delete manager cannot connect and no fallback is active, the event is
                // raised to get shared file managers. If a fallback is already active, the queued
                // deletes wait.
                if (!IsSingleConnectionMode)
                { 
                    this.ProcessDeleteRequestsInSingleConnectionMode();
                }

                DeleteInProgress = false;
                this.deletionTransferManager.IsBusy = false;
            }
            else
            {
                this.ProcessDeleteTransferRequest(deletionTransferManager);
            }
        }

        /// <summary>
        /// Process queued delete requests one at a time.
        /// </summary>
        /// <param name="transferManager">Transfer manager to execute this delete queue.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ProcessDeleteTransferRequest(ITransferManager transferManager)
        {
            ITransferRequest currentTransferRequest;

            do
            {
                // Disposal stops the loop between requests. The current request is allowed to
                // finish first.
                if (this.disposed)
                {
                    return;
                }

                currentTransferRequest = this.GetNextUnprocessedDeleteRequest();

                if (currentTransferRequest == null)
                {
                    // A null ends the loop, because the while condition is checked right after
                    // this continue.
                    continue;
                }

                currentTransferRequest.isProcessed = true;
                transferManager.ProcessDeleteRequest(currentTransferRequest);
            }
            while (currentTransferRequest != null);

            // Only the entries handed out are removed, so a request added after the loop ended
            // stays queued for the next run.
            lock (this.deleteRequestLock)
            {
                this.deleteRequestQueue.RemoveAll(request => request.isProcessed);
            }

            // A fallback manager's connection belongs to the handler of
            // SingleConnectionModeDetected, so here only the mode is cleared. The own delete
            // manager is closed instead.
            if (IsSingleConnectionMode)
            {
                IsSingleConnectionMode = false;
            }
            else
            {
                deletionTransferManager.CloseConnection();
            }

            DeleteInProgress = false;
            transferManager.IsBusy = false;

            OnRefreshSide(new RefreshSideEventArgs(Location.Both));
        } 
        
        /// <summary>
        /// Gets queued delete request to be processed.
        /// </summary>
        /// <returns>Unprocessed transfer request.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private ITransferRequest GetNextUnprocessedDeleteRequest()
        {
            lock (deleteRequestLock)
            {
                return this.deleteRequestQueue.FirstOrDefault(request => !request.isProcessed);
            }
        }

        /// <summary>
        /// This is to be called when none of the transfer managers is able to connect.
        /// This evetually will raise an event to client if it can handle this case by itself.
        /// The queued transfer requests are then processed by a new single independent transfer manager.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void TransferInSingleConnectionMode()
        {
            ITransferManager singleTransferManager = this.NotifyCurrentConnectionCountForSingleConnection();
            if (singleTransferManager != null)
            {
                this.ExecuteTransferManagerQueues(singleTransferManager);
            }
        }

        /// <summary>
        /// Calls NotifyCurrentConnectionsCountForDelete event and gets SourceFileManager and DestinationFileManager.
        /// Internal transfer managers is created with those file managers and returns it.
        /// SourceFileManager and DestinationFileManager can be null in which representes that no more connection are possible.
        /// </summary>
        /// <returns>Initialized transfer manager.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private ITransferManager NotifyCurrentConnectionCountForSingleConnection()
        {
            lock (this.singleConnectionLock)
            {
                // Only the first caller enters single connection mode. Later callers, whether
                // workers or the delete thread, get null and do nothing.
                if (IsSingleConnectionMode)
                {
                    return null;
                }

                // The flag is set before the event is raised, and it stays set even when the
                // handler supplies no file managers. It is cleared only by a finishing loop, the
                // delete path or StopTransfers.
                IsSingleConnectionMode = true;

                SingleConnectionModeDetectedEventArgs deleteDuringSingleConnectionDetectedEventArgs = new SingleConnectionModeDetectedEventArgs();
                OnSingleConnectionModeDetected(deleteDuringSingleConnectionDetectedEventArgs);

                // Both file managers must be given by a handler. With no handler, or with one left
                // null, there is no fallback manager and the queue stays as it is.
                if (deleteDuringSingleConnectionDetectedEventArgs.SourceFileManager == null || deleteDuringSingleConnectionDetectedEventArgs.DestinationFileManager == null)
                {
                    return null;
                }

                this.singleConnectionTransferManager = TransferManagerFactory.CreateTransferManager(TransferProfile, deleteDuringSingleConnectionDetectedEventArgs.SourceFileManager, deleteDuringSingleConnectionDetectedEventArgs.DestinationFileManager);
                // Expansion from the fallback manager feeds the shared queue like any other
                // worker. Its handler is detached again when its loop ends.
                this.singleConnectionTransferManager.DirectoryExpanded += this.OnDirectoryExpanded;
                return this.singleConnectionTransferManager;
            }
        }

        /// <summary>
        /// Called if single connection scenario is detected while deleting.
        /// So instead of enqueuing delete request in the queue, delete immediately using a separate transfer manager which is created by TransferManagerFactory.
        /// /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ProcessDeleteRequestsInSingleConnectionMode()
        {
            this.singleConnectionTransferManager = this.NotifyCurrentConnectionCountForSingleConnection();
            if (this.singleConnectionTransferManager == null)
            {
                return;
            }

            this.singleConnectionTransferManager.IsBusy = true;
            this.ProcessDeleteTransferRequest(singleConnectionTransferManager);
        }

        /// <summary>
        /// Checks weather specified transfer request already exists in the queue.
        /// </summary>
        /// <param name="transferRequest">Request to be searched.</param>
        /// <returns>True if found.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool transferRequestExistsInQueue(ITransferRequest transferRequest)
        {
            // The match is by source folder and file name only, so the same name queued for the
            // other side still counts as a duplicate.
            return this.deleteRequestQueue.Find(request => request.SourceFolderPath == transferRequest.SourceFolderPath && request.FileName == transferRequest.FileName) != null;
        }

        /// <summary>
        /// This is raised when a prgogrammatic directory expansion is done by a transfer manager.
        /// Move the contents of specified directory to specified directory.
        /// </summary>
        /// <param name="sender">ITransferManager object.</param>
        /// <param name="e">DirectoryExpandedEventArgs object.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnDirectoryExpanded(object sender, DirectoryExpandedEventArgs e)
        {
            ITransferManager transferManager = sender as ITransferManager;
            if (transferManager != null && transferManager.CurrentTransferRequest.Action == ActionType.Move)
            {
                // Update date stamp for all directories which are children of the parent directory.
                transferManager.CurrentTransferRequest.ParentDirectoryInfo.IsDirectoryExpanded = true;
                // The folder's pending count is set to the number of requests it expanded into. An
                // empty folder gets zero, and no child will ever decrement that.
                transferManager.CurrentTransferRequest.ParentDirectoryInfo.TotalFilesToTransfer = e.TransferRequests.Count;
                // Only moves are recorded, because only their source folder is removed after the
                // last child arrives.
                lock (commonLock)
                {
                    dateStampUpdateListForDirectories.Add(transferManager.CurrentTransferRequest);
                }
            }

            lock (transferRequestLock)
            {
                // This is added at the end of the queue always. 
                transferRequestQueue.AddRange(e.TransferRequests);
            }

            // New requests may arrive after some workers have already gone idle, so idle workers
            // are restarted. StartTransfers skips the ones that are still busy.
            if (CurrentState == TransferState.Running)
            {
                this.StartTransfers();
            }

            // Outside listeners hear about the expansion only after the requests are queued and
            // the workers have been woken.
            OnDirectoryExpanded(e);
        }

        /// <summary>
        /// Raises DirectoryExpanded event.
        /// This is to inform outside world its happening with arguments.
        /// </summary>
        /// <param name="e">Contains argument for event to be raised.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnDirectoryExpanded(DirectoryExpandedEventArgs e)
        {
            lock (this.directoryExpandedLock)
            {
                // The handler is called while its lock is held. A subscriber that adds or removes
                // a handler on the same event from another thread during the call waits until the
                // call ends.
                if (directoryExpanded != null)
                {
                    directoryExpanded(this, e);
                }
            }
        }

        /// <summary>
        /// Raises RefreshSide event.
        /// This is to inform outside world its happening with arguments.
        /// </summary>
        /// <param name="e">Contains argument for event to be raised.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnRefreshSide(RefreshSideEventArgs e)
        {
            lock (this.refreshSideLock)
            {
                if (refreshSide != null)
                {
                    refreshSide(this, e);
                }
            }
        } 

        /// <summary>
        /// Raises SingleConnectionModeDetected event.
        /// This is to inform outside world its happening with arguments.
        /// </summary>
        /// <param name="e">Contains argument for event to be raised.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnSingleConnectionModeDetected(SingleConnectionModeDetectedEventArgs e)
        {
            lock (this.singleConnectionModeDetectedLock)
            {
                if (singleConnectionModeDetected != null)
                {
                    singleConnectionModeDetected(this, e);
                }
            }
        }

        /// <summary>
        /// Raises LogMessageArrived event.
        /// This is to inform outside world its happening with arguments.
        /// </summary>
        /// <param name="e">Contains argument for event to be raised.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnLogMessageArrived(LogArrivedEventArgs e)
        {
            lock (this.logMessageArrivedLock)
            {
                if (logMessageArrived != null)
                {
                    logMessageArrived(this, e);
                }
            }
        }
        
        /// <summary>
        /// Raises OnPropertyChanged event.
        /// This is to inform outside world its happening with arguments.
        /// </summary>
        /// <param name="e">Contains argument for event to be raised.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Set once by Dispose and read by the delete loop so it can end early.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Diapose method.
        /// </summary>
        /// <param name="disposing">Disposing state.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            // This balances the counter increment of a run that was never stopped.
            if (CurrentState == TransferState.Running)
            {
                RunningTransferManagerCounter.Decrement();
            }
                
            if (disposing)
            {
                // dispose managed resources.
                lock (transferRequestLock)
                {
                    transferRequestQueue.Clear();
                }

                lock (deleteRequestLock)
                {
                    deleteRequestQueue.Clear();
                }

                foreach (ITransferManager transferManager in transferManagers)
                {
                    transferManager.LogMessageArrived -= this.LogArrived;
                    transferManager.Dispose();    
                }

                // The delete manager and the workers are disposed, but the fallback manager is
                // left to the owner of its file managers.
                deletionTransferManager.Dispose();
            }

            this.disposed = true;
        }
    }
}
