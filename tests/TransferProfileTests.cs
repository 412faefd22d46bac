/*
 * Tests TransferProfile together with the folder, FTP connection and proxy settings it holds, as
 * xUnit facts. Two helpers build fresh fixtures: a source folder, and an SFTP connection whose
 * proxy requires authentication. Each call returns a new object, so two calls give equal values in
 * separate instances. The facts check several things: cloning gives independent copies with a new
 * profile identifier, and constructors and folder updates reject missing or out-of-range
 * arguments. They also check that folder updates raise ProfileUpdated in call order and that the
 * settings types compare by value, including null and one-sided cases.
 */
using System;
using System.Collections.Generic;
using TransferEngine.FileManager.Settings;
using TransferEngine.TransferManagers.TransferProfiles;
using Xunit;

namespace Tests
{
    public class TransferProfileTests
    {
        /// <summary>
        /// Every folder built here has Location.Source and FolderType.System, so two calls with the
        /// same path differ only by reference, which the equality tests rely on.
        /// </summary>
        private static FolderSettings Folder(string path)
        {
            return new FolderSettings { Path = path, Location = Location.Source, Type = FolderType.System };
        }

        private static FtpConnectionSettings Ftp()
        {
            return new FtpConnectionSettings("host", 22, "user", "secret")
            {
                Protocol = TransferProtocol.Sftp,
                ProxySetting = new FtpProxySetting { Host = "proxy", Port = 1080, AuthenticationRequired = true, UserName = "u", Password = "pw" }
            };
        }

        [Fact]
        public void CloneCopiesTheProfileWithItsOwnFoldersAndSettings()
        {
            var destination = new FolderSettings { Path = "/remote", Location = Location.Destination, Type = FolderType.Ftp, FtpSettings = Ftp() };
            var profile = new TransferProfile("p", Folder("/local"), destination, 10, 20);

            var clone = (TransferProfile)profile.Clone();

            // A clone gets its own ProfileGuid, while the name and both speed limits, here 10 and
            // 20, carry over.
            Assert.NotEqual(profile.ProfileGuid, clone.ProfileGuid);
            Assert.Equal(("p", 10, 20), (clone.Name, clone.UploadSpeedLimit, clone.DownloadSpeedLimit));
            Assert.True(profile.AreFolderSettingsEqual(clone));
            var clonedFtp = (FtpConnectionSettings)clone.DestinationFolder.FtpSettings;
            // Both the FTP settings and their nested proxy must be new instances, so editing the
            // clone's connection leaves the original profile's objects untouched.
            Assert.NotSame(destination.FtpSettings, clonedFtp);
            Assert.NotSame(((FtpConnectionSettings)destination.FtpSettings).ProxySetting, clonedFtp.ProxySetting);
        }

        [Fact]
        public void AProfileWithoutDestinationClonesAndCompares()
        {
            var profile = new TransferProfile("p", Folder("/a"));

            var clone = (TransferProfile)profile.Clone();

            // A missing destination stays null in the clone, and two profiles without destinations
            // still compare equal; against a profile with destination "/b" they do not.
            Assert.Null(clone.DestinationFolder);
            Assert.True(profile.AreFolderSettingsEqual(clone));
            Assert.False(profile.AreFolderSettingsEqual(new TransferProfile("q", Folder("/a"), Folder("/b"))));
        }

        [Fact]
        public void ConstructorsAndFolderUpdatesRejectMissingArguments()
        {
            var folder = Folder("/a");
            // An empty name counts as missing and throws ArgumentNullException, as null folders
            // do; a zero upload limit or a negative download limit throws ArgumentException
            // instead.
            Assert.Throws<ArgumentNullException>(() => new TransferProfile("", folder));
            Assert.Throws<ArgumentNullException>(() => new TransferProfile("p", null, folder));
            Assert.Throws<ArgumentNullException>(() => new TransferProfile("p", folder, null));
            Assert.Throws<ArgumentException>(() => new TransferProfile("p", folder, folder, 0, 1));
            Assert.Throws<ArgumentException>(() => new TransferProfile("p", folder, folder, 1, -1));

            var profile = new TransferProfile("p", folder, folder);
            // Rejected updates leave both folders in place, which the reference checks below
            // confirm.
            Assert.Throws<ArgumentNullException>(() => profile.UpdateSourceFolder(null));
            Assert.Throws<ArgumentNullException>(() => profile.UpdateDestinationFolder(null));
            Assert.Same(folder, profile.SourceFolder);
            Assert.Same(folder, profile.DestinationFolder);
        }

