namespace TransferEngine.FileManager
{
    /// <summary>
    /// Outcome of a delete to the recycle bin.
    /// </summary>
    public enum DeleteOperationResult
    {
        Successful,
        Aborted,
        AccessDenied,
        FileOrFolderIsInUse,
        GenralException
    }
}
