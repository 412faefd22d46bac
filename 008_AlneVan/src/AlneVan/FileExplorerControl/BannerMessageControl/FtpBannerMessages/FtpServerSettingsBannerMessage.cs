/*
 * Base of the banners that report wrong FTP server settings, such as rejected credentials.
 */
namespace AlneVan.FileExplorerControl.BannerMessageControl.FtpBannerMessages
{
    public class FtpServerSettingsBannerMessage : BannerMessage
    {
    }
}
