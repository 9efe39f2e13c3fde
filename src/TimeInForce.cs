/*
 * How long an order stays working, from Day to GTD.
 */
namespace TradingPlatform.BusinessLayer
{
    public enum TimeInForce
    {
        Day,
        GTC,
        IOC,
        FOK,
        GTD
    }
}
