/*
 * The list a profile item belongs to: the quick-connect profiles or the automated transfers.
 */
namespace AlneVan.ProfileExplorerControl
{
    public enum ProfileListviewItemType
    {
        QuickConnect,
        AutomatedTransfer
    }
}
