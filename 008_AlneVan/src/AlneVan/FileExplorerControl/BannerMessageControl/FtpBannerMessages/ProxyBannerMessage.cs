/*
 * Base of the banners that report a problem with the proxy server.
 */
namespace AlneVan.FileExplorerControl.BannerMessageControl.FtpBannerMessages
{
    public class ProxyBannerMessage : BannerMessage
    {
    }
}
