namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A number setting with a link beside it, such as the order total.
    /// </summary>
    public class SettingItemDoubleWithLink : SettingItem
    {
        public const string TOTAL_SETTING = "Total";

        public Action<object> LinkAction { get; set; }
        public string LinkText { get; set; }

        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public double Increment { get; set; }
        public int DecimalPlaces { get; set; }
        public string Dimension { get; set; }
    }
}
