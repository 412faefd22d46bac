/*
 * The import step's data of the profile-creation wizard.
 */
namespace ImportModels
{
    internal interface IImportPageModel
    {
    }
}
