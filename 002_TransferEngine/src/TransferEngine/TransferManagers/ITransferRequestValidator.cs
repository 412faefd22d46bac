/*
 * Matches the processor with one validation method for each pair of sides, so each validate call
 * has a process call for the same pair, and every method returns a bool.
 */
using System;
using TransferEngine.FileManager;

namespace TransferEngine.TransferManagers
{
    /// <summary>
    /// Checks a request before it runs and reports the first failure through ErrorOccurred.
    /// </summary>
    public interface ITransferRequestValidator
    {
        event EventHandler<ErrorOccurredEventArgs> ErrorOccurred;

        bool ValidateLocalToLocalTransferRequest(IFileManager sourceFileManger, IFileManager destinationFileManager, ITransferRequest transferRequest);
        bool ValidateLocalToFtpTransferRequest(IFileManager sourceFileManger, IFileManager destinationFileManager, ITransferRequest transferRequest);
        bool ValidateFtpToLocalTransferRequest(IFileManager sourceFileManger, IFileManager destinationFileManager, ITransferRequest transferRequest);
        bool ValidateFtpToFtpTransferRequest(IFileManager sourceFileManger, IFileManager destinationFileManager, ITransferRequest transferRequest);
        /// <summary>
        /// Same-side checks take only one file manager, named sourceFileManger, for the single side
        /// involved.
        /// </summary>
        bool ValidateSameSideRequestForLocal(IFileManager sourceFileManger, ITransferRequest transferRequest);
        bool ValidateSameSideRequestForFtp(IFileManager sourceFileManger, ITransferRequest transferRequest);
    }
}
