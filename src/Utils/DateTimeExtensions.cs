namespace TradingPlatform.BusinessLayer.Utils
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The time zone's offset from UTC at that moment.
        /// </summary>
        public static TimeSpan TimeZoned(this DateTime dateTime, TimeZone timeZone) => timeZone.TimeZoneInfo.GetUtcOffset(dateTime);
    }
}
