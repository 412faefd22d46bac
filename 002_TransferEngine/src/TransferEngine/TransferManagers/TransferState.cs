/*
 * Run states of a transfer, without the connection state that TransferManagerState adds.
 */
namespace TransferEngine.TransferManagers
{
    public enum TransferState
    {
        Idle,
        Running,
        Stopping,
        Stopped
    }
}
