/*
 * Event arguments whose profile identifier is fixed at construction, while the list item type and
 * name stay settable afterward.
 */
using System;

namespace AlneVan
{
    public class CloseApplicationInfoEventArgs : EventArgs
    {
        public string ProfileGuid { get; private set; }
        public ProfileExplorerControl.ProfileListviewItemType Type { get; set; }
        public string ProfileName { get; set; }

        /// <summary>
        /// Type and ProfileName keep their default values until a caller assigns them.
        /// </summary>
        public CloseApplicationInfoEventArgs(string profileGuid)
        {
            this.ProfileGuid = profileGuid;
        }
    }
}
