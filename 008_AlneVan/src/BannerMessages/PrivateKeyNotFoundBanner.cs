/*
 * Builds a red banner that reports a transfer could not start because the private key at the given
 * path was not found.
 */
using AlneVan.FileExplorerControl.BannerMessageControl;
using AlneVan.StringResources;
using System;
namespace BannerMessages
{
    internal class PrivateKeyNotFoundBanner : BannerMessage
    {
        internal PrivateKeyNotFoundBanner(string keyPath)
        {
            // The two strings and the path are joined without any separator, and only a line break
            // follows the first string.
            Text = string.Format("{0}{1}{2}{3}",
                Strings.UnableToStartTransfer,
                Environment.NewLine,
                Strings.PrivateKeyNotFound,
                keyPath);
            TextColor = System.Windows.Media.Brushes.Red;
        }
    }
}
