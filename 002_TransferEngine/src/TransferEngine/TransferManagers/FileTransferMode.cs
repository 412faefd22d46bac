/*
 * Per-batch choice given to QueueTransferRequest: overwrite, skip or append date.
 */
namespace TransferEngine.TransferManagers
{
    public enum FileTransferMode
    {
        Overwrite,
        Skip,
        AppendDate
    }
}
