namespace TradingPlatform.BusinessLayer.Utils
{
    public readonly record struct Interval<T>(T From, T To);

    public static class IntervalExtensions
    {
        /// <summary>
        /// Splits the range into steps of <paramref name="stepSize"/>, the last one ending at the range's end.
        /// With <paramref name="roundToStep"/>, each end first moves to the nearer step boundary.
        /// </summary>
        public static IEnumerable<Interval<DateTime>> Split(this Interval<DateTime> range, TimeSpan stepSize, bool roundToStep)
        {
            var from = range.From;
            var to = range.To;
            if (roundToStep)
            {
                from = RoundToStep(from, stepSize);
                to = RoundToStep(to, stepSize);
            }

            for (var stepFrom = from; stepFrom < to; stepFrom += stepSize)
                yield return new Interval<DateTime>(stepFrom, stepFrom + stepSize < to ? stepFrom + stepSize : to);
        }

        private static DateTime RoundToStep(DateTime dateTime, TimeSpan stepSize)
        {
            var floor = dateTime.Ticks / stepSize.Ticks * stepSize.Ticks;
            var ticks = dateTime.Ticks - floor <= floor + stepSize.Ticks - dateTime.Ticks ? floor : floor + stepSize.Ticks;
            return new DateTime(ticks, dateTime.Kind);
        }
    }
}
