/*
 * Builds an SFTP authentication banner asking for both login methods, sharing the
 * connection-failed headline used by the other authentication banners.
 */
using AlneVan.StringResources;
using System.Runtime.CompilerServices;

namespace AlneVan.FileExplorerControl.BannerMessageControl.FtpBannerMessages
{
    public class PartialAuthenticationBannerMsg : SftpAuthenticationBannerMessage
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PartialAuthenticationBannerMsg()
        {
            Text = Strings.ConnectionFailed;
            LinkText = Strings.PleaseSelectBothAuthenticationMethods;
        }
    }
}
