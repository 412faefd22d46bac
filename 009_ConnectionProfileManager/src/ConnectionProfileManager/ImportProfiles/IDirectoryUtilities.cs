/*
 * The file system calls of the import wizard, behind an interface so that they can be replaced.
 */
using System.IO;

namespace ConnectionProfileManager.ImportProfiles
{
    public interface IDirectoryUtilities
    {
        FileInfo[] GetFiles(string path, string searchPattern);

        bool DirectoryExists(string path);

        void CreateDirectory(string path);

        void OpenDirectory(string path);
    }
}
