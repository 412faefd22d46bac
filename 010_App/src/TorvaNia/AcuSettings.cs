namespace TorvaNia.UpdatesManagement
{
    /// <summary>
    /// The settings that an ISettingsSource reads, applies and resets.
    /// </summary>
    internal class AcuSettings
    {
    }
}
