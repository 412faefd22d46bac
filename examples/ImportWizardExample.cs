using System;
using System.IO;
using System.Windows.Forms;
using AfmDatabaseLayer;
using ConnectionProfileManager.ImportProfiles;
using TransferEngine.TransferManagers.TransferProfiles;

namespace Examples
{
    /// <summary>
    /// import-wizard [BACKUPFILE]: shows the import-from-backup wizard, on the backup folder or on the
    /// given file's folder with that file chosen. A given file that does not exist is first written
    /// as a backup of two sample profiles. Afterwards the profile store's names are printed.
    /// </summary>
    internal static class ImportWizardExample
    {
        internal static int Run(string[] args)
        {
            string backupFile = args.Length > 1 ? Path.GetFullPath(args[1]) : null;
            if (backupFile != null && !File.Exists(backupFile))
            {
                Console.WriteLine(ProfileBackupWriter.WriteBackup(backupFile, BackupExample.SampleProfiles()) ? "wrote " + backupFile : "cannot write " + backupFile);
            }

            var wizard = backupFile != null ? new ImportWizard(backupFile) : new ImportWizard();
            wizard.TryAfmLinkClicked += (sender, e) => Console.WriteLine("TryAfm link clicked");
            Application.Run(wizard);
            foreach (ITransferProfile profile in ProfileManager.Instance.Profiles)
                Console.WriteLine("stored profile: " + ((TransferProfile) profile).Name);
            return 0;
        }
    }
}
