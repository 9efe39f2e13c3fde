/*
 * Pairs loaded history items with the request they answer. Both references are kept as passed, so
 * later changes to the list show through.
 */
namespace TradingPlatform.BusinessLayer
{
    public class HistoryHolder
    {
        public HistoryHolder(IList<IHistoryItem> history, HistoryRequestParameters historyRequestParameters)
        {
            History = history;
            HistoryRequestParameters = historyRequestParameters;
        }

        public IList<IHistoryItem> History { get; }
        public HistoryRequestParameters HistoryRequestParameters { get; }
    }
}
