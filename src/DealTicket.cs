/*
 * Builds the text of a deal ticket message for one connection, all at once in the constructor. The
 * header, the description and every line's text are computed right away, so later changes to
 * Core's symbols or time zone do not alter an existing ticket.
 */
using System.Globalization;
using TradingPlatform.BusinessLayer.Integration;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A deal ticket as shown for one connection: the message's lines formatted for it.
    /// </summary>
    public class DealTicket
    {
        public string ConnectionId { get; }
        public string Header { get; }
        public string Description { get; }
        public DealTicketType DealTicketType { get; }
        public List<(string Name, string Text)> Lines { get; }

        public virtual bool IsRefuse => DealTicketType == DealTicketType.Refuse;

        public DealTicket(string connectionId, MessageDealTicket message)
        {
            ConnectionId = connectionId;
            // A formatter that returns null falls back to the message's own header, just as a
            // missing formatter does.
            Header = message.Formatter?.FormatHeader(connectionId) ?? message.Header;
            Description = message.Formatter?.FormatDescription(connectionId) ?? message.Description;
            DealTicketType = message.DealTicketType;
            Lines = message.Lines
                .Select(l => (l.Name, l.FormattingDescription?.Format(connectionId) ?? Convert.ToString(l.Value, CultureInfo.InvariantCulture)))
                .ToList();
        }
    }
}
