/*
 * How an order type fills; GetFillPrice uses the quote only for Market.
 */
namespace TradingPlatform.BusinessLayer
{
    public enum OrderTypeBehavior
    {
        Market,
        Limit,
        Stop
    }
}
