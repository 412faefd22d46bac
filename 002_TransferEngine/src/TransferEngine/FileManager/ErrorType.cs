namespace TransferEngine.FileManager
{
    /// <summary>
    /// Kind of a logged error; None when the log entry names no kind.
    /// </summary>
    public enum ErrorType
    {
        None,
        PathNotFound,
        ReadAccessDenied,
        NetworkConnectionFailed
    }
}
