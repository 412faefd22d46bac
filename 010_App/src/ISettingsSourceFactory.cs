/// <summary>
/// Produces an ISettingsSource for a given string key and short kind.
/// </summary>
internal interface ISettingsSourceFactory
{
    ISettingsSource Create(string key, short kind);
}
