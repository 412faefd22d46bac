using System.Text.RegularExpressions;

namespace DSUtilities
{
    /// <summary>
    /// Checks names against the patterns Windows refuses.
    /// </summary>
    public static class RegularExpressionValidator
    {
        private static readonly Regex ReservedKeyword = new Regex(@"^(CON|PRN|AUX|NUL|COM[1-9]|LPT[1-9])(\..*)?$", RegexOptions.IgnoreCase);

        /// <summary>
        /// True for a reserved device name, with or without an extension, such as "con" or
        /// "LPT1.txt".
        /// </summary>
        public static bool ContainsReservedKeyword(string name)
        {
            return ReservedKeyword.IsMatch(name.Trim());
        }
    }
}
