/*
 * The program's integer-keyed string table. Its data is not in this repository, so a lookup
 * returns the key's decimal digits as a token.
 */
using System.Globalization;

namespace Resources
{
	internal static class StringResources
	{
		public static string GetString(int key)
		{
			return key.ToString(CultureInfo.InvariantCulture);
		}
	}
}
