/*
 * Wraps a FolderBrowserDialog behind IFolderBrowserDialog and passes the path, the description and
 * the dialog call straight through. Code that uses the interface can then be tested with a
 * substitute dialog.
 */
using System.Windows.Forms;
using ConnectionProfileManager.LocalFolderSettings;

namespace FolderBrowserAdapters
{
    /// <summary>
    ///     Provides a wrapper for the <see cref="System.Windows.Forms.FolderBrowserDialog" /> to allow creation of
    ///     tests using
    ///     interfaces.
    /// </summary>
    internal sealed class FolderBrowserDialogAdapter : IFolderBrowserDialog
    {
        private readonly FolderBrowserDialog folderBrowserDialog;

        /// <inheritdoc />
        public string SelectedPath
        {
            get { return folderBrowserDialog.SelectedPath; }
            set { folderBrowserDialog.SelectedPath = value; }
        }

        /// <inheritdoc />
        public string Description
        {
            get { return folderBrowserDialog.Description; }
            set { folderBrowserDialog.Description = value; }
        }

        /// <inheritdoc />
        public DialogResult ShowDialog(ILocalFolderSettingsControl ownerControl)
        {
            // The owner is cast to IWin32Window, so the object passed in must also implement that
            // interface, or the cast throws InvalidCastException.
            return folderBrowserDialog.ShowDialog((IWin32Window) ownerControl);
        }

        public FolderBrowserDialogAdapter()
        {
            folderBrowserDialog = new FolderBrowserDialog();
        }
    }
}
