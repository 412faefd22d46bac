/*
 * The store of the user's transfer profiles. It is kept in the program's folder under the user's
 * application-data folder, in the backup file format, and is read and written on each use.
 */
using System.Collections.Generic;
using System.IO;

namespace AfmDatabaseLayer
{
    public sealed class ProfileManager
    {
        private static readonly ProfileManager instance = new ProfileManager();
        private readonly object storeLock = new object();

        private ProfileManager()
        {
        }

        public static ProfileManager Instance
        {
            get { return instance; }
        }

        private static string StoreFile
        {
            get { return Path.Combine(ApplicationSettingsManager.DataFolder, "profiles.dat"); }
        }

        public List<ITransferProfile> Profiles
        {
            get
            {
                lock (storeLock)
                {
                    return File.Exists(StoreFile) ? ProfileBackupReader.ReadBackup(StoreFile) : new List<ITransferProfile>();
                }
            }
        }

        /// <summary>
        /// Adds the profile to the store and saves it; may be called from a worker thread.
        /// </summary>
        public void AddProfile(ITransferProfile profile)
        {
            lock (storeLock)
            {
                List<ITransferProfile> profiles = Profiles;
                profiles.Add(profile);
                Directory.CreateDirectory(ApplicationSettingsManager.DataFolder);
                ProfileBackupWriter.Write(StoreFile, profiles);
            }
        }
    }
}
