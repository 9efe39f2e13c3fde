/*
 * Each formatting description captures a raw value when it is constructed and produces its text
 * only in Format, for the connection asked. Symbol names, order type names, volumes and prices are
 * resolved through Core's lists for that connection. When nothing matches, each falls back to the
 * raw id or to an unrounded number. Offsets and stop loss or take profit levels reuse the price
 * path, and dates are shifted from UTC into Core's selected time zone.
 */
using System.Globalization;
using TradingPlatform.ConnectionsApi;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Turns a deal ticket line's raw value into text for a connection.
    /// </summary>
    public abstract class FormattingDescription
    {
        public abstract string Format(string connectionId);

        /// <summary>
        /// Returns null when Core holds no symbol with this id for the connection.
        /// </summary>
        protected static Symbol GetSymbol(string symbolId, string connectionId) =>
            Core.Instance.GetSymbol(new GetSymbolRequestParameters { SymbolId = symbolId }, connectionId, NonFixedListDownload.IgnoreDownload);
    }

    public class SymbolNameFormattingDescription : FormattingDescription
    {
        private readonly string _symbolId;

        public SymbolNameFormattingDescription(string symbolId) => _symbolId = symbolId;

        /// <summary>
        /// Both an unknown symbol and a symbol whose Name is null show the id.
        /// </summary>
        public override string Format(string connectionId) => GetSymbol(_symbolId, connectionId)?.Name ?? _symbolId;
    }

    public class OrderTypeNameFormattingDescription : FormattingDescription
    {
        private readonly string _orderTypeId;

        public OrderTypeNameFormattingDescription(string orderTypeId) => _orderTypeId = orderTypeId;

        public override string Format(string connectionId) => Core.Instance.GetOrderType(_orderTypeId, connectionId)?.Name ?? _orderTypeId;
    }

    public class VolumeFormattingDescription : FormattingDescription
    {
        private readonly double _quantity;
        private readonly string _symbolId;

        public VolumeFormattingDescription(double quantity, string symbolId)
        {
            _quantity = quantity;
            _symbolId = symbolId;
        }

        /// <summary>
        /// Shows as many decimals as the symbol's lot step has: 0.01 gives two.
        /// </summary>
        public override string Format(string connectionId)
        {
            var symbol = GetSymbol(_symbolId, connectionId);
            // LotStep 0.1 gives "F1", so 1.37 shows as "1.4"; with no symbol, the default
            // invariant format keeps 1.37 as it is.
            return symbol == null
                ? _quantity.ToString(CultureInfo.InvariantCulture)
                : _quantity.ToString("F" + ((decimal)symbol.LotStep).Scale, CultureInfo.InvariantCulture);
        }
    }

    public class PriceFormattingDescription : FormattingDescription
    {
        private readonly double _price;
        private readonly string _symbolId;

        public PriceFormattingDescription(double price, string symbolId)
        {
            _price = price;
            _symbolId = symbolId;
        }

        /// <summary>
        /// With PricePrecision 5, 1.0845 becomes "1.08450"; with no symbol, the max-precision
        /// format gives "1.0845".
        /// </summary>
        public override string Format(string connectionId) => GetSymbol(_symbolId, connectionId)?.FormatPrice(_price) ?? _price.FormatPriceWithMaxPrecision();
    }

    /// <summary>
    /// An offset is a price distance, shown in the symbol's price precision.
    /// </summary>
    public class OffsetFormattingDescription : PriceFormattingDescription
    {
        public OffsetFormattingDescription(double offset, string symbolId)
            : base(offset, symbolId)
        {
        }
    }

    /// <summary>
    /// A stop loss or take profit is shown by its price.
    /// </summary>
    public class SlTpHolderFormattingDescription : PriceFormattingDescription
    {
        /// <summary>
        /// The holder's Price is read here, so a null holder throws NullReferenceException at
        /// construction.
        /// </summary>
        public SlTpHolderFormattingDescription(SlTpHolder holder, string symbolId)
            : base(holder.Price, symbolId)
        {
        }
    }

    public class DateTimeFormattingDescription : FormattingDescription
    {
        private readonly DateTime _dateTime;

        public DateTimeFormattingDescription(DateTime dateTime) => _dateTime = dateTime;

        /// <summary>
        /// The conversion runs on each call, so the time zone selected at that moment applies; a
        /// DateTime of Unspecified kind is taken as UTC.
        /// </summary>
        public override string Format(string connectionId) =>
            Core.Instance.TimeUtils.ConvertFromUTCToSelectedTimeZone(_dateTime).ToString(CultureInfo.InvariantCulture);
    }
}
