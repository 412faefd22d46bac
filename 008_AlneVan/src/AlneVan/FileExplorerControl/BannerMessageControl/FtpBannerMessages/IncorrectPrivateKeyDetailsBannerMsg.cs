/*
 * Builds an SFTP authentication banner about a rejected private key; its constructor only assigns
 * two inherited text properties from resource strings.
 */
using AlneVan.StringResources;
using System.Runtime.CompilerServices;

namespace AlneVan.FileExplorerControl.BannerMessageControl.FtpBannerMessages
{
    public class IncorrectPrivateKeyDetailsBannerMsg : SftpAuthenticationBannerMessage
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IncorrectPrivateKeyDetailsBannerMsg()
        {
            Text = Strings.ConnectionFailed;
            LinkText = Strings.IncorrectPrivateKeyDetails;
        }
    }
}
