using System.Globalization;

namespace TradingPlatform.BusinessLayer
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// A price of an unknown symbol: every significant decimal that a double keeps, trailing zeros dropped.
        /// </summary>
        public static string FormatPriceWithMaxPrecision(this double price) => price.ToString("0.###############", CultureInfo.InvariantCulture);
    }
}
