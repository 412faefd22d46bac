/*
 * One page of a wizard: it reports its status, names the navigator that picks its neighbours and
 * checks itself before a forward move.
 */
using System;

namespace DSUtilities.Templates.Wizard
{
    public interface IPage
    {
        event EventHandler<PageStatusChangedEventArgs> PageStatusChanged;

        IPageNavigator PageNavigator { get; }

        bool ValidatePage();
    }
}
