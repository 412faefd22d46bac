/*
 * Extends the file manager for a remote server reached by FTP, FTPS or SFTP. It adds connecting
 * and closing, downloads with an optional resume offset, and copies to another server.
 */
using System;
using TransferEngine.FileManager.Settings;

namespace TransferEngine.FileManager
{
    /// <summary>
    /// A file manager on an FTP, FTPS or SFTP server.
    /// </summary>
    public interface IFtpFileManager : IFileManager
    {
        bool ValidateServer { get; set; }
        bool AutoReconnect { get; set; }

        event EventHandler<SslAuthenticationEventArgs> ServerCertificateAuthenticationRequested;

        bool OpenConnection(IFtpConnectionSettings ftpConnectionSettings);
        bool OpenConnectionDoNotRetry(IFtpConnectionSettings ftpConnectionSettings);
        void AbortOpenConnection();
        void CloseConnection();
        long DownloadFile(string remoteFilePath, string localFilePath);
        long DownloadFile(string remoteFilePath, string localFilePath, long resumeOffset);
        /// <summary>
        /// The destination is another remote file manager, not a local one.
        /// </summary>
        bool CopyToAnotherServer(IFtpFileManager destinationFileManager, string sourceFilePath, string destinationFilePath);
    }
}
