/*
 * Adapts local file-system operations to ILocalFileManagerHelper, mostly by forwarding calls to
 * utility classes, native methods or System.IO. The only state is a directory validator created in
 * the constructor and reused by CheckFolderPath, so no call order is required. IsFileInUse tests a
 * file by trying to open it, and the recycle-bin delete turns a native integer result into a
 * DeleteOperationResult.
 */
using System;
using DSUtilities.IO;
using FileSystemUtilities;
using TransferEngine.FileManager;

namespace LocalFileManagement
{
    sealed class LocalFileSystemHelper : ILocalFileManagerHelper
    {
        private readonly IDirectoryValidator _directoryValidator;

        public LocalFileSystemHelper()
        {
            // Obtained once from the shared IOFactory instance, so every CheckFolderPath call on
            // this object uses the same validator.
            _directoryValidator = IOFactory.Instance.CreateDirectoryValidator();
        }

        #region ILocalFileManagerHelper Members

        public DirectoryValidationResult CheckFolderPath(string directoryPath)
        {
            return _directoryValidator.Validate(directoryPath, true);
        }

        public bool IsNetworkAvailable()
        {
            // True when any network interface is up, not counting loopback and tunnel interfaces;
            // it does not show that any particular server can be reached.
            return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
        }

        public bool IsReadPermissionAvailable(string path)
        {
            // A new DirectoryAccess is built on each call, so nothing carries over between checks.
            DSUtilities.IO.DirectoryAccess directoryAccess = new DSUtilities.IO.DirectoryAccess();

            return directoryAccess.HasReadAccessToDirectory(path);
        }

        public bool IsNetworkPath(string path)
        {
            return NativeMethods.PathIsNetworkPath(path);
        }

        public bool DeleteFile(string path)
        {
            // File here comes from the imported namespaces, not System.IO, and reports its outcome
            // as a bool.
            return File.Delete(path);
        }

        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        /// <summary>
        /// Treats the file as in use when opening it for read/write fails with an IOException
        /// other than a missing file or folder; other exceptions, such as a missing file or a
        /// missing permission, propagate to the caller.
        /// </summary>
        public bool IsFileInUse(string filePath)
        {
            System.IO.Stream stream = null;
            try
            {
                // This constructor opens for read/write while sharing only reads, so a write
                // handle held elsewhere makes the open fail with a sharing IOException.
                using (stream = new System.IO.FileStream(filePath, System.IO.FileMode.Open))
                {
                    stream.Close();

                    return false;
                }
            }
            catch (System.IO.IOException e) when (!(e is System.IO.FileNotFoundException || e is System.IO.DirectoryNotFoundException))
            {
                if (stream != null)
                    stream.Close();

                return true;
            }
        }

        public IFileStream GetFileStream(string path, System.IO.FileMode mode, System.IO.FileAccess access)
        {
            return new FileStreamProxy(path, mode, access);
        }

        public DateTime GetModifiedFileTime(string path)
        {
            return File.GetModifiedTime(path);
        }

        public void SetLastWriteTime(string FilePath, DateTime LastWriteTime)
        {
            try
            {
                // Any exception is caught and discarded, so a missing file or denied access leaves
                // the time unchanged and the caller gets no signal.
                System.IO.File.SetLastWriteTime(FilePath, LastWriteTime);
            }
            #region Catch
            catch (Exception)
            {
            }
            #endregion
        }

        public DeleteOperationResult DeleteFileOrFolderToRecycleBin(string fileOrFolderPath)
        {
            int returnValue = NativeMethods.DeleteFileOrFolderToRecycleBin(fileOrFolderPath);
            // Only 0, 1, 120 and 124 map to specific results; every other value, including
            // negative ones, becomes GenralException.
            switch (returnValue)
            {
                case 0:
                    return DeleteOperationResult.Successful;
                case 1:
                    return DeleteOperationResult.Aborted;
                case 120:
                    return DeleteOperationResult.AccessDenied;
                case 124:
                    return DeleteOperationResult.FileOrFolderIsInUse;
                default:
                    return DeleteOperationResult.GenralException;
            }
        }
        #endregion
    }
}
