using System;

namespace TransferEngine.FileManager.Settings
{
    /// <summary>
    /// Connection settings of a remote folder.
    /// </summary>
    public interface IFtpConnectionSettings : ICloneable
    {
        TransferProtocol Protocol { get; }
        string Host { get; }
    }
}
