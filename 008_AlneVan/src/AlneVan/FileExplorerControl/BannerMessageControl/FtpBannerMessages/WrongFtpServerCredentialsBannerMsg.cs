/*
 * Builds an FTP server settings banner with a connection-refused headline and link text about the
 * server username or password; construction only assigns these two inherited properties.
 */
using AlneVan.StringResources;
using System.Runtime.CompilerServices;

namespace AlneVan.FileExplorerControl.BannerMessageControl.FtpBannerMessages
{
    /// <summary>
    /// This banner gets shown when we have a valid address, but invalid user credentials
    /// </summary>
    public class WrongFtpServerCredentialsBannerMsg : FtpServerSettingsBannerMessage
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WrongFtpServerCredentialsBannerMsg()
        {
            Text = Strings.ConnectionRefused;
            LinkText = Strings.WrongUsernameOrPasswordForFtpServer;
        }
    }
}
