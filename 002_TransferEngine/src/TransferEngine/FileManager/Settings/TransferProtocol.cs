/*
 * Remote protocol; one value for each IFileManagerFactory create method.
 */
namespace TransferEngine.FileManager.Settings
{
    public enum TransferProtocol
    {
        Ftp,
        Ftps,
        Sftp
    }
}
