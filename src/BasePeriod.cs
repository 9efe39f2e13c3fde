/*
 * The base units a period is measured in, from second to year.
 */
namespace TradingPlatform.BusinessLayer
{
    public enum BasePeriod
    {
        Second,
        Minute,
        Hour,
        Day,
        Week,
        Month,
        Year
    }
}
