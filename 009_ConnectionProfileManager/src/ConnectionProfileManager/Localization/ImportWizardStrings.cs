/*
 * Texts of the import-from-backup wizard.
 */
namespace ConnectionProfileManager.Localization
{
    /// <summary>
    /// The instructions for the wizard's three pages come first, followed by the texts those pages
    /// show.
    /// </summary>
    internal static class ImportWizardStrings
    {
        internal static string BackupFilesRetrieverPageInstruction()
        {
            return "Choose the backup file to import profiles from";
        }

        internal static string ProfilesRetrieverPageInstruction()
        {
            return "These profiles will be imported";
        }

        internal static string ProfilesImporterPageInstruction()
        {
            return "Importing profiles...";
        }

        internal static string ImportCompletedInstruction()
        {
            return "The profiles have been imported";
        }

        internal static string CloseButtonText()
        {
            return "Close";
        }

        internal static string BackupLocationLabelText()
        {
            return "Backup location:";
        }

        internal static string ReadingProfilesText()
        {
            return "Reading the backup file...";
        }

        internal static string ProfilesInBackupText()
        {
            return "Profiles in the backup file:";
        }

        internal static string NotABackupFileText()
        {
            // ProfilesRetrieverPage shows this for any read failure other than an IOException or
            // UnauthorizedAccessException.
            return "The file is not a profile backup.";
        }

        internal static string TryAfmLinkText()
        {
            return "Try AFM";
        }

        /// <summary>
        /// Format: {0} profiles imported so far, {1} in all.
        /// </summary>
        internal static string ImportedProfilesStatus()
        {
            // ProfilesImporterPageLogic fills this with the imported count and the total under the
            // current culture; 7 and 20 give "7 of 20 profiles imported".
            return "{0} of {1} profiles imported";
        }
    }
}
