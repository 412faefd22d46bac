/*
 * States of a transfer manager, including one for a failed connection.
 */
namespace TransferEngine.TransferManagers
{
    public enum TransferManagerState
    {
        Idle,
        Running,
        Stopping,
        Stopped,
        UnableToConnect
    }
}
