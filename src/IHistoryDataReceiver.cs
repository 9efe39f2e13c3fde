/*
 * Takes each batch of loaded history; the example's receiver only counts the bars.
 */
namespace TradingPlatform.BusinessLayer
{
    public interface IHistoryDataReceiver
    {
        void SaveHistory(HistoryHolder historyHolder);
    }
}
