using System;
using TransferEngine.TransferManagers;

namespace TransferEngine.FileManager
{
    /// <summary>
    /// Log message arrived in the manager
    /// </summary>
    public class LogMessageArrivedEventArgs : EventArgs
    {        

        /// <summary>
        /// Message
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Type of the log
        /// </summary>
        public LogMessageType LogType { get; private set; }

        /// <summary>
        /// Type of action
        /// </summary>
        public ActionType ActionType { get; private set; }

        /// <summary>
        /// Type of error
        /// </summary>
        public ErrorType ErrorType { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogMessageArrivedEventArgs"/> class.
        /// </summary>
        /// <param name="message">The message to log</param>
        public LogMessageArrivedEventArgs(string message)
        {
            Message = message;
            // This constructor sets the log type to Info and leaves ActionType and ErrorType at
            // their defaults.
            LogType = LogMessageType.Info;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogMessageArrivedEventArgs"/> class.
        /// </summary>
        /// <param name="message">The message to log</param>
        /// <param name="type">Type of the message: <see cref="LogMessageType"/></param>
        public LogMessageArrivedEventArgs(string message, LogMessageType type)
        {
            Message = message;
            LogType = type;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="LogMessageArrivedEventArgs"/> class.
        /// </summary>
        /// <param name="message">The message to log</param>
        /// <param name="type">Type of the message: <see cref="LogMessageType"/></param>
        /// <param name="actionType">Type of <see cref="ActionType"/></param>
        public LogMessageArrivedEventArgs(string message, LogMessageType type, ActionType actionType)
        {
            Message = message;
            LogType = type;
            // ErrorType stays at its default here; it is the only property with a public setter,
            // so it can still be set after construction.
            ActionType = actionType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogMessageArrivedEventArgs"/> class.
        /// </summary>
        /// <param name="message">The message to log</param>
        /// <param name="type">Type of the message: <see cref="LogMessageType"/></param>
        /// <param name="actionType">Type of <see cref="ActionType"/></param>
        /// <param name="errorType">Type of error <see cref="ErrorType"/></param>
        public LogMessageArrivedEventArgs(string message, LogMessageType type, ActionType actionType, ErrorType errorType)
        {
            Message = message;
            LogType = type;
            ActionType = actionType;
            // Only this constructor sets all four properties.
            ErrorType = errorType;
        }
        
    }
}
