namespace TransferEngine.FileManager.Settings
{
    /// <summary>
    /// Kind of SSL of an FTPS connection; no kind is named yet.
    /// </summary>
    public enum SslType
    {
    }
}
