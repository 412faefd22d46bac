using System;
using TransferEngine.FileManager.Settings;

namespace TransferEngine.TransferManagers.TransferProfiles
{
    /// <summary>
    /// Detailed settings of a folder of a <see cref="Profile"/>
    /// </summary>
    [Serializable]
    public class FolderSettings : IFolderSettings, ICloneable, IEquatable<IFolderSettings> 
    {
        #region Public Properties        

        /// <summary>
        /// Gets or sets the identifier 
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// Gets or sets the location of the folder: Source or Destination
        /// </summary>
        public Location Location { get; set; }
        /// <summary>
        /// Gets or sets the path 
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// Gets or sets the preferred type of the Folder
        /// </summary>        
        public FolderType Type { get; set; }
        /// <summary>
        /// Gets or sets the ftp settings in case of a remote <see cref="Profile"/>
        /// </summary>
        public IFtpConnectionSettings FtpSettings { get; set; }
        #endregion
       


        #region Protected Methods
        /// <summary>
        /// Determines whether two <see cref="FtpSettings"/> for the Folders are equal
        /// </summary>
        private bool AreFtpSettingsEqual(IFolderSettings other)
        {
            // Two folders that both have no FTP settings count as equal; if only one side has
            // them, they are not equal.
            if (FtpSettings == null && other.FtpSettings == null) return true;
            // Equality is decided by this side's FtpSettings.Equals, so the result depends on how
            // that settings type compares itself with the other's.
            return FtpSettings != null && FtpSettings.Equals(other.FtpSettings);
        }
        #endregion

        #region Equality comparison and Cloning Methods

        /// <summary>
        /// Determines whether the specified <see cref="FolderSettings"/> is equal to the current <see cref="System.Object"/>
        /// </summary>
        /// <returns>
        /// True if the specified <see cref="FolderSettings"/> is equal to the current <see cref="FolderSettings"/>, false otherwise. 
        /// </returns>
        public bool Equals(FolderSettings other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;            
            // Id takes part in equality, so two folders with the same path, location and type but
            // different ids are not equal.
            return Id == other.Id
                && Location == other.Location
                && Path == other.Path
                && Type == other.Type
                && AreFtpSettingsEqual(other);
        }


        /// <summary>
        /// Determines whether the current <see cref="System.Object"/> is equal to the <see cref="FolderSettings"/>
        /// </summary>
        /// <returns>
        /// True if the specified <see cref="FolderSettings"/> is equal to the current <see cref="System.Object"/>, false otherwise. 
        /// </returns>
        public override bool Equals(object obj)
        {
            // An exact type match is required here, so a subclass instance never equals a
            // FolderSettings through this overload, even with the same values.
            if (obj == null || GetType() != obj.GetType()) return false;            
            return Equals((FolderSettings)obj);
        }

        
        /// <summary>
        /// Serves as a hash function for the current <see cref="System.Object"/> type.
        /// </summary>
        /// <returns>
        /// An <see cref="System.Int32"/> value that is the hash code for the current <see cref="FolderSettings"/>.
        /// </returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // Hashes the same fields that Equals compares, so equal folders produce equal hash
                // codes when their FTP settings hash consistently.
                var result = Id.GetHashCode();
                result = (result * 397) ^ Location.GetHashCode();
                // A null Path or null FtpSettings adds 0 to the hash instead of throwing.
                result = (result * 397) ^ (Path != null ? Path.GetHashCode() : 0);
                result = (result * 397) ^ Type.GetHashCode();                
                result = (result * 397) ^ (FtpSettings != null ? FtpSettings.GetHashCode() : 0);
                return result;
            }
        }


        /// <summary>
        /// Clones the current folder settings.
        /// </summary>
        public object Clone()
        {
            // Id is not copied, so a clone keeps the default id and will not equal its source
            // under Equals.
            var clonedFolderSettings = new FolderSettings
            {                
                Path = Path,
                Location = Location,
                Type = Type                
            };

            // A clone gets its own FTP settings copy, so later edits to it do not reach the source
            // folder.
            if (FtpSettings != null)
                clonedFolderSettings.FtpSettings = (IFtpConnectionSettings)FtpSettings.Clone();
           
            return clonedFolderSettings;
        }


        /// <summary>
        /// Determines whether the specified <see cref="FolderSettings"/> is equal to the current <see cref="System.Object"/>
        /// </summary>
        /// <returns>
        /// True if the specified <see cref="FolderSettings"/> is equal to the current <see cref="FolderSettings"/>, false otherwise. 
        /// </returns>
        public bool Equals(IFolderSettings other)
        {
            // This interface overload applies the same field comparison as the FolderSettings
            // overload, but it accepts any IFolderSettings implementation.
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return Id == other.Id
                && Location == other.Location
                && Path == other.Path
                && Type == other.Type
                && AreFtpSettingsEqual(other);
        }


        #endregion
    }
}
