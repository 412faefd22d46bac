/*
 * Sealed event data for one log entry: the message text, its LogMessageType and a string naming
 * the error source, all set once in the constructor.
 */
using System;
using TransferEngine.FileManager;

namespace TransferEngine.TransferManagers
{
    public sealed class LogArrivedEventArgs : EventArgs
    {
        public string Message { get; private set; }
        public string ErrorSource { get; private set; }
        public LogMessageType LogType { get; private set; }

        public LogArrivedEventArgs(string message, LogMessageType logType, string errorSource)
        {
            ErrorSource = errorSource;
            LogType = logType;
            Message = message;
        }
    }
}
