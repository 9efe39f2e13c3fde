namespace TradingPlatform.BusinessLayer
{
    public class OrderType
    {
        public string Id { get; set; }
        public string ConnectionId { get; set; }
        public string Name { get; set; }
        public OrderTypeBehavior Behavior { get; set; }

        /// <summary>
        /// A market order fills at the current quote of its side; any other at its own price.
        /// </summary>
        public double GetFillPrice(OrderRequestParameters requestParameters)
        {
            if (Behavior != OrderTypeBehavior.Market)
                return requestParameters.Price;

            return requestParameters.Side == Side.Buy ? requestParameters.Symbol.Ask : requestParameters.Symbol.Bid;
        }
    }
}
