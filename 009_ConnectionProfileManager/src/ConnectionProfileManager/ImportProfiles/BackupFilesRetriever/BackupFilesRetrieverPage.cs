/*
 * The import wizard's first page: a backup location box and the files in that folder. Choosing a
 * file records it in ImportWizardData and reports Finished; with none chosen the page reports
 * Invalid. The list is read again each time the page is shown and when the box is left or Enter is
 * pressed in it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AfmDatabaseLayer;
using ConnectionProfileManager.Localization;
using DSUtilities.Templates.Wizard;

namespace ConnectionProfileManager.ImportProfiles.BackupFilesRetriever
{
    /// <summary>
    /// After every listing the page raises Invalid or Finished through the wizard Page base, which
    /// tells the wizard whether a file is chosen.
    /// </summary>
    internal sealed class BackupFilesRetrieverPage : Page, IBackupFilesRetrieverPage
    {
        /// <summary>
        /// PageNavigator returns this object, and the wizard asks it for the neighbouring page on
        /// Next and Back.
        /// </summary>
        private readonly IPageNavigator pageNavigator;
        /// <summary>
        /// The page creates this object itself instead of receiving it, so the page always lists
        /// the real file system.
        /// </summary>
        private readonly IDirectoryUtilities directoryUtilities = new DirectoryUtilities();
        private readonly TextBox backupLocationTextBox;
        private readonly ListBox backupFilesListBox;
        /// <summary>
        /// Holds the chosen full path across relistings, so the same file is selected again when it
        /// is still in the listed folder; it is null when no file is chosen.
        /// </summary>
        private string chosenFileFullName;
        /// <summary>
        /// Stays true while ListBackupFiles rebuilds the list, so the SelectedIndexChanged events
        /// caused by clearing and filling it don't report a half-built selection.
        /// </summary>
        private bool listing;

        public event EventHandler BackupFileDoubleClicked;
        public event EventHandler BackupLocationEnter;
        public event EventHandler BackupLocationLeave;
        public event EventHandler BackupLocationEscapeKeyDown;

        public BackupFilesRetrieverPage(IPageNavigator pageNavigator, string backupFolder)
            : this(pageNavigator, backupFolder, null)
        {
        }

        /// <summary>
        /// Lists the backup folder, which is created when missing, with the given file chosen.
        /// </summary>
        public BackupFilesRetrieverPage(IPageNavigator pageNavigator, string backupFolder, string preselectedFileFullName)
        {
            this.pageNavigator = pageNavigator;
            chosenFileFullName = preselectedFileFullName;
            // The folder is created before the text box shows it, so the first listing finds an
            // existing folder even on first use.
            if (!directoryUtilities.DirectoryExists(backupFolder))
                directoryUtilities.CreateDirectory(backupFolder);

            backupFilesListBox = new ListBox { Name = "backupFilesListBox", Dock = DockStyle.Fill, DisplayMember = "Name", IntegralHeight = false };
            backupLocationTextBox = new TextBox { Name = "backupLocationTextBox", Dock = DockStyle.Top, Text = backupFolder };
            var backupLocationLabel = new Label { Dock = DockStyle.Top, Height = 20, Text = ImportWizardStrings.BackupLocationLabelText() };
            Controls.AddRange(new Control[] { backupFilesListBox, new Label { Dock = DockStyle.Top, Height = 8 }, backupLocationTextBox, backupLocationLabel });

            backupFilesListBox.SelectedIndexChanged += (sender, e) => { if (!listing) ReportChosenFile(); };
            // Clicking empty space leaves SelectedItem null, so a double click raises the event
            // only when a file is selected.
            backupFilesListBox.DoubleClick += (sender, e) => { if (backupFilesListBox.SelectedItem != null) Raise(BackupFileDoubleClicked); };
            backupLocationTextBox.Enter += (sender, e) => Raise(BackupLocationEnter);
            // The typed folder is listed before subscribers hear of the leave, so they see the
            // page status for the new folder.
            backupLocationTextBox.Leave += (sender, e) => { ListBackupFiles(); Raise(BackupLocationLeave); };
            backupLocationTextBox.KeyDown += BackupLocationKeyDown;
        }

        public override IPageNavigator PageNavigator
        {
            get { return pageNavigator; }
        }

        protected override void OnPageShown()
        {
            ListBackupFiles();
        }

        private void BackupLocationKeyDown(object sender, KeyEventArgs e)
        {
            // Escape only raises the event and Enter only relists; any other key does nothing
            // here.
            if (e.KeyCode == Keys.Escape)
                Raise(BackupLocationEscapeKeyDown);
            if (e.KeyCode == Keys.Enter)
                ListBackupFiles();
        }

        private void ListBackupFiles()
        {
            string folder = backupLocationTextBox.Text;
            listing = true;
            backupFilesListBox.Items.Clear();
            // A folder that doesn't exist leaves the list empty, so the page reports Invalid
            // instead of failing.
            if (directoryUtilities.DirectoryExists(folder))
                backupFilesListBox.Items.AddRange(directoryUtilities.GetFiles(folder, "*").OrderBy(file => file.Name).ToArray());
            // Selects the kept file again by full path; with no match FirstOrDefault yields null
            // and the list has no selection.
            backupFilesListBox.SelectedItem = backupFilesListBox.Items.Cast<FileInfo>().FirstOrDefault(file => file.FullName == chosenFileFullName);
            listing = false;
            // The selection is reported exactly once after the rebuild, whether or not it changed.
            ReportChosenFile();
        }

        private void ReportChosenFile()
        {
            var file = (FileInfo) backupFilesListBox.SelectedItem;
            // The choice is stored both here and in ImportWizardData, which the next page reads; a
            // null file clears both.
            chosenFileFullName = ImportWizardData.BackupFileFullName = file == null ? null : file.FullName;
            RaisePageStatusChangedEvent(file == null ? PageStatus.Invalid : PageStatus.Finished);
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
