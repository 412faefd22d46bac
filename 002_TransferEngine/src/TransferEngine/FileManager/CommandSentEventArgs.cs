/*
 * Event data holding one command string, set at construction and read-only afterward.
 */
using System;

namespace TransferEngine.FileManager
{
    public class CommandSentEventArgs : EventArgs
    {
        public CommandSentEventArgs(string command)
        {
            Command = command;
        }

        public string Command { get; private set; }
    }
}
