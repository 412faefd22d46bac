/*
 * Tells handlers which side, by Location, to refresh, optionally with a path to refresh.
 */
using System;
using TransferEngine.TransferManagers.TransferProfiles;

namespace TransferEngine.TransferManagers
{
    public sealed class RefreshSideEventArgs : EventArgs
    {
        public Location Location { get; private set; }

        public string Path { get; private set; }

        public RefreshSideEventArgs(Location location, string path)
        {
            Path = path;
            Location = location;
        }

        /// <summary>
        /// Path stays null here, so handlers must allow for a missing path.
        /// </summary>
        public RefreshSideEventArgs(Location location)
        {
            Location = location;
        }
    }
}
