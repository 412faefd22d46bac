using System.Globalization;

namespace ResourceLookup
{
    /// <summary>
    /// Stand-in for the program's hidden string table, whose data is not in this repository:
    /// a key reads as its own decimal digits. Nothing is decoded.
    /// </summary>
    internal static class StringLookup
    {
        internal static string DecodeString(int key)
        {
            return key.ToString(CultureInfo.InvariantCulture);
        }
    }
}
