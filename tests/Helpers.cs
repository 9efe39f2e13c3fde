using TradingPlatform.BusinessLayer.History.Storage;
using TradingPlatform.BusinessLayer.Modules.Utilities.SQLite.Extensions;
using Xunit;

// Core.Instance and Console.Error are shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TradingPlatform.BusinessLayer.Tests
{
    internal static class Helpers
    {
        /// <summary>
        /// A new folder whose history storage holds a bar of <paramref name="symbolId"/> at each time, closing at its index.
        /// </summary>
        public static string CreateHistoryFolder(string symbolId, IList<DateTime> times)
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            using var storage = HistoryStorage.Create(folder);
            storage.ExecuteTransaction((connection, transaction) =>
            {
                using var command = connection.CreateCommandN(times.Count, 7, "INSERT INTO bars (symbol_id, time, open, high, low, close, volume) VALUES")
                    .WithTransaction(transaction);
                for (var i = 0; i < times.Count; i++)
                {
                    object[] values = { symbolId, times[i].Ticks, 1d, 2d, 0.5, (double)i, 10d };
                    for (var j = 0; j < values.Length; j++)
                        command.Parameters[i * values.Length + j].Value = values[j];
                }
                command.ExecuteNonQuery();
            });
            return folder;
        }

        /// <summary>
        /// What <paramref name="action"/> logs to standard error.
        /// </summary>
        public static string CaptureErrors(Action action)
        {
            var previous = Console.Error;
            var errors = new StringWriter();
            Console.SetError(errors);
            try
            {
                action();
            }
            finally
            {
                Console.SetError(previous);
            }
            return errors.ToString();
        }
    }
}
