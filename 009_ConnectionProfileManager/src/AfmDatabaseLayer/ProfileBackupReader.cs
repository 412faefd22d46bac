/*
 * Reads the transfer profiles of a backup file written by ProfileBackupWriter.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace AfmDatabaseLayer
{
    public static class ProfileBackupReader
    {
        /// <summary>
        /// Reads the profiles; throws IOException when the file can't be read, and
        /// SerializationException or InvalidCastException when it is no backup.
        /// </summary>
        public static List<ITransferProfile> ReadBackup(string filePath)
        {
            using (var stream = File.OpenRead(filePath))
            {
                return (List<ITransferProfile>) new BinaryFormatter().Deserialize(stream);
            }
        }
    }
}
