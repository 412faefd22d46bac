/*
 * Decides the import wizard's page flow and button states, and talks to the form only through
 * IImportWizard. Initialize must be called once, before any click or close. It subscribes to page
 * events and adds the backup-files, profiles-retriever and profiles-importer pages in that order,
 * and it stores the importer page that OnFormClosing later needs. Page status events enable or
 * disable Next and Back. Moving forward sets the buttons and instruction text by the type of the
 * page reached, and Back always resets to the first page's instruction.
 */
using System;
using System.Runtime.CompilerServices;
using ConnectionProfileManager.Localization;
using DSUtilities.Templates.Wizard;

namespace ConnectionProfileManager.ImportProfiles
{
    public sealed class ImportWizardLogic
    {
        private readonly IImportWizard _importWizard;
        private IProfilesImporterPage _profilesImporterPage;


        [MethodImpl(MethodImplOptions.NoInlining)]
        public ImportWizardLogic(IImportWizard importWizard)
        {
            _importWizard = importWizard;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize(
            IBackupFilesRetrieverPage backupFilesRetrieverPage,
            IProfilesRetrieverPage profilesRetrieverPage,
            IProfilesImporterPage profilesImporterPage)
        {
            _importWizard.IsBackButtonVisible = false;
            AddBackupFilesRetrieverPage(backupFilesRetrieverPage);
            AddProfilesRetrieverPage(profilesRetrieverPage);
            // Stored before AddProfilesImporterPage runs, because that method reads this field
            // instead of taking a parameter.
            _profilesImporterPage = profilesImporterPage;
            AddProfilesImporterPage();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddBackupFilesRetrieverPage(IBackupFilesRetrieverPage backupFilesRetrieverPage)
        {
            backupFilesRetrieverPage.PageStatusChanged += BackupFilesRetrieverPagePageStatusChanged;
            backupFilesRetrieverPage.BackupFileDoubleClicked += BackupFilesRetrieverPageBackupFileDoubleClicked;
            backupFilesRetrieverPage.BackupLocationEnter += BackupFilesRetrieverPageBackupLocationEnter;
            backupFilesRetrieverPage.BackupLocationLeave += BackupFilesRetrieverPageBackupLocationLeave;
            backupFilesRetrieverPage.BackupLocationEscapeKeyDown += BackupFilesRetrieverPageBackupLocationEscapeKeyDown;

            _importWizard.AddPage(backupFilesRetrieverPage);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BackupFilesRetrieverPagePageStatusChanged(object sender, PageStatusChangedEventArgs e)
        {
            // Any other status, such as Working, leaves Next as it is on this page.
            if (e.NewStatus == PageStatus.Invalid)
            {
                _importWizard.IsNextButtonEnabled = false;
            }

            if (e.NewStatus == PageStatus.Finished)
            {
                _importWizard.IsNextButtonEnabled = true;
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BackupFilesRetrieverPageBackupFileDoubleClicked(object sender, EventArgs e)
        {
            // A double-click on a backup file moves forward exactly as pressing Next does.
            NextButtonPerform();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NextButtonPerform()
        {
            // NextButtonClick uses the same path.
            IPage nextPage = _importWizard.MoveNext();
            // A null page means there is nowhere further to go, and in that case no button or text
            // changes.
            if (NotNullPage(nextPage))
            {
                // For example, going from the backup files page to the retriever page leaves Next
                // visible and shows Back. Going on to the importer page hides both, sets the
                // importer instruction and makes Enter press Cancel.
                _importWizard.IsNextButtonVisible = !(nextPage is IProfilesImporterPage);

                _importWizard.IsBackButtonVisible = nextPage is IProfilesRetrieverPage;

                if (nextPage is IProfilesRetrieverPage)
                {
                    _importWizard.MainInstructionText = ImportWizardStrings.ProfilesRetrieverPageInstruction();
                }

                if (nextPage is IProfilesImporterPage)
                {
                    _importWizard.MainInstructionText = ImportWizardStrings.ProfilesImporterPageInstruction();
                    _importWizard.SetAcceptButtonAsClose();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool NotNullPage(IPage nextPage)
        {
            return nextPage != null;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BackupFilesRetrieverPageBackupLocationEnter(object sender, EventArgs e)
        {
            // The chained assignment clears both CancelButton and AcceptButton, so Enter and
            // Escape typed in the location field are not taken as Next or Cancel. The page reports
            // Escape through its own event instead.
            _importWizard.IsAcceptButtonEnabled = _importWizard.IsCancelButtonEnabled = false;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BackupFilesRetrieverPageBackupLocationLeave(object sender, EventArgs e)
        {
            // Restores Enter for Next and Escape for Cancel when focus leaves the field.
            _importWizard.IsAcceptButtonEnabled = _importWizard.IsCancelButtonEnabled = true;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BackupFilesRetrieverPageBackupLocationEscapeKeyDown(object sender, EventArgs e)
        {
            // Closing raises FormClosing, which also calls OnFormClosing below.
            _importWizard.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddProfilesImporterPage()
        {
            _importWizard.AddPage(_profilesImporterPage);
            _profilesImporterPage.ImportCompleted += ProfilesImporterPageImportCompleted;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProfilesImporterPageImportCompleted(object sender, EventArgs e)
        {
            _importWizard.MainInstructionText = ImportWizardStrings.ImportCompletedInstruction();
            _importWizard.CancelButtonText = ImportWizardStrings.CloseButtonText();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddProfilesRetrieverPage(IProfilesRetrieverPage profilesRetrieverPage)
        {
            _importWizard.AddPage(profilesRetrieverPage);
            profilesRetrieverPage.PageStatusChanged += ProfilesRetrieverPagePageStatusChanged;
            profilesRetrieverPage.TryAfmLinkClicked += ProfilesRetrieverPageTryAfmLinkClicked;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProfilesRetrieverPagePageStatusChanged(object sender, PageStatusChangedEventArgs e)
        {
            // Working disables Next and Back. Invalid then re-enables only Back, so Next stays off
            // until a Finished status turns both on.
            if (e.NewStatus == PageStatus.Working)
            {
                _importWizard.IsNextButtonEnabled = _importWizard.IsBackButtonEnabled = false;
            }

            if (e.NewStatus == PageStatus.Invalid)
            {
                _importWizard.IsBackButtonEnabled = true;
            }

            if (e.NewStatus == PageStatus.Finished)
            {
                _importWizard.IsNextButtonEnabled = _importWizard.IsBackButtonEnabled = true;
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProfilesRetrieverPageTryAfmLinkClicked(object sender, EventArgs e)
        {
            // Relays the page's link click to the form's public TryAfmLinkClicked event.
            _importWizard.RaiseTryAfmLinkClickedEvent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void NextButtonClick()
        {
            NextButtonPerform();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BackButtonClick()
        {
            _importWizard.MoveBack();
            // Back stays visible only if the wizard is still on the retriever page after moving
            // back; the instruction is set to the first page's text in every case.
            _importWizard.IsBackButtonVisible = _importWizard.CurrentPage is IProfilesRetrieverPage;
            _importWizard.MainInstructionText = ImportWizardStrings.BackupFilesRetrieverPageInstruction();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnFormClosing()
        {
            // Runs on every close, whichever page is current, and requires Initialize to have run,
            // since the importer page is only stored there.
            _profilesImporterPage.CancelImport();
        }
    }
}
