/*
 * A message box with a text, its details below it, an icon and an OK button, shown through
 * Windows Forms' MessageBox.
 */
using System;
using System.Windows.Forms;

namespace DSUtilities.CustomMessageBox
{
    public sealed class OkMsgBox
    {
        private readonly string text;
        private readonly string details;
        private readonly MessageBoxIcon icon;

        public OkMsgBox(string text, string details, MessageBoxIcon icon)
        {
            this.text = text;
            this.details = details;
            this.icon = icon;
        }

        public DialogResult ShowDialog()
        {
            return MessageBox.Show(text + Environment.NewLine + Environment.NewLine + details, string.Empty, MessageBoxButtons.OK, icon);
        }
    }
}
