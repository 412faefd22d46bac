/*
 * Builds a proxy banner for a proxy that timed out, joining two resource strings into a single
 * two-line text.
 */
using AlneVan.FileExplorerControl.BannerMessageControl.FtpBannerMessages;
using AlneVan.StringResources;
using System;
using System.Runtime.CompilerServices;

namespace ProxyTimeoutBanners
{
    internal class ProxyTimeoutBannerMsg : ProxyBannerMessage
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProxyTimeoutBannerMsg()
        {
            // No LinkText is assigned here, unlike the sibling banners.
            Text = string.Format("{0}{1}{2}", Strings.ConnectionTimeout, Environment.NewLine, Strings.ProxyServerDidNotRespond);
        }
    }
}
