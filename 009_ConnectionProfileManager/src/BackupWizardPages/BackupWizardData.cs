/*
 * The backup wizard's data: where the backup goes, its name and the profiles it holds. The
 * wizard fills it through the page's GetPageData before the page is shown.
 */
using System.Collections.Generic;
using BackupWizard;

namespace BackupWizardPages
{
    internal sealed class BackupWizardData : IBackupWizardData
    {
        public string BackupLocation { get; set; }

        public string BackupFileName { get; set; }

        public List<ITransferProfile> SelectedProfiles { get; set; } = new List<ITransferProfile>();
    }
}
