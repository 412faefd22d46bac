using System;
using TransferEngine.FileManager;

namespace TransferEngine.TransferManagers
{
    /// <summary>
    /// Checks that the sides a request needs can be reached.
    /// </summary>
    public interface IConnectionValidator
    {
        event EventHandler<LogArrivedEventArgs> LogMessageArrived;

        bool IsConnected(ITransferRequest transferRequest, IFileManager leftFileManager, IFileManager rightFileManager);
    }
}
