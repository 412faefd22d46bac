/*
 * Checks a file on disk: FileExists asks File.Exists, and HasReadAccessToFile opens the file for
 * reading and closes it at once.
 */
using System;
using System.IO;

namespace DSUtilities.IO
{
    internal sealed class FileValidator : IFileValidator
    {
        public bool HasReadAccessToFile(string path)
        {
            try
            {
                // The open asks for no exclusive use, so other open handles that allow sharing do
                // not block it.
                using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                }

                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        public FileValidationResult FileExists(string path)
        {
            return File.Exists(path) ? FileValidationResult.Success : FileValidationResult.FileNotFound;
        }
    }
}
