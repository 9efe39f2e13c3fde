namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// The trading sessions of a symbol or an exchange. The caller hands it in.
    /// </summary>
    public interface ISessionsContainer
    {
        TimeZone TimeZone { get; }

        /// <summary>
        /// Ticks from a period's boundary to the sessions' start.
        /// </summary>
        long GetSessionOffset(TimeZone timeZone, bool isWeekly);
    }
}
