/*
 * Declares one processing method for each pair of sides, local or FTP; each takes the file
 * managers for those sides and the request, and returns a bool. IFileManager comes from
 * TransferEngine.FileManager.
 */
using System;
using TransferEngine.FileManager;

namespace TransferEngine.TransferManagers
{
    /// <summary>
    /// Carries out a validated request and expands folders into child requests.
    /// </summary>
    public interface ITransferRequestProcessor
    {
        event EventHandler<ErrorOccurredEventArgs> ErrorOccurred;
        event EventHandler<DirectoryExpandedEventArgs> DirectoryExpanded;

        bool ProcessLocalToLocalTransferRequest(IFileManager sourceFileManager, IFileManager destinationFileManager, ITransferRequest transferRequest);
        bool ProcessLocalToFtpTransferRequest(IFileManager sourceFileManager, IFileManager destinationFileManager, ITransferRequest transferRequest);
        bool ProcessFtpToLocalTransferRequest(IFileManager sourceFileManager, IFileManager destinationFileManager, ITransferRequest transferRequest);
        bool ProcessFtpToFtpTransferRequest(IFileManager sourceFileManager, IFileManager destinationFileManager, ITransferRequest transferRequest);
        /// <summary>
        /// The same-side methods take a single file manager because the source and destination are
        /// on the same side.
        /// </summary>
        bool ProcessSameSideRequestForLocal(IFileManager fileManager, ITransferRequest transferRequest);
        bool ProcessSameSideRequestForFtp(IFileManager fileManager, ITransferRequest transferRequest);
    }
}
