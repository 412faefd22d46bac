/*
 * A row of a profile list: shows the profile's name and keeps its Guid.
 */
using System.Windows.Controls;

namespace AlneVan.ProfileExplorerControl
{
    public class ListViewItemEx : ListViewItem
    {
        public string Guid { get; private set; }

        public ListViewItemEx(string profileName, string guid)
        {
            Content = profileName;
            Guid = guid;
        }
    }
}