        [Fact]
        public void FolderUpdatesRaiseProfileUpdated()
        {
            var profile = new TransferProfile("p", Folder("/a"), Folder("/b"));
            var updated = new List<UpdatedProfileProperty>();
            // Records the property named by each event so the order of notifications can be
            // asserted.
            profile.ProfileUpdated += (sender, e) => updated.Add(e.UpdatedProfileProperty);
            var source = Folder("/c");
            var destination = Folder("/d");

            profile.UpdateSourceFolder(source);
            profile.UpdateDestinationFolder(destination);

            // One event per update, in the same order as the update calls.
            Assert.Equal(new List<UpdatedProfileProperty> { UpdatedProfileProperty.SourceFolder, UpdatedProfileProperty.DestinationFolder }, updated);
            Assert.Same(source, profile.SourceFolder);
            Assert.Same(destination, profile.DestinationFolder);
        }

        [Fact]
        public void FolderSettingsDifferOnAnyFieldOrOneSidedFtpSettings()
        {
            var profile = new TransferProfile("p", Folder("/a"), Folder("/b"));
            // Names differ here ("p" and "q") yet the result is true, so only the folders take
            // part in this comparison.
            Assert.True(profile.AreFolderSettingsEqual(new TransferProfile("q", Folder("/a"), Folder("/b"))));
            Assert.False(profile.AreFolderSettingsEqual(new TransferProfile("p", Folder("/a"), Folder("/c"))));

            var folder = new FolderSettings { Id = 1, Path = "/a", Location = Location.Source, Type = FolderType.Ftp, FtpSettings = Ftp() };
            var same = new FolderSettings { Id = 1, Path = "/a", Location = Location.Source, Type = FolderType.Ftp, FtpSettings = Ftp() };
            Assert.True(folder.Equals(same));
            // Value-equal folders must also hash equally, as hash-based collections require.
            Assert.Equal(folder.GetHashCode(), same.GetHashCode());
            Assert.False(folder.Equals(new FolderSettings { Id = 2, Path = "/a", Location = Location.Source, Type = FolderType.Ftp, FtpSettings = Ftp() }));
            // Clearing FtpSettings on one side makes the folders unequal, and the check runs in
            // both directions.
            same.FtpSettings = null;
            Assert.False(folder.Equals(same));
            Assert.False(same.Equals(folder));
        }

        [Fact]
        public void FtpConnectionSettingsCompareByValue()
        {
            var settings = Ftp();
            var other = Ftp();
            // Two separately built connections compare equal with ==, until the proxy port changes
            // from 1080 to 3128; Equals(null) is false.
            Assert.True(settings == other);
            Assert.Equal(settings.GetHashCode(), other.GetHashCode());
            other.ProxySetting.Port = 3128;
            Assert.True(settings != other);
            Assert.False(settings.Equals(null));
        }

        [Fact]
        public void FtpProxySettingsCompareByValueAndHandleNull()
        {
            var proxy = Ftp().ProxySetting;
            // Both flags are set to true so the clone can be checked to copy them.
            proxy.Enabled = proxy.AutoDetect = true;
            var clone = (FtpProxySetting)proxy.Clone();
            Assert.True(proxy == clone);
            Assert.Equal((true, true), (clone.Enabled, clone.AutoDetect));
            Assert.Equal(proxy.GetHashCode(), clone.GetHashCode());
            clone.Password = "other";
            // Changing only the password breaks equality, and == gives false with one null side
            // and true with two.
            Assert.False(proxy == clone);
            Assert.False(proxy == null);
            Assert.True((FtpProxySetting)null == null);
        }
    }
}
