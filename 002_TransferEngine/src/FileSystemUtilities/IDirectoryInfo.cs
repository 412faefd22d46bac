using System.Collections.ObjectModel;

namespace FileSystemUtilities
{
    /// <summary>
    /// Lists the contents of a directory.
    /// </summary>
    public interface IDirectoryInfo
    {
        Collection<IFileSystemItem> GetFilesAndDirectories(string path, ListingType listingType);
    }
}
