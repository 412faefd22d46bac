/*
 * Holds the application's settings. They live in one plain settings file, one "Name=value" line
 * each, in the program's folder under the user's application-data folder.
 */
using System;
using System.IO;

namespace AfmDatabaseLayer
{
    public sealed class ApplicationSettingsManager
    {
        private static readonly ApplicationSettingsManager instance = new ApplicationSettingsManager();

        private ApplicationSettingsManager()
        {
            ApplicationSettings = new ApplicationSettings();
        }

        public static ApplicationSettingsManager Instance
        {
            get { return instance; }
        }

        public ApplicationSettings ApplicationSettings { get; private set; }

        /// <summary>
        /// The program's folder under the user's application-data folder, read on each use.
        /// </summary>
        internal static string DataFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ConnectionProfileManager"); }
        }
    }
}
