/*
 * Outcome of FileValidator.FileExists for a path.
 */
namespace DSUtilities.IO
{
    public enum FileValidationResult
    {
        Success,
        FileNotFound
    }
}
