/*
 * Declares a disposable transfer session contract: callers queue requests, poll activity and the
 * pending-file list, cancel work, and answer folder conflicts raised through an event.
 */
using FtpTransferCore.FileFolderConflictResolution;
using FtpTransferCore.TransferRequest;
using System;
using System.Collections.Generic;

namespace TransferConflicts
{
    internal interface ITransferSession : IDisposable
    {
		event EventHandler<DirConflictResolutionEventArgs> DirConflictOccurred;

		bool IsActive();

		List<string> PendingFiles();

		void QueueTransfer(ITransferRequest request);

		void AbortTransfer();
    }
}
