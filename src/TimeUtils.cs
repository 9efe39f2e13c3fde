/*
 * Keeps the display time zone, which is UTC unless set, and converts UTC times into whichever zone
 * is selected at the time of the call.
 */
namespace TradingPlatform.BusinessLayer
{
    public class TimeUtils
    {
        public DateTime DateTimeUtcNow => DateTime.UtcNow;

        public TimeZone SelectedTimeZone { get; set; } = new(TimeZoneInfo.Utc);

        public DateTime ConvertFromUTCToSelectedTimeZone(DateTime dateTime) => TimeZoneInfo.ConvertTimeFromUtc(dateTime, SelectedTimeZone.TimeZoneInfo);
    }
}
