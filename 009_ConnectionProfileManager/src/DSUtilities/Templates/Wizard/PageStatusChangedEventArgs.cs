/*
 * Carries the status a wizard page has changed to.
 */
using System;

namespace DSUtilities.Templates.Wizard
{
    public sealed class PageStatusChangedEventArgs : EventArgs
    {
        public PageStatusChangedEventArgs(PageStatus newStatus)
        {
            NewStatus = newStatus;
        }

        public PageStatus NewStatus { get; private set; }
    }
}
