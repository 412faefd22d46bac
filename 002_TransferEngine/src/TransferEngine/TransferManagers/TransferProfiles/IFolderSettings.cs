using System;
using TransferEngine.FileManager.Settings;

namespace TransferEngine.TransferManagers.TransferProfiles
{
    /// <summary>
    /// One folder of a profile: where it is and how to reach it.
    /// </summary>
    public interface IFolderSettings : ICloneable
    {
        long Id { get; }
        Location Location { get; }
        string Path { get; }
        FolderType Type { get; }
        IFtpConnectionSettings FtpSettings { get; }
    }
}
