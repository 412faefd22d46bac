/*
 * Holds one file or folder operation: its action, direction, paths and name, plus progress figures
 * that listeners observe through INotifyPropertyChanged. The constructor rejects a None action or
 * direction, assigns a fresh GUID string and starts the request in Pending. State, status, error,
 * percent, bytes, speed, elapsed and remaining time, source name and retry time raise
 * PropertyChanged when set, while the descriptive fields are plain storage and raise nothing.
 * Setting the state to Completed also forces the percent to 100 and the speed to 0. Validate
 * checks that the paths each action needs are present and that single-side actions carry no
 * two-way direction.
 */
using System;
using System.ComponentModel;
using System.IO;
using FileSystemUtilities;

namespace TransferEngine.TransferManagers
{
    public sealed class TransferRequest : ITransferRequest, INotifyPropertyChanged
    {
        TransferRequestState _transferRequestState;
        TimeSpan _elapsedTime;
        String _errorMessage;
        Double _percentProgress;
        Int64 _totalNumberOfBytesToTransfer;
        String _status;
        Int64 _numberOfBytesTransfered;
        Int64 _transferSpeed;
        TimeSpan _timeRemaining;
        String _sourceName;
        System.Windows.Media.ImageSource _icon;
        DateTime  _retryTime;

        /// <summary>
        /// Backing delegate for the custom PropertyChanged accessors; it is null while nobody is
        /// subscribed.
        /// </summary>
        PropertyChangedEventHandler _propertyChangedEventHandler;
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Lock-free subscribe: read the current list, combine the new handler into it, and
                // publish only if the field still holds what was read. If another thread changed
                // it in between, CompareExchange returns that newer list and the loop retries.
                // Without the retry, two concurrent subscriptions could overwrite each other and
                // lose a handler.
                PropertyChangedEventHandler handler = _propertyChangedEventHandler;
                PropertyChangedEventHandler newHandler;
                do
                {
                    newHandler = handler;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(newHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _propertyChangedEventHandler, combined, newHandler);
                }
                while (handler != newHandler);
            }
            remove
            {
                // Same retry loop for unsubscribing; removing a handler that is not in the list
                // leaves it unchanged, and removing the last one leaves the field null.
                PropertyChangedEventHandler handler = _propertyChangedEventHandler;
                PropertyChangedEventHandler newHandler;
                do
                {
                    newHandler = handler;
                    PropertyChangedEventHandler remaining = (PropertyChangedEventHandler)Delegate.Remove(newHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _propertyChangedEventHandler, remaining, newHandler);
                }
                while (handler != newHandler);
            }
        }

        ActionType _actionType;
        FileTransferMode _fileTransferMode;
        FolderTransferMode _folderTransferMode;
        ParentDirectoryInfo _parentDirectoryInfo;
        String _destinationFolderPath;
        String _fileName;
        String _guid;
        Boolean _isFolder;
        String _sourceFolderPath;
        TransferDirection _transferDirection;
        Boolean _createDestinationDirectory;
        Int32 _retryCount;
        Boolean _isProcessed;
        String _displaySourceFolderPath;
        String _displayDestinationFolderPath;
        String _newFileName;
        Boolean _isExpanded;

        public TransferRequest(ActionType actionType , TransferDirection transferDirection,  FileTransferMode fileTransferMode,
             FolderTransferMode folderTransferMode = FolderTransferMode.Merge)
        {
            if (actionType == ActionType.None)
            {
                // The exception message is only the enum name, with no parameter name.
                throw new ArgumentException(actionType.ToString());
            }

            if (transferDirection == TransferDirection.None)
            {
                throw new ArgumentException("Should specify transfer direction");
            }

            // Every request gets a new GUID string, so two requests with identical paths still
            // differ by Guid.
            Guid = System.Guid.NewGuid().ToString();
            Action = actionType;
            this.TransferDirection = transferDirection;
            this.FileTransferMode = fileTransferMode;
            this.FolderTransferMode = folderTransferMode;
            // Goes through the setter, so it raises "State", though no handler can be attached yet
            // inside the constructor.
            this.TransferRequestState = TransferRequestState.Pending;
            // A new request always starts with a non-null ParentDirectoryInfo.
            this.ParentDirectoryInfo = new ParentDirectoryInfo();
        }

        public TransferRequestState TransferRequestState
        {
            get
            {
                return _transferRequestState;
            }

            set
            {
                _transferRequestState = value;
                // Raised under the name "State", not the property's own name, so listeners must
                // match "State". It fires before the Completed adjustments below, so handlers see
                // the new state while the percent may still be below 100.
                this.OnPropertyChanged(new PropertyChangedEventArgs("State"));

                // Completed pins the display figures: for example, a request left at 97.3 percent
                // and 4096 speed reads 100.0 and 0, each with its own notification.
                if (_transferRequestState == TransferRequestState.Completed)
                {
                    ProgressPercent = 100.0;
                    CurrentTransferSpeed = 0;
                }
            }
        }

        public ActionType Action
        {
            get
            {
                return _actionType;
            }

            set
            {
                _actionType = value;
            }
        }

        public FileTransferMode FileTransferMode
        {
            get
            {
                return _fileTransferMode;
            }

            set
            {
                _fileTransferMode = value;
            }
        }

        public FolderTransferMode FolderTransferMode
        {
            get
            {
                return _folderTransferMode;
            }

            set
            {
                _folderTransferMode = value;
            }
        }

        public ParentDirectoryInfo ParentDirectoryInfo
        {
            get
            {
                return _parentDirectoryInfo;
            }

            set
            {
                _parentDirectoryInfo = value;
            }
        }

        public String DestinationFolderPath
        {
            get
            {
                return _destinationFolderPath;
            }

            set
            {
                _destinationFolderPath = value;
            }
        }

        public String FileName
        {
            get
            {
                return _fileName;
            }

            set
            {
                _fileName = value;
            }
        }

        public System.Windows.Media.ImageSource Icon
        {
            get
            {
                // Computed once and cached; setting Icon to null makes the next read compute it
                // again. SourceFolderPath must be non-null by the first read, because StartsWith
                // is called on it.
                if (_icon == null)
                {
                    // A folder whose source path starts with "/" gets the generic folder icon,
                    // with no path passed. Any other folder gets the icon for SourceFolderPath
                    // combined with FileName, and a file gets the icon for its extension.
                    if(SourceFolderPath.StartsWith("/")  && IsFolder)
                    {
                        _icon = IsFolder ? FileSystemUtilities.ImageSourceExtractor.GetFolderImageSource() :
                     FileSystemUtilities.ImageSourceExtractor.Instance.GetImageSourceForExtension(GetExtension(FileName), true);
                    }else
                    {
                        _icon = IsFolder ? FileSystemUtilities.ImageSourceExtractor.GetFolderImageSource(FileSystemUtilities.Path.Combine(SourceFolderPath, FileName)) :
                        FileSystemUtilities.ImageSourceExtractor.Instance.GetImageSourceForExtension(GetExtension(FileName), true);
                    }

                }

                return _icon;
            }

            set
            {
                _icon = value;
            }
        }
        /// <summary>
        /// System.IO.Path.GetExtension keeps the dot: "report.pdf" gives ".pdf", a name without an
        /// extension gives an empty string, and null gives null.
        /// </summary>
        static String GetExtension(String fileName)
        {
            return System.IO.Path.GetExtension(fileName);
        }

        public String Guid
        {
            get
            {
                return _guid;
            }

            set
            {
                _guid = value;
            }
        }

        public Boolean IsFolder
        {
            get
            {
                return _isFolder;
            }
            set
            {
                _isFolder = value;
            }
        }


        public String SourceFolderPath
        {
            get
            {
                return _sourceFolderPath;
            }
            set
            {
                _sourceFolderPath = value;
            }
        }

        /// <summary>
        /// The setter is private, so the direction is fixed once the constructor has checked it.
        /// </summary>
        public TransferDirection TransferDirection
        {
            get
            {
                return _transferDirection;
            }
            private set
            {
                _transferDirection = value;
            }
        }

        public Boolean CreateDestinationDirectory
        {
            get
            {
                return _createDestinationDirectory;
            }

            set
            {
                _createDestinationDirectory = value;
            }
        }

        public String ErrorMessage
        {
            get
            {
                return _errorMessage;
            }

            set
            {
                _errorMessage = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("ErrorMessage"));
            }
        }

        public Double ProgressPercent
        {
            get
            {
                return _percentProgress;
            }

            // Only code in this assembly can set the progress figures; other code can only read
            // and observe them.
            internal set
            {
                _percentProgress = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("ProgressPercent"));
            }
        }

        public Int64 TotalBytesToTransfer
        {
            get
            {
                return _totalNumberOfBytesToTransfer;
            }

            set
            {
                _totalNumberOfBytesToTransfer = value;
                // Notifies "SizeString" rather than this property's name, so listeners bound to a
                // formatted size refresh when the total changes.
                this.OnPropertyChanged(new PropertyChangedEventArgs("SizeString"));
            }
        }

        public String Status
        {
            get
            {
                return _status;
            }

            set
            {
                _status = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Status"));
            }
        }

        public Int64 BytesTransferred
        {
            get
            {
                return _numberOfBytesTransfered;
            }

            // The setter only stores and notifies; it does not recompute ProgressPercent, which is
            // set separately.
            internal set
            {
                _numberOfBytesTransfered = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("BytesTransferred"));
            }
        }

        public Int64 CurrentTransferSpeed
        {
            get
            {
                return _transferSpeed;
            }

            internal set
            {
                _transferSpeed = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("CurrentTransferSpeed"));
            }
        }

        public TimeSpan ElapsedTime
        {
            get
            {
                return _elapsedTime;
            }

            internal set
            {
                _elapsedTime = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("ElapsedTime"));
            }
        }

        public TimeSpan RemainingTime
        {
            get
            {
                return _timeRemaining;
            }
            set
            {
                _timeRemaining = value;
                // Notifies "EstimatedTime", not "RemainingTime", so handlers must listen for that
                // name.
                this.OnPropertyChanged(new PropertyChangedEventArgs("EstimatedTime"));
            }
        }

        public Int32 RetryCount
        {
            get
            {
                return _retryCount;
            }
            set
            {
                _retryCount = value;
            }
        }

        /// <summary>
        /// Plain flag with no change notification, unlike the progress properties.
        /// </summary>
        public Boolean isProcessed
        {
            get
            {
                return _isProcessed;
            }
            set
            {
                _isProcessed = value;
            }
        }

        public String DisplaySourceFolderPath
        {
            get
            {
                return _displaySourceFolderPath;
            }
            set
            {
                _displaySourceFolderPath = value;
            }
        }

        public String DisplayDestinationFolderPath
        {
            get
            {
                return _displayDestinationFolderPath;
            }
            set
            {
                _displayDestinationFolderPath = value;
            }
        }

        public String SourceName
        {
            get
            {
                return _sourceName;
            }
            set
            {
                _sourceName = value;

                this.OnPropertyChanged(new PropertyChangedEventArgs("SourceName"));
            }
        }

        public String NewFileName
        {
            get
            {
                return _newFileName;
            }

            set
            {
                _newFileName = value;
            }
        }

        public Boolean IsExpanded
        {
            get
            {
                return _isExpanded;
            }

            set
            {
                _isExpanded = value;
            }
        }

        /// <summary>
        /// Backed by the field _retryTime and raised as "RetryTime".
        /// </summary>
        public DateTime RetryTime
        {
            get
            {
                return _retryTime;
            }

            set
            {
                _retryTime = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("RetryTime"));
            }
        }

        /// <summary>
        /// Throws on the first rule broken. The actions Delete, RecursiveDeleteDirectory, Rename
        /// and CreateDirectory work on one side only: LeftToRight or RightToLeft is rejected, and
        /// Left or Right needs SourceFolderPath. Transfer and Move need both paths. Any other
        /// action skips straight to the FileName check, which applies to every request. Example: a
        /// Move with both paths set but an empty FileName still fails at the end.
        /// </summary>
        public void Validate()
        {
            switch (Action)
            {
                case ActionType.Delete:
                case ActionType.RecursiveDeleteDirectory:
                case ActionType.Rename:
                case ActionType.CreateDirectory:
                    {
                        switch (TransferDirection)
                        {
                            case TransferDirection.LeftToRight:
                            case TransferDirection.RightToLeft:
                                throw new ArgumentException("For the action type cannot specify transfer direction");

                            case TransferDirection.Left:
                            case TransferDirection.Right:
                                {
                                    // The path value itself is passed as the exception's parameter
                                    // name, so that name is null or empty here.
                                    if (String.IsNullOrEmpty(SourceFolderPath)) throw new ArgumentNullException(SourceFolderPath);
                                }
                                break;
                        }
                    }
                    break;


                case ActionType.Transfer:
                case ActionType.Move:
                    {
                        if (String.IsNullOrEmpty(SourceFolderPath)) throw new ArgumentNullException(SourceFolderPath);
                        if (String.IsNullOrEmpty(DestinationFolderPath)) throw new ArgumentNullException(DestinationFolderPath);
                    }
                    break;
            }

            // Runs after the action-specific checks, so a missing path is reported before a
            // missing file name.
            if (String.IsNullOrEmpty(FileName)) throw new ArgumentNullException(FileName);
        }

        void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            // Reads the delegate into a local once, so an unsubscribe on another thread between
            // the null check and the call cannot make this invoke null. Handlers run synchronously
            // on the thread that set the property.
            PropertyChangedEventHandler handler = _propertyChangedEventHandler;
            if (handler != null) handler(this, args);
        }
    }
}
