/*
 * Per-batch choice given to QueueTransferRequest: merge or skip folders.
 */
namespace TransferEngine.TransferManagers
{
    public enum FolderTransferMode
    {
        Merge,
        Skip
    }
}
