/*
 * Names the profile property that changed: a folder or a transfer speed.
 */
namespace TransferEngine.TransferManagers.TransferProfiles
{
    public enum UpdatedProfileProperty
    {
        SourceFolder,
        DestinationFolder,
        UploadSpeed,
        DownloadSpeed
    }
}
