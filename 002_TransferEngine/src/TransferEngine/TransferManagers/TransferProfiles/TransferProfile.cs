/*
 * Holds a named transfer setup: a required source folder, an optional destination folder, upload
 * and download speed limits, a file manager factory and a last-connected time string, keyed by a
 * GUID string made at construction. The speed-limit and folder setters each raise ProfileUpdated
 * naming the changed property, so subscribers learn of every change made through them. Folders can
 * be replaced from outside only through the two Update methods, which reject null. Clone builds a
 * separate profile with cloned folder settings.
 */
using System;
using DSUtilities;

namespace TransferEngine.TransferManagers.TransferProfiles
{
    [Serializable]
    public sealed class TransferProfile : ITransferProfile, ICloneable
    {
        /// <summary>
        /// Backing fields exist so the setters can raise ProfileUpdated after storing the value.
        /// </summary>
        private int _uploadSpeedLimit;
        private int _downloadSpeedLimit;
        private IFolderSettings _destinationFolder;
        private IFolderSettings _sourceFolder;
        
        /// <summary>
        /// Leaves the destination unset and both speed limits at 0. Only the five-argument
        /// constructor requires limits above zero.
        /// </summary>
        public TransferProfile(string profileName, IFolderSettings sourceFolder)
        {
            if (string.IsNullOrEmpty(profileName)) throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(0x2032));
            if (sourceFolder == null) throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(0x204C));
            // Each constructor call makes a new GUID, so no two constructed profiles share an
            // identity, clones included.
            ProfileGuid = Guid.NewGuid().ToString();
            Name = profileName;
            // Goes through the private setter, which raises ProfileUpdated; no handler can be
            // attached yet during construction, so nothing is notified.
            SourceFolder = sourceFolder;
        }

        public TransferProfile(string profileName, IFolderSettings sourceFolder, IFolderSettings destinationFolder)
        {
            if (string.IsNullOrEmpty(profileName)) throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(0x2032));
            if (sourceFolder == null) throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(0x204C));
            if (destinationFolder == null) throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(0x2068));
            ProfileGuid = Guid.NewGuid().ToString();
            Name = profileName;
            SourceFolder = sourceFolder;
            DestinationFolder = destinationFolder;
        }

        public TransferProfile(
            string profileName,
            IFolderSettings sourceFolder,
            IFolderSettings destinationFolder,
            int uploadSpeedLimit,
            int downloadSpeedLimit)
        {
            if (string.IsNullOrEmpty(profileName)) throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(0x2032));
            if (sourceFolder == null) throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(0x204C));
            if (destinationFolder == null) throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(0x2068));
            // Zero or negative limits are rejected here, but the public setters below accept any
            // int.
            if (uploadSpeedLimit <= 0) throw new ArgumentException(ResourceLookup.StringLookup.DecodeString(0x208E));
            if (downloadSpeedLimit <= 0) throw new ArgumentException(ResourceLookup.StringLookup.DecodeString(0x20B2));
            ProfileGuid = Guid.NewGuid().ToString();
            Name = profileName;
            SourceFolder = sourceFolder;
            DestinationFolder = destinationFolder;
            UploadSpeedLimit = uploadSpeedLimit;
            DownloadSpeedLimit = downloadSpeedLimit;
        }

        public string Name { get; set; }
        /// <summary>
        /// Every assignment raises ProfileUpdated, even when the new value equals the old one.
        /// </summary>
        public int DownloadSpeedLimit
        {
            get { return _downloadSpeedLimit; }
            set
            {
                _downloadSpeedLimit = value;
                RaiseProfileUpdatedEvent(UpdatedProfileProperty.DownloadSpeed);
            }
        }
        public string ProfileGuid { get; private set; }

        public int UploadSpeedLimit
        {
            get { return _uploadSpeedLimit; }
            set
            {
                _uploadSpeedLimit = value;
                RaiseProfileUpdatedEvent(UpdatedProfileProperty.UploadSpeed);
            }
        }

        public IFolderSettings SourceFolder
        {
            get { return _sourceFolder; }
            // Private so that callers must use UpdateSourceFolder, which refuses null.
            private set
            {
                _sourceFolder = value;
                RaiseProfileUpdatedEvent(UpdatedProfileProperty.SourceFolder);
            }
        }

        public IFolderSettings DestinationFolder
        {
            get { return _destinationFolder; }
            private set
            {
                _destinationFolder = value;
                RaiseProfileUpdatedEvent(UpdatedProfileProperty.DestinationFolder);
            }
        }

        /// <summary>
        /// Clone copies this reference as is, so a profile and its clone share one factory.
        /// </summary>
        public FileManager.IFileManagerFactory FileManagerFactory { get; set; }

        /// <summary>
        /// Clone does not copy this value, so a clone starts with it null.
        /// </summary>
        public string LastConnectedTime { get; set; }

        /// <summary>
        /// Replaces the source folder and, through the setter, raises ProfileUpdated with
        /// SourceFolder.
        /// </summary>
        public void UpdateSourceFolder(IFolderSettings sourceFolderSettings)
        {
            if (sourceFolderSettings == null)
            {
                throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(0x20DA), ResourceLookup.StringLookup.DecodeString(0x2106));
            }

            SourceFolder = sourceFolderSettings;
        }
        public void UpdateDestinationFolder(IFolderSettings destinationFolderSettings)
        {
            if (destinationFolderSettings == null)
            {
                throw new ArgumentNullException(ResourceLookup.StringLookup.DecodeString(0x2148), ResourceLookup.StringLookup.DecodeString(0x217E));
            }

            DestinationFolder = destinationFolderSettings;
        }

        /// <summary>
        /// The source is compared with its own Equals. The destination uses the static
        /// object.Equals, which treats two null destinations as equal and one null as unequal. A
        /// null argument throws NullReferenceException.
        /// </summary>
        public bool AreFolderSettingsEqual(ITransferProfile transferProfile)
        {
            return SourceFolder.Equals(transferProfile.SourceFolder) &&
                   Equals(DestinationFolder, transferProfile.DestinationFolder);
        }

        private void RaiseProfileUpdatedEvent(UpdatedProfileProperty updatedProfileProperty)
        {
            // With no subscribers the event field is null and the call is skipped.
            if (ProfileUpdated != null)
                ProfileUpdated(this, new ProfileUpdatedEventArgs(updatedProfileProperty));
        }

        public event EventHandler<ProfileUpdatedEventArgs> ProfileUpdated;

        /// <summary>
        /// Each setter in the initializer raises ProfileUpdated on the new object, which has no
        /// handlers yet. Handlers attached to this profile are not carried over. The clone gets a
        /// new ProfileGuid from the constructor.
        /// </summary>
        public object Clone()
        {
            var sourceFolderSettings = (IFolderSettings)SourceFolder.Clone();
            // A missing destination stays null in the clone rather than being cloned.
            var destinationFolderSettings = DestinationFolder != null ? (IFolderSettings)DestinationFolder.Clone() : null;
            var profileClone =
                new TransferProfile(Name, sourceFolderSettings)
                    {
                        DestinationFolder = destinationFolderSettings,
                        UploadSpeedLimit = UploadSpeedLimit,
                        DownloadSpeedLimit = DownloadSpeedLimit,
                        FileManagerFactory = FileManagerFactory,
                    };
            return profileClone;
        }
    }

}
