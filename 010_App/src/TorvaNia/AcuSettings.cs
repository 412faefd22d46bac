/*
 * The settings that an ISettingsSource reads, applies and resets.
 */
namespace TorvaNia.UpdatesManagement
{
    internal class AcuSettings
    {
    }
}
