/*
 * Buy or sell; a market buy fills at the Ask, a market sell at the Bid.
 */
namespace TradingPlatform.BusinessLayer
{
    public enum Side
    {
        Buy,
        Sell
    }
}
