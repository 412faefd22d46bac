using System;
using FileSystemUtilities;
using RemoteFileAccess;

namespace TransferEngine.FileManager
{   
    /// <summary>
    /// The thread-safe singleton factory class to create the object of the <see cref="IFileManager"/>
    /// or <see cref="IFtpFileManager"/> according to a connection settings
    /// </summary>
    public sealed class FileManagerFactory : IFileManagerFactory
    {
        #region Private Fields        
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the instance once under a lock the first time
        /// Value is read, which is what makes the singleton thread-safe.
        /// </summary>
        private static readonly Lazy<FileManagerFactory> LazyInstance = new Lazy<FileManagerFactory>(() => new FileManagerFactory());
        #endregion
        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        private FileManagerFactory()
        {            
        }
        #endregion
        #region Public Properties
        
        /// <summary>
        /// Gets the single instance of <see cref="FileManagerFactory"/>
        /// </summary>        
        public static FileManagerFactory Instance
        {
            get
            {                
                // The factory is created on this first read, not when the type loads.
                return LazyInstance.Value;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Creates a file manager for managing files on local machine
        /// </summary>
        public IFileManager CreateLocalFileManager()
        {
            // The local manager is rooted at the user's Personal (Documents) folder.
            return new LocalFileManager(
                System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
        }

        /// <summary>
        /// Creates a FTP file manager for managing files on the ftp machine
        /// </summary>
        public IFtpFileManager CreateFtpFileManager()
        {
            // FTP managers cannot be created through this factory; every remote variant throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Creates an FTPS file manager for managing files on the ftps machine
        /// </summary>
        public IFtpFileManager CreateFtpsFileManager()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Creates an SFTP file manager for managing files on the ftp machine
        /// </summary>
        public IFtpFileManager CreateSftpFileManager()
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Creates a file manager for managing files on local machine
        /// </summary>
        public IFileManager CreateLocalFileManager(ILocalFileManagerHelper localFileManagerHelper,
                                                   IDirectoryInfo directoryInfo)
        {
            // This overload has the same Documents root, but the caller supplies the helper and
            // directory abstractions.
            return new LocalFileManager(System.Environment.GetFolderPath(
                System.Environment.SpecialFolder.Personal), localFileManagerHelper, directoryInfo);
        }


        #endregion
    }
}
