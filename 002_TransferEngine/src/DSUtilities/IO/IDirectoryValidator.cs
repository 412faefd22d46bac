namespace DSUtilities.IO
{
    public interface IDirectoryValidator
    {
        /// <summary>
        /// Checks that the path names a readable directory; the result carries the path in full
        /// form.
        /// </summary>
        DirectoryValidationResult Validate(string path, bool allowUncPath);

        /// <summary>
        /// Bytes free to the user on the drive that holds the path.
        /// </summary>
        long GetFreeDiskSpace(string path);

        bool IsWritePermissionAvailable(string path);

        bool IsNetworkPath(string path);

        /// <summary>
        /// The first folder on the path, from the root down, that cannot be read; empty when
        /// every existing folder on it can. The path itself need not exist.
        /// </summary>
        string GetReadAccessDeniedFolderPath(string path);
    }
}
