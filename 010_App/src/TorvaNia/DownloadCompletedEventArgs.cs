using System;

namespace TorvaNia.DownloadManagement
{
    internal class DownloadCompletedEventArgs : EventArgs
    {
    }
}
