using System;

namespace FileSystemUtilities
{
    /// <summary>
    /// File operations. The ones returning bool return true once done and throw on failure, as
    /// System.IO.File does.
    /// </summary>
    public static class File
    {
        public static bool Exists(string path)
        {
            return System.IO.File.Exists(path);
        }

        /// <summary>
        /// A missing file counts as deleted.
        /// </summary>
        public static bool Delete(string path)
        {
            System.IO.File.Delete(path);
            return true;
        }

        public static long GetLength(string path)
        {
            return new System.IO.FileInfo(path).Length;
        }

        public static DateTime GetModifiedTime(string path)
        {
            return System.IO.File.GetLastWriteTime(path);
        }

        public static bool Rename(string oldPath, string newPath)
        {
            System.IO.File.Move(oldPath, newPath);
            return true;
        }
    }
}
