/*
 * Thin instance wrapper over the static file-system calls and an Explorer launch, so code that
 * depends on IDirectoryUtilities can be given another implementation; each method passes its path
 * straight to the framework.
 */
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace ConnectionProfileManager.ImportProfiles
{
    public sealed class DirectoryUtilities : IDirectoryUtilities
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FileInfo[] GetFiles(string path, string searchPattern)
        {
            var directoryInfo = new DirectoryInfo(path);
            // Lists only the files directly inside the folder that match the pattern; subfolders
            // are not searched.
            return directoryInfo.GetFiles(searchPattern);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OpenDirectory(string path)
        {
            // Starts Windows Explorer with the path as its argument, which opens that folder in a
            // new window.
            Process.Start("explorer.exe", path);
        }

    }
}
