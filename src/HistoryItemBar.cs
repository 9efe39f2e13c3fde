/*
 * One bar with open, high, low, close and volume; as a record it compares by value.
 */
namespace TradingPlatform.BusinessLayer
{
    public record HistoryItemBar(DateTime Time, double Open, double High, double Low, double Close, double Volume) : IHistoryItem;
}
