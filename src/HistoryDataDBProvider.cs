namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Provides history loaded from a local history storage.
    /// </summary>
    public class HistoryDataDBProvider : IHistoryDataProvider
    {
        /// <summary>
        /// Specifies folder for history storage
        /// </summary>
        public string PathToDataBase { get; set; }

        /// <summary>
        /// Loads history for <paramref name="historyRequestParameters"/> within the current step of <paramref name="historyStepper"/>.
        /// </summary>
        /// <param name="historyRequestParameters"><see cref="HistoryRequestParameters"/> to be loaded.</param>
        /// <param name="historyStepper"><see cref="IHistoryStepper"/> to be used.</param>
        /// <returns>History holder, which contains loaded history if any, empty otherwise; null if <see cref="PathToDataBase"/> is not set.</returns>
        public HistoryHolder GetHistory(HistoryRequestParameters historyRequestParameters, IHistoryStepper historyStepper)
        {
            // The stepper must be the TimeRangeStepper that GetStepper returns. The current step's
            // range replaces the requested range.
            var timeRangeStepper = historyStepper as TimeRangeStepper;

            var hrp = historyRequestParameters.Copy;
            hrp.FromTime = timeRangeStepper.CurrentStep.From;
            hrp.ToTime = timeRangeStepper.CurrentStep.To;

            if (string.IsNullOrEmpty(PathToDataBase))
                return null;

            var list = new List<IHistoryItem>();

            try
            {
                // A new storage is opened and disposed for each step, so one day's load never
                // shares an open storage with another.
                using (var hs = History.Storage.HistoryStorage.Create(PathToDataBase))
                {
                    // ForceReload is cleared on a second copy, so the holder returned keeps the
                    // caller's value.
                    var hrpCopy = hrp.Copy;
                    hrpCopy.ForceReload = false;
                    // Each loaded part contributes its History, and all of them are flattened into
                    // one list.
                    list.AddRange(hs.Load(hrpCopy, out var _).SelectMany(i => i.History));
                }
            }
            catch (Exception ex)
            {
                // A failed load is logged, not thrown. The step still yields a holder, whose list
                // may be empty.
                Core.Instance.Loggers.Log(ex);
            }

            return new HistoryHolder(list, hrp);
        }

        /// <summary>
        /// Splits the requested range into one-day steps.
        /// </summary>
        public IHistoryStepper GetStepper(HistoryRequestParameters historyRequestParameters) => new TimeRangeStepper(historyRequestParameters.FromTime, historyRequestParameters.ToTime, TimeSpan.FromDays(1));
    }
}
