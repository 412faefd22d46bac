/*
 * Event data that carries a ConnectionStatus to handlers; the value is set in the constructor and
 * cannot change afterward.
 */
using System;

namespace TransferEngine.FileManager
{
    public class ConnectionStatusChangedEventArgs : EventArgs
    {
        public ConnectionStatusChangedEventArgs(ConnectionStatus connectionStatus)
        {
            ConnectionStatus = connectionStatus;
        }
        public ConnectionStatus ConnectionStatus { get; private set; }
    }
}
