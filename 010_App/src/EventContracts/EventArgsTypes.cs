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
