/*
 * Lifecycle states of a transfer request, from pending through retries to outcomes such as
 * Completed or Failed.
 */
namespace TransferEngine.TransferManagers
{
    public enum TransferRequestState
    {
        Pending,
        Validating,
        Running,
        Resumed,
        Retrying,
        WaitingForNextRetry,
        Completed,
        Skipped,
        Stopped,
        Failed,
        NetworkFailed
    }
}
