/*
 * Deal ticket message that adds an order status, and passes header, description, type and priority
 * to the base constructor.
 */
namespace TradingPlatform.BusinessLayer.Integration
{
    public class MessageTradingDealTicket : MessageDealTicket
    {
        public MessageTradingDealTicket(
            string header,
            string description = "",
            DealTicketType dealTicketType = DealTicketType.Info,
            DealTicketPriority dealTicketPriority = DealTicketPriority.Low
        )
            : base(header, description, dealTicketType, dealTicketPriority)
        {
        }
        /// <summary>
        /// Init-only, so it can be set only in an object initializer.
        /// </summary>
        public OrderStatus OrderStatus { get; init; }
    }
}
