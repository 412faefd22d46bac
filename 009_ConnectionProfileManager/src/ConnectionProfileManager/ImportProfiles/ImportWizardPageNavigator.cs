/*
 * Fixes the import wizard's page order by the concrete type of the current page: backup files,
 * then profiles retriever, then profiles importer.
 */
using System.Runtime.CompilerServices;
using ConnectionProfileManager.ImportProfiles.BackupFilesRetriever;
using ConnectionProfileManager.ImportProfiles.ProfilesRetriever;
using DSUtilities.Templates.Wizard;

namespace ConnectionProfileManager.ImportProfiles
{
    public sealed class ImportWizardPageNavigator : IPageNavigator
    {
        private readonly IImportWizard _importWizard;


        [MethodImpl(MethodImplOptions.NoInlining)]
        public ImportWizardPageNavigator(IImportWizard importWizard)
        {
            _importWizard = importWizard;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public IPage MoveNext()
        {
            if (_importWizard.CurrentPage is BackupFilesRetrieverPage)
            {
                return _importWizard.GetPage(typeof(ProfilesRetrieverPage));
            }

            // From the importer page, or any other page, there is no next page, so null is
            // returned.
            return _importWizard.CurrentPage is ProfilesRetrieverPage ? _importWizard.GetPage(typeof(ProfilesImporterPage)) : null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IPage MoveBack()
        {
            // Back always leads to the backup files page, whether the current page is the
            // retriever or the importer.
            return _importWizard.GetPage(typeof(BackupFilesRetrieverPage));
        }
    }
}
