namespace TransferEngine.TransferManagers
{
    /// <summary>
    /// Disk space and permission checks the request validator makes.
    /// </summary>
    public interface ITransferManagerHelper
    {
        bool CheckIsDiskSpaceIsLow(string o);
        bool IsReadPermissionAvailable(string o);
        bool IsReadPermissionAvailableForFile(string o);
        bool IsWritePermissionAvailable(string o);
    }
}
