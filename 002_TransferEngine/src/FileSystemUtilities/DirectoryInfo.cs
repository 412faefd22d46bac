using System.Collections.ObjectModel;

namespace FileSystemUtilities
{
    /// <summary>
    /// Lists a directory on disk, folders first. Access and IO failures are thrown to the caller.
    /// </summary>
    public sealed class DirectoryInfo : IDirectoryInfo
    {
        public Collection<IFileSystemItem> GetFilesAndDirectories(string path, ListingType listingType)
        {
            var directory = new System.IO.DirectoryInfo(path);
            var items = new Collection<IFileSystemItem>();

            foreach (System.IO.DirectoryInfo folder in directory.GetDirectories())
            {
                items.Add(new FileSystemItem(folder.Name, true, 0));
            }

            // A folder expansion asks for DirectoriesOnly and needs the files too, so only
            // ShowOnlyFolders leaves them out.
            if (listingType != ListingType.ShowOnlyFolders)
            {
                foreach (System.IO.FileInfo file in directory.GetFiles())
                {
                    items.Add(new FileSystemItem(file.Name, false, file.Length));
                }
            }

            return items;
        }
    }
}
