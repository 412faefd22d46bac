/*
 * Marks the local folder settings control that owns the folder browser dialog; it is a Windows
 * Forms control.
 */
namespace ConnectionProfileManager.LocalFolderSettings
{
    internal interface ILocalFolderSettingsControl
    {
    }
}
