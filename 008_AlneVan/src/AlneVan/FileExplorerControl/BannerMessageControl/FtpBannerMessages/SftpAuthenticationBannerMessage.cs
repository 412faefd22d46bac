/*
 * Base of the banners that report a failed SFTP authentication.
 */
namespace AlneVan.FileExplorerControl.BannerMessageControl.FtpBannerMessages
{
    public class SftpAuthenticationBannerMessage : BannerMessage
    {
    }
}
