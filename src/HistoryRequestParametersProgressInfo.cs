using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Contains progress information for history requests.
    /// </summary>
    public class HistoryRequestParametersProgressInfo : IProgress<float>
    {
        /// <summary>
        /// Gets the progress value of the accomplished item division operation.
        /// </summary>
        /// <value>
        /// The progress value.
        /// </value>
        public float ProgressValue { get; private set; }

        /// <summary>
        /// Reports a progress update.
        /// </summary>
        /// <param name="value">The value of the updated progress.</param>
        public void Report(float value)
        {
            ProgressValue = value;
        }
    }
}
