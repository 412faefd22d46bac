/*
 * Declares a manager tied to one left and one right file manager. It tracks a current request, a
 * busy flag and its own state. It processes transfer and delete requests, opens and closes the
 * connections, and reports expanded folders and log lines through events.
 */
using System;
using TransferEngine.FileManager;

namespace TransferEngine.TransferManagers
{
    /// <summary>
    /// Runs transfer and delete requests between the file managers of one profile.
    /// </summary>
    public interface ITransferManager : IDisposable
    {
        event EventHandler<DirectoryExpandedEventArgs> DirectoryExpanded;
        event EventHandler<LogArrivedEventArgs> LogMessageArrived;

        IFileManager LeftFileManager { get; }
        IFileManager RightFileManager { get; }
        TransferManagerState TransferManagerState { get; }
        ITransferRequest CurrentTransferRequest { get; set; }
        bool IsBusy { get; set; }
        bool IsCertificateValidatedByUser { get; set; }

        bool ProcessTransferRequest(ITransferRequest request);
        bool StopTransfer();
        /// <summary>
        /// Unlike ProcessTransferRequest, a delete returns no success value.
        /// </summary>
        void ProcessDeleteRequest(ITransferRequest request);
        bool OpenConnectionsSync();
        void CloseConnection();
        void ResetTransferManagerState();
    }
}
