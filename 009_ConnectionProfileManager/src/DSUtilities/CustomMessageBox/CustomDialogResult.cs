/*
 * The button a CustomMessageBox was closed with.
 */
namespace DSUtilities.CustomMessageBox
{
    public enum CustomDialogResult
    {
        Yes,
        No
    }
}
