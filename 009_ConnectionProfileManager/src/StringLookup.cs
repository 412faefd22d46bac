/*
 * The program's integer-keyed string tables. Their data is not in this repository: each lookup
 * returns the key's decimal digits as a token and decodes nothing.
 */
using System.Globalization;

internal static class StringLookup
{
    internal static string GetString(int key)
    {
        return key.ToString(CultureInfo.InvariantCulture);
    }
}

internal static class ResourceKeys
{
    internal static string GetString(int key)
    {
        return key.ToString(CultureInfo.InvariantCulture);
    }
}
