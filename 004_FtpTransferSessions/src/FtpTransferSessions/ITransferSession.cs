/*
 * Declares the disposable session contract; both queueing and sizing take an ITransferRequest, so
 * one request can be measured and then queued, and conflicts reach callers only through the event.
 */
namespace FtpTransferSessions
{
    using FtpTransferCore.FileFolderConflictResolution;
    using FtpTransferCore.TransferRequest;
    using System;
    using System.Collections.Generic;

    internal interface ITransferSession : IDisposable
    {
        event EventHandler<DirConflictResolutionEventArgs> DirConflictOccurred;

        bool IsTransferActive();
        List<string> GetFileList();
        void QueueTransfer(ITransferRequest request);
        void AbortTransfer();
        /// <summary>
        /// Returns a long so that folder totals above the Int32 range still fit.
        /// </summary>
        long GetSourceDirSize(ITransferRequest request);
    }
}
