/*
 * Splits a time range into consecutive history request intervals, each one base period times the
 * multiplier long. GetSteps aligns both ends of the range to step boundaries shifted by a session
 * offset, and snaps month and year periods to calendar starts. It then walks forward with
 * GetNextStep, which uses calendar arithmetic for months and years and fixed tick counts
 * otherwise, and AddMonths keeps end-of-month dates at month end. When a sessions container is
 * given, each step is shifted back by its time zone offset. Exceptions are logged, and whatever
 * steps were built before the failure are returned.
 */
using System;
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer.Utils
{
    public static class HistoryStepsCalculator
    {
        public static List<Interval<DateTime>> GetSteps(DateTime from, DateTime to, BasePeriod basePeriod, int multiplier, ISessionsContainer sessionsContainer, TimeZone timezone)
        {
            var result = new List<Interval<DateTime>>();
            try
            {
                // The offset is zero when there is no sessions container.
                var sessionOffset = sessionsContainer?.GetSessionOffset(timezone, basePeriod == BasePeriod.Week) ?? 0;
                var maxStepSize = Period.TicksInBasePeriod(basePeriod) * multiplier;
                // Integer division floors to a step boundary; with hour steps and zero offset, a
                // from of 10:25 gives 10:00.
                var startTime = from.Ticks / maxStepSize * maxStepSize + sessionOffset;
                // Starts one step past the boundary containing to, so the loops below may need to
                // pull it back.
                var endTime = (to.Ticks / maxStepSize + 1) * maxStepSize + sessionOffset;

                while (endTime < to.Ticks)
                    endTime += maxStepSize;

                if (endTime > to.Ticks)
                {
                    // Leaves endTime at the smallest boundary not earlier than to.
                    while (endTime - maxStepSize > to.Ticks)
                        endTime -= maxStepSize;
                }
                //now the end of last day is fixed, but start of first day could also be incorrect

                while (startTime > from.Ticks)
                    startTime -= maxStepSize;

                if (startTime < from.Ticks)
                {
                    // Leaves startTime at the largest boundary not later than from.
                    while (startTime + maxStepSize < from.Ticks)
                        startTime += maxStepSize;
                }
                switch (basePeriod)
                {
                    // Months and years vary in length, so tick alignment is replaced by the first
                    // day of the month or year in UTC, plus the offset; the end becomes the start
                    // of the period after to.
                    case BasePeriod.Month:
                        startTime = new DateTime(from.Year, from.Month, 1, 0, 0, 0, DateTimeKind.Utc).AddTicks(sessionOffset).Ticks; 
                        endTime = new DateTime(to.Year, to.Month, 1, 0, 0, 0, DateTimeKind.Utc).AddMonths(1).AddTicks(sessionOffset).Ticks; 
                        break;
                    case BasePeriod.Year:
                        startTime = new DateTime(from.Year, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddTicks(sessionOffset).Ticks; 
                        endTime = new DateTime(to.Year, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddYears(1).AddTicks(sessionOffset).Ticks; 
                        break;
                }

                var startDate = new DateTime(startTime, DateTimeKind.Utc);

                // take the client time zone into account

                while (startDate.Ticks < endTime)
                {
                    // Each step begins where the previous one ended, so steps are contiguous
                    // before any time zone shift.
                    var step = GetNextStep(startDate, basePeriod, multiplier);
                    startDate = step.To;

                    if (sessionsContainer != null)
                    {
                        var timeSpan = step.From.TimeZoned(sessionsContainer.TimeZone);

                        // A zero offset leaves the step unchanged; otherwise both ends move back
                        // by the same span.
                        if (timeSpan != TimeSpan.Zero)
                            step = new Interval<DateTime>(step.From - timeSpan, step.To - timeSpan);
                    }

                    result.Add(step);
                }
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
            return result;
        }

        public static Interval<DateTime> GetNextStep(DateTime date, BasePeriod basePeriod, int multiplier)
        {
            var step = Period.TicksInBasePeriod(basePeriod) * multiplier;

            var from = date;

            DateTime to;

            switch (basePeriod)
            {
                case BasePeriod.Month:
                    to = AddMonths(date, multiplier);
                    break;
                case BasePeriod.Year:
                    to = date.AddYears(multiplier);
                    break;
                default:
                    to = date.AddTicks(step);
                    break;
            }

            return new Interval<DateTime>(from, to);
        }


        public static DateTime AddMonths(DateTime date, int monthsCount)
        {
            // A last-of-month date stays at month end: Feb 28 (non-leap year) plus one month gives
            // Mar 31, whereas plain AddMonths would give Mar 28.
            if (date.Day == DateTime.DaysInMonth(date.Year, date.Month))
                return date.AddDays(1).AddMonths(monthsCount).AddDays(-1);

            return date.AddMonths(monthsCount);
        }
    }
}
