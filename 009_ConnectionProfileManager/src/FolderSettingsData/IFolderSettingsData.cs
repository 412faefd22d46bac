/*
 * Declares a folder step's page data, exposing read-only source and destination folder settings;
 * as IPageData it is fetched via GetPageData and then cast.
 */
using TransferEngine.TransferManagers.TransferProfiles;
using DSWizard;

namespace FolderSettingsData
{
    interface IFolderSettingsData : DSWizard.IPageData
    {
        //--------------------------------------------------------------------
        IFolderSettings SourceFolderSettings { get; }
        //--------------------------------------------------------------------
        IFolderSettings DestinationFolderSettings { get; }
        //--------------------------------------------------------------------
    } // IFolderSettingsData
}// Namespace
