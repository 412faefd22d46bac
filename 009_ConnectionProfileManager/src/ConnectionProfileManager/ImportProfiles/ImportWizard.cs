/*
 * Windows Forms host of the three-page profile import wizard. It builds the backup-files,
 * profiles-retriever and profiles-importer pages and hands them to ImportWizardLogic. Through
 * IImportWizard it exposes its Next, Back and Cancel buttons and its instruction label, so the
 * logic can drive them. Button clicks and form closing are forwarded to the logic, which calls
 * back to raise TryAfmLinkClicked on this form for outside subscribers. Both constructors do the
 * same wiring and differ only in the folder and file passed to the first page.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using AfmDatabaseLayer;
using ConnectionProfileManager.ImportProfiles.ProfilesRetriever;
using ConnectionProfileManager.ImportProfiles.BackupFilesRetriever;
using DSUtilities.Templates.Wizard;

namespace ConnectionProfileManager.ImportProfiles
{
    public sealed partial class ImportWizard : WizardTemplate, IImportWizard
    {
        /// <summary>
        /// Owns all navigation and button-state decisions; it is created with this form so it can
        /// call back through IImportWizard.
        /// </summary>
        private readonly ImportWizardLogic _importWizardLogic;
        public event EventHandler TryAfmLinkClicked;


        [MethodImpl(MethodImplOptions.NoInlining)]
        public ImportWizard()
        {
            // Must run before the logic is set up, because Initialize sets button properties that
            // read the designer-created controls.
            InitializeComponent();
            IPageNavigator pageNavigator = new ImportWizardPageNavigator(this);

            _importWizardLogic = new ImportWizardLogic(this);
            // The first page starts in the backup folder taken from the application settings
            // singleton.
            var backupFilesRetrieverPage = new BackupFilesRetrieverPage(pageNavigator, ApplicationSettingsManager.Instance.ApplicationSettings.BackupFolderLocation);
            var profilesRetrieverPage = new ProfilesRetrieverPage(pageNavigator);
            var profilesImporterPage = new ProfilesImporterPage(pageNavigator);
            // Only the first page is enabled at construction; the other two are created disabled.
            profilesRetrieverPage.Enabled = false;
            profilesImporterPage.Enabled = false;
            _importWizardLogic.Initialize(backupFilesRetrieverPage, profilesRetrieverPage, profilesImporterPage);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ImportWizard(string backupFileFullName)
        {
            InitializeComponent();
            IPageNavigator pageNavigator = new ImportWizardPageNavigator(this);

            _importWizardLogic = new ImportWizardLogic(this);
            // Starts in the folder that holds the given backup file and also passes the file's
            // full name; Path.GetDirectoryName returns null when the argument is a root path.
            var backupFilesRetrieverPage = new BackupFilesRetrieverPage(pageNavigator, Path.GetDirectoryName(backupFileFullName), backupFileFullName);
            var profilesRetrieverPage = new ProfilesRetrieverPage(pageNavigator);
            var profilesImporterPage = new ProfilesImporterPage(pageNavigator);
            profilesRetrieverPage.Enabled = false;
            profilesImporterPage.Enabled = false;
            _importWizardLogic.Initialize(backupFilesRetrieverPage, profilesRetrieverPage, profilesImporterPage);
        }


        #region IImportWizard implementation
        public bool IsNextButtonVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return btnNext.Visible; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { btnNext.Visible = value; }
        }

        public string CancelButtonText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return btnCancel.Text; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { btnCancel.Text = value; }
        }

        public bool IsBackButtonVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return btnBack.Visible; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { btnBack.Visible = value; }
        }

        public bool IsNextButtonEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return btnNext.Enabled; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { btnNext.Enabled = value; }
        }

        public bool IsAcceptButtonEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return AcceptButton == btnNext; }
            // While this is true, Enter presses Next; false clears AcceptButton so Enter does
            // nothing. After SetAcceptButtonAsClose the getter reads false, because AcceptButton
            // is then btnCancel.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { AcceptButton = value ? btnNext : null; }
        }

        public bool IsCancelButtonEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return CancelButton == btnCancel; }
            // In the same way, true makes Escape press Cancel and false clears CancelButton.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { CancelButton = value ? btnCancel : null; }
        }

        public bool IsBackButtonEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return btnBack.Enabled; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { btnBack.Enabled = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAcceptButtonAsClose()
        {
            // From here on, Enter presses the Cancel button, which the logic relabels as Close
            // once the import completes.
            AcceptButton = btnCancel;
        }

        public string MainInstructionText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return lblMainInstruction.Text; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { lblMainInstruction.Text = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IImportWizard.Close()
        {
            // Form.Close raises FormClosing, so closing through the interface also reaches
            // OnFormClosing in the logic.
            base.Close();
        }
        #endregion

        #region Event handlers
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void btnNext_Click(object sender, EventArgs e)
        {
            _importWizardLogic.NextButtonClick();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void btnBack_Click(object sender, EventArgs e)
        {
            _importWizardLogic.BackButtonClick();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ImportWizardFormClosingEventHandler(object sender, FormClosingEventArgs e)
        {
            _importWizardLogic.OnFormClosing();
        }
        #endregion

        #region Raising events
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RaiseTryAfmLinkClickedEvent()
        {
            // Copying to a local keeps the null check and the call on the same delegate, even if a
            // subscriber detaches in between.
            var handler = TryAfmLinkClicked;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
        #endregion

    }
}
