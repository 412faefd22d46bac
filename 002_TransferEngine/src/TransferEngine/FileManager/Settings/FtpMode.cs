namespace TransferEngine.FileManager.Settings
{
    /// <summary>
    /// Data connection mode of an FTP connection; no mode is named yet.
    /// </summary>
    public enum FtpMode
    {
    }
}
