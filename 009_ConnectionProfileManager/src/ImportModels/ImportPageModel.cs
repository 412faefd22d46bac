/*
 * Carries the import step's state: the file name and path, the selected profiles and the
 * remove-previous flag; the constructor sets nothing, so SelectedProfiles starts null.
 */
using System;
using System.Collections.Generic;

namespace ImportModels
{
    sealed class ImportPageModel : IImportPageModel, DSWizard.IPageData
    {
        public String ImportFileName { get; set; }

        public String ImportFilePath { get; set; }

        public List<TransferEngine.TransferManagers.TransferProfiles.ITransferProfile> SelectedProfiles { get; set; }

        public bool RemovePrevioslyAddedProfiles { get; set; }

        public ImportPageModel()
        {
        }        
    }
} // ImportModels
