using System;
using System.IO;
using System.Linq;

namespace DSUtilities.IO
{
    /// <summary>
    /// Checks access to a directory by reading it.
    /// </summary>
    public sealed class DirectoryAccess
    {
        /// <summary>
        /// False when the directory's entries cannot be read or it does not exist.
        /// </summary>
        public bool HasReadAccessToDirectory(string path)
        {
            try
            {
                Directory.EnumerateFileSystemEntries(path).Any();

                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}
