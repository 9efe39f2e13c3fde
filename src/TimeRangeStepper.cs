namespace TradingPlatform.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Utils;


    /// <summary>
    ///     Represent a stepper that splits a time range into steps with the specified size.
    /// </summary>
    public class TimeRangeStepper : IHistoryStepper
    {
        private readonly TimeSpan stepSize;
        private IEnumerator<Interval<DateTime>> stepsEnumerator;
        private int currentStepIndex;

        /// <summary>
        ///     Initializes a new instance of the <see cref="TimeRangeStepper" /> class.
        /// </summary>
        /// <param name="from">The from.</param>
        /// <param name="to">To.</param>
        /// <param name="stepSize">Size of the step.</param>
        /// <param name="roundToStep">
        ///     If true - range will be rounded to floor or ceiling based on
        ///     distance between new and old values
        /// </param>
        public TimeRangeStepper(DateTime from, DateTime to, TimeSpan stepSize, bool roundToStep = false)
            : this(new Interval<DateTime>(from, new DateTime(Math.Min(to.Ticks, Core.Instance.TimeUtils.DateTimeUtcNow.Ticks), to.Kind)), stepSize,
                roundToStep)
        {
        }


        /// <summary>
        ///     Initializes a new instance of the <see cref="TimeRangeStepper" /> class.
        /// </summary>
        /// <param name="range">The range.</param>
        /// <param name="stepSize">Size of the step.</param>
        /// <param name="roundToStep">
        ///     If true - range will be rounded to floor or ceiling based on
        ///     distance between new and old values
        /// </param>
        public TimeRangeStepper(Interval<DateTime> range, TimeSpan stepSize, bool roundToStep = false)
        {
            Range = range;
            this.stepSize = stepSize;
            ReRange(roundToStep);
        }


        /// <summary>
        ///     Gets a value indicating the range.
        /// </summary>
        public Interval<DateTime> Range { get; }

        /// <summary>
        ///     Gets the current step.
        /// </summary>
        public Interval<DateTime> CurrentStep => stepsEnumerator.Current;

        /// <summary>
        ///     Gets the progress in percent.
        /// </summary>
        public int ProgressPercent => (int)((double)(currentStepIndex + 1) / StepsCount * 100d);

        /// <summary>
        ///     Gets the count of steps.
        /// </summary>
        /// <value>The count of steps.</value>
        public int StepsCount { get; private set; }


        /// <summary>
        ///     Moves to the next step.
        /// </summary>
        /// <returns>True if there is a next step.</returns>
        public bool MoveNext()
        {
            bool moved = stepsEnumerator.MoveNext();
            if (moved)
                currentStepIndex++;
            return moved;
        }


        private void ReRange(bool roundToStep)
        {
            currentStepIndex = -1;
            List<Interval<DateTime>> steps = Range.Split(
                   stepSize, roundToStep).ToList();
            stepsEnumerator = steps.GetEnumerator();
            StepsCount = steps.Count;
        }
    }
}
