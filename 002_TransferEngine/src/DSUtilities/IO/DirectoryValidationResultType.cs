/*
 * Outcomes of a directory check. DirectoryValidator reports any ArgumentException as
 * ArgumentOutOfRange.
 */
namespace DSUtilities.IO
{
    public enum DirectoryValidationResultType
    {
        Success,
        UnauthorizedAccess,
        ArgumentOutOfRange,
        DirectoryNotFound,
        IO,
        NotSupported,
        Security,
        SecurityAccessControl,
        SecurityPermission,
        UncPath,
        GenericFailure,
        NoDirectoryNameInPath
    }
}
