namespace TransferEngine.FileManager
{
    /// <summary>
    /// Creates the file managers for the remote sides of a profile.
    /// </summary>
    public interface IFileManagerFactory
    {
        IFtpFileManager CreateFtpFileManager();
        IFtpFileManager CreateFtpsFileManager();
        IFtpFileManager CreateSftpFileManager();
    }
}
