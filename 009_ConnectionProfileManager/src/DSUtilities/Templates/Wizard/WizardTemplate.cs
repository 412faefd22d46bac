/*
 * A wizard form: the main instruction on top, the current page in pnlBase, and Back, Next, Finish and
 * Cancel at the bottom. Pages are kept in the order they are added; a move asks the current page's
 * navigator for the target and shows that page. Derived forms set texts and sizes in their designer
 * files and override the Next and Back handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DSUtilities.Templates.Wizard
{
    public class WizardTemplate : Form
    {
        private readonly List<IPage> pages = new List<IPage>();
        protected Label lblMainInstruction;
        protected Panel pnlBottomButtons;
        protected Panel pnlBase;
        protected Button btnCancel;
        protected Button btnBack;
        protected Button btnNext;
        protected Button btnFinish;

        public WizardTemplate()
        {
            lblMainInstruction = new Label { Name = "lblMainInstruction", Dock = DockStyle.Top, Height = 48, Padding = new Padding(12, 12, 12, 0) };
            lblMainInstruction.Font = new Font(lblMainInstruction.Font.FontFamily, 11F);
            pnlBase = new Panel { Name = "pnlBase", Dock = DockStyle.Fill, Padding = new Padding(12), BorderStyle = BorderStyle.FixedSingle };
            // Right to left: Cancel stands rightmost and hidden buttons leave no gap.
            pnlBottomButtons = new FlowLayoutPanel { Name = "pnlBottomButtons", Dock = DockStyle.Bottom, Height = 44, Padding = new Padding(8), FlowDirection = FlowDirection.RightToLeft };
            btnCancel = new Button { Name = "btnCancel", Text = "Cancel" };
            btnFinish = new Button { Name = "btnFinish", Text = "Finish", Visible = false };
            btnNext = new Button { Name = "btnNext", Text = "Next >" };
            btnBack = new Button { Name = "btnBack", Text = "< Back" };
            pnlBottomButtons.Controls.AddRange(new Control[] { btnCancel, btnFinish, btnNext, btnBack });
            Controls.AddRange(new Control[] { pnlBase, pnlBottomButtons, lblMainInstruction });
            ClientSize = new Size(560, 400);

            btnNext.Click += btnNext_Click;
            btnBack.Click += btnBack_Click;
            // Closes also a form shown with Show, where CancelButton alone only sets DialogResult.
            btnCancel.Click += (sender, e) => Close();
            CancelButton = btnCancel;
        }

        public IPage CurrentPage { get; private set; }

        /// <summary>
        /// Adds a page after the others; the first page added is shown when the form loads.
        /// </summary>
        public void AddPage(IPage page)
        {
            var control = (Page) page;
            control.Dock = DockStyle.Fill;
            control.Visible = pages.Count == 0;
            pages.Add(page);
            pnlBase.Controls.Add(control);
            if (CurrentPage == null)
                CurrentPage = page;
        }

        public IPage GetPage(Type pageType)
        {
            return pages.Find(page => page.GetType() == pageType);
        }

        public IPage MoveNext()
        {
            return CurrentPage.ValidatePage() ? MoveTo(CurrentPage.PageNavigator.MoveNext()) : null;
        }

        public IPage MoveBack()
        {
            return MoveTo(CurrentPage.PageNavigator.MoveBack());
        }

        private IPage MoveTo(IPage page)
        {
            if (page == null)
                return null;
            ((Control) CurrentPage).Visible = false;
            CurrentPage = page;
            ((Page) page).ShowPage();
            return page;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (CurrentPage != null)
                ((Page) CurrentPage).ShowPage();
        }

        protected virtual void btnNext_Click(object sender, EventArgs e)
        {
            MoveNext();
        }

        protected virtual void btnBack_Click(object sender, EventArgs e)
        {
            MoveBack();
        }
    }
}
