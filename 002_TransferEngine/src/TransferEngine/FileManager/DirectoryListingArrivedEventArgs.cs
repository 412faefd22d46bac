/*
 * Carries a collection of file system items to event handlers, and lets the receiver empty and
 * release it through Dispose.
 */
using System;
using System.Collections.ObjectModel;
using FileSystemUtilities;

namespace TransferEngine.FileManager
{
    public class DirectoryListingArrivedEventArgs : EventArgs
    {
        public Collection<IFileSystemItem> DirectoryInformationList { get; private set; }

        public DirectoryListingArrivedEventArgs(Collection<IFileSystemItem> directoryInfoList)
        {
            DirectoryInformationList = directoryInfoList;
        }

        /// <summary>
        /// Clears the same collection instance that was passed in, so the sender's collection
        /// empties too; a second call returns early on null.
        /// </summary>
        public void Dispose()
        {
            if (null == DirectoryInformationList)
                return;

            DirectoryInformationList.Clear();
            DirectoryInformationList = null;

        }
    }
}
