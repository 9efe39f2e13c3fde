/*
 * Has no members; it carries nothing beyond its type.
 */
namespace TradingPlatform.BusinessLayer
{
    public class LoggerEvent
    {
    }
}
