/*
 * The import wizard's last page, and the view that the import logic reports its progress to.
 */
using System;
using DSUtilities.Templates.Wizard;

namespace ConnectionProfileManager.ImportProfiles
{
    public interface IProfilesImporterPage : IPage
    {
        event EventHandler<EventArgs> ImportCompleted;

        /// <summary>
        /// The text that tells what the import is doing.
        /// </summary>
        string StatusMessage { get; set; }

        /// <summary>
        /// The import's progress as text.
        /// </summary>
        string ProgressPercentage { get; set; }

        /// <summary>
        /// Moves the progress bar to the given percentage.
        /// </summary>
        void UpdateProgressBarValue(int value);

        void CancelImport();

        void RaiseImportCompletedEvent();

        void StoreBackupPath();
    }
}
