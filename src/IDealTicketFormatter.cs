/*
 * Contract that produces a ticket's header and description text from a connection identifier.
 */
namespace TradingPlatform.BusinessLayer
{
    public interface IDealTicketFormatter
    {
        string FormatHeader(string connectionId);
        string FormatDescription(string connectionId);
    }
}
