/*
 * Answers questions about folders by going to the disk. It checks whether a path is a readable
 * folder, how much free space its drive has, whether a file can be created in it, whether it is a
 * UNC path, and which folder on it first refuses reading. Validate turns exceptions raised inside
 * its try into result types. The other methods let some exceptions reach the caller. No state is
 * kept between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;

namespace DSUtilities.IO
{
    internal sealed class DirectoryValidator : IDirectoryValidator
    {
        public DirectoryValidationResult Validate(string path, bool allowUncPath)
        {
            // This check runs before the try, so a null path with allowUncPath false throws here.
            // With allowUncPath true, a null path becomes ArgumentOutOfRange.
            if (!allowUncPath && IsNetworkPath(path))
            {
                return new DirectoryValidationResult(DirectoryValidationResultType.UncPath, path);
            }

            // The input is kept as the folder path until it has a full form, so the result never
            // lacks one.
            string folderPath = path;
            try
            {
                // Relative paths resolve against the current directory. Empty or malformed input
                // throws from here, and the result keeps the raw input as its path.
                folderPath = Path.GetFullPath(path);
                if (!Directory.Exists(folderPath))
                {
                    return new DirectoryValidationResult(DirectoryValidationResultType.DirectoryNotFound, folderPath);
                }

                // Fetching one entry proves the folder can be listed. A denied listing throws
                // UnauthorizedAccessException, which becomes UnauthorizedAccess.
                Directory.EnumerateFileSystemEntries(folderPath).Any();

                return new DirectoryValidationResult(DirectoryValidationResultType.Success, folderPath);
            }
            catch (UnauthorizedAccessException)
            {
                return new DirectoryValidationResult(DirectoryValidationResultType.UnauthorizedAccess, folderPath);
            }
            catch (ArgumentException)
            {
                return new DirectoryValidationResult(DirectoryValidationResultType.ArgumentOutOfRange, folderPath);
            }
            catch (DirectoryNotFoundException)
            {
                // This catch must stay above the IOException catch, because
                // DirectoryNotFoundException derives from it and would otherwise be reported as
                // IO.
                return new DirectoryValidationResult(DirectoryValidationResultType.DirectoryNotFound, folderPath);
            }
            catch (IOException)
            {
                return new DirectoryValidationResult(DirectoryValidationResultType.IO, folderPath);
            }
            catch (NotSupportedException)
            {
                return new DirectoryValidationResult(DirectoryValidationResultType.NotSupported, folderPath);
            }
            catch (SecurityException)
            {
                return new DirectoryValidationResult(DirectoryValidationResultType.Security, folderPath);
            }
            catch (Exception)
            {
                return new DirectoryValidationResult(DirectoryValidationResultType.GenericFailure, folderPath);
            }
        }

        public long GetFreeDiskSpace(string path)
        {
            // Nothing is caught here. A path under C:\data gives the root C:\, whose free space
            // for the current user is returned.
            return new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path))).AvailableFreeSpace;
        }

        /// <summary>
        /// Proven by creating a file in the directory, which is deleted again on close.
        /// </summary>
        public bool IsWritePermissionAvailable(string path)
        {
            try
            {
                // A fresh 32-digit hex name with CreateNew never opens or overwrites an existing
                // file. DeleteOnClose removes the test file when the using block ends.
                using (new FileStream(Path.Combine(path, Guid.NewGuid().ToString("N")), FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.DeleteOnClose))
                {
                }

                return true;
            }
            catch (UnauthorizedAccessException)
            {
                // Only access and IO failures become false. A null path or bad characters throw to
                // the caller.
                return false;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// A UNC path such as \\server\share.
        /// </summary>
        public bool IsNetworkPath(string path)
        {
            // A mapped drive letter that points to a share does not start with two backslashes, so
            // it is not counted here.
            return path.StartsWith(@"\\", StringComparison.Ordinal);
        }

        public string GetReadAccessDeniedFolderPath(string path)
        {
            var folders = new Stack<string>();
            // For C:\a\b this pushes C:\a\b, C:\a and C:\. GetDirectoryName of C:\ is null, which
            // ends the loop. The stack then yields the folders root first.
            for (string folder = Path.GetFullPath(path); !string.IsNullOrEmpty(folder); folder = Path.GetDirectoryName(folder))
            {
                folders.Push(folder);
            }

            var directoryAccess = new DirectoryAccess();
            foreach (string folder in folders)
            {
                // Nothing below a missing folder can exist, so the walk stops and the result is
                // empty.
                if (!Directory.Exists(folder))
                {
                    break;
                }

                if (!directoryAccess.HasReadAccessToDirectory(folder))
                {
                    return folder;
                }
            }

            return string.Empty;
        }
    }
}
