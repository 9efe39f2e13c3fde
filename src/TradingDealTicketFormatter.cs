/*
 * Builds the header and a one-line description for a deal ticket about an order update, and
 * defines a ticket type that also treats a refused order status as a refusal. The formatter keeps
 * the order message. It looks up the order type and the symbol for the given connection only when
 * formatting, and uses the raw ids when either lookup finds nothing.
 */
using System.Globalization;
using System.Runtime.Serialization;
using TradingPlatform.BusinessLayer.Integration;
using TradingPlatform.ConnectionsApi;

namespace TradingPlatform.BusinessLayer
{
    [DataContract(Name = "TradingDealTicket", Namespace = "TradingPlatform")]
    public class TradingDealTicket : DealTicket
    {
        private readonly OrderStatus _orderStatus;
        public OrderStatus OrderStatus => _orderStatus;

        /// <summary>
        /// A ticket counts as a refusal either through its own type or because the order it reports
        /// was refused.
        /// </summary>
        public override bool IsRefuse => base.IsRefuse || this.OrderStatus == OrderStatus.Refused;

        public TradingDealTicket(string connectionId, MessageTradingDealTicket message)
            : base(connectionId, message)
        {
            _orderStatus = message.OrderStatus;
        }
    }

    public class TradingDealTicketFormatter : IDealTicketFormatter
    {
        private readonly MessageOpenOrder _message;

        public TradingDealTicketFormatter(MessageOpenOrder message)
        {
            _message = message;
        }

        public string FormatHeader(string connectionId)
        {
            var orderType = Core.Instance.GetOrderType(_message.OrderTypeId, connectionId);
            var orderTypeName = orderType?.Name ?? _message.OrderTypeId;

            // Any status other than the six listed gives an empty header.
            return _message.Status switch
            {
                OrderStatus.Opened => $"{orderTypeName} opened",
                OrderStatus.PartiallyFilled => $"Partially filled {orderTypeName} order",
                OrderStatus.Filled => $"{orderTypeName} filled",
                OrderStatus.Cancelled => $"{orderTypeName} cancelled",
                OrderStatus.Refused => $"{orderTypeName} refused",
                OrderStatus.Inactive => $"{orderTypeName} inactivated",
                _ => string.Empty
            };
        }

        public string FormatDescription(string connectionId)
        {
            var status = _message.Status switch
            {
                OrderStatus.PartiallyFilled => "updated",
                OrderStatus.Filled => "updated",
                OrderStatus.Cancelled => "cancelled",
                _ => "open",
            };
            // Without an update time, the status word is dropped as well. With one, it becomes,
            // for example, ", updated, " followed by the time in the selected time zone, formatted
            // in the invariant culture.
            status = _message.LastUpdateTime != DateTime.MinValue
                ? ", " + status + ", " + Core.Instance.TimeUtils.ConvertFromUTCToSelectedTimeZone(_message.LastUpdateTime).ToString(CultureInfo.InvariantCulture)
                : string.Empty;

            var symbolName = _message.SymbolId;
            var requestParameters = new GetSymbolRequestParameters { SymbolId = _message.SymbolId };
            var symbol = Core.Instance.GetSymbol(requestParameters, connectionId, NonFixedListDownload.IgnoreDownload);
            if (symbol != null)
                symbolName = symbol.Name;

            // The price part is empty when the price is NaN or zero. Otherwise it is formatted by
            // the symbol, or by the max-precision formatter when there is no symbol.
            var price = !double.IsNaN(_message.Price) && (_message.Price != 0) ? symbol?.FormatPrice(_message.Price) ?? _message.Price.FormatPriceWithMaxPrecision() ?? "Other" : string.Empty;
            // Side, order type id, symbol name, total quantity and price are joined by commas, and
            // the status suffix brings its own leading comma.
            return $"{_message.Side}, {_message.OrderTypeId}, {symbolName}, {_message.TotalQuantity}, {price}{status}";
        }
    }
}
