/*
 * Wraps a system TimeZoneInfo and exposes it unchanged.
 */
namespace TradingPlatform.BusinessLayer
{
    public class TimeZone
    {
        public TimeZone(TimeZoneInfo timeZoneInfo) => TimeZoneInfo = timeZoneInfo;

        public TimeZoneInfo TimeZoneInfo { get; }
    }
}
