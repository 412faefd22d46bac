namespace TransferEngine.FileManager
{
    public enum DeleteMode
    {
        NonRecursive,
        Recursive,
        DeleteToRecycleBin,
        /// <summary>
        /// The same mode as <see cref="DeleteToRecycleBin"/> under its shorter name.
        /// </summary>
        RecycleBin = DeleteToRecycleBin
    }
}
