/*
 * The states an order can be reported in, from Unknown to Inactive.
 */
namespace TradingPlatform.BusinessLayer
{
    public enum OrderStatus
    {
        Unknown,
        Opened,
        PartiallyFilled,
        Filled,
        Cancelled,
        Refused,
        Inactive
    }
}
