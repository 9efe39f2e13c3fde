/*
 * Tests how HistoryStepsCalculator splits a range into steps aligned to the base period, steps by
 * months, and shifts step boundaries by the sessions container's time zone and offset. Sessions is
 * a stub that returns a fixed zone and offset.
 */
using TradingPlatform.BusinessLayer.Utils;
using Xunit;

namespace TradingPlatform.BusinessLayer.Tests
{
    public class HistoryStepsCalculatorTests
    {
        private static readonly TimeZone Utc = new(TimeZoneInfo.Utc);

        private class Sessions : ISessionsContainer
        {
            public TimeZone TimeZone { get; init; } = Utc;
            public TimeSpan Offset { get; init; }

            /// <summary>
            /// Ignores its arguments and returns the fixed offset in ticks.
            /// </summary>
            public long GetSessionOffset(TimeZone timeZone, bool isWeekly) => Offset.Ticks;
        }

        private static DateTime Date(int month, int day, int hour = 0) => new(2024, month, day, hour, 0, 0, DateTimeKind.Utc);

        private static List<Interval<DateTime>> Days(params (DateTime From, DateTime To)[] steps) => steps.Select(s => new Interval<DateTime>(s.From, s.To)).ToList();

        [Fact]
        public void DayStepsCoverTheRange()
        {
            // 10:00 on March 1 to 10:00 on March 3 is widened to whole days, so a third step
            // ending March 4 covers the end time.
            var steps = HistoryStepsCalculator.GetSteps(Date(3, 1, 10), Date(3, 3, 10), BasePeriod.Day, 1, new Sessions(), Utc);

            Assert.Equal(Days((Date(3, 1), Date(3, 2)), (Date(3, 2), Date(3, 3)), (Date(3, 3), Date(3, 4))), steps);
        }

        [Fact]
        public void MonthStepsRunFromTheFirstToAfterTheLastMonth()
        {
            // Month steps start on the first of January and run through the first of April to
            // cover March 10.
            var steps = HistoryStepsCalculator.GetSteps(Date(1, 15), Date(3, 10), BasePeriod.Month, 1, new Sessions(), Utc);

            Assert.Equal(Days((Date(1, 1), Date(2, 1)), (Date(2, 1), Date(3, 1)), (Date(3, 1), Date(4, 1))), steps);
            // GetNextStep adds 4 hours to the given start without aligning it to a period
            // boundary.
            Assert.Equal(new Interval<DateTime>(Date(3, 1, 8), Date(3, 1, 12)), HistoryStepsCalculator.GetNextStep(Date(3, 1, 8), BasePeriod.Hour, 4));
        }

        [Fact]
        public void AddMonthsKeepsTheLastDayOfAMonth()
        {
            // 2024 is a leap year: January 31 plus one month gives February 29, and February 29,
            // as a last day, gives March 31, while the 15th stays the 15th.
            Assert.Equal(Date(2, 29), HistoryStepsCalculator.AddMonths(Date(1, 31), 1));
            Assert.Equal(Date(3, 31), HistoryStepsCalculator.AddMonths(Date(2, 29), 1));
            Assert.Equal(Date(2, 15), HistoryStepsCalculator.AddMonths(Date(1, 15), 1));
        }

        [Fact]
        public void SessionsZoneAndOffsetMoveTheSteps()
        {
            var plusTwo = new TimeZone(TimeZoneInfo.CreateCustomTimeZone("UTC+2", TimeSpan.FromHours(2), "UTC+2", "UTC+2"));
            // In a +2 zone, the session day starts at 22:00 UTC on the day before.
            var zoned = HistoryStepsCalculator.GetSteps(Date(3, 1, 10), Date(3, 2, 10), BasePeriod.Day, 1, new Sessions { TimeZone = plusTwo }, Utc);
            Assert.Equal(Days((Date(2, 29, 22), Date(3, 1, 22)), (Date(3, 1, 22), Date(3, 2, 22))), zoned);

            // A one-hour offset moves the boundaries to 01:00 UTC; the end at 10:00 on March 2
            // falls after 01:00, so a second step runs to March 3.
            var offset = HistoryStepsCalculator.GetSteps(Date(3, 1, 10), Date(3, 2, 10), BasePeriod.Day, 1, new Sessions { Offset = TimeSpan.FromHours(1) }, Utc);
            Assert.Equal(Days((Date(3, 1, 1), Date(3, 2, 1)), (Date(3, 2, 1), Date(3, 3, 1))), offset);
        }

        [Fact]
        public void NoSessionsContainerGivesUnshiftedSteps()
        {
            // Without a sessions container, steps fall on plain UTC midnights.
            var steps = HistoryStepsCalculator.GetSteps(Date(3, 1, 10), Date(3, 2, 10), BasePeriod.Day, 1, null, Utc);

            Assert.Equal(Days((Date(3, 1), Date(3, 2)), (Date(3, 2), Date(3, 3))), steps);
        }
    }
}
