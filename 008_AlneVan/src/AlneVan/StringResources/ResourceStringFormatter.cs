/*
 * Stand-in for the program's hidden integer-keyed string table, whose data is not in this
 * repository: it returns the key's decimal digits as a token.
 */
using System.Globalization;

namespace AlneVan.StringResources
{
    internal static class ResourceStringFormatter
    {
        internal static string GetString(int key)
        {
            return key.ToString(CultureInfo.InvariantCulture);
        }
    }
}
