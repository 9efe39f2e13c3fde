/*
 * A flat order message that refers to the account, symbol, order type and related objects by id.
 * It carries status, side, time in force, quantities, prices, stop loss and take profit levels,
 * and timing, and every property is settable with no validation.
 */
namespace TradingPlatform.BusinessLayer.Integration
{
    public class MessageOpenOrder
    {
        public OrderStatus Status { get; set; }
        public string OriginalStatus { get; set; }
        public string AccountId { get; set; }
        public string OrderId { get; set; }
        public string PositionId { get; set; }
        public string GroupId { get; set; }
        public string SymbolId { get; set; }
        public string OrderTypeId { get; set; }
        public Side Side { get; set; }
        public TimeInForce TimeInForce { get; set; }
        public DateTime ExpirationTime { get; set; }
        public double TotalQuantity { get; set; }
        public double FilledQuantity { get; set; }
        public double Price { get; set; }
        public double TriggerPrice { get; set; }
        public double TrailOffset { get; set; }
        /// <summary>
        /// Null when no level is set, as the example leaves TakeProfit.
        /// </summary>
        public SlTpHolder StopLoss { get; set; }
        public SlTpHolder TakeProfit { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public string Comment { get; set; }
    }
}
