/*
 * The import wizard's first page: the backup location box and its backup files.
 */
using System;
using DSUtilities.Templates.Wizard;

namespace ConnectionProfileManager.ImportProfiles
{
    public interface IBackupFilesRetrieverPage : IPage
    {
        event EventHandler BackupFileDoubleClicked;
        event EventHandler BackupLocationEnter;
        event EventHandler BackupLocationLeave;
        event EventHandler BackupLocationEscapeKeyDown;
    }
}
