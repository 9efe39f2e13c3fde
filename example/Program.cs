/*
 * Registers a symbol and a limit order type for the connection "demo" in Core, builds an
 * open-order message, and has the deal ticket generator turn it into a ticket message. It then
 * formats that message for "demo" and prints the header, the description and each line. Given two
 * arguments, it runs a history import, waits until the task ends, and prints the final state and
 * the number of bars received.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Integration;

// A symbol and an order type that the connection "demo" has loaded.
const string connectionId = "demo";
// Core matches both the connection id and the symbol id, so this entry is found only when it is
// looked up for "demo".
Core.Instance.Symbols.Add(new Symbol { Id = "EURUSD", ConnectionId = connectionId, Name = "EUR/USD", PricePrecision = 5, LotStep = 0.01 });
Core.Instance.OrderTypes.Add(new OrderType { Id = "limit", ConnectionId = connectionId, Name = "Limit", Behavior = OrderTypeBehavior.Limit });

var order = new MessageOpenOrder
{
    Status = OrderStatus.Opened,
    AccountId = "account-1",
    OrderId = "42",
    SymbolId = "EURUSD",
    OrderTypeId = "limit",
    Side = Side.Buy,
    TimeInForce = TimeInForce.GTC,
    TotalQuantity = 1.5,
    Price = 1.0845,
    StopLoss = new SlTpHolder(1.08),
    LastUpdateTime = new DateTime(2026, 12, 18, 9, 30, 0, DateTimeKind.Utc)
};
// The cast throws InvalidCastException if the generator returns another message type.
var ticket = new TradingDealTicket(connectionId, (MessageTradingDealTicket)DealTicketGenerator.CreateTradingDealTicket(order));
Console.WriteLine(ticket.Header);
Console.WriteLine(ticket.Description);
foreach (var (name, text) in ticket.Lines)
    Console.WriteLine($"  {name}: {text}");

// With a history folder and a symbol id: import that symbol's bars of the last 30 days.
if (args.Length >= 2)
{
    var to = DateTime.UtcNow;
    var task = new ImportHistoryTask(new HistoryRequestParameters { Symbol = new Symbol { Id = args[1] }, FromTime = to.AddDays(-30), ToTime = to });
    var receiver = new CountingReceiver();
    var finished = new ManualResetEventSlim();
    task.TaskStateChanged += state =>
    {
        // Active and Paused leave the wait running; only these two states end it.
        if (state is HistoryTaskStateEnum.Completed or HistoryTaskStateEnum.Stopped)
            finished.Set();
    };
    using var processor = new ImportHistoryTaskProcessor(task, new HistoryDataDBProvider { PathToDataBase = args[0] }, receiver);
    task.Start();
    // Waits with no timeout until the handler sees Completed or Stopped.
    finished.Wait();
    Console.WriteLine($"Import {task.State}: {receiver.Count} bars received");
}

class CountingReceiver : IHistoryDataReceiver
{
    public int Count;

    /// <summary>
    /// Adds each received holder's item count, so Count is the total over all batches.
    /// </summary>
    public void SaveHistory(HistoryHolder historyHolder) => Count += historyHolder.History.Count;
}
