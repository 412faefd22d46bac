namespace TransferEngine.FileManager
{
    /// <summary>
    /// Connection state of a file manager; a new manager starts logged out.
    /// </summary>
    public enum ConnectionStatus
    {
        LoggedOut,
        LoggedIn,
        Failure,
        Rejected,
        NetworkFailure,
        RetryingConnection,
        RetryAborted,
        MaxNoOfConnectionsReached,
        IncorrectUserNameOrPassword
    }
}
