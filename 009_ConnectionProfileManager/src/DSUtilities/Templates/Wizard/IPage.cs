/*
 * One page of a wizard: it reports its status, names the navigator that picks its neighbours, checks
 * itself before a forward move and hands its data to the wizard.
 */
using System;

namespace DSUtilities.Templates.Wizard
{
    public interface IPage
    {
        event EventHandler<PageStatusChangedEventArgs> PageStatusChanged;

        IPageNavigator PageNavigator { get; }

        bool ValidatePage();

        IPageData GetPageData();
    }
}
