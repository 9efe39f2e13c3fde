/*
 * An option passed to Core.GetSymbol, whose lookup does not read it.
 */
namespace TradingPlatform.ConnectionsApi
{
    public enum NonFixedListDownload
    {
        IgnoreDownload
    }
}
