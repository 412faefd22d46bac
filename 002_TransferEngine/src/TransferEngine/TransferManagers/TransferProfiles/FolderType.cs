/*
 * Whether a profile folder is on the local file system or on FTP.
 */
namespace TransferEngine.TransferManagers.TransferProfiles
{
    public enum FolderType
    {
        System,
        Ftp
    }
}
