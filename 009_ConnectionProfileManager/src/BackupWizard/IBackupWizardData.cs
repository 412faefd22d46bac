/*
 * Adds a settable folder, file name and list of transfer profiles to IPageData for one backup
 * wizard page.
 */
using DSUtilities.Templates.Wizard;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BackupWizard
{
	internal interface IBackupWizardData : IPageData
	{
		string BackupLocation { get; set; }
		string BackupFileName { get; set; }
		List<ITransferProfile> SelectedProfiles { get; set; }
	}
}
