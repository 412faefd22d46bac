/*
 * Declares a manager that queues requests, starts and stops their processing, and handles deletes
 * and clearing. It exposes CurrentState with property change notice, and raises events for
 * expanded folders, sides to refresh and log lines.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace TransferEngine.TransferManagers
{
    /// <summary>
    /// Runs queued requests on several transfer managers at once.
    /// </summary>
    public interface IParallelTransferManager : INotifyPropertyChanged, IDisposable
    {
        TransferState CurrentState { get; }

        event EventHandler<DirectoryExpandedEventArgs> DirectoryExpanded;
        event EventHandler<RefreshSideEventArgs> RefreshSide;
        event EventHandler<LogArrivedEventArgs> LogMessageArrived;

        /// <summary>
        /// The two modes cover the whole batch; the single-request overload takes neither.
        /// </summary>
        void QueueTransferRequest(IEnumerable<ITransferRequest> transferRequests, FileTransferMode fileTransferMode, FolderTransferMode folderTransferMode);
        void QueueTransferRequest(ITransferRequest transferRequest);
        void StartTransfers();
        void StopTransfers();
        void ProcessDeleteRequests(IEnumerable<ITransferRequest> transferRequests);
        void ClearRequests();
    }
}
