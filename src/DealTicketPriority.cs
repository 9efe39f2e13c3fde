/*
 * Two priority levels, Low and High, for deal tickets.
 */
namespace TradingPlatform.BusinessLayer
{
    public enum DealTicketPriority
    {
        Low,
        High
    }
}
