/*
 * The import wizard's second page: it reads the profiles of the chosen backup file in the background
 * and lists them. It reports Working while reading, then Finished, or Invalid with the reason shown
 * when the file can't be read or is no backup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using AfmDatabaseLayer;
using ConnectionProfileManager.Localization;
using DSUtilities.Templates.Wizard;

namespace ConnectionProfileManager.ImportProfiles.ProfilesRetriever
{
    internal sealed class ProfilesRetrieverPage : Page, IProfilesRetrieverPage
    {
        private readonly IPageNavigator pageNavigator;
        /// <summary>
        /// One worker serves the page, and OnPageShown starts it every time the page is shown.
        /// </summary>
        private readonly BackgroundWorker profilesReader = new BackgroundWorker();
        private readonly Label statusLabel;
        private readonly ListBox profilesListBox;

        public event EventHandler TryAfmLinkClicked;

        public ProfilesRetrieverPage(IPageNavigator pageNavigator)
        {
            this.pageNavigator = pageNavigator;
            statusLabel = new Label { Name = "statusLabel", Dock = DockStyle.Top, Height = 28 };
            profilesListBox = new ListBox { Name = "profilesListBox", Dock = DockStyle.Fill, DisplayMember = "Name", IntegralHeight = false };
            var tryAfmLinkLabel = new LinkLabel { Name = "tryAfmLinkLabel", Dock = DockStyle.Bottom, Height = 24, Text = ImportWizardStrings.TryAfmLinkText() };
            Controls.AddRange(new Control[] { profilesListBox, tryAfmLinkLabel, statusLabel });

            tryAfmLinkLabel.LinkClicked += (sender, e) => { if (TryAfmLinkClicked != null) TryAfmLinkClicked(this, EventArgs.Empty); };
            // ReadBackup runs off the UI thread; any exception it throws reaches OnProfilesRead as
            // e.Error.
            profilesReader.DoWork += (sender, e) => e.Result = ProfileBackupReader.ReadBackup((string) e.Argument);
            profilesReader.RunWorkerCompleted += OnProfilesRead;
        }

        public override IPageNavigator PageNavigator
        {
            get { return pageNavigator; }
        }

        protected override void OnPageShown()
        {
            // Working is raised before the read starts, and only OnProfilesRead moves the status
            // on from it.
            RaisePageStatusChangedEvent(PageStatus.Working);
            statusLabel.Text = ImportWizardStrings.ReadingProfilesText();
            // Clearing the list here keeps the profiles of a file read earlier from staying listed
            // while the new file is read.
            profilesListBox.Items.Clear();
            // The previous read must have finished first, because BackgroundWorker throws
            // InvalidOperationException when it is started while busy.
            profilesReader.RunWorkerAsync(ImportWizardData.BackupFileFullName);
        }

        private void OnProfilesRead(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                // File access errors show their own message; any other exception is taken to mean
                // the file's content is not a backup.
                statusLabel.Text = e.Error is IOException || e.Error is UnauthorizedAccessException
                    ? e.Error.Message
                    : ImportWizardStrings.NotABackupFileText();
                RaisePageStatusChangedEvent(PageStatus.Invalid);
                return;
            }

            statusLabel.Text = ImportWizardStrings.ProfilesInBackupText();
            // e.Result holds the list that ReadBackup returned, cast back to
            // List<ITransferProfile>.
            profilesListBox.Items.AddRange(((List<ITransferProfile>) e.Result).ToArray());
            RaisePageStatusChangedEvent(PageStatus.Finished);
        }
    }
}
