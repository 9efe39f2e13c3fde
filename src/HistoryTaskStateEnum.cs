/*
 * The task states; the example treats Completed or Stopped as the end.
 */
namespace TradingPlatform.BusinessLayer
{
    public enum HistoryTaskStateEnum
    {
        Created,
        Active,
        Paused,
        Stopped,
        Completed
    }
}
