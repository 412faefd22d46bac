namespace FileSystemUtilities
{
    /// <summary>
    /// A file or folder found by <see cref="DirectoryInfo"/>; a folder's size is 0.
    /// </summary>
    internal sealed class FileSystemItem : IFileSystemItem
    {
        public FileSystemItem(string name, bool isDirectory, long size)
        {
            Name = name;
            IsDirectory = isDirectory;
            Size = size;
        }

        public string Name { get; private set; }
        public bool IsDirectory { get; private set; }
        public long Size { get; private set; }
    }
}
