/*
 * Event data of IEventSource's data, status and message handlers.
 */
using System;

namespace EventContracts
{
    internal class DataEventArgs : EventArgs
    {
    }

    internal class StatusEventArgs : EventArgs
    {
    }

    internal class MessageEventArgs : EventArgs
    {
    }
}
