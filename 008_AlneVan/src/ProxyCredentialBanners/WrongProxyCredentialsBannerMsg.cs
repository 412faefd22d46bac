/*
 * Builds a proxy banner for rejected proxy credentials, with the same connection-refused headline
 * as the FTP server credentials banner but different link text.
 */
using AlneVan.FileExplorerControl.BannerMessageControl.FtpBannerMessages;
using AlneVan.StringResources;
using System.Runtime.CompilerServices;

namespace ProxyCredentialBanners
{
    internal class WrongProxyCredentialsBannerMsg : ProxyBannerMessage
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WrongProxyCredentialsBannerMsg()
        {
            Text = Strings.ConnectionRefused;
            LinkText = Strings.WrongUsernameOrPasswordForProxyServer;
        }
    }
}
