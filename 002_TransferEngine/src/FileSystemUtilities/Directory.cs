namespace FileSystemUtilities
{
    /// <summary>
    /// Directory operations. The ones returning bool return true once done and throw on failure,
    /// as System.IO.Directory does.
    /// </summary>
    public static class Directory
    {
        public static bool Exists(string path)
        {
            return System.IO.Directory.Exists(path);
        }

        public static bool Create(string path)
        {
            System.IO.Directory.CreateDirectory(path);
            return true;
        }

        public static bool Delete(string path, bool recursive)
        {
            System.IO.Directory.Delete(path, recursive);
            return true;
        }

        public static bool Rename(string oldPath, string newPath)
        {
            System.IO.Directory.Move(oldPath, newPath);
            return true;
        }
    }
}
