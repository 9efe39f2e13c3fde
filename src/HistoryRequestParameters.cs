/*
 * Describes one history request: the symbol, the time range, a reload flag and a cancellation
 * token.
 */
namespace TradingPlatform.BusinessLayer
{
    public class HistoryRequestParameters
    {
        public Symbol Symbol { get; set; }
        public DateTime FromTime { get; set; }
        public DateTime ToTime { get; set; }
        /// <summary>
        /// When true, HistoryStorage.Load skips the database and reports that a reload is needed.
        /// </summary>
        public bool ForceReload { get; set; }
        public CancellationToken CancellationToken { get; set; }

        /// <summary>
        /// A new instance with the same values.
        /// </summary>
        public HistoryRequestParameters Copy => (HistoryRequestParameters)MemberwiseClone();
    }
}
