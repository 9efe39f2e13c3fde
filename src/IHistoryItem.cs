/*
 * The shape every history item shares: only its time.
 */
namespace TradingPlatform.BusinessLayer
{
    public interface IHistoryItem
    {
        DateTime Time { get; }
    }
}
