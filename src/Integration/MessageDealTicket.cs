/*
 * Carries a deal ticket before any connection is chosen. Header, description, type and priority
 * are fixed in the constructor, while lines are appended with their raw values and an optional
 * formatting description. DealTicket later turns this into text for one connection.
 */
namespace TradingPlatform.BusinessLayer.Integration
{
    public class MessageDealTicket
    {
        public MessageDealTicket(
            string header,
            string description = "",
            DealTicketType dealTicketType = DealTicketType.Info,
            DealTicketPriority dealTicketPriority = DealTicketPriority.Low
        )
        {
            Header = header;
            Description = description;
            DealTicketType = dealTicketType;
            DealTicketPriority = dealTicketPriority;
        }

        public string Header { get; }
        public string Description { get; }
        public DealTicketType DealTicketType { get; }
        public DealTicketPriority DealTicketPriority { get; }

        /// <summary>
        /// When set, builds the header and description for a connection instead of the ones above.
        /// </summary>
        public IDealTicketFormatter Formatter { get; set; }

        public List<(string Name, object Value, FormattingDescription FormattingDescription)> Lines { get; } = new();

        /// <summary>
        /// Lines keep the order they are added in, and the list accepts duplicate names.
        /// </summary>
        public void AddLine(string name, object value, FormattingDescription formattingDescription = null) => Lines.Add((name, value, formattingDescription));
    }
}
