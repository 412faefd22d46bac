/*
 * Base of the wizard pages: a user control that the wizard shows, enables and then tells through
 * OnPageShown, and that raises PageStatusChanged when its state changes.
 */
using System;
using System.Windows.Forms;

namespace DSUtilities.Templates.Wizard
{
    public abstract class Page : UserControl, IPage
    {
        public event EventHandler<PageStatusChangedEventArgs> PageStatusChanged;

        public abstract IPageNavigator PageNavigator { get; }

        public virtual bool ValidatePage()
        {
            return true;
        }

        public virtual IPageData GetPageData()
        {
            return null;
        }

        /// <summary>
        /// Runs each time the wizard shows this page.
        /// </summary>
        protected virtual void OnPageShown()
        {
        }

        protected void RaisePageStatusChangedEvent(PageStatus newStatus)
        {
            var handler = PageStatusChanged;
            if (handler != null)
                handler(this, new PageStatusChangedEventArgs(newStatus));
        }

        internal void ShowPage()
        {
            Visible = Enabled = true;
            OnPageShown();
        }
    }
}
