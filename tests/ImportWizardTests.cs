/*
 * Drives the import-from-backup wizard through its named controls, then checks the profile store
 * and the saved settings; it also tests the DirectoryUtilities and FolderBrowserDialogAdapter
 * helpers. Clicks use PerformClick followed by DoEvents. WaitFor pumps messages until a condition
 * holds, because the pages finish their work later and post back through the context that Show
 * installs. Backups get GUID profile names, so the checks on the shared store pick out this test's
 * profiles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AfmDatabaseLayer;
using ConnectionProfileManager.ImportProfiles;
using ConnectionProfileManager.Localization;
using TransferEngine.TransferManagers.TransferProfiles;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The import-from-backup wizard, driven through its buttons. The settings and the profile store
    /// live in a temporary application-data folder; the explorer.exe stand-in in stubs/ is on PATH.
    /// </summary>
    [Collection("ConnectionProfileManager")]
    public class ImportWizardTests
    {
        static ImportWizardTests()
        {
            // Runs once, before the first test of the class; the settings folder is named after
            // the process id, so concurrent test processes share neither settings nor profile
            // store.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "Tests-appdata-" + System.Diagnostics.Process.GetCurrentProcess().Id));
            // The stubs folder, four levels above the test binaries, is put first on PATH, so
            // programs started by name are looked up there first.
            string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
            Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        [Fact]
        public void ImportsTheChosenBackupOfTheBackupFolderIntoTheProfileStore()
        {
            string folder = NewFolder();
            ApplicationSettingsManager.Instance.ApplicationSettings.BackupFolderLocation = folder;
            string[] names = WriteBackup(Path.Combine(folder, "profiles.bak"), 2);
            int tryAfmClicks = 0;
            using (var wizard = new ImportWizard())
            {
                wizard.TryAfmLinkClicked += (sender, e) => tryAfmClicks++;
                Show(wizard);
                Assert.False(Find<Button>(wizard, "btnNext").Enabled);
                Find<ListBox>(wizard, "backupFilesListBox").SelectedIndex = 0;
                Click(wizard, "btnNext");
                // Waits until the page reached by Next enables Next again, which marks that its
                // work is done.
                Assert.True(WaitFor(() => Find<Button>(wizard, "btnNext").Enabled));
                var link = Find<LinkLabel>(wizard, "tryAfmLinkLabel");
                // OnLinkClicked is protected, so it is invoked by reflection; the wizard must pass
                // the click on through TryAfmLinkClicked.
                typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
                Assert.Equal(1, tryAfmClicks);
                Click(wizard, "btnNext");
                // The import has finished once the cancel button shows the close button's text.
                Assert.True(WaitFor(() => wizard.CancelButtonText == ImportWizardStrings.CloseButtonText()));
                Assert.Equal(ImportWizardStrings.ImportCompletedInstruction(), wizard.MainInstructionText);
            }

            // Intersect keeps the order of StoredNames and drops other stored profiles, so the
            // names must also be stored in backup order.
            Assert.Equal(names, StoredNames().Intersect(names));
            Assert.Equal(folder, ApplicationSettingsManager.Instance.ApplicationSettings.BackupFolderLocation);
        }

        [Fact]
        public void ABackupFileGivenToTheWizardIsPreselectedInItsFolder()
        {
            string folder = NewFolder();
            // The extra a.bak gives the list a second item, so selecting the given file is more
            // than picking the only entry.
            File.WriteAllText(Path.Combine(folder, "a.bak"), "");
            string file = Path.Combine(folder, "chosen.bak");
            WriteBackup(file, 1);
            using (var wizard = new ImportWizard(file))
            {
                Show(wizard);
                Assert.Equal(file, ((FileInfo) Find<ListBox>(wizard, "backupFilesListBox").SelectedItem).FullName);
                Assert.True(Find<Button>(wizard, "btnNext").Enabled);
            }
        }

        [Fact]
        public void AFileThatIsNoBackupLeavesTheProfilesPageInvalidAndBackReturnsToTheFile()
        {
            string file = Path.Combine(NewFolder(), "notes.txt");
            File.WriteAllText(file, "no backup");
            using (var wizard = new ImportWizard(file))
            {
                Show(wizard);
                Click(wizard, "btnNext");
                // A file that does not read as a backup shows the not-a-backup text in the status
                // label.
                Assert.True(WaitFor(() => Find<Label>(wizard, "statusLabel").Text == ImportWizardStrings.NotABackupFileText()));
                Assert.True(Find<Button>(wizard, "btnBack").Enabled);
                Assert.False(Find<Button>(wizard, "btnNext").Enabled);

                Click(wizard, "btnBack");
                Assert.Equal(ImportWizardStrings.BackupFilesRetrieverPageInstruction(), wizard.MainInstructionText);
                Assert.True(Find<Button>(wizard, "btnNext").Enabled);
            }
        }

        [Fact]
        public void ClosingTheWizardDuringTheImportCancelsIt()
        {
            string file = Path.Combine(NewFolder(), "many.bak");
            // A hundred profiles make the import long enough for the close to arrive while it
            // runs.
            string[] names = WriteBackup(file, 100);
            using (var wizard = new ImportWizard(file))
            {
                Show(wizard);
                Click(wizard, "btnNext");
                Assert.True(WaitFor(() => Find<Button>(wizard, "btnNext").Enabled));
                Click(wizard, "btnNext");
                // Closing right after the second Next, without waiting, targets the running
                // import.
                wizard.Close();
            }

            // Waits until the store stops growing, which a running import would fill up to all names.
            int stored = -1;
            // Each call sleeps half a second and holds once the count equals the previous count;
            // the first call cannot hold because stored starts at -1.
            WaitFor(() => { Thread.Sleep(500); int now = StoredNames().Intersect(names).Count(); bool still = now == stored; stored = now; return still; });
            // Storing fewer than all names shows the import was cancelled; storing none is
            // accepted too.
            Assert.InRange(stored, 0, names.Length - 1);
        }

        [Fact]
        public void DirectoryUtilitiesCreateCheckListAndOpenFolders()
        {
            var utilities = new DirectoryUtilities();
            string folder = Path.Combine(NewFolder(), "backups");
            Assert.False(utilities.DirectoryExists(folder));
            utilities.CreateDirectory(folder);
            Assert.True(utilities.DirectoryExists(folder));
            File.WriteAllText(Path.Combine(folder, "a.bak"), "");
            File.WriteAllText(Path.Combine(folder, "b.txt"), "");
            // Only files matching the pattern come back, so b.txt is left out.
            Assert.Equal(new[] { "a.bak" }, utilities.GetFiles(folder, "*.bak").Select(file => file.Name));

            string log = Path.Combine(folder, "explorer.log");
            // The program started by OpenDirectory is expected to write its argument into the file
            // this variable names, and the test waits for that file to hold the folder path.
            Environment.SetEnvironmentVariable("EXPLORER_LOG", log);
            utilities.OpenDirectory(folder);
            Assert.True(WaitFor(() => File.Exists(log) && File.ReadAllText(log).Trim() == folder));
        }

        /// <summary>
        /// The owner is a Form that also implements ILocalFolderSettingsControl, as it is passed to
        /// the adapter's ShowDialog.
        /// </summary>
        private sealed class OwnerForm : Form, ConnectionProfileManager.LocalFolderSettings.ILocalFolderSettingsControl
        {
        }

        [Fact]
        public void FolderBrowserDialogAdapterShowsTheDialogOverItsOwner()
        {
            var adapter = new FolderBrowserAdapters.FolderBrowserDialogAdapter { SelectedPath = NewFolder() };
            using (var owner = new OwnerForm())
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                // Every 200 ms the timer closes each open form other than the owner, so the modal
                // dialog returns Cancel.
                timer.Tick += (sender, e) => Application.OpenForms.Cast<Form>().Where(form => form != owner).ToList().ForEach(form => form.Close());
                owner.Show();
                timer.Start();
                Assert.Equal(DialogResult.Cancel, adapter.ShowDialog(owner));
            }
        }

        private static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "Tests-" + Guid.NewGuid())).FullName;
        }

        private static string[] WriteBackup(string file, int count)
        {
            string[] names = Enumerable.Range(0, count).Select(i => Guid.NewGuid().ToString()).ToArray();
            var profiles = names.Select(name => (ITransferProfile) new TransferProfile(name, new FolderSettings { Path = "/data/" + name })).ToList();
            Assert.True(ProfileBackupWriter.WriteBackup(file, profiles));
            return names;
        }

        private static void Show(Form wizard)
        {
            // Installed before Show so the wizard's posted work runs in this thread's message
            // loop.
            ThreadSynchronizationContext.Install();
            wizard.Show();
            Application.DoEvents();
        }

        private static IEnumerable<string> StoredNames()
        {
            return ProfileManager.Instance.Profiles.Select(profile => ((TransferProfile) profile).Name);
        }

        private static T Find<T>(Control root, string name) where T : Control
        {
            // Searches all descendants; Single throws unless exactly one control has the name.
            return (T) root.Controls.Find(name, true).Single();
        }

        private static void Click(Control root, string button)
        {
            Find<Button>(root, button).PerformClick();
            Application.DoEvents();
        }

        private static bool WaitFor(Func<bool> condition)
        {
            // Uses a 20-second deadline, and the last call reports the condition's value even
            // after a timeout.
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }

            return condition();
        }
    }
}
