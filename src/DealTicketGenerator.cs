using TradingPlatform.BusinessLayer.Integration;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Generates a corresponding <see cref="DealTicket"/> with a proper text.
    /// </summary>
    public static class DealTicketGenerator
    {
        /// <summary>
        /// Creates a new instance of <see cref="DealTicket"/> with a **trading** type based on a <see cref="MessageOpenOrder"/>. Useful for showing up the trading activity.
        /// </summary>
        /// <param name="message">A <see cref="MessageOpenOrder"/> to create instance with.</param>
        /// <returns>A new instance of <see cref="MessageDealTicket"/>.</returns>
        public static MessageDealTicket CreateTradingDealTicket(MessageOpenOrder message)
        {
            // Only a refused order gets the Refuse type; every other status is shown as Info.
            var type = message.Status == OrderStatus.Refused ? DealTicketType.Refuse : DealTicketType.Info;

            // The header is left empty. The attached formatter builds the header and description
            // from the same message.
            var result = new MessageTradingDealTicket(string.Empty, "Trading action details", type)
            {
                Formatter = new TradingDealTicketFormatter(message),
                OrderStatus = message.Status
            };
            // Account and ID lines are always added, even when empty.
            result.AddLine("Account", message.AccountId);
            result.AddLine("ID", message.OrderId);

            // Optional identifiers get a line only when they are present.
            if (!string.IsNullOrEmpty(message.PositionId))
                result.AddLine("Position ID", message.PositionId);

            if (!string.IsNullOrEmpty(message.GroupId))
                result.AddLine("Group ID", message.GroupId);

            // Values are added raw, together with a description of how to format them against the
            // symbol.
            result.AddLine("Symbol", message.SymbolId, new SymbolNameFormattingDescription(message.SymbolId));

            result.AddLine("Quantity", message.TotalQuantity, new VolumeFormattingDescription(message.TotalQuantity, message.SymbolId));

            result.AddLine("Side", message.Side.ToString());

            result.AddLine("Order type", message.OrderTypeId, new OrderTypeNameFormattingDescription(message.OrderTypeId));

            result.AddLine("Time in force", message.TimeInForce.ToString());

            if (!string.IsNullOrEmpty(message.OriginalStatus))
                result.AddLine("Original status", message.OriginalStatus);

            // The expiration line is added only for GTD orders.
            if (message.TimeInForce == TimeInForce.GTD)
                result.AddLine("Expiration time", message.ExpirationTime, new DateTimeFormattingDescription(message.ExpirationTime));

            // A price, trigger or offset that is zero or NaN is treated as absent, and no line is
            // added for it.
            if (!double.IsNaN(message.Price) && message.Price != 0)
                result.AddLine("Price", message.Price, new PriceFormattingDescription(message.Price, message.SymbolId));

            if (!double.IsNaN(message.TriggerPrice) && message.TriggerPrice != 0)
                result.AddLine("Trigger", message.TriggerPrice, new PriceFormattingDescription(message.TriggerPrice, message.SymbolId));

            if (!double.IsNaN(message.TrailOffset) && message.TrailOffset != 0)
                result.AddLine("Trail offset", message.TrailOffset, new OffsetFormattingDescription(message.TrailOffset, message.SymbolId));

            if (message.StopLoss != null)
            {
                // A trailing stop gets its own label because its level follows the best price.
                if (message.StopLoss.IsTrailing)
                    result.AddLine("Stop loss relatively best price", message.StopLoss, new SlTpHolderFormattingDescription(message.StopLoss, message.SymbolId));
                else
                    result.AddLine("Stop loss", message.StopLoss, new SlTpHolderFormattingDescription(message.StopLoss, message.SymbolId));
            }

            if (message.TakeProfit != null)
                result.AddLine("Take profit", message.TakeProfit, new SlTpHolderFormattingDescription(message.TakeProfit, message.SymbolId));

            // DateTime.MinValue means no update time, so the line is skipped.
            if (message.LastUpdateTime != DateTime.MinValue)
                result.AddLine("Updated", message.LastUpdateTime, new DateTimeFormattingDescription(message.LastUpdateTime));

            // Filled quantity is listed only for filled and partially filled orders.
            if (message.Status is OrderStatus.Filled or OrderStatus.PartiallyFilled)
                result.AddLine("Filled", message.FilledQuantity, new VolumeFormattingDescription(message.FilledQuantity, message.SymbolId));

            // The comment is added last and only when present.
            if (!string.IsNullOrEmpty(message.Comment))
                result.AddLine("Comment", message.Comment);

            return result;
        }

        /// <summary>
        /// Creates a new instance of <see cref="DealTicket"/> with an <see cref="DealTicketType.Info"/> type.
        /// </summary>
        /// <param name="header">Header of a deal ticket.</param>
        /// <param name="text">Main text of a deal ticket.</param>
        public static MessageDealTicket CreateInfoDealTicket(string header, string text) => new(header, text, DealTicketType.Info);

        /// <summary>
        /// Creates a new instance of <see cref="DealTicket"/> with an <see cref="DealTicketType.Warning"/> type.
        /// </summary>
        /// <param name="header">Header of a deal ticket.</param>
        /// <param name="text">Main text of a deal ticket.</param>
        public static MessageDealTicket CreateWarningDealTicket(string header, string text) => new(header, text, DealTicketType.Warning);

        /// <summary>
        /// Creates a new instance of <see cref="DealTicket"/> with an <see cref="DealTicketType.Refuse"/> type and a default header.
        /// </summary>
        /// <param name="refuse">Main text of a deal ticket.</param>
        public static MessageDealTicket CreateRefuseDealTicket(string refuse) => CreateRefuseDealTicket("Request has been rejected", refuse);

        /// <summary>
        /// Creates a new instance of <see cref="DealTicket"/> with an <see cref="DealTicketType.Refuse"/> type.
        /// </summary>
        /// <param name="header">Header of a deal ticket.</param>
        /// <param name="refuse">Main text of a deal ticket.</param>
        public static MessageDealTicket CreateRefuseDealTicket(string header, string refuse) => new(header, refuse, DealTicketType.Refuse);

        /// <summary>
        /// Creates a new instance of <see cref="DealTicket"/> with an <see cref="DealTicketType.Info"/> type.
        /// </summary>
        /// <param name="header">Header of a deal ticket.</param>
        /// <param name="description">Main text of a deal ticket.</param>
        public static MessageDealTicket CreateTradingDealTicket(string header, string description) => new MessageTradingDealTicket(header, description, DealTicketType.Info);
    }
}
