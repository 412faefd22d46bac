/*
 * Declares how listeners attach and detach callbacks for four kinds of notification through paired
 * Add and Remove methods, and how callers start the component and poll whether it is ready.
 */
namespace EventContracts
{
    internal interface IEventSource
    {
        /// <summary>
        /// Each Add method has a Remove counterpart that takes the same delegate type, so a
        /// listener detaches by passing back the handler it attached.
        /// </summary>
        void AddMessageReceived(IEventSource.MessageEventHandler handler);
        void RemoveMessageReceived(IEventSource.MessageEventHandler handler);

        void AddDownloadCompleted(IEventSource.DownloadCompletedHandler handler);
        void RemoveDownloadCompleted(IEventSource.DownloadCompletedHandler handler);

        void AddDataReceived(IEventSource.DataEventHandler handler);
        void RemoveDataReceived(IEventSource.DataEventHandler handler);

        void AddStatusChanged(IEventSource.StatusEventHandler handler);
        void RemoveStatusChanged(IEventSource.StatusEventHandler handler);

        void Start();
        bool IsReady();

        /// <summary>
        /// The handler delegates are nested in the interface, so the methods above name them
        /// through the IEventSource prefix.
        /// </summary>
        public delegate void DataEventHandler(object sender, DataEventArgs e);
        public delegate void StatusEventHandler(object sender, StatusEventArgs e);
        /// <summary>
        /// Unlike the other handlers, this one takes an argument type from the
        /// TorvaNia.DownloadManagement namespace.
        /// </summary>
        public delegate void DownloadCompletedHandler(object sender, TorvaNia.DownloadManagement.DownloadCompletedEventArgs e);
        public delegate void MessageEventHandler(object sender, MessageEventArgs e);
    }
}
