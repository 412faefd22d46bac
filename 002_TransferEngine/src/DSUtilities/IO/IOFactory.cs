/*
 * Hands out validators from one instance. Lazy builds that instance on the first read of Instance,
 * once even under concurrent first reads.
 */
using System;

namespace DSUtilities.IO
{
    /// <summary>
    /// Creates the file and directory validators.
    /// </summary>
    public sealed class IOFactory
    {
        private static readonly Lazy<IOFactory> LazyInstance = new Lazy<IOFactory>(() => new IOFactory());

        private IOFactory()
        {
        }

        public static IOFactory Instance
        {
            get { return LazyInstance.Value; }
        }

        /// <summary>
        /// Each call returns a new validator. They keep no fields, so one can be kept and reused.
        /// </summary>
        public IDirectoryValidator CreateDirectoryValidator()
        {
            return new DirectoryValidator();
        }

        public IFileValidator CreateFileValidator()
        {
            return new FileValidator();
        }
    }
}
