/*
 * Passes path joins and splits straight through to System.IO.Path, unchanged.
 */
namespace FileSystemUtilities
{
    /// <summary>
    /// Path operations; they throw as System.IO.Path does.
    /// </summary>
    public static class Path
    {
        /// <summary>
        /// A rooted path2 wins: Combine(@"C:\a", @"D:\b") returns D:\b.
        /// </summary>
        public static string Combine(string path1, string path2)
        {
            return System.IO.Path.Combine(path1, path2);
        }

        public static string GetFileName(string path)
        {
            return System.IO.Path.GetFileName(path);
        }

        public static string GetDirectoryName(string path)
        {
            // Returns null for a root such as C:\.
            return System.IO.Path.GetDirectoryName(path);
        }
    }
}
