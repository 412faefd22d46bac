/*
 * A message box with a title, a message, an icon and Yes and No buttons, shown through Windows
 * Forms' MessageBox.
 */
using System.Windows.Forms;

namespace DSUtilities.CustomMessageBox
{
    public sealed class CustomMessageBox
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public MessageBoxIcon MessageBoxIcon { get; set; }

        public CustomMessageBoxButtons DialogButtons { get; set; }

        public CustomDialogResult ShowDialog()
        {
            // Yes and No are the only buttons CustomMessageBoxButtons offers.
            DialogResult result = MessageBox.Show(Message, Title, MessageBoxButtons.YesNo, MessageBoxIcon);
            return result == DialogResult.Yes ? CustomDialogResult.Yes : CustomDialogResult.No;
        }
    }
}
