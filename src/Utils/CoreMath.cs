namespace TradingPlatform.BusinessLayer.Utils
{
    public static class CoreMath
    {
        /// <summary>
        /// Rounds down to a whole number of increments. Decimal arithmetic keeps 0.3 with 0.1 at 0.3.
        /// </summary>
        public static double FloorToIncrement(double value, double increment) =>
            (double)(Math.Floor((decimal)value / (decimal)increment) * (decimal)increment);

        public static bool IsNanOrDefault(this double value) => double.IsNaN(value) || value == default;
    }
}
