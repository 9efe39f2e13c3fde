using TradingPlatform.ConnectionsApi;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// The platform's single entry point: what the connections have loaded, logging and time.
    /// </summary>
    public class Core
    {
        public static Core Instance { get; } = new();

        public Loggers Loggers { get; } = new();
        public TimeUtils TimeUtils { get; } = new();

        public List<Symbol> Symbols { get; } = new();
        public List<OrderType> OrderTypes { get; } = new();

        /// <summary>
        /// The connection's symbol with the requested id, or null. Only what Core already holds is read.
        /// </summary>
        public Symbol GetSymbol(GetSymbolRequestParameters requestParameters, string connectionId, NonFixedListDownload nonFixedListDownload) =>
            Symbols.FirstOrDefault(s => s.ConnectionId == connectionId && s.Id == requestParameters.SymbolId);

        public OrderType GetOrderType(string orderTypeId, string connectionId) =>
            OrderTypes.FirstOrDefault(o => o.ConnectionId == connectionId && o.Id == orderTypeId);
    }
}
