/*
 * Marks the data that a wizard page hands out through GetPageData.
 */
namespace DSUtilities.Templates.Wizard
{
    public interface IPageData
    {
    }
}
