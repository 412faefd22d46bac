namespace DSUtilities.IO
{
    /// <summary>
    /// Outcome of a directory validation and the path it was made on.
    /// </summary>
    public sealed class DirectoryValidationResult
    {
        public DirectoryValidationResult(DirectoryValidationResultType directoryValidationResultType, string folderPath)
        {
            DirectoryValidationResultType = directoryValidationResultType;
            FolderPath = folderPath;
        }

        public DirectoryValidationResultType DirectoryValidationResultType { get; private set; }

        public string FolderPath { get; private set; }
    }
}
