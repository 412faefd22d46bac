/*
 * Performs directory, file and copy operations on a working directory, for local paths and for
 * paths with the DecodeString(9434) prefix, behind the connection-style IFileManager interface.
 * Most public operations check IsBusy, take it, and clear it again before returning. They record
 * failures through ResetError and the Raise helpers, so callers read IsErrorOccurred and
 * PreviousErrorMessage after a call. Prefixed paths go through WaitForNetwork, which loops with
 * CanRetry and WaitAndRetryConnection until the network returns, the retries run out, or Abort
 * signals retryAbortEvent. A FileSystemWatcher follows CurrentWorkingDirectory and queues
 * background listings; listings from ListDirectory, progress, log lines and status changes reach
 * callers through events.
 */
#pragma warning disable 1591, 0114, 0108, 0169, 0659, 1573
namespace RemoteFileAccess {
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Net.Sockets;
    using System.Net.NetworkInformation;
    using System.Globalization;
    using System.ComponentModel;
    using System.Collections.ObjectModel;
    using System.Text.RegularExpressions;
    
    using TransferEngine;
    using DSUtilities;
    using DSUtilities.Net;
    using DSUtilities.IO;
    using TransferEngine.FileManager;
    using TransferEngine.TransferManagers;
    using FileSystemUtilities;
    using App.Resources;
    using LocalFileManagement;

    /// <summary>
    /// Each raise of DirectoryListingArrived, LogMessageArrived, TransferProgressChanged and
    /// ConnectionStatusChanged invokes its handlers while holding that event's own lock object, on
    /// whichever thread raised it. That can be a thread-pool thread for ListDirectory, a
    /// short-lived background thread per progress report, or the background thread started by
    /// ChangeCurrentWorkingDirectoryRetryConnection. PropertyChanged has no lock and is raised
    /// inline from the property setters.
    /// </summary>
    internal sealed class LocalFileManager : ILocalFileManager, IFileManager, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Abort and AbortOpenConnection signal this to cut short the 30-second wait in
        /// WaitAndRetryConnection. Being auto-reset, one Set releases a single wait, and a Set with
        /// nobody waiting stays pending until the next wait. OpenConnection therefore replaces the
        /// event before each network wait.
        /// </summary>
        private AutoResetEvent retryAbortEvent;
        /// <summary>
        /// Abort sets this to Aborted, and CopyStream checks it before writing each chunk, so a
        /// copy stops at the next chunk boundary.
        /// </summary>
        private FileManagerState currentState;
        /// <summary>
        /// DirectoryExists, CheckIfFileExists, GetFileSize, the renames, the deletes, uploads and
        /// listings all resolve their names against this directory. It changes only through the
        /// private setter, which also moves CurrentSelectedDirectory.
        /// </summary>
        private string currentWorkingDirectory;
        /// <summary>
        /// Single-operation guard. A method that finds it set raises the busy error and returns a
        /// failure value at once instead of waiting for the other operation to finish.
        /// </summary>
        private bool isBusy;
        /// <summary>
        /// Guard used only by TransferFile and kept apart from IsBusy. The copy path itself never
        /// takes IsBusy, so this flag is what refuses a second TransferFile while a copy runs.
        /// </summary>
        private bool isTransferInProgress;
        /// <summary>
        /// The directory a caller last asked for. It can differ from currentWorkingDirectory:
        /// ChangeCurrentWorkingDirectory stores the requested path here before validation, and on
        /// failure only this field keeps the new value. Existence checks and most error messages
        /// use it.
        /// </summary>
        private string currentSelectedDirectory;
        /// <summary>
        /// OpenConnection, IsConnectionOpen and WaitForNetwork read it to decide whether a status
        /// change, and with it an event, is needed.
        /// </summary>
        private ConnectionStatus connectionStatus;
        /// <summary>
        /// Created in each constructor and configured in InitializeWatcher. It raises events only
        /// after AutoRefreshDirectory has been set true on a path that validates.
        /// </summary>
        private FileSystemWatcher directoryWatcher;
        private readonly ILocalFileManagerHelper localFileManagerHelper;
        private readonly IDirectoryInfo directoryInfo;
        private readonly IDirectoryValidator directoryValidator;
        /// <summary>
        /// Starts at 1, and CanRetry increments it while it is below 3, so one run of
        /// WaitForNetwork allows at most two 30-second waits. OpenConnection and CopyFile set it
        /// back to 1 so each new attempt gets both waits.
        /// </summary>
        private int retryCount;
        private bool disposed;

        /// <summary>
        /// Builds its own LocalFileSystemHelper and FileSystemUtilities.DirectoryInfo. The other
        /// constructor takes both as parameters and otherwise runs the same steps in the same
        /// order.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LocalFileManager(string directoryPath)
        {
            // Starts unsignaled, so the first retry wait lasts its full 30 seconds unless Abort or
            // AbortOpenConnection signals it.
            this.retryAbortEvent = new AutoResetEvent(false);
            this.directoryWatcher = new FileSystemWatcher();
            // Same starting value that OpenConnection and CopyFile restore.
            this.retryCount = 1;
            // The four lock objects are created before any property is set. The ConnectionStatus
            // setter and each Raise helper enter these locks, and InitializeWatcher can already
            // raise an error through SetWatcherPath; Monitor.Enter throws on a null object.
            this.directoryListingArrivedLock = new object();
            this.logMessageArrivedLock = new object();
            this.transferProgressChangedLock = new object();
            this.connectionStatusChangedLock = new object();

            // A null or empty path throws here, before the helper, the directories and the watcher
            // path are set.
            if (string.IsNullOrEmpty(directoryPath))
            {
                throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(9552));
            }

            this.localFileManagerHelper = new LocalFileSystemHelper();
            this.directoryInfo = new FileSystemUtilities.DirectoryInfo();
            // The working-directory setter also writes CurrentSelectedDirectory, so both end equal
            // to directoryPath, with PropertyChanged raised for each. This has to run before
            // InitializeWatcher, which reads CurrentWorkingDirectory to point the watcher.
            this.CurrentWorkingDirectory = this.CurrentSelectedDirectory = directoryPath;
            this.SourceName = Environment.UserName;
            InitializeWatcher();

