/*
 * Texts of the backup wizard's pages.
 */
namespace BackupWizardPages
{
    /// <summary>
    /// Each text comes from a method with no arguments that returns a literal, so callers get the
    /// same text on every call.
    /// </summary>
    internal static class UiText
    {
        /// <summary>
        /// Format: {0} profiles backed up so far, {1} in all.
        /// </summary>
        internal static string ProfileCountFormat()
        {
            // Callers fill the placeholders with string.Format, the count so far as {0} and the
            // total as {1}; 3 and 10 give "Profile 3 of 10".
            return "Profile {0} of {1}";
        }

        internal static string NetworkUnavailableTitle()
        {
            return "Network unavailable";
        }

        internal static string NetworkUnavailableMessage()
        {
            return "The backup location is on the network, which cannot be reached.";
        }

        internal static string ChooseOtherLocationQuestion()
        {
            return "Do you want to choose another backup location?";
        }

        internal static string OpenNetworkConnectionsHint()
        {
            // The hint names a No answer, so it only fits beside a question that offers Yes and
            // No, such as ChooseOtherLocationQuestion.
            return "Choose No to open the network connections and reconnect.";
        }

        internal static string BackupFileNotFoundText()
        {
            return "The backup file was not found.";
        }

        internal static string CheckBackupPathText()
        {
            return "Check that the backup location is available and the file has not been moved or deleted.";
        }

        internal static string BackupCompletedText()
        {
            return "The backup has been created.";
        }
    }
}
