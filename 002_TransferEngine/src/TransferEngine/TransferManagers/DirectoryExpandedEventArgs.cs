using System;
using System.Collections.ObjectModel;

namespace TransferEngine.TransferManagers
{
    /// <summary>
    /// This class is used to pass the event information when the directory is expanded.
    /// </summary>
    public sealed class DirectoryExpandedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor that initialize this class with the passed parameter.
        /// </summary>
        /// <param name="transferRequests">List of transfer requests.</param>
        public DirectoryExpandedEventArgs(Collection<ITransferRequest> transferRequests)
        {
            // The collection is stored as passed, not copied, so later changes by the sender are
            // visible to handlers.
            TransferRequests = transferRequests;
        }

        /// <summary>
        /// Gets the List of transfer requests.
        /// </summary>
        public Collection<ITransferRequest> TransferRequests { get; private set; }
    }
}
