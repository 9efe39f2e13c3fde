/*
 * Logger event type for strategies; it adds no members to LoggerEvent.
 */
namespace TradingPlatform.BusinessLayer
{
    public class StrategyLoggerEvent : LoggerEvent
    {
    }
}
