namespace FileSystemUtilities
{
    /// <summary>
    /// What a directory listing holds. Only ShowOnlyFolders leaves the files out.
    /// </summary>
    public enum ListingType
    {
        ShowFoldersAndFiles,
        ShowOnlyFolders,
        DirectoriesOnly
    }
}
