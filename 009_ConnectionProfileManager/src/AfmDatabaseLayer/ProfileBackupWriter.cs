/*
 * Writes transfer profiles to a backup file, as the binary-serialized list of the profiles.
 * ProfileBackupReader reads it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace AfmDatabaseLayer
{
    public static class ProfileBackupWriter
    {
        /// <summary>
        /// Writes the profiles to the file, replacing it; returns false when it can't be written.
        /// </summary>
        public static bool WriteBackup(string filePath, List<ITransferProfile> profiles)
        {
            try
            {
                Write(filePath, profiles);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal static void Write(string filePath, List<ITransferProfile> profiles)
        {
            using (var stream = File.Create(filePath))
            {
                new BinaryFormatter().Serialize(stream, profiles);
            }
        }
    }
}
