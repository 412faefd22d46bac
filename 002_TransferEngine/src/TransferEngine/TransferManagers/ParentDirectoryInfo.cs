using System;

namespace TransferEngine.TransferManagers
{
    /// <summary>
    /// This sealed class is used to carry directory specific information.
    /// </summary>
    public sealed class ParentDirectoryInfo
    {
        /// <summary>
        /// This property holds whether the directory is expanded or
        /// not.
        /// </summary>
        public bool IsDirectoryExpanded { get; set; }
        /// <summary>
        /// This property holds total number of files to transfer
        /// in a directory.
        /// </summary>
        public int TotalFilesToTransfer { get; set; }
        /// <summary>
        /// This property is used to link a parent directory with
        /// the child items.
        /// </summary>
        public string Guid { get; set; }
        /// <summary>
        /// This property holds total size of the files to transfer
        /// in a directory.
        /// </summary>
        public long TotalSize { get; set; }
    }
}
