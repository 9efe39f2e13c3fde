/*
 * A traded instrument as one connection loads it. It holds ids, a display name, price precision,
 * lot sizing, quotes and a quoting currency, which formatting and order calculations read.
 */
using System.Globalization;

namespace TradingPlatform.BusinessLayer
{
    public class Symbol
    {
        public string Id { get; set; }
        public string ConnectionId { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Decimals that a price of this symbol is shown with.
        /// </summary>
        public int PricePrecision { get; set; }

        public double LotSize { get; set; } = 1;
        public double LotStep { get; set; } = 1;
        public Asset QuotingCurrency { get; set; }

        /// <summary>
        /// Quotes start as NaN, so a market fill price read before they are set is NaN.
        /// </summary>
        public double Bid { get; set; } = double.NaN;
        public double Ask { get; set; } = double.NaN;

        public string FormatPrice(double price) => price.ToString("F" + PricePrecision, CultureInfo.InvariantCulture);
    }
}
