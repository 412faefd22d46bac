namespace FileSystemUtilities
{
    /// <summary>
    /// One entry of a directory listing.
    /// </summary>
    public interface IFileSystemItem
    {
        string Name { get; }
        bool IsDirectory { get; }
        long Size { get; }
    }
}
