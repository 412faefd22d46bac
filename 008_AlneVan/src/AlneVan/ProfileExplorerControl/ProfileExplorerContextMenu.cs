/*
 * Base of the right-click menus of the profile lists; it builds their items and separators.
 */
using System.Windows.Controls;

namespace AlneVan.ProfileExplorerControl
{
    internal class ProfileExplorerContextMenu : ContextMenu
    {
        protected MenuItem CreateMenuItem(string header)
        {
            return new MenuItem { Header = header };
        }

        protected Separator CreateSeparator()
        {
            return new Separator();
        }
    }
}
