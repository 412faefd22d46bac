/*
 * Names the proxy protocols a proxy setting can carry; SOCKS4 only.
 */
namespace DSUtilities.Controls
{
    public enum ProxyProtocol
    {
        SOCKS4
    }
}
