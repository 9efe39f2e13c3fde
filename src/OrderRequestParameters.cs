/*
 * An order being set up, plus the setting names a balance calculator is notified with when the
 * quantity or the side changes.
 */
namespace TradingPlatform.BusinessLayer
{
    public class OrderRequestParameters
    {
        public const string QUANTITY_SETTING = "Quantity";
        public const string SIDE_SETTING = "Side";

        public Symbol Symbol { get; set; }
        public OrderType OrderType { get; set; }
        public Side Side { get; set; }
        public double Price { get; set; }
    }
}
