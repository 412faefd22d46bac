/*
 * Marks the data that a page of the profile-creation wizard hands out.
 */
namespace DSWizard
{
    internal interface IPageData
    {
    }
}
