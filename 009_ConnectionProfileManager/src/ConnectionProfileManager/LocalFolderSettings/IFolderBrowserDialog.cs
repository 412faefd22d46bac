/*
 * A folder browser dialog behind an interface, so that callers can be tested with a substitute.
 */
using System.Windows.Forms;

namespace ConnectionProfileManager.LocalFolderSettings
{
    internal interface IFolderBrowserDialog
    {
        string SelectedPath { get; set; }
        string Description { get; set; }

        DialogResult ShowDialog(ILocalFolderSettingsControl ownerControl);
    }
}
