/*
 * Answers file-system checks for transfers: free space on a path's volume, read access to a
 * directory or file, write access to a directory, and whether a path starts with the network
 * prefix. Directory reads are tested by listing subdirectories. File reads and directory writes go
 * to validators created once from IOFactory. Free space comes from a native disk query on the
 * path's root, and most access failures become false instead of exceptions.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

using DSUtilities.IO;
using TransferEngine.FileManager;
using TransferEngine.TransferManagers;

namespace TransferEngine.Validation
{
    internal sealed class DefaultTransferManagerHelper : ITransferManagerHelper
    {
        private const ulong LowDiskSpaceThreshold = 104857600;

        private readonly IFileValidator m_FileValidator;
        private readonly IDirectoryValidator m_DirValidator;

        public DefaultTransferManagerHelper()
        {
            m_FileValidator = IOFactory.Instance.CreateFileValidator();
            m_DirValidator = IOFactory.Instance.CreateDirectoryValidator();
        }

        public bool CheckIsDiskSpaceIsLow(string path)
        {
            return GetFreeBytesAvailable(path) <= LowDiskSpaceThreshold;
        }

        public bool IsReadPermissionAvailable(string path)
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException("path");

            // Trimming lets padded input match. A path of only spaces becomes empty here, then
            // fails with ArgumentException and gives false.
            path = path.Trim();
            try
            {
                return CanEnumerateDirectories(path);
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        public bool IsReadPermissionAvailableForFile(string path)
        {
            try
            {
                // Exceptions other than the three caught below pass on to the caller.
                return m_FileValidator.HasReadAccessToFile(path);
            }
            catch (PathTooLongException)
            {
                return false;
            }
            catch (NotSupportedException)
            {
                return false;
            }
            catch (FileNotFoundException)
            {
                return false;
            }
        }

        public bool IsWritePermissionAvailable(string path)
        {
            return m_DirValidator.IsWritePermissionAvailable(path);
        }

        public bool IsNetworkPath(string path)
        {
            return path.StartsWith(Language.Constants.NetworkPathIndicator);
        }

        /// <summary>
        /// Returns true or throws and never returns false, so callers judge read access by whether
        /// an exception occurs.
        /// </summary>
        private static bool CanEnumerateDirectories(string path)
        {
            List<string> directories = Directory.GetDirectories(path).ToList();
            directories.Clear();
            return true;
        }

        /// <summary>
        /// Only the root is queried, for example C:\ for C:\data\a.txt. The native call's result is
        /// ignored, so if it fills nothing the value stays 0 and CheckIsDiskSpaceIsLow reports low.
        /// </summary>
        private static ulong GetFreeBytesAvailable(string path)
        {
            ulong freeBytesAvailable = 0;
            ulong totalNumberOfBytes = 0;
            ulong totalNumberOfFreeBytes = 0;
            NativeMethods.GetDiskFreeSpaceEx(Path.GetPathRoot(path), ref freeBytesAvailable, ref totalNumberOfBytes, ref totalNumberOfFreeBytes);
            return freeBytesAvailable;
        }
    }
}
