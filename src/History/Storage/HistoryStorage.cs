using System.Data.SQLite;
using TradingPlatform.BusinessLayer.Modules.Utilities.SQLite;
using TradingPlatform.BusinessLayer.Modules.Utilities.SQLite.Extensions;

namespace TradingPlatform.BusinessLayer.History.Storage
{
    /// <summary>
    /// The history storage in a folder: the bars of every symbol in one SQLite database file there.
    /// Times are stored as UTC ticks.
    /// </summary>
    public class HistoryStorage : SQLiteStorage, IDisposable
    {
        public const string DATABASE_FILE_NAME = "history.db";
        public const string BARS_TABLE = "bars";

        private HistoryStorage() => LogErrorAction = Core.Instance.Loggers.Log;

        /// <summary>
        /// Connects to the database file in <paramref name="folder"/>, creating its table and index when missing.
        /// </summary>
        public static HistoryStorage Create(string folder)
        {
            var storage = new HistoryStorage();
            storage.Connect(Path.Combine(folder, DATABASE_FILE_NAME));
            storage.ExecuteTransaction((connection, transaction) =>
            {
                var columns = new Dictionary<string, string>
                {
                    ["symbol_id"] = SQLiteType.VARCHAR_100,
                    ["time"] = SQLiteType.BIGINT,
                    ["open"] = SQLiteType.DOUBLE,
                    ["high"] = SQLiteType.DOUBLE,
                    ["low"] = SQLiteType.DOUBLE,
                    ["close"] = SQLiteType.DOUBLE,
                    ["volume"] = SQLiteType.DOUBLE
                };
                using (var command = connection.CreateTable(BARS_TABLE, columns).WithTransaction(transaction))
                    command.ExecuteNonQuery();
                using (var command = connection.CreateIndex("bars_symbol_time", BARS_TABLE, "symbol_id", "time").WithTransaction(transaction))
                    command.ExecuteNonQuery();
            });
            return storage;
        }

        /// <summary>
        /// The stored bars of the request's symbol from FromTime (included) to ToTime (excluded), in time order.
        /// </summary>
        /// <param name="needReload">True when the data must be loaded again from elsewhere: ForceReload is set, or nothing is stored in the range.</param>
        public List<HistoryHolder> Load(HistoryRequestParameters historyRequestParameters, out bool needReload)
        {
            var result = new List<HistoryHolder>();
            if (!historyRequestParameters.ForceReload)
                ExecuteTransaction((connection, transaction) =>
                {
                    using var command = connection.CreateCommand($"SELECT time, open, high, low, close, volume FROM {BARS_TABLE} WHERE symbol_id = ? AND time >= ? AND time < ? ORDER BY time")
                        .WithTransaction(transaction);
                    command.Parameters.Add(new SQLiteParameter { Value = historyRequestParameters.Symbol.Id });
                    command.Parameters.Add(new SQLiteParameter { Value = historyRequestParameters.FromTime.Ticks });
                    command.Parameters.Add(new SQLiteParameter { Value = historyRequestParameters.ToTime.Ticks });

                    var items = new List<IHistoryItem>();
                    using var reader = command.ExecuteReader();
                    while (reader.Read())
                        items.Add(new HistoryItemBar(new DateTime(reader.GetInt64(0), DateTimeKind.Utc), reader.GetDouble(1), reader.GetDouble(2), reader.GetDouble(3), reader.GetDouble(4), reader.GetDouble(5)));

                    if (items.Count > 0)
                        result.Add(new HistoryHolder(items, historyRequestParameters));
                });

            needReload = result.Count == 0;
            return result;
        }

        /// <summary>
        /// Each transaction opens and closes its own connection, so nothing is left open here.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