            // The validator has to exist before the next line, because the AutoRefreshDirectory
            // setter calls it.
            directoryValidator = IOFactory.Instance.CreateDirectoryValidator();
            // Goes through the setter, so the value only reaches the watcher when its path
            // validates. FileSystemWatcher starts with raising off either way, so it stays off
            // until a caller turns it on.
            AutoRefreshDirectory = false;
        }

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="localFileManagerHelper">An instance of type ILocalFileManagerHelper.
        /// </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LocalFileManager(string directoryPath, ILocalFileManagerHelper localFileManagerHelper, IDirectoryInfo directoryInfo)
        {
            // Same sequence as the first constructor. The injected localFileManagerHelper and
            // directoryInfo are stored as given, and most file operations and all listings go
            // through them.
            this.retryAbortEvent = new AutoResetEvent(false);
            this.directoryWatcher = new FileSystemWatcher();
            this.retryCount = 1;
            this.directoryListingArrivedLock = new object();
            this.logMessageArrivedLock = new object();
            this.transferProgressChangedLock = new object();
            this.connectionStatusChangedLock = new object();

            if (string.IsNullOrEmpty(directoryPath))
            {
                throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(9552));
            }

            this.localFileManagerHelper = localFileManagerHelper;
            this.directoryInfo = directoryInfo;
            this.CurrentWorkingDirectory = this.CurrentSelectedDirectory = directoryPath;
            this.SourceName = Environment.UserName;
            InitializeWatcher();
        
            directoryValidator = IOFactory.Instance.CreateDirectoryValidator();
            AutoRefreshDirectory = false;
        }
        #endregion Constructor

        #region Properties
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, including one that repeats the
        /// current value.
        /// </summary>
        public FileManagerState CurrentState
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.currentState;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.currentState = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(ResourceLookup.StringLookup.DecodeString(76)));
            }
        }

        /// <summary>
        /// The getter reports the watcher's EnableRaisingEvents directly. The setter applies the
        /// value only when the directory validator reports Success for the watcher's current path.
        /// Otherwise the assignment is dropped without an error, so reading the property back can
        /// give a different value from the one that was set.
        /// </summary>
        public bool AutoRefreshDirectory
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.directoryWatcher.EnableRaisingEvents;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (directoryWatcher != null && directoryValidator.Validate(directoryWatcher.Path, true).DirectoryValidationResultType == DirectoryValidationResultType.Success)
                {
                    directoryWatcher.EnableRaisingEvents = value;
                }
            }
        }

        private string fileManagerName;
        private bool isErrorOccurred;
        private string previousErrorMessage;
        private string sourceName;

        public string FileManagerName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.fileManagerName; }
            
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this.fileManagerName = value; }
        }

        /// <summary>
        /// Setting it writes the field, then CurrentSelectedDirectory, which raises its own
        /// PropertyChanged, and then raises PropertyChanged for this property. Listeners therefore
        /// see the selected directory updated first.
        /// </summary>
        public string CurrentWorkingDirectory
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.currentWorkingDirectory;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                this.currentWorkingDirectory = value;
                this.CurrentSelectedDirectory = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(ResourceLookup.StringLookup.DecodeString(9596)));
            }
        }

        /// <summary>
        /// Setting this alone leaves the working directory unchanged.
        /// ChangeCurrentWorkingDirectory, OpenConnection and
        /// ChangeCurrentWorkingDirectoryRetryConnection set it ahead of any validation.
        /// </summary>
        public string CurrentSelectedDirectory
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.currentSelectedDirectory;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                this.currentSelectedDirectory = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(ResourceLookup.StringLookup.DecodeString(9646)));
            }
        }

        /// <summary>
        /// No PropertyChanged is raised for it. The Raise helpers set it and ResetError clears it,
        /// while CopyStream and ChangeCurrentWorkingDirectoryRetryConnection also set it directly.
        /// </summary>
        public bool IsErrorOccurred
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return isErrorOccurred; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { this.isErrorOccurred = value; }
        }

        /// <summary>
        /// Each set raises PropertyChanged, so one operation produces two notifications: one when
        /// it takes the flag and one when it releases it.
        /// </summary>
        public bool IsBusy
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.isBusy;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                this.isBusy = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(ResourceLookup.StringLookup.DecodeString(9698)));
            }
        }

        /// <summary>
        /// Message of the most recent failure. ResetError sets it to an empty string, and
        /// CopyStream sets it on abort without raising a log event.
        /// </summary>
        public string PreviousErrorMessage
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return previousErrorMessage; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { this.previousErrorMessage = value; }
        }

        /// <summary>
        /// Set to Environment.UserName in the constructors and again by each Raise helper.
        /// </summary>
        public string SourceName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return sourceName; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { this.sourceName = value; }
        }

        /// <summary>
        /// The setter raises ConnectionStatusChanged on every assignment, even when the value does
        /// not change. For that reason OpenConnection and IsConnectionOpen compare against LoggedIn
        /// first, so a repeated status does not produce an extra event.
        /// </summary>
        public ConnectionStatus ConnectionStatus
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.connectionStatus;
            }
            
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                this.connectionStatus = value;
                this.OnConnectionStatusChanged();
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns true once the directory is usable. Paths without the DecodeString(9434) prefix
        /// are accepted at once: both directories are set and the status becomes LoggedIn, with no
        /// existence check and without touching IsBusy. Prefixed paths hold IsBusy while
        /// WaitForNetwork runs. That can block the calling thread for up to two 30-second waits
        /// before the call fails with status Failure.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool OpenConnection(string directoryPath)
        {
            // Clearing first means a false result carries only this call's errors.
            this.ResetError();

            if (this.IsBusy)
            {
                this.RaiseError(LocalizedStrings.CtWOKOTS9P());
                return false;
            }
            else
            {
                // The non-prefixed branch returns before IsBusy is taken, so it never blocks.
                if (!directoryPath.StartsWith(ResourceLookup.StringLookup.DecodeString(9434)))
                {
                    this.CurrentSelectedDirectory = directoryPath;
                    this.CurrentWorkingDirectory = directoryPath;
                    
                    // Already LoggedIn: returning here avoids a second ConnectionStatusChanged
                    // event with the same value.
                    if (this.ConnectionStatus == ConnectionStatus.LoggedIn)
                    {
                        return true;
                    }

                    this.ConnectionStatus = ConnectionStatus.LoggedIn;
                    return true;
                }

                this.IsBusy = true;

                this.CurrentSelectedDirectory = directoryPath;
                this.CurrentWorkingDirectory = directoryPath;
                
                // A Set left over from an earlier Abort would end the first retry wait at once, so
                // a fresh unsignaled event makes the wait start clean. The old event is disposed
                // first so its handle is released.
                if (this.retryAbortEvent != null)
                {
                    this.retryAbortEvent.Dispose();
                }

                this.retryAbortEvent = new AutoResetEvent(false);

                // Worked case with the network down throughout. The first check fails, CanRetry
                // raises retryCount to 2, and a 30-second wait runs. The second check fails,
                // retryCount becomes 3, and another wait runs. The third check fails, CanRetry
                // refuses and raises its error, and false comes back here after about 60 seconds.
                if (this.WaitForNetwork())
                {
                    this.ConnectionStatus = ConnectionStatus.LoggedIn;
                    this.OnLogMessageArrived(new LogMessageArrivedEventArgs
                                    (LocalizedStrings.LocalizedText044(), LogMessageType.Info));
                    // Reset so the next OpenConnection, or a later copy recovery, gets both
                    // retries again.
                    this.retryCount = 1;
                    this.IsBusy = false;
                    return true;
                }

                this.retryCount = 1;
                // WaitForNetwork may have left NetworkFailure or RetryAborted in the status.
                // Setting Failure afterwards means listeners see the final status last.
                this.ConnectionStatus = ConnectionStatus.Failure;
                this.IsBusy = false;
                return false;
            }
        }

        /// <summary>
        /// Only signals retryAbortEvent, ending a pending retry wait. Unlike Abort it leaves
        /// CurrentState alone, so a copy in progress keeps going.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AbortOpenConnection()
        {
            this.retryAbortEvent.Set();
        }

        /// <summary>
        /// Creates an empty file named fileName in CurrentSelectedDirectory. Checks run in this
        /// order: reserved name, directory existence, existing file, busy flag, free space. The
        /// first failure raises an action error tagged CreateTextDocument and returns false. IsBusy
        /// is taken only after those checks, and every path past that point clears it before
        /// returning.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CreateTextDocument(string fileName)
        {
            string message;

            // The message shows the name without its extension, although the whole fileName was
            // tested.
            if (RegularExpressionValidator.ContainsReservedKeyword(fileName))
            {
                message = string.Format
                    (LocalizedStrings.LocalizedText043(), System.IO.Path.GetFileNameWithoutExtension(fileName));
                RaiseActionError(message, ActionType.CreateTextDocument);
                return false;
            }

            try
            {
                if (!this.DirectoryExists(CurrentSelectedDirectory))
                {
                    // A prefixed directory with no network gets the network message. A
                    // non-prefixed directory, or a prefixed one while the network is up, gets the
                    // not-found message.
                    if (CurrentSelectedDirectory.StartsWith(ResourceLookup.StringLookup.DecodeString(9434)) && !NetworkInterface.GetIsNetworkAvailable())
                    {
                        message = string.Format
                        (LocalizedStrings.LocalizedText099(),
                         (this.CurrentSelectedDirectory));
                    }
                    else
                    {
                        message = string.Format
                        (LocalizedStrings.Epuory6V3h(),
                         (this.CurrentSelectedDirectory));
                    }

                    this.RaiseActionError(message, ActionType.CreateTextDocument);
                    return false;
                }

                // System.IO.File.Create would truncate an existing file, so an existing name is
                // refused here and nothing is overwritten.
                if (this.localFileManagerHelper.FileExists(FileSystemUtilities.Path.Combine(CurrentSelectedDirectory, fileName)))
                {
                    message = string.Format
                    (LocalizedStrings.LocalizedText017(),
                     CurrentSelectedDirectory, fileName);

                    this.RaiseActionError(message, ActionType.CreateTextDocument);
                    return false;
                }

                if (this.IsBusy)
                {
                    this.RaiseError(LocalizedStrings.CtWOKOTS9P());
                    return false;
                }

                this.IsBusy = true;

                // When space is short, HasEnoughDiskSpace has in most cases already raised its own
                // error. Control then drops to the shared exit that clears IsBusy.
                if (HasEnoughDiskSpace(CurrentSelectedDirectory))
                {
                    // Closing straight away releases the handle, so the empty file is not left
                    // locked for later renames or deletes.
                    System.IO.FileStream textDocument = System.IO.File.Create(FileSystemUtilities.Path.Combine(CurrentSelectedDirectory, fileName));
                    textDocument.Close();

                    this.OnLogMessageArrived(new LogMessageArrivedEventArgs(string.Format(CultureInfo.InvariantCulture,
                        LocalizedStrings.LocalizedText054(), this.CurrentSelectedDirectory, fileName)));

                    this.IsBusy = false;
                    return true;
                }
            }
            catch (PathTooLongException)
            {
                this.RaiseActionError(LocalizedStrings.LocalizedText093(), ActionType.CreateTextDocument);
            }
            catch (UnauthorizedAccessException)
            {
                this.RaiseActionError(string.Format
                (LocalizedStrings.LocalizedText090(), (this.CurrentSelectedDirectory))
                , ActionType.CreateTextDocument);
            }
            catch (DirectoryNotFoundException)
            {
                message = string.Format(LocalizedStrings.Epuory6V3h(),
                    (this.CurrentSelectedDirectory));

                this.RaiseActionError(message, ActionType.CreateTextDocument);
            }
            catch (IOException ex)
            {
                // Network availability is read at catch time. An IOException while the network is
                // down is therefore reported with the network-unavailable message for the
                // directory instead of the exception text.
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    message = string.Format(LocalizedStrings.LocalizedText089(), ex.Message);
                }
                else
                {
                    message = string.Format
                    (LocalizedStrings.LocalizedText099(), (this.CurrentSelectedDirectory));
                }

                this.RaiseActionError(message, ActionType.CreateTextDocument);
            }
            catch (Exception err)
            {
                // Any other exception is caught as well, so this method reports failures only
                // through its return value and the error state.
                message = string.Format(LocalizedStrings.LocalizedText089(), err.Message);
                this.RaiseActionError(message, ActionType.CreateTextDocument);
            }

            // Shared exit for failures after IsBusy was taken; the early returns above never took
            // it.
            this.IsBusy = false;
            return false;
        }

        // additional Checks for local FileManager
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool HasEnoughDiskSpace(string directoryPath)
        {
            // Paths starting with the DecodeString(9714) prefix skip the space check and pass.
            if (directoryPath.StartsWith(ResourceLookup.StringLookup.DecodeString(9714)))
            {
                return true;
            }

            // The free space must be strictly greater than 10000, in whatever unit
            // GetFreeDiskSpace returns. Exactly 10000 falls through to the error.
            if (this.directoryValidator.GetFreeDiskSpace(directoryPath) > 10000)
            {
                return true;
            }

            // Example: a directory C:\Data\Logs has root C:\, which is trimmed below to C: for the
            // message.
            string root = System.IO.Path.GetPathRoot(directoryPath);

            // A relative path has an empty root, so the check fails here without raising any
            // error.
            if (string.IsNullOrEmpty(root))
            {
                return false;
            }

            root = root.TrimEnd(new char[] { '\\' });
            // Only this branch reports the shortage, naming the drive root.
            this.RaiseError(string.Format
            (LocalizedStrings.LocalizedText092(), string.Format(ResourceLookup.StringLookup.DecodeString(9722), root)));

            return false;
        }

        /// <summary>
        /// Returns at once. The listing runs on a thread-pool thread and reaches callers only
        /// through DirectoryListingArrived. If GetDirectoryListing refuses or fails, no listing
        /// event is raised, only the busy or error log message.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ListDirectory(ListingType listingType)
        {
            System.Threading.ThreadPool.QueueUserWorkItem
                (new WaitCallback(state => this.RaiseDirectoryListing(listingType)));
        }

        /// <summary>
        /// Signals any pending retry wait and marks the state Aborted, which stops a running
        /// CopyStream at its next chunk.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Abort()
        {
            this.retryAbortEvent.Set();
            this.CurrentState = FileManagerState.Aborted;
        }

        /// <summary>
        /// Creates directoryName under CurrentWorkingDirectory. The name is trimmed, ResetError
        /// runs, and ValidateNewDirectory performs every content check before IsBusy is taken.
        /// Failures are raised as errors tagged CreateDirectory. isFullDirectoryPath only selects
        /// which messages are used.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CreateDirectory(string directoryName, bool isFullDirectoryPath = false)
        {
            bool isValid;

            if (string.IsNullOrEmpty(directoryName))
            {
                throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(9758));
            }

            // Trimmed before validation, so surrounding spaces never reach the new directory's
            // name.
            directoryName = directoryName.Trim();

            this.ResetError();

            isValid = this.ValidateNewDirectory(directoryName, isFullDirectoryPath);

            if (isValid == false)
            {
                return false;
            }

            if (this.IsBusy)
            {
                this.RaiseError(LocalizedStrings.CtWOKOTS9P());
                return false;
            }

            this.IsBusy = true;

            try
            {
                // Directory.Create reports failure through its return value as well as by
                // throwing, and a false result gets the generic message.
                if (FileSystemUtilities.Directory.Create(FileSystemUtilities.Path.Combine(CurrentWorkingDirectory, directoryName)))
                {
                    this.OnLogMessageArrived(new LogMessageArrivedEventArgs(string.Format(CultureInfo.InvariantCulture,
                    LocalizedStrings.LocalizedText010(), this.CurrentWorkingDirectory, directoryName)));

                    this.IsBusy = false;
                    return true;
                }

                this.RaiseActionError(LocalizedStrings.DREoSixpi0(), ActionType.CreateDirectory);
            }
            catch (ArgumentException argumentException)
            {
                this.RaiseActionError(argumentException.Message, ActionType.CreateDirectory);
            }
            catch (IOException ioException)
            {
                this.RaiseActionError(ioException.Message, ActionType.CreateDirectory);
            }
            catch (UnauthorizedAccessException)
            {
                // When isFullDirectoryPath is set, the access-denied message names the new
                // directory; otherwise it names only the working directory.
                this.RaiseActionError(isFullDirectoryPath ? string.Format(LocalizedStrings.LocalizedText001(), directoryName, CurrentWorkingDirectory)
                    : string.Format(LocalizedStrings.LocalizedText030(), CurrentWorkingDirectory), ActionType.CreateDirectory);
            }
            catch (Win32Exception win32Exception)
            {
                this.RaiseActionError(win32Exception.Message, ActionType.CreateDirectory);
            }

            this.IsBusy = false;
            return false;
        }

        /// <summary>
        /// Runs seven checks in a fixed order: reserved name, selected directory, working
        /// directory, path length, invalid characters, existing folder, free space. It stops at the
        /// first failure with an action error tagged CreateDirectory, so true means all seven
        /// passed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ValidateNewDirectory(string directoryName, bool isFullDirectoryPath)
        {
            long freeSpace;
            string root;

            if (RegularExpressionValidator.ContainsReservedKeyword(directoryName))
            {
                this.RaiseActionError(string.Format(
                LocalizedStrings.LocalizedText036()
                ,directoryName), ActionType.CreateDirectory);
                return false;
            }

            // CurrentSelectedDirectory goes through DirectoryExists, which combines it with
            // CurrentWorkingDirectory and answers false while IsBusy is set.
            if (!this.DirectoryExists(this.CurrentSelectedDirectory))
            {
                this.RaiseActionError(NetworkInterface.GetIsNetworkAvailable() ? string.Format
                (LocalizedStrings.LocalizedText029(),
                 this.CurrentSelectedDirectory, directoryName) : string.Format
                (LocalizedStrings.LocalizedText101(),
                 CurrentSelectedDirectory, directoryName), ActionType.CreateDirectory);
                return false;
            }

            // The working directory is checked directly against the file system, not through
            // DirectoryExists, so this check ignores IsBusy.
            if (FileSystemUtilities.Directory.Exists(CurrentWorkingDirectory) == false)
            {
                this.RaiseActionError(string.Format(CultureInfo.InvariantCulture, LocalizedStrings.LocalizedText029
                (), CurrentWorkingDirectory)
                , ActionType.CreateDirectory);
                return false;
            }

            // Limit of 247 characters on the combined path. Example: a 240-character working
            // directory, one added separator and a 7-character name give 248 and are refused. When
            // CombinePath fails it returns an empty string, whose length of 0 passes here.
            if (this.CombinePath(CurrentWorkingDirectory, directoryName).Length > 247)
            {
                this.RaiseActionError(isFullDirectoryPath ? LocalizedStrings.LocalizedText008() : LocalizedStrings.LocalizedText009()
                , ActionType.CreateDirectory);
                return false;
            }

            // Uses file-name rules, so on Windows a separator inside the name counts as invalid
            // and a nested name such as a\b is refused.
            if (ContainsInvalidFileNameChars(directoryName))
            {
                this.RaiseActionError(string.Format(CultureInfo.InvariantCulture, LocalizedStrings.LocalizedText014(), directoryName)
                                , ActionType.CreateDirectory);
                return false;
            }

            // directoryName is resolved against the working directory, so a folder of that name
            // already there is refused.
            if (this.DirectoryExists(directoryName))
            {
                this.RaiseActionError(string.Format(
                LocalizedStrings.LocalizedText069()
                ,
                CurrentWorkingDirectory, directoryName)
                , ActionType.CreateDirectory);
                return false;
            }

            // Free space is checked only for non-prefixed working directories. The limit is 100 *
            // 1024 * 1024 = 104,857,600 bytes, and anything at or below it is refused.
            // GetAvailableFreeSpace returns -1 when no ready drive matches the root, which also
            // fails here.
            if (!(CurrentWorkingDirectory.StartsWith(ResourceLookup.StringLookup.DecodeString(9434))))
            {
                freeSpace = GetAvailableFreeSpace(CurrentWorkingDirectory);
                if (freeSpace <= 100 * 1024 * 1024)
                {
                    root = System.IO.Path.GetPathRoot(this.CurrentWorkingDirectory);
                    // With no root the method still returns false, but raises no message.
                    if (root != null)
                    {
                        this.RaiseActionError(string.Format(LocalizedStrings.LocalizedText049(), root.TrimEnd(new char[] { '\\' }))
                            , ActionType.CreateDirectory);
                    }
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Creates directoryPath and returns true if it already exists or was created. Unlike
        /// CreateDirectory, it performs no name validation and raises plain errors without an
        /// action type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CreateDirectoryIfNotExist(string directoryPath)
        {
            if (string.IsNullOrEmpty(directoryPath))
            {
                throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(9794));
            }
            
            directoryPath = directoryPath.Trim();

            this.ResetError();

            // DirectoryExists combines directoryPath with CurrentWorkingDirectory. An existing
            // directory returns true without creating anything.
            if (this.DirectoryExists(directoryPath))
            {
                this.IsBusy = false;
                return true;
            }

            if (this.IsBusy)
            {
                this.RaiseError(LocalizedStrings.CtWOKOTS9P());
                return false;
            }

            this.IsBusy = true;

            try
            {
                if (FileSystemUtilities.Directory.Create(directoryPath))
                {
                    // The log line passes directoryPath and then its parent to the same format
                    // string that CreateDirectory fills with the working directory and the new
                    // name.
                    this.OnLogMessageArrived(new LogMessageArrivedEventArgs(string.Format(CultureInfo.InvariantCulture,
                        LocalizedStrings.LocalizedText010(), directoryPath, FileSystemUtilities.Path.GetDirectoryName(directoryPath))));

                    this.IsBusy = false;
                    return true;
                }
            
                this.RaiseError(LocalizedStrings.DREoSixpi0());
            }
            catch (ArgumentException ex)
            {
                this.RaiseError(ex.Message);
            }
            catch (IOException ex)
            {
                this.RaiseError(ex.Message);
            }
            catch (UnauthorizedAccessException ex)
            {
                this.RaiseError(ex.Message);
            }
            catch (Win32Exception ex)
            {
                this.RaiseError(ex.Message);
            }
            catch (NotSupportedException)
            {
                // NotSupportedException gets a looked-up message instead of the exception text.
                this.RaiseError(ResourceLookup.StringLookup.DecodeString(9384));
            }

            this.IsBusy = false;
            return false;
        }

        /// <summary>
        /// Renames oldName to newName inside CurrentWorkingDirectory and decides by checking the
        /// disk, where an existing directory wins over a file of the same name. IsBusy is taken
        /// after the selected-directory check. Each later return clears it, including those inside
        /// RenameDirectory and RenameFile.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Rename(string oldName, string newName)
        {
            string oldPath, newPath;

            if (string.IsNullOrEmpty(oldName))
            {
                throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(9830));
            }

            if (string.IsNullOrEmpty(newName))
            {
                throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(9850));
            }

            this.ResetError();

            if (this.IsBusy)
            {
                this.RaiseError(LocalizedStrings.CtWOKOTS9P());
                return false;
            }

            if (this.DirectoryExists(this.CurrentSelectedDirectory) == false)
            {
                this.RaiseActionError(NetworkInterface.GetIsNetworkAvailable() ? string.Format
                (LocalizedStrings.LocalizedText063(),
                 CurrentSelectedDirectory, oldName) : string.Format
                (LocalizedStrings.LocalizedText064(),
                 CurrentSelectedDirectory, oldName), ActionType.Rename);

                this.IsBusy = false;
                return false;
            }

            this.IsBusy = true;

            // Both names are tested against file-name characters, so neither may contain a path
            // separator and the rename stays within one directory.
            if (ContainsInvalidFileNameChars(oldName))
            {
                this.RaiseActionError(
                string.Format(CultureInfo.InvariantCulture, LocalizedStrings.LocalizedText015(),
                    oldName), ActionType.Rename);

                this.IsBusy = false;
                return false;
            }

            if (ContainsInvalidFileNameChars(newName))
            {
                this.RaiseActionError(string.Format(CultureInfo.InvariantCulture, LocalizedStrings.LocalizedText015(),
                    newName), ActionType.Rename);

                this.IsBusy = false;
                return false;
            }

            oldPath = this.CombinePath(CurrentWorkingDirectory, oldName);
            newPath = this.CombinePath(CurrentWorkingDirectory, newName);

            // Same 247-character limit as ValidateNewDirectory, applied only to the new path.
            if (newPath.Length > 247)
            {
                this.RaiseActionError(
                     string.Format(LocalizedStrings.LocalizedText062(),
                    CurrentWorkingDirectory, GetFileName(newPath)),
                     ActionType.Rename);

                this.IsBusy = false;
                return false;
            }

            if (FileSystemUtilities.Directory.Exists(oldPath))
            {
                return this.RenameDirectory(oldPath, newPath);
            }

            if (FileSystemUtilities.File.Exists(oldPath))
            {
                return this.RenameFile(oldPath, newPath);
            }

            // Reached when neither a directory nor a file exists at oldPath.
            this.RaiseError(LocalizedStrings.LocalizedText098());
            this.IsBusy = false;
            return false;
        }

        /// <summary>
        /// Variant where the caller states whether the item is a directory. IsValidRename runs
        /// first. When it fails, the method returns false without raising an error or resetting the
        /// error state, so IsErrorOccurred still shows whatever the previous call left.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Rename(string oldName, string newName, bool isDirectory)
        {
            if (!IsValidRename(oldName, newName, isDirectory))
            {
                return false;
            }

            this.ResetError();

            if (this.IsBusy)
            {
                this.RaiseError(LocalizedStrings.CtWOKOTS9P());
                return false;
            }

            if (this.DirectoryExists(CurrentSelectedDirectory) == false)
            {
                this.RaiseActionError(NetworkInterface.GetIsNetworkAvailable() ? string.Format
                (LocalizedStrings.LocalizedText063(),
                 CurrentSelectedDirectory, oldName) : string.Format
                (LocalizedStrings.LocalizedText064(),
                 CurrentSelectedDirectory, oldName), ActionType.Rename);

                this.IsBusy = false;
                return false;
            }

            this.IsBusy = true;

            // Cuts at the first dot, not the last, so report.final.txt becomes report. Only the
            // file version of the message uses it.
            int dotIndex = newName.IndexOf('.');
            string newNameWithoutExtension = dotIndex > -1 ? newName.Remove(dotIndex) : newName;
            string oldPath, newPath;

            // A name matching the DecodeString(9866) pattern is refused, whether it is the old or
            // the new name, and both branches build the same messages.
            if (Regex.IsMatch(oldName, ResourceLookup.StringLookup.DecodeString(9866)))
            {
                string message;

                if (!isDirectory)
                {
                    message = string.Format(CultureInfo.InvariantCulture,
                                            LocalizedStrings.LocalizedText040(),
                                              oldName, newNameWithoutExtension);
                }
                else
                {
                    message = string.Format(CultureInfo.InvariantCulture,
                                       LocalizedStrings.LocalizedText042(), oldName, newName);
                }

                this.RaiseActionError(message, ActionType.Rename);
                this.IsBusy = false;
                return false;
            }

            if (Regex.IsMatch(newName, ResourceLookup.StringLookup.DecodeString(9866)))
            {
                string message;

                if (!isDirectory)
                {
                    message = string.Format(CultureInfo.InvariantCulture,
                                    LocalizedStrings.LocalizedText040(),
                                      oldName, newNameWithoutExtension);
                }
                else
                {
                    message = string.Format(CultureInfo.InvariantCulture,
                                       LocalizedStrings.LocalizedText042(), oldName, newName);
                }
                this.RaiseActionError(message, ActionType.Rename);
                this.IsBusy = false;
                return false;
            }

            // Both paths are built only after every name check has passed.
            oldPath = this.CombinePath(CurrentWorkingDirectory, oldName);
            newPath = this.CombinePath(CurrentWorkingDirectory, newName);

            if (newPath.Length > 247)
            {
                this.RaiseActionError(
                     string.Format(LocalizedStrings.LocalizedText062(),
                         CurrentWorkingDirectory, GetFileName(newPath)),
                     ActionType.Rename);
                this.IsBusy = false;
                return false;
            }

            // Unlike the other Rename, the kind of item comes from the caller and is not checked on
            // disk.
            return isDirectory ? RenameDirectory(oldPath, newPath) : RenameFile(oldPath, newPath);
        }

        /// <summary>
        /// Deletes directoryName under CurrentWorkingDirectory in the given mode. Both existence
        /// checks run before ResetError, and the busy check comes last before IsBusy is taken.
        /// Recursive and default modes delete directly, while DeleteToRecycleBin hands off to
        /// DeleteDirectoryToRecycleBin, which clears IsBusy itself.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool DeleteDirectory(string directoryName, DeleteMode deleteMode = DeleteMode.NonRecursive)
        {
            if (string.IsNullOrEmpty(directoryName))
            {
                throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(9948));
            }

            // The selected directory must exist, and the message depends on network availability
            // at this moment.
            if (!this.DirectoryExists(CurrentSelectedDirectory))
            {
                this.RaiseError(NetworkInterface.GetIsNetworkAvailable() ? string.Format(LocalizedStrings.LocalizedText032()
                , CurrentSelectedDirectory, directoryName) : string.Format(LocalizedStrings.LocalizedText033()
                , CurrentSelectedDirectory, directoryName));

                return false;
            }

            // directoryName is resolved against the working directory through DirectoryExists.
            if (!this.DirectoryExists(directoryName))
            {
                this.RaiseError(string.Format(LocalizedStrings.LocalizedText031()
                                                , CurrentWorkingDirectory, directoryName));
                this.IsBusy = false;
                return false;
            }

            this.ResetError();

            if (this.IsBusy)
            {
                this.RaiseError(LocalizedStrings.CtWOKOTS9P());
                return false;
            }
            this.IsBusy = true;

            try
            {
                // Recursive passes true to Delete. The default branch covers NonRecursive and any
                // other value and passes false.
                switch (deleteMode)
                {
                    case DeleteMode.Recursive:
                        if (FileSystemUtilities.Directory.Delete(FileSystemUtilities.Path.Combine(CurrentWorkingDirectory, directoryName), true))
                        {
                            this.OnLogMessageArrived(new LogMessageArrivedEventArgs
                                            (string.Format(CultureInfo.InvariantCulture,
                                            LocalizedStrings.LocalizedText028(), CurrentWorkingDirectory, directoryName)));

                            this.IsBusy = false;
                            return true;
                        }
                        // Delete returning false leaves the switch and ends at the shared exit,
                        // which clears IsBusy and returns false.
                        break;

                    case DeleteMode.DeleteToRecycleBin:
                        return this.DeleteDirectoryToRecycleBin(directoryName);

                    default:
                        if (FileSystemUtilities.Directory.Delete(FileSystemUtilities.Path.Combine(CurrentWorkingDirectory, directoryName), false))
                        {
                            this.OnLogMessageArrived(new LogMessageArrivedEventArgs
                                            (string.Format(CultureInfo.InvariantCulture,
                                            LocalizedStrings.LocalizedText028(), CurrentWorkingDirectory, directoryName)));

                            this.IsBusy = false;
                            return true;
                        }
                        break;
                }
            }
            catch (ArgumentException argumentException)
            {
                this.RaiseError(argumentException.Message);
            }
            catch (IOException ioException)
            {
                this.RaiseError(ioException.Message);
            }
            catch (UnauthorizedAccessException)
            {
                // Access denied gets a message naming the working directory and the folder instead
                // of the exception text.
                this.RaiseError(string.Format(LocalizedStrings.LocalizedText034(), CurrentWorkingDirectory, directoryName));
            }
            catch (Win32Exception win32Exception)
            {
                this.RaiseError(win32Exception.Message);
            }

            this.IsBusy = false;
            return false;
        }

        /// <summary>
        /// Moves the folder to the recycle bin through the helper and maps the result. Successful
        /// logs; FileOrFolderIsInUse gets the in-use message; AccessDenied or any other result gets
        /// the access message. IsBusy is cleared here for every result, and true means Successful
        /// only.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool DeleteDirectoryToRecycleBin(string directoryName)
        {
            DeleteOperationResult result = this.localFileManagerHelper.DeleteFileOrFolderToRecycleBin
                                        (FileSystemUtilities.Path.Combine
                                        (CurrentWorkingDirectory, directoryName));

            switch (result)
            {
                case DeleteOperationResult.Successful:
                    this.OnLogMessageArrived(new LogMessageArrivedEventArgs
                                   (string.Format(CultureInfo.InvariantCulture,
                                   LocalizedStrings.LocalizedText028(), CurrentWorkingDirectory, directoryName)));
                    break;

                case DeleteOperationResult.AccessDenied:
                    this.RaiseError(string.Format(CultureInfo.InvariantCulture,
                        LocalizedStrings.LocalizedText034(),
                           CurrentWorkingDirectory, directoryName));
                    break;

                case DeleteOperationResult.FileOrFolderIsInUse:
                    this.RaiseError(string.Format(CultureInfo.InvariantCulture,
                        LocalizedStrings.LocalizedText039(), CurrentWorkingDirectory, directoryName));
                    break;

                default:
                    this.RaiseError(string.Format(CultureInfo.InvariantCulture,
                        LocalizedStrings.LocalizedText034(),
                           CurrentWorkingDirectory, directoryName));
                    break;
            }

            this.IsBusy = false;
            return result == DeleteOperationResult.Successful;
        }
        
        /// <summary>
        /// Deletes fileName from the working directory, to the recycle bin by default. After the
        /// busy and directory checks it takes IsBusy and hands over to DeleteFileAtPath, which
        /// clears the flag on each of its return paths.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool DeleteFile(string fileName, bool deleteToRecycleBin = true)
        {
            string filePath;

            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(9978));
            }

            this.ResetError();

            if (this.IsBusy)
            {
                this.RaiseError(LocalizedStrings.CtWOKOTS9P());
                return false;
            }

            if (this.DirectoryExists(CurrentSelectedDirectory) == false)
            {
                // Only a prefixed directory with no network gets the network message; every other
                // case gets the not-found message.
                if (CurrentSelectedDirectory.StartsWith(ResourceLookup.StringLookup.DecodeString(9434)) && !NetworkInterface.GetIsNetworkAvailable())
                {
                    this.RaiseError(string.Format(LocalizedStrings.LocalizedText024()
                    , CurrentSelectedDirectory, fileName));
                }
                else
                {
                    this.RaiseError(string.Format(LocalizedStrings.LocalizedText023()
                    , CurrentSelectedDirectory, fileName));
                }

                this.IsBusy = false;
                return false;
            }

            this.IsBusy = true;

            filePath = CombinePath(CurrentWorkingDirectory, fileName);

            return this.DeleteFileAtPath(filePath, deleteToRecycleBin);
        }

        /// <summary>
        /// Offset 0 means a full copy, so CopyFile deletes any existing destination first.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public long UploadFile(string sourceFilePath)
        {
            return UploadFile(sourceFilePath, 0L);
        }

        /// <summary>
        /// Copies a file into DestinationDirectoryPath and then deletes the source permanently.
        /// Each stage stops on IsErrorOccurred and adds the LocalizedText050 error on top of that
        /// stage's own error.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public long MoveFile(MoveFileParameters moveFileParameters)
        {
            string sourceFilePath;
            long uploadedSize;

            if (moveFileParameters == null)
            {
                throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(9998));
            }

            this.ChangeCurrentWorkingDirectory(moveFileParameters.DestinationDirectoryPath);

            // ChangeCurrentWorkingDirectory begins with ResetError, so this flag reflects only the
            // directory change.
            if (this.IsErrorOccurred)
            {
                this.RaiseError(LocalizedStrings.LocalizedText050());
                return 0;
            }

            // The source path is built from the parameters, not from the working directory, which
            // now points at the destination.
            sourceFilePath = this.CombinePath(moveFileParameters.SourceDirectoryPath, moveFileParameters.FileName);

            uploadedSize = this.UploadFile(sourceFilePath, moveFileParameters.ResumeOffset);

            // No error was left by the change, so an error here came from the copy, and the source
            // is kept.
            if (this.IsErrorOccurred)
            {
                this.RaiseError(LocalizedStrings.LocalizedText050());
                return uploadedSize;
            }

            // Calls DeleteFileAtPath directly, skipping DeleteFile's busy and directory checks,
            // and deletes permanently because the recycle-bin flag is false.
            if (this.DeleteFileAtPath(sourceFilePath, false))
            {
                this.OnLogMessageArrived(new LogMessageArrivedEventArgs(LocalizedStrings.LocalizedText051()));
            }
            else
            {
                this.RaiseError(LocalizedStrings.LocalizedText050());
            }

            return uploadedSize;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool TransferFile(TransferFileAction transferFileAction, TransferFileDetails transferFileDetails)
        {
            string sourceFilePath;

            // The directory change runs before the in-progress check. It takes effect even when
            // the transfer is then refused; when it fails, nothing is copied.
            this.ChangeCurrentWorkingDirectory(transferFileDetails.DestinationDirectory);

            if (this.IsErrorOccurred)
            {
                return false;
            }

            // The source comes from the details' own directory, while the destination is the
            // working directory just set.
            sourceFilePath = CombinePath(transferFileDetails.SourceDirectory, transferFileDetails.Name);

            // This flag is separate from IsBusy, which is free again once the directory change
            // returns.
            if (this.isTransferInProgress)
            {
                this.RaiseError(LocalizedStrings.CtWOKOTS9P());
                return false;
            }

            this.isTransferInProgress = true;

            // Offset 0, so any existing destination is deleted before copying. An empty
            // NewFileName falls back to the source's name.
            UploadFile(sourceFilePath, transferFileDetails.NewFileName, 0);

            this.isTransferInProgress = false;

            // Copy failures arrive only through the error state, so the result is read from it.
            return !this.IsErrorOccurred;
        }

        /// <summary>
        /// Passes an empty new name, which makes the destination keep the source's file name.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public long UploadFile(string sourceFilePath, long resumeOffset)
        {
            return this.UploadFile(sourceFilePath, string.Empty, resumeOffset);
        }

        /// <summary>
        /// Validates newWorkingDirPath through the helper. It moves the working directory, and the
        /// watcher with it, only on Success or on UnauthorizedAccess with read permission. Most
        /// other outcomes raise a typed error and leave the working directory unchanged, while
        /// CurrentSelectedDirectory keeps the requested path. IsBusy is held for the validation and
        /// released at the end for every outcome.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ChangeCurrentWorkingDirectory(string newWorkingDirPath)
        {
            if (string.IsNullOrEmpty(newWorkingDirPath))
            {
                throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(10038));
            }

            // Set before the busy check, so even a refused call leaves the requested path as the
            // selected directory.
            this.CurrentSelectedDirectory = newWorkingDirPath;

            this.ResetError();

            if (this.IsBusy)
            {            
                this.RaiseError(LocalizedStrings.CtWOKOTS9P());
                return;
            }

            this.IsBusy = true;

            DirectoryValidationResult validationResult = this.localFileManagerHelper.CheckFolderPath(newWorkingDirPath);
            // The helper returns the path it validated, which replaces the requested one from here
            // on. Both the selected directory and the later assignments use it.
            this.CurrentSelectedDirectory = newWorkingDirPath = validationResult.FolderPath;

            switch (validationResult.DirectoryValidationResultType)
            {
                case DirectoryValidationResultType.UnauthorizedAccess:
                    // Access was reported as denied, but a folder that can still be read is
                    // accepted like Success.
                    if (localFileManagerHelper.IsReadPermissionAvailable(newWorkingDirPath))
                    {
                        this.CurrentWorkingDirectory = newWorkingDirPath;
                        SetWatcherPath(this.CurrentWorkingDirectory);
                    }
                    else
                    {    
                        // Network paths, as judged by the helper, get NetworkConnectionFailed;
                        // other paths get ReadAccessDenied.
                        this.RaiseTypedError(string.Format(LocalizedStrings.LocalizedText002()
                        ,newWorkingDirPath),

                            ActionType.ChangeCurrentWorkingDirectory,

                            this.localFileManagerHelper.IsNetworkPath(newWorkingDirPath) ? ErrorType.NetworkConnectionFailed : ErrorType.ReadAccessDenied);
                    }
                    break;

                // All of these validation results are reported as PathNotFound with the same
                // message.
                case DirectoryValidationResultType.ArgumentOutOfRange:
                case DirectoryValidationResultType.DirectoryNotFound:
                case DirectoryValidationResultType.IO:
                case DirectoryValidationResultType.NotSupported:
                case DirectoryValidationResultType.Security:
                case DirectoryValidationResultType.SecurityAccessControl:
                case DirectoryValidationResultType.SecurityPermission:
                case DirectoryValidationResultType.UncPath:

                this.RaiseTypedError(string.Format(LocalizedStrings.n1phtcyQrL()
                ,newWorkingDirPath),

                    ActionType.ChangeCurrentWorkingDirectory, ErrorType.PathNotFound);
                    break;

                // The error type depends on the helper's network check: PathNotFound when the
                // network is up, NetworkConnectionFailed when it is not.
                case DirectoryValidationResultType.GenericFailure:
                    this.RaiseTypedError(string.Format(LocalizedStrings.n1phtcyQrL()
                    ,newWorkingDirPath), ActionType.ChangeCurrentWorkingDirectory,
                        this.localFileManagerHelper.IsNetworkAvailable() ?
                            ErrorType.PathNotFound : ErrorType.NetworkConnectionFailed);
                    break;

                // If the path exists, the selected directory falls back to the unchanged working
                // directory and no error is raised; otherwise the result is PathNotFound.
                case DirectoryValidationResultType.NoDirectoryNameInPath:
                    if (localFileManagerHelper.DirectoryExists(newWorkingDirPath))
                    {
                        this.CurrentSelectedDirectory = this.CurrentWorkingDirectory;
                    }
                    else
                    {
                        this.RaiseTypedError(
                            string.Format(LocalizedStrings.n1phtcyQrL(),
                                newWorkingDirPath), ActionType.ChangeCurrentWorkingDirectory, ErrorType.PathNotFound);
                    }
                    break;

                case DirectoryValidationResultType.Success:
                    this.CurrentWorkingDirectory = newWorkingDirPath;
                    SetWatcherPath(this.CurrentWorkingDirectory);
                    break;
            }

            // A result type not named in the switch changes nothing and raises nothing, and still
            // reaches this line.
            this.IsBusy = false;
        }

        /// <summary>
        /// Changes directory, but when IsConnectionOpen reports the connection closed, it starts
        /// OpenConnection on a named background thread. It then returns at once with
        /// IsErrorOccurred set, so the caller sees a failure now while the retries run.
        /// OpenConnection sets both directories itself when it proceeds.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ChangeCurrentWorkingDirectoryRetryConnection(string newWorkingDirPath)
        {
            System.Threading.Thread openConnectionThread;

            // The busy check runs before the selected directory is set, unlike in
            // ChangeCurrentWorkingDirectory.
            if (this.IsBusy)
            {
                this.RaiseError(LocalizedStrings.CtWOKOTS9P());
                return;
            }

            this.CurrentSelectedDirectory = newWorkingDirPath;

            // IsConnectionOpen is always true for non-prefixed paths, so only a prefixed path with
            // no network takes this branch.
            if (!this.IsConnectionOpen())
            {
                ThreadStart openConnection = () => this.OpenConnection(newWorkingDirPath);

                // The thread is a background thread, so it does not keep the process alive, and
                // nothing here waits for it to finish.
                openConnectionThread
                    = new System.Threading.Thread(openConnection) { Name = ResourceLookup.StringLookup.DecodeString(10076), IsBackground = true };

                openConnectionThread.Start();
                // Set directly, without a message; errors from the retries are raised later by
                // OpenConnection on the background thread.
                this.IsErrorOccurred = true;
                return;
            }

            this.ChangeCurrentWorkingDirectory(newWorkingDirPath);
        }

        /// <summary>
        /// Uses the culture-sensitive string.StartsWith overload with the DecodeString(9434)
        /// prefix, the same test that other methods here repeat inline.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool IsNetworkPath(string path)
        {
            return path.StartsWith(ResourceLookup.StringLookup.DecodeString(9434));
        }

        /// <summary>
        /// Any exception from combining is swallowed and becomes an empty string, so callers never
        /// get an exception from this method, and length checks then see 0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string CombinePath(string path1, string path2)
        {
            try
            {
                return FileSystemUtilities.Path.Combine(path1, path2);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the file's length. Both an empty file and any of the caught failures give 0, so
        /// a 0 result does not tell them apart, and no error is raised for a failure.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public decimal GetFileSize(string fileName)
        {
            long length;

            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(9978));
            }

            if (this.IsBusy)
            {
                this.RaiseError(LocalizedStrings.CtWOKOTS9P());
                return 0;
            }

            this.IsBusy = true;

            try
            {
                length = FileSystemUtilities.File.GetLength(CombinePath(CurrentWorkingDirectory, fileName));
                this.IsBusy = false;
                return length;
            }
            catch (ArgumentException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (PathTooLongException)
            {
            }
            catch (NotSupportedException)
            {
            }
            catch (IOException)
            {
            }

            this.IsBusy = false;

            return 0;
        }
        
        /// <summary>
        /// DateTime.MinValue stands for a busy refusal or a caught failure; as with GetFileSize, no
        /// error is raised for the failures.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DateTime GetModifiedFileTime(string fileName)
        {
            DateTime modifiedTime;
            
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(9978));
            }

            if (this.IsBusy)
            {
                this.RaiseError(LocalizedStrings.CtWOKOTS9P());
                return DateTime.MinValue;
            }

            try
            {
                this.IsBusy = true;
                modifiedTime = FileSystemUtilities.File.GetModifiedTime(CombinePath(CurrentWorkingDirectory, fileName));
                this.IsBusy = false;
                return modifiedTime;
            }
            catch (ArgumentException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (PathTooLongException)
            {
            }
            catch (NotSupportedException)
            {
            }
            catch (IOException)
            {
            }

            this.IsBusy = false;

            return DateTime.MinValue;
        }

        /// <summary>
        /// Resolves directoryPath against CurrentWorkingDirectory through CombinePath and briefly
        /// holds IsBusy. While another operation holds IsBusy, it raises the busy error and answers
        /// false, even for a directory that exists.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool DirectoryExists(string directoryPath)
        {
            bool exists;
            
            if (string.IsNullOrEmpty(directoryPath))
            {
                throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(10114));
            }

            if (this.IsBusy)
            {
                this.RaiseError(LocalizedStrings.CtWOKOTS9P());
                return false;
            }

            this.IsBusy = true;

            try
            {
                exists = localFileManagerHelper.DirectoryExists(CombinePath(CurrentWorkingDirectory, directoryPath));
                this.IsBusy = false;
                return exists;
            }
            catch (AggregateException)
            {
            }

            this.IsBusy = false;

            return false;
        }

        /// <summary>
        /// Resolves the name against the working directory and uses FileSystemUtilities.File.Exists
        /// directly, rather than the helper's FileExists used elsewhere.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CheckIfFileExists(string fileName)
        {
            bool exists;

            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(9978));
            }

            if (this.IsBusy)
            {
                this.RaiseError(LocalizedStrings.CtWOKOTS9P());
                return false;
            }

            this.IsBusy = true;

            try
            {

                exists = FileSystemUtilities.File.Exists(CombinePath(CurrentWorkingDirectory, fileName));
                this.IsBusy = false;
                return exists;

            }
            catch (AggregateException)
            {
            }

            this.IsBusy = false;

            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Collection<IFileSystemItem> GetDirectoryListing()
        {
            return this.GetDirectoryListing(ListingType.ShowFoldersAndFiles);
        }

        /// <summary>
        /// Lists CurrentWorkingDirectory through directoryInfo and returns null when busy or when
        /// listing fails. Access problems become ReadAccessDenied errors naming the selected
        /// directory. IO failures become PathNotFound errors carrying the exception text.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Collection<IFileSystemItem> GetDirectoryListing(ListingType listingType)
        {
            Collection<IFileSystemItem> directoryListings;

            if (this.IsBusy)
            {
                this.RaiseError(LocalizedStrings.CtWOKOTS9P());
                return null;
            }

            this.ResetError();

            try
            {
                this.IsBusy = true;

                directoryListings = directoryInfo.GetFilesAndDirectories(CurrentWorkingDirectory, listingType);
                this.IsBusy = false;
                
                return directoryListings;
            }
            catch (UnauthorizedAccessException)
            {
                this.RaiseTypedError(string.Format(LocalizedStrings.LocalizedText002()
                , CurrentSelectedDirectory), ActionType.ListDirectory, ErrorType.ReadAccessDenied);

                this.IsBusy = false;

                return null;
            }
            catch (IOException ex)
            {
                this.RaiseTypedError(ex.Message, ActionType.ListDirectory
                                , ErrorType.PathNotFound);

                this.IsBusy = false;

                return null;
            }
        }

        /// <summary>
        /// Moves to the parent of the working directory and reports success from IsErrorOccurred
        /// after ChangeCurrentWorkingDirectory. When the parent does not exist, it returns false
        /// without changing anything.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool MoveOneLevelUp()
        {
            string parentDirectory = GetParentDirectory(CurrentWorkingDirectory);

            if (FileSystemUtilities.Directory.Exists(parentDirectory))
            {
                this.ChangeCurrentWorkingDirectory(parentDirectory);
                return !this.IsErrorOccurred;
            }

            return false;
        }

        /// <summary>
        /// A prefixed selected directory counts as open only while the network is available; every
        /// other path counts as open. A true result also sets the status to LoggedIn if it was
        /// anything else, which raises ConnectionStatusChanged once.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsConnectionOpen()
        {
            if (IsNetworkPath(CurrentSelectedDirectory))
            {
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    if (ConnectionStatus == ConnectionStatus.LoggedIn)
                    {
                        return true;
                    }

                    ConnectionStatus = ConnectionStatus.LoggedIn;

                    return true;
                }

                return false;
            }

            if (ConnectionStatus == ConnectionStatus.LoggedIn)
            {
                return true;
            }

            ConnectionStatus = ConnectionStatus.LoggedIn;

            return true;
        }

        // no logging
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CanConnectTo(string directoryPath)
        {
            return !IsNetworkPath(directoryPath) || new NetworkUtilities().IsNetworkAvailable;
        }

        /// <summary>
        /// Copies sourceFilePath into the working directory, under newFileName when one is given
        /// and under the source's own name otherwise. A missing source raises an error naming the
        /// selected directory and copies nothing. Copy failures arrive through the error state set
        /// inside CopyFile and CopyStream.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public long UploadFile(string sourceFilePath, string newFileName, long resumeOffset)
        {
            string destinationFilePath;

            if (string.IsNullOrEmpty(sourceFilePath))
            {
                throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(10126));
            }

            if (localFileManagerHelper.FileExists(sourceFilePath) == false)
            {
                this.RaiseError(string.Format(LocalizedStrings.LocalizedText078()
                                                , CurrentSelectedDirectory, GetFileName(sourceFilePath)));
                return 0;
            }

            destinationFilePath = this.CombinePath(CurrentWorkingDirectory, string.IsNullOrEmpty(newFileName) ? GetFileName(sourceFilePath) : newFileName);
            
            CopyFile(sourceFilePath, resumeOffset, destinationFilePath);

            return 0;
        }

        /// <summary>
        /// Opens both files through the helper and runs CopyStream. Exceptions from deleting or
        /// opening become errors, and access denied gets a message naming the destination file and
        /// the selected directory.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CopyFile(string sourceFilePath, long resumeOffset, string destinationFilePath)
        {
            // Reset at the start of each attempt, including the recursive call from CopyStream's
            // network recovery, so each resumed attempt gets both retry waits.
            this.retryCount = 1;

            try
            {
                // A fresh copy deletes the old destination because OpenOrCreate does not truncate;
                // copying a shorter file over a longer one would otherwise leave the old file's
                // tail. A resumed copy keeps the bytes already written.
                if (resumeOffset == 0)
                {
                    this.localFileManagerHelper.DeleteFile(destinationFilePath);
                }

                using (IFileStream sourceFileStream
                    = this.localFileManagerHelper.GetFileStream(sourceFilePath, System.IO.FileMode.Open, System.IO.
                            FileAccess.Read))
                {
                    // Both streams sit in using blocks, so they are released even if CopyStream
                    // throws something it does not catch.
                    using (IFileStream destinationFileStream
                        = this.localFileManagerHelper.GetFileStream(destinationFilePath, System.IO.FileMode.OpenOrCreate,
                                System.IO.FileAccess.Write))
                    {
                        CopyStream(sourceFileStream, destinationFileStream, destinationFilePath, resumeOffset);
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                this.RaiseError(string.Format(LocalizedStrings.LocalizedText001()
                                                , GetFileName(destinationFilePath), CurrentSelectedDirectory));
            }
            catch (Exception ex)
            {
                this.RaiseError(ex.Message);
            }
        }

        /// <summary>
        /// Copies from resumeOffset to the end in chunks, checking for Abort before each write and
        /// reporting progress as it goes. It then copies the source's modified time to the
        /// destination and logs success. On an IOException while the network is down, it can wait
        /// through WaitForNetwork and restart CopyFile from the bytes already copied. The finally
        /// block closes both streams on every exit.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CopyStream(IFileStream sourceStream, IFileStream destinationStream, string destinationFilePath, long resumeOffset)
        {
            long totalCopied;
            long fileLength;
            int bufferSize;
            byte[] buffer;
            int bytesRead, reportCount;
            
            // With no source stream or no destination path, nothing is copied and no error is
            // raised.
            if (sourceStream == null || destinationFilePath == null)
            {
                return;
            }

            totalCopied = resumeOffset;
            fileLength = sourceStream.Length;

            try
            {
                // Both streams start at the same offset, so a resumed copy continues at the byte
                // where the previous attempt stopped.
                sourceStream.Position = destinationStream.Position = resumeOffset;
                // A 100-byte file gives 99 here; the next line makes a 100-byte buffer, and the
                // whole file is read in one call. An empty file gives -1 and a zero-length buffer,
                // so the first read returns 0 and the loop never runs.
                bufferSize = GetBufferSize(sourceStream);

                buffer = new byte[bufferSize + 1];

                bytesRead = sourceStream.Read(buffer, 0, buffer.Length);

                reportCount = 0;

                while (bytesRead != 0)
                {
                    // Abort is noticed only between chunks. The bytes written so far stay in the
                    // destination, and the finally block closes both streams.
                    if (CurrentState == FileManagerState.Aborted)
                    {
                        this.PreviousErrorMessage = LocalizedStrings.PinhTUASrq();
                        this.IsErrorOccurred = true;
                        return;
                    }

                    destinationStream.Write(buffer, 0, bytesRead);
                    
                    totalCopied += bytesRead;
                    // A per-iteration copy: the progress thread captures this value, while
                    // totalCopied keeps growing as the loop goes on.
                    long uploaded = totalCopied;

                    // Reports after the first chunk, then each time the total passes the next
                    // multiple of 3,145,728 bytes, which is 3 MiB. Example: reportCount 0 reports
                    // at once and becomes 1. The next report waits until more than 3,145,728 bytes
                    // are copied, and the one after that until more than 6,291,456.
                    if (3145728L * reportCount < totalCopied)
                    {
                        reportCount++;
                        System.Threading.ThreadStart reportProgress = () =>
                        {
                            // Truncated to a whole number: 1,500,000 of 4,000,000 bytes gives
                            // 37.5, stored as 37.
                            double percent = (int)((double)uploaded / fileLength * 100d);
                            this.OnTransferProgressChanged(new TransferProgressChangedEventArgs(TransferAction.Uploading,
                                destinationFilePath, percent, fileLength, uploaded, 0L));
                        };
                        // Each report runs on its own background thread, so the copy does not wait
                        // for handlers. Reports can reach handlers in a different order from the
                        // one in which they were started.
                        System.Threading.Thread progressThread
                            = new System.Threading.Thread(reportProgress) { IsBackground = true, Priority=System.Threading.ThreadPriority.Highest };
                       
                        progressThread.Start();
                    }

                    // Near the end, the buffer shrinks to the bytes still left. Example with
                    // 10,000 bytes and bufferSize 4096, with each read filling the buffer: two
                    // reads of 4,097 bring the total to 8,194, and the buffer shrinks to 1,806.
                    // That read reaches 10,000, the buffer shrinks to 0, and the next read returns
                    // 0, ending the loop.
                    if (totalCopied + bufferSize > fileLength)
                    {
                        Array.Resize<byte>(ref buffer, (int)(fileLength - totalCopied));
                    }

                    bytesRead = sourceStream.Read(buffer, 0, buffer.Length);
                }

                // The destination gets the source's modified time, so the copied file keeps the
                // source's timestamp.
                this.localFileManagerHelper.SetLastWriteTime(destinationFilePath,
                                    this.localFileManagerHelper.GetModifiedFileTime(sourceStream.Name));

                this.OnLogMessageArrived(new LogMessageArrivedEventArgs
                                (string.Format(LocalizedStrings.LocalizedText021(),
                                FileSystemUtilities.Path.GetFileName(destinationStream.Name))
                                , LogMessageType.Info));
            }
            catch (IOException ioException)
            {
                string sourceFilePath = sourceStream.Name;

                // Network-failure case. Listeners get NetworkFailed and then Running at once. Only
                // when the source or destination has the prefix does WaitForNetwork get a chance
                // to wait for recovery.
                if (!NetworkInterface.GetIsNetworkAvailable())
                {
                    this.CurrentState = FileManagerState.NetworkFailed;
                    this.CurrentState = FileManagerState.Running;

                    if ((sourceFilePath.StartsWith(ResourceLookup.StringLookup.DecodeString(9434))
                        || destinationFilePath.StartsWith(ResourceLookup.StringLookup.DecodeString(9434)))
                        && this.WaitForNetwork())
                    {
                        // Closed before CopyFile reopens the same files, so the new handles do not
                        // collide with these.
                        sourceStream.Close();
                        destinationStream.Close();
                        this.ResetError();
                        this.CurrentState = FileManagerState.Resumed;
                        // Resumes from totalCopied, and the non-zero offset makes CopyFile keep
                        // the destination rather than delete it. If nothing had been copied yet,
                        // the offset is 0 and the copy simply starts again.
                        CopyFile(sourceFilePath, totalCopied, destinationFilePath);
                    }
                    else
                    {
                        this.RaiseError(string.Format(LocalizedStrings.LocalizedText052()
                                                      ,CurrentSelectedDirectory, GetFileName(sourceFilePath)));
                    }

                    this.retryCount = 1;
                }
                else if (ioException.Message.Contains
                    (ResourceLookup.StringLookup.DecodeString(10164)))
                {
                    // Reached when the IOException message contains the DecodeString(10164) text;
                    // it gets a specific message naming the source file, while other IO failures
                    // pass their own text through.
                    this.RaiseError(string.Format(LocalizedStrings.LocalizedText048()
                                                  , GetFileName(sourceFilePath)));
                }
                else
                {
                    this.RaiseError(ioException.Message);
                }
            }
            catch (NotSupportedException ex)
            {
                this.RaiseError(ex.Message);
            }
            catch (ObjectDisposedException objEx)
            {
                this.RaiseError(objEx.Message);
            }
            catch (ArgumentOutOfRangeException)
            {
            }
            finally
            {
                // Runs on every exit, including the abort return and the recovery branch.
                sourceStream.Close();
                destinationStream.Close();
            }
        }
        
        /// <summary>
        /// The finalizer path skips all releasing work and only marks the instance disposed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        ~LocalFileManager()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Releases the wait handle and the watcher, then suppresses finalization because the
        /// finalizer would have nothing left to do.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Dispose(bool disposing)
        {
            // A second call returns here, so Abort and the releases run only once.
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                // Abort wakes any retry wait and stops a running copy before its wait handle and the
                // watcher are released.
                this.Abort();
                this.retryAbortEvent.Dispose();

                if (directoryWatcher != null)
                {
                    this.directoryWatcher.Changed -= this.OnWatchedDirectoryChanged;
                    this.directoryWatcher.Created -= this.OnWatchedDirectoryChanged;
                    this.directoryWatcher.Deleted -= this.OnWatchedDirectoryChanged;
                    this.directoryWatcher.Renamed -= this.OnWatchedDirectoryChanged;

                    TransferEngine.Disposer.Dispose<FileSystemWatcher>(ref directoryWatcher);
                }
            }

            this.disposed = true;
        }
        #endregion Methods

        #region Private Methods
        /// <summary>
        /// Watches only the working directory itself, for file and directory name changes, and
        /// routes all three subscribed events to OnWatchedDirectoryChanged. The path is set only
        /// when the directory exists, and raising stays off until AutoRefreshDirectory enables it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeWatcher()
        {
            directoryWatcher.IncludeSubdirectories = false;
            directoryWatcher.NotifyFilter = (NotifyFilters.FileName | NotifyFilters.DirectoryName);
            directoryWatcher.Created += OnWatchedDirectoryChanged;
            directoryWatcher.Deleted += OnWatchedDirectoryChanged;
            directoryWatcher.Renamed += OnWatchedDirectoryChanged;

            if (FileSystemUtilities.Directory.Exists(this.CurrentWorkingDirectory))
            {
                SetWatcherPath(this.CurrentWorkingDirectory);
            }
        }
        
        /// <summary>
        /// Each created, deleted or renamed entry queues its own folders-only listing, so a burst
        /// of changes produces one background listing per event.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnWatchedDirectoryChanged(object sender, FileSystemEventArgs e)
        {
            this.ListDirectory(ListingType.ShowOnlyFolders);
        }

        /// <summary>
        /// Shared delete step for DeleteFile and MoveFile. It checks that the file exists and is
        /// not in use, then deletes it to the recycle bin or permanently. IsBusy is cleared on
        /// every return path.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool DeleteFileAtPath(string filePath, bool deleteToRecycleBin)
        {
            string fileName = GetFileName(filePath);
            string directoryName = FileSystemUtilities.Path.GetDirectoryName(filePath);

            if (this.localFileManagerHelper.FileExists(filePath) == false)
            {
                this.RaiseError(string.Format(LocalizedStrings.LocalizedText094()
                    ,directoryName,fileName));
                this.IsBusy = false;
                return false;
            }

            try
            {
                if (this.localFileManagerHelper.IsFileInUse(filePath))
                {
                    this.RaiseError(string.Format(LocalizedStrings.LocalizedText095()
                                                    ,directoryName,fileName));
                    this.IsBusy = false;
                    return false;
                }

                // Any recycle-bin result other than Successful is reported with the access message
                // and returns false.
                if (deleteToRecycleBin)
                {
                    DeleteOperationResult result = this.localFileManagerHelper.DeleteFileOrFolderToRecycleBin(filePath);
                    
                    switch (result)
                    {
                        case DeleteOperationResult.Successful:
                            this.OnLogMessageArrived(new LogMessageArrivedEventArgs
                                            (string.Format(CultureInfo.InvariantCulture,
                                            LocalizedStrings.LocalizedText018(), directoryName, fileName)));
                            this.IsBusy = false;
                            return true;

                        default:
                            this.RaiseError(string.Format(CultureInfo.InvariantCulture,
                                            LocalizedStrings.LocalizedText085(), directoryName, fileName));
                            this.IsBusy = false;
                            return false;
                    }
                }

                // A false result from the permanent delete reaches the shared exit below and
                // returns false.
                if (this.localFileManagerHelper.DeleteFile(filePath))
                {
                    this.OnLogMessageArrived(new LogMessageArrivedEventArgs
                                    (string.Format(CultureInfo.InvariantCulture,
                                    LocalizedStrings.LocalizedText018(), directoryName, fileName)));

                    this.IsBusy = false;
                    return true;
                }
            }
            catch (ArgumentException argumentException)
            {
                this.RaiseError(argumentException.Message);
            }
            catch (IOException ioException)
            {
                this.RaiseError(ioException.Message);
            }
            catch (UnauthorizedAccessException)
            {
                this.RaiseError(string.Format(LocalizedStrings.LocalizedText085()
                    ,directoryName,fileName));
            }
            catch (Win32Exception win32Exception)
            {
                this.RaiseError(win32Exception.Message);
            }

            this.IsBusy = false;

            return false;
        }

        /// <summary>
        /// Finds the ready drive whose name equals the path root, ignoring case, and returns its
        /// free bytes. Example: D:\Work has root D:\, which matches drive D:\. A relative path has
        /// an empty root that matches no drive, and no match returns -1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static long GetAvailableFreeSpace(string directoryPath)
        {
            string driveName = System.IO.Path.GetPathRoot(directoryPath);

            foreach (System.IO.DriveInfo drive in System.IO.DriveInfo.GetDrives().Where((drive) =>
                driveName != null && (drive.IsReady && drive.Name.ToLower() == driveName.ToLower())))
            {
                return drive.AvailableFreeSpace;
            }
            return -1;
        }

        /// <summary>
        /// Chunks are capped at 4096 bytes, and CopyStream allocates one byte more than the value
        /// returned here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int GetBufferSize(IFileStream stream)
        {
            if (stream.Length < 4096)
            {
                return (int)(stream.Length - 1);
            }

            return 4096;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetParentDirectory(string directoryPath)
        {
            string parentDirectory = System.IO.Path.GetDirectoryName(directoryPath.EndsWith(ResourceLookup.StringLookup.DecodeString(9434)
                                    , StringComparison.CurrentCulture) ?
                                      directoryPath.Substring(0, CurrentWorkingDirectory.Length - 1) : directoryPath);

            // At a root, GetDirectoryName returns null, which becomes an empty string here.
            return parentDirectory ?? string.Empty;
        }

        /// <summary>
        /// Renames a file after three checks: the old file exists, no other file has the new name,
        /// and the old file is not in use. IsBusy is cleared on every return.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool RenameFile(string oldPath, string newPath)
        {
            try
            {
                if (FileSystemUtilities.File.Exists(oldPath) == false)
                {
                    this.RaiseActionError(string.Format(LocalizedStrings.LocalizedText060(),
                        this.CurrentSelectedDirectory, GetFileName(oldPath)),
                        ActionType.Rename);
                    this.IsBusy = false;
                    return false;
                }

                if (FileSystemUtilities.File.Exists(newPath))
                {
                    // Paths that are equal when case is ignored are allowed through, so a
                    // case-only rename such as a.txt to A.TXT continues; any other existing target
                    // is refused.
                    if (string.Compare(oldPath, newPath, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        this.RaiseActionError(
                            string.Format(LocalizedStrings.LocalizedText017(),
                                    this.CurrentSelectedDirectory, GetFileName(newPath))
                                    , ActionType.Rename);
                        this.IsBusy = false;
                        return false;
                    }
                }

                if (this.localFileManagerHelper.IsFileInUse(oldPath))
                {
                    this.RaiseActionError(string.Format(LocalizedStrings.LocalizedText066()
                        , CurrentSelectedDirectory, GetFileName(oldPath)), ActionType.Rename);
                    this.IsBusy = false;
                    return false;
                }

                // A false result from Rename reaches the shared exit and returns false.
                if (FileSystemUtilities.File.Rename
                    (oldPath, newPath))
                {
                    this.OnLogMessageArrived(
                        new LogMessageArrivedEventArgs(

                            string.Format(CultureInfo.InvariantCulture,
                            LocalizedStrings.LocalizedText020(), GetFileName(oldPath)
                            , GetFileName(newPath), this.CurrentSelectedDirectory)));

                    this.IsBusy = false;
                    return true;
                }
            }
            catch (ArgumentException argumentException)
            {
                this.RaiseActionError(argumentException.Message, ActionType.Rename);
            }
            catch (IOException ioException)
            {
                this.RaiseActionError(ioException.Message, ActionType.Rename);
            }
            catch (UnauthorizedAccessException)
            {
                this.RaiseActionError(string.Format(LocalizedStrings.LocalizedText059(),
                    this.CurrentSelectedDirectory, GetFileName(oldPath)), ActionType.Rename);
            }
            catch (Win32Exception win32Exception)
            {
                this.RaiseActionError(win32Exception.Message, ActionType.Rename);
            }

            this.IsBusy = false;

            return false;
        }

        /// <summary>
        /// Directory counterpart of RenameFile, with the same case-only exception for an existing
        /// target but no in-use check. IO failures are matched on their lowercased message text to
        /// choose the message.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool RenameDirectory(string oldPath, string newPath)
        {
            try
            {
                if (FileSystemUtilities.Directory.Exists(oldPath) == false)
                {
                    this.RaiseActionError(string.Format(
                        LocalizedStrings.LocalizedText061()
                        , this.CurrentSelectedDirectory,
                                                        GetFileName(oldPath)),
                                                        ActionType.Rename);
                    this.IsBusy = false;
                    return false;
                }

                if (FileSystemUtilities.Directory.Exists(newPath))
                {
                    if (string.Compare(oldPath, newPath, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        this.RaiseActionError(
                            string.Format(LocalizedStrings.LocalizedText027()
                            , this.CurrentSelectedDirectory, GetFileName(newPath))
                            , ActionType.Rename);
                        this.IsBusy = false;
                        return false;
                    }
                }

                if (FileSystemUtilities.Directory.Rename
                    (oldPath, newPath))
                {
                    this.OnLogMessageArrived(new LogMessageArrivedEventArgs(

                        string.Format(CultureInfo.InvariantCulture,
                        LocalizedStrings.LocalizedText026(),
                            GetFileName(oldPath)
                        , GetFileName(newPath), this.CurrentSelectedDirectory)));


                    this.IsBusy = false;
                    return true;
                }
            }
            catch (ArgumentException argumentException)
            {
                this.RaiseActionError(argumentException.Message, ActionType.Rename);
            }
            catch (IOException ioException)
            {
                // The lowercased message is tested against the DecodeString(10252) text and then
                // the DecodeString(10326) text. Unmatched IO failures are raised as plain errors
                // without the Rename action type.
                if (ioException.Message.ToLower().Contains(ResourceLookup.StringLookup.DecodeString(10252)))
                {
                    this.RaiseActionError(string.Format(
                        LocalizedStrings.LocalizedText058()
                        ,
                        this.CurrentSelectedDirectory, GetFileName(oldPath))
                        , ActionType.Rename);
                }
                else if (ioException.Message.ToLower().Contains(ResourceLookup.StringLookup.DecodeString(10326)))
                {
                    this.RaiseActionError(string.Format(
                         LocalizedStrings.LocalizedText057()
                         , this.CurrentSelectedDirectory, GetFileName(oldPath))
                         , ActionType.Rename);
                }
                else
                {
                    this.RaiseError(ioException.Message);
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Access denied reuses the message chosen for the DecodeString(10326) match.
                this.RaiseActionError(string.Format(LocalizedStrings.LocalizedText057()
                    , this.CurrentSelectedDirectory, GetFileName(oldPath))
                    , ActionType.Rename);
            }
            catch (Win32Exception win32Exception)
            {
                this.RaiseActionError(win32Exception.Message, ActionType.Rename);
            }

            this.IsBusy = false;

            return false;
        }
        
        /// <summary>
        /// Returns false, without any message, for blank names, identical names, invalid
        /// characters, or a file name with nothing before its extension. Example: .txt has an empty
        /// name without its extension, so it is refused for a file but allowed for a directory. The
        /// comparison is ordinal, so a case-only change such as a.txt to A.txt passes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool IsValidRename(string oldName, string newName, bool isDirectory)
        {
            if (string.IsNullOrWhiteSpace(oldName))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(newName))
            {
                return false;
            }

            if (string.CompareOrdinal(oldName, newName) == 0)
            {
                return false;
            }

            if (ContainsInvalidFileNameChars(oldName) || ContainsInvalidFileNameChars(newName))
            {
                return false;
            }

            if (!isDirectory && string.IsNullOrWhiteSpace(System.IO.Path.GetFileNameWithoutExtension(newName)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tests against file-name characters, not path characters, so on Windows a slash or
        /// backslash counts as invalid.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool ContainsInvalidFileNameChars(string name)
        {
            return name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetFileName(string path)
        {
            return FileSystemUtilities.Path.GetFileName(path);
        }

        /// <summary>
        /// The error state is stored before the log event is raised, so handlers reading
        /// PreviousErrorMessage or IsErrorOccurred see this error. RaiseActionError and
        /// RaiseTypedError do the same and only add the action and error type to the event
        /// arguments.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RaiseError(string message)
        {
            this.PreviousErrorMessage = message;
            this.IsErrorOccurred = true;
            this.SourceName = Environment.UserName;
            this.OnLogMessageArrived(new LogMessageArrivedEventArgs(this.PreviousErrorMessage, LogMessageType.Error));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RaiseActionError(string message, ActionType actionType)
        {
            this.PreviousErrorMessage = message;
            this.IsErrorOccurred = true;
            this.SourceName = Environment.UserName;
            this.OnLogMessageArrived(new LogMessageArrivedEventArgs(this.PreviousErrorMessage, LogMessageType.Error, actionType));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RaiseTypedError(string message, ActionType actionType, ErrorType errorType)
        {
            this.PreviousErrorMessage = message;
            this.IsErrorOccurred = true;
            this.SourceName = Environment.UserName;
            this.OnLogMessageArrived(new LogMessageArrivedEventArgs(this.PreviousErrorMessage, LogMessageType.Error, actionType, errorType));
        }

        /// <summary>
        /// Clears only the error flag and message; IsBusy and ConnectionStatus stay as they are.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ResetError()
        {
            this.IsErrorOccurred = false;
            this.PreviousErrorMessage = string.Empty;
        }

        /// <summary>
        /// Returns true as soon as the network is available. Otherwise it reports the failure and,
        /// while CanRetry allows, waits in WaitAndRetryConnection, which calls back here. The two
        /// methods therefore recurse through at most three availability checks before giving up.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool WaitForNetwork()
        {
            bool isNetworkAvailable = NetworkInterface.GetIsNetworkAvailable();

            if (isNetworkAvailable)
            {
                return true;
            }

            // After an aborted retry the status stays RetryAborted. A later call then skips the
            // status change and the repeated network error, but still retries.
            if (this.ConnectionStatus != ConnectionStatus.RetryAborted)
            {
                this.ConnectionStatus = ConnectionStatus.NetworkFailure;

                this.RaiseTypedError(
                    LocalizedStrings.LocalizedText037(),
                    ActionType.OpenConnection,
                    ErrorType.NetworkConnectionFailed);

            }

            return this.CanRetry() && this.WaitAndRetryConnection();
        }

        /// <summary>
        /// Allows a retry and raises the count while retryCount is below 3. At 3 it raises an error
        /// naming the selected directory and refuses. Starting from 1, that gives two retries.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CanRetry()
        {
            if (this.retryCount < 3)
            {
                this.retryCount++;

                this.ConnectionStatus = ConnectionStatus.RetryingConnection;

                return true;
            }

            this.RaiseError(string.Format(
                LocalizedStrings.LocalizedText041(),
                this.CurrentSelectedDirectory));

            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool WaitAndRetryConnection()
        {
            this.OnLogMessageArrived(new LogMessageArrivedEventArgs
                            (string.Format(LocalizedStrings.LocalizedText046(),
                            this.CurrentWorkingDirectory), LogMessageType.Info));

            // WaitOne returns true when retryAbortEvent is signaled, which ends the retries with
            // RetryAborted. After 30 seconds with no signal it returns false, and the network is
            // checked again.
            if (this.retryAbortEvent.WaitOne(30 * 1000))
            {
                this.RaiseTypedError(
                LocalizedStrings.LocalizedText038()
                    ,ActionType.OpenConnection
                    ,ErrorType.NetworkConnectionFailed);

                // The status is set after the error is raised, so log handlers still see the
                // previous status.
                this.ConnectionStatus = ConnectionStatus.RetryAborted;

                return false;
            }

            return this.WaitForNetwork();
        }

        /// <summary>
        /// Setting the watcher path throws for a directory that does not exist; such errors are
        /// turned into a RaiseError instead of escaping to the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetWatcherPath(string directoryPath)
        {
            try
            {
                if (this.directoryWatcher != null)
                {
                    this.directoryWatcher.Path = directoryPath;
                }
            }
            catch (Exception ex)
            {
                this.RaiseError(ex.Message);
            }
        }

        /// <summary>
        /// Runs on the thread-pool thread from ListDirectory. A null listing means
        /// GetDirectoryListing was refused or failed and has already logged why, so no listing
        /// event is raised.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RaiseDirectoryListing(ListingType listingType)
        {
            Collection<IFileSystemItem> directoryListings = this.GetDirectoryListing(listingType);

            if (directoryListings == null)
            {
                return;
            }

            this.OnDirectoryListingArrived(new DirectoryListingArrivedEventArgs(directoryListings));
        }
        #endregion Private Methods

        #region Events
        /// <summary>
        /// Backing delegate for PropertyChanged, changed only through the compare-and-swap loops
        /// below.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                // Lock-free add: combine the handler with the list that was read, and store the
                // result only if the field still holds that list. If another thread changed it
                // meanwhile, retry with that thread's value.
                PropertyChangedEventHandler current = this.propertyChanged;
                PropertyChangedEventHandler original;
                do
                {
                    original = current;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)
                        Delegate.Combine(original, value);

                    current = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>
                        (ref this.propertyChanged, combined, original);
                }

                while (current != original);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                // Same loop as add, using Delegate.Remove; removing a handler that is not present
                // leaves the list unchanged.
                PropertyChangedEventHandler current = this.propertyChanged;
                PropertyChangedEventHandler original;
                do
                {
                    original = current;
                    PropertyChangedEventHandler remaining = (PropertyChangedEventHandler)
                        Delegate.Remove(original, value);

                    current = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>
                        (ref this.propertyChanged, remaining, original);
                }

                while (current != original);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // The field is read once, so a handler removed on another thread between the check
            // and the call cannot leave it null.
            PropertyChangedEventHandler handler = propertyChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// One lock object per event, entered by each add, remove and raise of that event. A
        /// subscription from another thread therefore waits until a running raise has finished.
        /// </summary>
        private readonly object directoryListingArrivedLock;
        private EventHandler<DirectoryListingArrivedEventArgs>

            directoryListingArrived;

        public event

            EventHandler<DirectoryListingArrivedEventArgs>

            DirectoryListingArrived
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                bool lockTaken = false;
                object lockObject = null;
                try
                {
                    System.Threading.Monitor.Enter(lockObject = this.directoryListingArrivedLock, ref lockTaken);
                    this.directoryListingArrived += value;
                }
                finally
                {
                    if (lockTaken) System.Threading.Monitor.Exit(lockObject);
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                bool lockTaken = false;
                object lockObject = null;
                try
                {
                    System.Threading.Monitor.Enter(lockObject = this.directoryListingArrivedLock, ref lockTaken);
                    this.directoryListingArrived -= value;
                }
                finally
                {
                    if (lockTaken) System.Threading.Monitor.Exit(lockObject);
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnDirectoryListingArrived
            (DirectoryListingArrivedEventArgs e)
        {
            bool lockTaken = false;
            object lockObject = null;
            try
            {
                // Handlers run while the lock is held. The Monitor lock is re-entrant, so a
                // handler on the same thread can still subscribe or unsubscribe.
                System.Threading.Monitor.Enter(lockObject = this.directoryListingArrivedLock, ref lockTaken);
                if (this.directoryListingArrived != null)
                {
                    this.directoryListingArrived(this, e);
                }
            }

            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(lockObject);
            }
        }

        /// <summary>
        /// Guards logMessageArrived the same way; each Raise helper and most successful operations
        /// go through OnLogMessageArrived.
        /// </summary>
        private readonly object logMessageArrivedLock;
        private EventHandler<LogMessageArrivedEventArgs>

            logMessageArrived;

        public event

            EventHandler<LogMessageArrivedEventArgs>

            LogMessageArrived
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                bool lockTaken = false;
                object lockObject = null;
                try
                {
                    System.Threading.Monitor.Enter(lockObject = this.logMessageArrivedLock, ref lockTaken);
                    this.logMessageArrived += value;
                }
                finally
                {
                    if (lockTaken) System.Threading.Monitor.Exit(lockObject);
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                bool lockTaken = false;
                object lockObject = null;
                try
                {
                    System.Threading.Monitor.Enter(lockObject = this.logMessageArrivedLock, ref lockTaken);
                    this.logMessageArrived -= value;
                }
                finally
                {
                    if (lockTaken) System.Threading.Monitor.Exit(lockObject);
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnLogMessageArrived
            (LogMessageArrivedEventArgs e)
        {
            bool lockTaken = false;
            object lockObject = null;
            try
            {
                // Log handlers run under this lock on the raising thread. That can be a caller's
                // thread, a thread-pool thread or the background connection thread.
                System.Threading.Monitor.Enter(lockObject = this.logMessageArrivedLock, ref lockTaken);
                if (this.logMessageArrived != null)
                {
                    this.logMessageArrived(this, e);
                }
            }

            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(lockObject);
            }
        }

        /// <summary>
        /// Progress reports come from the short-lived threads started in CopyStream, so these
        /// handlers run off the copying thread.
        /// </summary>
        private readonly object transferProgressChangedLock;
        private EventHandler<TransferProgressChangedEventArgs>

            transferProgressChanged;

        public event

            EventHandler<TransferProgressChangedEventArgs>

            TransferProgressChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                bool lockTaken = false;
                object lockObject = null;
                try
                {
                    System.Threading.Monitor.Enter(lockObject = this.transferProgressChangedLock, ref lockTaken);
                    this.transferProgressChanged += value;
                }
                finally
                {
                    if (lockTaken) System.Threading.Monitor.Exit(lockObject);
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                bool lockTaken = false;
                object lockObject = null;
                try
                {
                    System.Threading.Monitor.Enter(lockObject = this.transferProgressChangedLock, ref lockTaken);
                    this.transferProgressChanged -= value;
                }
                finally
                {
                    if (lockTaken) System.Threading.Monitor.Exit(lockObject);
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnTransferProgressChanged
            (TransferProgressChangedEventArgs e)
        {
            bool lockTaken = false;
            object lockObject = null;
            try
            {
                System.Threading.Monitor.Enter(lockObject = this.transferProgressChangedLock, ref lockTaken);
                if (this.transferProgressChanged != null)
                {
                    this.transferProgressChanged(this, e);
                }
            }

            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(lockObject);
            }
        }

        /// <summary>
        /// Raised from the ConnectionStatus setter on every assignment.
        /// </summary>
        private readonly object connectionStatusChangedLock;
        private EventHandler<ConnectionStatusChangedEventArgs>


            connectionStatusChanged;

        public event

            EventHandler<ConnectionStatusChangedEventArgs>

            ConnectionStatusChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                bool lockTaken = false;
                object lockObject = null;
                try
                {
                    System.Threading.Monitor.Enter(lockObject = this.connectionStatusChangedLock, ref lockTaken);
                    this.connectionStatusChanged += value;
                }
                finally
                {
                    if (lockTaken) System.Threading.Monitor.Exit(lockObject);
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                bool lockTaken = false;
                object lockObject = null;
                try
                {
                    System.Threading.Monitor.Enter(lockObject = this.connectionStatusChangedLock, ref lockTaken);
                    this.connectionStatusChanged -= value;
                }
                finally
                {
                    if (lockTaken) System.Threading.Monitor.Exit(lockObject);
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnConnectionStatusChanged
            ()
        {
            bool lockTaken = false;
            object lockObject = null;
            try
            {
                System.Threading.Monitor.Enter(lockObject = this.connectionStatusChangedLock, ref lockTaken);
                if (this.connectionStatusChanged != null)
                {
                    // The event arguments read ConnectionStatus at raise time, so a status that
                    // another thread changes before this point is reported as the newer value.
                    this.connectionStatusChanged(this, new ConnectionStatusChangedEventArgs(this.ConnectionStatus));
                }
            }

            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(lockObject);
            }
        }
        #endregion Events
    }
}
