/*
 * Tests the backup progress page hosted in a wizard. Each test fills the page's data with a
 * folder, a file name and two sample profiles, shows the wizard, and pumps messages until the page
 * has reported two status changes. Each instance gets its own temporary folder, which is also set
 * as XDG_CONFIG_HOME so the saved settings land there. Dispose deletes that folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AfmDatabaseLayer;
using BackupWizardPages;
using DSUtilities.Templates.Wizard;
using TransferEngine.TransferManagers.TransferProfiles;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Shares a collection with ImportWizardTests, so xunit does not run the two in parallel while
    /// both change XDG_CONFIG_HOME and shared settings.
    /// </summary>
    [Collection("ConnectionProfileManager")]
    public class BackupProgressPageTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly List<PageStatus> statuses = new List<PageStatus>();
        private readonly WizardTemplate wizard = new WizardTemplate();
        private readonly BackupProgressPage page = new BackupProgressPage(null);

        public BackupProgressPageTests()
        {
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            page.PageStatusChanged += (sender, e) => statuses.Add(e.NewStatus);
            wizard.AddPage(page);
        }

        public void Dispose()
        {
            wizard.Dispose();
            Directory.Delete(folder, true);
        }

        private List<ITransferProfile> RunBackup(string location)
        {
            var data = (BackupWizard.IBackupWizardData) page.GetPageData();
            data.BackupLocation = location;
            data.BackupFileName = "backup";
            data.SelectedProfiles = new List<ITransferProfile> { Sample("Website"), Sample("Photos") };
            // Installs a context on this thread, so that what the page posts back runs in the
            // DoEvents loop below.
            ThreadSynchronizationContext.Install();
            wizard.Show();
            // Waits for Busy and a final status for at most ten seconds; after a timeout fewer
            // than two statuses are recorded, and the assertions report that.
            for (var watch = Stopwatch.StartNew(); statuses.Count < 2 && watch.ElapsedMilliseconds < 10000;)
                Application.DoEvents();
            return data.SelectedProfiles;
        }

        private static TransferProfile Sample(string name)
        {
            return new TransferProfile(name,
                new FolderSettings { Location = Location.Source, Path = "/srv/" + name, Type = FolderType.System },
                new FolderSettings { Location = Location.Destination, Path = "/backup/" + name, Type = FolderType.System });
        }

        private Control Find(int key)
        {
            // Child controls are looked up by the name StringLookup returns for the key.
            return page.Controls[StringLookup.GetString(key)];
        }

        [Fact]
        public void BackupIsWrittenLinkShownAndFolderSaved()
        {
            List<ITransferProfile> profiles = RunBackup(folder);

            Assert.Equal(new[] { PageStatus.Busy, PageStatus.Success }, statuses.ToArray());
            Assert.True(Find(4858).Visible);
            Assert.Equal(folder, ApplicationSettingsManager.Instance.ApplicationSettings.BackupFolderLocation);
            // The backup is read back from the file named by StringLookup's key 4624 in the chosen
            // folder, and the profiles must come back in the order they were selected.
            List<ITransferProfile> read = ProfileBackupReader.ReadBackup(Path.Combine(folder, StringLookup.GetString(4624)));
            Assert.Equal(new[] { "Website", "Photos" }, read.ConvertAll(p => ((TransferProfile) p).Name));
            Assert.True(((TransferProfile) read[1]).AreFolderSettingsEqual(profiles[1]));
        }

        [Fact]
        public void UnwritableLocationEndsInError()
        {
            string file = Path.Combine(folder, "file");
            File.WriteAllText(file, "");
            // A folder below an existing file cannot be created, so writing the backup must fail.
            RunBackup(Path.Combine(file, "sub"));

            Assert.Equal(new[] { PageStatus.Busy, PageStatus.Error }, statuses.ToArray());
            Assert.True(Find(4934).Visible);
            Assert.False(Find(4858).Visible);
        }

        [Fact]
        public void LinkToDeletedFileShowsMessageAndRaisesValidationFailed()
        {
            RunBackup(folder);
            // Deleting the file after a successful backup leaves the link pointing at nothing.
            File.Delete(Path.Combine(folder, StringLookup.GetString(4624)));
            var failed = 0;
            page.AddValidationFailed((sender, e) => failed++);
            var closed = 0;
            // The click is expected to show a modal box that blocks the call below; the timer
            // closes any open form other than the wizard and counts each one it closes.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form != wizard);
                if (box != null)
                {
                    box.Close();
                    closed++;
                }
            };
            timer.Start();

            var link = (LinkLabel) Find(4858);
            // OnLinkClicked is protected, so it is invoked by reflection to raise LinkClicked as a
            // click on the first link would.
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
            timer.Dispose();

            Assert.Equal(1, closed);
            Assert.Equal(1, failed);
        }
    }
}
