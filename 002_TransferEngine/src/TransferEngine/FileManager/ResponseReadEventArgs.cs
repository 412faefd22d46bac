/*
 * Wraps a single response string so it can be passed to event handlers.
 */
using System;

namespace TransferEngine.FileManager
{
    public class ResponseReadEventArgs : EventArgs
    {
        public string Response { get; private set; }

        public ResponseReadEventArgs(string response)
        {
            Response = response;
        }
    }
}
