/*
 * The buttons a CustomMessageBox offers.
 */
namespace DSUtilities.CustomMessageBox
{
    public enum CustomMessageBoxButtons
    {
        YesNo
    }
}
