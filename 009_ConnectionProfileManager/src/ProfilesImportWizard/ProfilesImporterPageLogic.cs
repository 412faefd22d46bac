/*
 * Imports the profiles of the chosen backup file into the profile store on the page's worker, and
 * shows the progress on the page: status text, percentage and bar. When all are imported it raises
 * the page's ImportCompleted and stores the backup's folder; a failure is shown as the status.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using AfmDatabaseLayer;
using ConnectionProfileManager.ImportProfiles;
using ConnectionProfileManager.Localization;

namespace ProfilesImportWizard
{
    internal sealed class ProfilesImporterPageLogic
    {
        private readonly IProfilesImporterPage view;
        private readonly ImportWorker worker;
        private readonly ProfileManager profileManager;
        private int profilesCount;

        public ProfilesImporterPageLogic(IProfilesImporterPage view, ImportWorker worker, ProfileManager profileManager)
        {
            this.view = view;
            this.worker = worker;
            this.profileManager = profileManager;
            worker.DoWork += ImportProfiles;
            worker.ProgressChanged += ShowProgress;
            worker.RunWorkerCompleted += ShowResult;
        }

        public void PageShown()
        {
            if (!worker.IsBusy)
                worker.RunWorkerAsync(ImportWizardData.BackupFileFullName);
        }

        /// <summary>
        /// Cancels a running import; does nothing when none runs.
        /// </summary>
        public void CancelImport()
        {
            if (worker.IsBusy)
                worker.CancelAsync();
        }

        private void ImportProfiles(object sender, DoWorkEventArgs e)
        {
            List<ITransferProfile> profiles = ProfileBackupReader.ReadBackup((string) e.Argument);
            profilesCount = profiles.Count;
            for (int i = 0; i < profiles.Count; i++)
            {
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                profileManager.AddProfile(profiles[i]);
                worker.ReportProgress((i + 1) * 100 / profiles.Count, i + 1);
            }
        }

        private void ShowProgress(object sender, ProgressChangedEventArgs e)
        {
            // The page may be closing once the import is cancelled.
            if (worker.CancellationPending)
                return;
            Show(e.ProgressPercentage, (int) e.UserState);
        }

        private void ShowResult(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
                return;
            if (e.Error != null)
            {
                view.StatusMessage = e.Error.Message;
                return;
            }

            Show(100, profilesCount);
            view.RaiseImportCompletedEvent();
            view.StoreBackupPath();
        }

        private void Show(int percentage, int importedCount)
        {
            view.UpdateProgressBarValue(percentage);
            view.ProgressPercentage = percentage.ToString(CultureInfo.CurrentCulture) + " %";
            view.StatusMessage = string.Format(CultureInfo.CurrentCulture, ImportWizardStrings.ImportedProfilesStatus(), importedCount, profilesCount);
        }
    }
}
