/*
 * The application's settings; each one is read from and written to the settings file when it is
 * used, so a change is saved at once.
 */
using System.IO;
using System.Linq;

namespace AfmDatabaseLayer
{
    public sealed class ApplicationSettings
    {
        private const string BackupFolderLocationName = "BackupFolderLocation";

        private static string SettingsFile
        {
            get { return Path.Combine(ApplicationSettingsManager.DataFolder, "settings.txt"); }
        }

        /// <summary>
        /// The folder that backups are written to and listed from; by default the Backups folder
        /// beside the settings file.
        /// </summary>
        public string BackupFolderLocation
        {
            get
            {
                string prefix = BackupFolderLocationName + "=";
                string line = File.Exists(SettingsFile) ? File.ReadAllLines(SettingsFile).FirstOrDefault(l => l.StartsWith(prefix)) : null;
                return line != null ? line.Substring(prefix.Length) : Path.Combine(ApplicationSettingsManager.DataFolder, "Backups");
            }
            set
            {
                Directory.CreateDirectory(ApplicationSettingsManager.DataFolder);
                File.WriteAllLines(SettingsFile, new[] { BackupFolderLocationName + "=" + value });
            }
        }
    }
}
