namespace TransferEngine.FileManager
{
    /// <summary>
    /// A file manager on this machine's disks and shares.
    /// </summary>
    public interface ILocalFileManager : IFileManager
    {
        bool CanConnectTo(string directoryPath);
        bool OpenConnection(string directoryPath);
        bool CreateTextDocument(string fileName);
        long MoveFile(MoveFileParameters moveFileParameters);
    }
}
