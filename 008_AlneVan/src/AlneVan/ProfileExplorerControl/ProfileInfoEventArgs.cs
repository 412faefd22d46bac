/*
 * Names the profile, by its Guid, that a profile list asks its host to act on.
 */
using System;

namespace AlneVan.ProfileExplorerControl
{
    public class ProfileInfoEventArgs : EventArgs
    {
        public string ProfileGuid { get; private set; }

        public ProfileInfoEventArgs(string profileGuid)
        {
            ProfileGuid = profileGuid;
        }
    }
}
