/*
 * Shows the progress of importing connection profiles, profile properties and synchronization
 * settings while a separate logic object drives the import. The page acts as that object's view:
 * it exposes the status text, percentage text and bar value for it to set, and it forwards
 * page-shown and cancel requests to it. The logic calls RaiseImportCompletedEvent when the import
 * ends. After that, StoreBackupPath can save the folder of the imported backup file as the
 * application's backup location.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ConnectionProfileManager.ImportProfiles;
using DSUtilities.Templates.Wizard;
using AfmDatabaseLayer;

namespace ProfilesImportWizard
{
    /// <summary>
    ///     Provides a page with a progress bar indicating importing of connection profiles, profile properties and
    ///     synchronization settings from an old data location. The page can be used if the import old data wizard is
    ///     run and also for the application start if the wizard can't be run because the account has no rights to
    ///     read/write profile data from/to the default location.
    /// </summary>
    internal sealed class ProfilesImportPage : Page, IProfilesImporterPage
    {
        private readonly IPageNavigator pageNavigator;
        /// <summary>
        /// Owns the import worker and the import steps; the page only forwards calls to it and
        /// shows what it sets.
        /// </summary>
        private readonly ProfilesImporterPageLogic pageLogic;
        private EventHandler<EventArgs> importCompleted;
        private IContainer components;
        private Label progressPercentageLabel;
        private ProgressBar progressBar;
        private Label statusMessageLabel;

        /// <inheritdoc />
        public override IPageNavigator PageNavigator
        {
            get { return pageNavigator; }
        }

        /// <summary>
        ///     Constructs an instance of this class using the specified dependencies.
        /// </summary>
        public ProfilesImportPage(IPageNavigator pageNavigator)
        {
            // Controls must exist before the logic object is built, because it receives this page
            // as its view and sets the label text and bar value.
            InitializeComponent();

            this.pageNavigator = pageNavigator;

            // The worker is created with progress reporting and cancellation on, because
            // CancelImport and the percentage display depend on both.
            pageLogic =
                new ProfilesImporterPageLogic(
                    this, new ImportWorker {WorkerReportsProgress = true, WorkerSupportsCancellation = true},
                    ProfileManager.Instance);
        }

        /// <inheritdoc />
        public string StatusMessage
        {
            get { return statusMessageLabel.Text; }
            set { statusMessageLabel.Text = value; }
        }

        /// <inheritdoc />
        public string ProgressPercentage
        {
            get { return progressPercentageLabel.Text; }
            set { progressPercentageLabel.Text = value; }
        }

        /// <inheritdoc />
        public void UpdateProgressBarValue(int value)
        {
            progressBar.Value = value;
        }

        /// <inheritdoc />
        protected override void OnPageShown()
        {
            // The import starts only when the page is shown, not when it is constructed.
            pageLogic.PageShown();
        }

        /// <summary>
        ///     Cancels the import.
        /// </summary>
        public void CancelImport()
        {
            pageLogic.CancelImport();
        }

        /// <summary>
        ///     Occurs when the import of connection profiles, profile properties and synchronization
        ///     settings has been completed.
        /// </summary>
        public event EventHandler<EventArgs> ImportCompleted
        {
            add
            {
                EventHandler<EventArgs> importComplete = importCompleted;
                EventHandler<EventArgs> previousImportComplete;

                do
                {
                    previousImportComplete = importComplete;
                    // Builds a new handler list; the swap below commits it only if no other
                    // subscriber changed the field in the meantime, and the loop retries
                    // otherwise.
                    EventHandler<EventArgs> newImportComplete = (EventHandler<EventArgs>) Delegate.Combine(previousImportComplete, value);

                    importComplete =
                        System.Threading.Interlocked.CompareExchange(ref importCompleted, newImportComplete, previousImportComplete);
                }
                while (importComplete != previousImportComplete);
            }

            remove
            {
                EventHandler<EventArgs> importComplete = importCompleted;
                EventHandler<EventArgs> previousImportComplete;

                do
                {
                    previousImportComplete = importComplete;
                    // Same compare-and-swap retry as add; removing an absent handler leaves the
                    // list unchanged.
                    EventHandler<EventArgs> newImportComplete = (EventHandler<EventArgs>) Delegate.Remove(previousImportComplete, value);

                    importComplete =
                        System.Threading.Interlocked.CompareExchange(ref importCompleted, newImportComplete, previousImportComplete);
                }
                while (importComplete != previousImportComplete);
            }
        }

        /// <summary>
        ///     Saves the application backup folder change requested by the user.
        /// </summary>
        public void StoreBackupPath()
        {
            // The saved location is the folder that contains the imported backup file, not the
            // file itself.
            ApplicationSettingsManager.Instance.ApplicationSettings.BackupFolderLocation = GetBackupFolderPath();
        }

        private static string GetBackupFolderPath()
        {
            // Takes the directory part of the stored full name, so "D:\Backups\profiles.bak" gives
            // "D:\Backups".
            return System.IO.Path.GetDirectoryName(ImportWizardData.BackupFileFullName);
        }

        /// <summary>
        ///     Notifies all subscribes that the import of connection profiles, profile properties and synchronization settings
        ///     has been completed.
        /// </summary>
        public void RaiseImportCompletedEvent()
        {
            EventHandler<EventArgs> importComplete = importCompleted;
            // The local copy keeps a concurrent unsubscribe from clearing the field between the
            // null check and the call.
            if (importComplete != null) { importComplete(this, EventArgs.Empty); }
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the logic object and its worker are
            // not.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProfilesImportPage));
            progressPercentageLabel = new Label();
            progressBar = new ProgressBar();
            statusMessageLabel = new Label();
            SuspendLayout();

            resources.ApplyResources(progressPercentageLabel, StringLookup.GetString(4894));
            progressPercentageLabel.Name = StringLookup.GetString(4894);

            resources.ApplyResources(progressBar, StringLookup.GetString(4800));
            progressBar.Name = StringLookup.GetString(4800);

            resources.ApplyResources(statusMessageLabel, StringLookup.GetString(6862));
            statusMessageLabel.Name = StringLookup.GetString(6862);

            resources.ApplyResources(this, StringLookup.GetString(314));
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Transparent;
            Controls.Add(progressPercentageLabel);
            Controls.Add(progressBar);
            Controls.Add(statusMessageLabel);
            Name = StringLookup.GetString(6904);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
