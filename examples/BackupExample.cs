using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using AfmDatabaseLayer;
using BackupWizard;
using BackupWizardPages;
using DSUtilities.Templates.Wizard;
using TransferEngine.TransferManagers.TransferProfiles;

namespace Examples
{
    /// <summary>
    /// backup FOLDER NAME: does the create-backup wizard's part, which is not here: a wizard hosting
    /// only the backup progress page, with FOLDER, NAME and the profile store's profiles (two sample
    /// profiles when the store is empty). The page writes the backup into FOLDER when shown.
    /// </summary>
    internal static class BackupExample
    {
        internal static int Run(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: Examples.exe backup FOLDER NAME");
                return 2;
            }

            var page = new BackupProgressPage(new NoMoves());
            var data = (IBackupWizardData) page.GetPageData();
            data.BackupLocation = Path.GetFullPath(args[1]);
            data.BackupFileName = args[2];
            data.SelectedProfiles = ProfileManager.Instance.Profiles;
            if (data.SelectedProfiles.Count == 0)
                data.SelectedProfiles = SampleProfiles();
            page.PageStatusChanged += (sender, e) => Console.WriteLine("page status: " + e.NewStatus);
            page.AddValidationFailed((sender, e) => Console.WriteLine("validation failed: another location is needed"));

            var wizard = new WizardTemplate { Text = "Create backup" };
            wizard.AddPage(page);
            Application.Run(wizard);
            return 0;
        }

        internal static List<ITransferProfile> SampleProfiles()
        {
            return new List<ITransferProfile> { Sample("Website", "/var/www"), Sample("Photos", "/srv/photos") };
        }

        private static TransferProfile Sample(string name, string folder)
        {
            return new TransferProfile(
                name,
                new FolderSettings { Location = Location.Source, Path = folder, Type = FolderType.System },
                new FolderSettings { Location = Location.Destination, Path = "/backup" + folder, Type = FolderType.System });
        }

        /// <summary>
        /// The only page has no neighbours.
        /// </summary>
        private sealed class NoMoves : IPageNavigator
        {
            public IPage MoveNext()
            {
                return null;
            }

            public IPage MoveBack()
            {
                return null;
            }
        }
    }
}
