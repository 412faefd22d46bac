/*
 * Contract for reading, applying and resetting AcuSettings values.
 */
using TorvaNia.UpdatesManagement;

internal interface ISettingsSource
{
    AcuSettings GetSettings();
    void ApplySettings(AcuSettings settings);
    void Reset();
}
