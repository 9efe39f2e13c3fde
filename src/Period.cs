namespace TradingPlatform.BusinessLayer
{
    public static class Period
    {
        /// <summary>
        /// Ticks in one period. A month counts 30 days and a year 365, since their real length varies.
        /// </summary>
        public static long TicksInBasePeriod(BasePeriod basePeriod) => basePeriod switch
        {
            BasePeriod.Second => TimeSpan.TicksPerSecond,
            BasePeriod.Minute => TimeSpan.TicksPerMinute,
            BasePeriod.Hour => TimeSpan.TicksPerHour,
            BasePeriod.Day => TimeSpan.TicksPerDay,
            BasePeriod.Week => 7 * TimeSpan.TicksPerDay,
            BasePeriod.Month => 30 * TimeSpan.TicksPerDay,
            BasePeriod.Year => 365 * TimeSpan.TicksPerDay,
            _ => throw new ArgumentOutOfRangeException(nameof(basePeriod))
        };
    }
}
