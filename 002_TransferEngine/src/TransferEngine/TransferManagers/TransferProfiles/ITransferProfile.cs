using TransferEngine.FileManager;

namespace TransferEngine.TransferManagers.TransferProfiles
{
    /// <summary>
    /// A named pair of folders that transfers run between.
    /// </summary>
    public interface ITransferProfile
    {
        IFolderSettings SourceFolder { get; }
        IFolderSettings DestinationFolder { get; }
        IFileManagerFactory FileManagerFactory { get; }
        string LastConnectedTime { get; set; }
    }
}
