/*
 * Builds an SFTP authentication banner for refused password login.
 */
using AlneVan.FileExplorerControl.BannerMessageControl.FtpBannerMessages;
using AlneVan.StringResources;
using System.Runtime.CompilerServices;

namespace SftpAuthenticationBanners
{
    internal class PasswordAuthNotSupportedBannerMsg : SftpAuthenticationBannerMessage
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PasswordAuthNotSupportedBannerMsg()
        {
            // The headline is the same as the other SFTP authentication banners, so only the link
            // text tells them apart.
            Text = Strings.ConnectionFailed;
            LinkText = Strings.PasswordAuthenticationNotSupported;
        }
    }
}
