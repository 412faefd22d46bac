namespace TransferEngine.FileManager
{
    /// <summary>
    /// Transfer state of a file manager; a new manager is idle, not aborted.
    /// </summary>
    public enum FileManagerState
    {
        Idle,
        Running,
        Resumed,
        Aborted,
        NetworkFailed
    }
}
