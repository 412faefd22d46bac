/*
 * Event data of IEventSource's DownloadCompletedHandler.
 */
using System;

namespace TorvaNia.DownloadManagement
{
    internal class DownloadCompletedEventArgs : EventArgs
    {
    }
}
