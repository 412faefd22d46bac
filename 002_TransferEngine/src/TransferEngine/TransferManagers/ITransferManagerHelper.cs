namespace TransferEngine.TransferManagers
{
    /// <summary>
    /// Disk space and permission checks the request validator makes.
    /// </summary>
    public interface ITransferManagerHelper
    {
        bool CheckIsDiskSpaceIsLow(string path);
        bool IsReadPermissionAvailable(string path);
        bool IsReadPermissionAvailableForFile(string path);
        bool IsWritePermissionAvailable(string path);
    }
}
