namespace DSUtilities.IO
{
    public interface IFileValidator
    {
        /// <summary>
        /// False when the file may not be read; a bad or missing path throws.
        /// </summary>
        bool HasReadAccessToFile(string path);

        FileValidationResult FileExists(string path);
    }
}
