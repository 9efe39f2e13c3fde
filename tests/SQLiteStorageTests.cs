/*
 * Tests HistoryStorage's transaction handling and the SQLite connection extensions. Each test gets
 * a new class instance from xUnit, and therefore a new database in its own temporary folder. Query
 * runs one scalar query inside a storage transaction and returns its result, while Execute
 * attaches a command to a transaction, runs it and disposes it.
 */
using System.Data.SQLite;
using TradingPlatform.BusinessLayer.History.Storage;
using TradingPlatform.BusinessLayer.Modules.Utilities.SQLite;
using TradingPlatform.BusinessLayer.Modules.Utilities.SQLite.Extensions;
using Xunit;

namespace TradingPlatform.BusinessLayer.Tests
{
    public class SQLiteStorageTests
    {
        /// <summary>
        /// Each test instance starts from a freshly created storage, whose schema already includes
        /// the bars table.
        /// </summary>
        private readonly HistoryStorage _storage = HistoryStorage.Create(Directory.CreateTempSubdirectory().FullName);

        private T Query<T>(string sql)
        {
            // The lambda cannot return a value, so the result is captured in this local.
            var result = default(T);
            _storage.ExecuteTransaction((connection, transaction) =>
            {
                using var command = connection.CreateCommand(sql).WithTransaction(transaction);
                // T must match the type SQLite returns: COUNT(*) comes back as long, which is why
                // the tests use 0L.
                result = (T)command.ExecuteScalar();
            });
            return result;
        }

        private static void Execute(SQLiteTransaction transaction, SQLiteCommand command)
        {
            using (command)
                command.WithTransaction(transaction).ExecuteNonQuery();
        }

        [Fact]
        public void FailedTransactionIsRolledBackAndLogged()
        {
            // An ordinary exception thrown inside the transaction is logged rather than rethrown,
            // and the insert before it is rolled back.
            var errors = Helpers.CaptureErrors(() => _storage.ExecuteTransaction((connection, transaction) =>
            {
                Execute(transaction, connection.CreateCommand("INSERT INTO bars (symbol_id, time) VALUES ('s', 1)"));
                throw new InvalidOperationException("failed step");
            }));

            Assert.Contains("failed step", errors);
            Assert.Equal(0L, Query<long>("SELECT COUNT(*) FROM bars"));

            // A SQLiteStorageException is rethrown to the caller, and the insert before it is
            // still rolled back.
            Assert.Throws<SQLiteStorageException>(() => _storage.ExecuteTransaction((connection, transaction) =>
            {
                Execute(transaction, connection.CreateCommand("INSERT INTO bars (symbol_id, time) VALUES ('s', 1)"));
                throw new SQLiteStorageException("passed on");
            }));
            Assert.Equal(0L, Query<long>("SELECT COUNT(*) FROM bars"));
        }

        [Fact]
        public void ConnectionHelpersChangeTheSchema()
        {
            _storage.ExecuteTransaction((connection, transaction) =>
            {
                // The version set here is read back by GetVersion and must equal 3.
                connection.SetVersion(transaction, 3);
                Execute(transaction, connection.CreateTable("symbols", new Dictionary<string, string> { ["name"] = SQLiteType.TEXT }));
                Execute(transaction, connection.CreateTable("quotes", new Dictionary<string, string> { ["symbol"] = SQLiteType.INT },
                    new SQLiteForeignKey("symbol", "symbols", "id", deleteAction: SQLiteConstraintAction.CASCADE)));
                Execute(transaction, connection.AddTableColumn("quotes", "bid", SQLiteType.DOUBLE));
                Execute(transaction, connection.DropTableColumn("bars", "volume"));
            });

            Assert.Equal(3, GetVersion());
            Assert.Equal("symbols|id|CASCADE", Query<string>("SELECT \"table\" || '|' || \"to\" || '|' || on_delete FROM pragma_foreign_key_list('quotes')"));
            // The column order "id,symbol,bid" shows that CreateTable adds an id column first and
            // AddTableColumn appends to the end.
            Assert.Equal("id,symbol,bid", Query<string>("SELECT group_concat(name) FROM pragma_table_info('quotes')"));
            Assert.Equal(0L, Query<long>("SELECT COUNT(*) FROM pragma_table_info('bars') WHERE name = 'volume'"));
            // After the volume column is dropped, the bars_symbol_time index still exists.
            Assert.Equal(1L, Query<long>("SELECT COUNT(*) FROM pragma_index_list('bars') WHERE name = 'bars_symbol_time'"));

            _storage.ExecuteTransaction((connection, transaction) => Execute(transaction, connection.DropTableIfExists("quotes")));
            Assert.Equal(0L, Query<long>("SELECT COUNT(*) FROM sqlite_master WHERE name = 'quotes'"));
        }

        private int GetVersion()
        {
            var version = 0;
            // The version is read inside a transaction, the same way it was set.
            _storage.ExecuteTransaction((connection, _) => version = connection.GetVersion());
            return version;
        }

        [Fact]
        public void VacuumGivesBackTheFreedPages()
        {
            _storage.ExecuteTransaction((connection, transaction) =>
            {
                Execute(transaction, connection.CreateTable("filler", new Dictionary<string, string> { ["data"] = SQLiteType.TEXT }));
                // Inserts 200 rows of 2000 hex characters each, so dropping the table leaves free
                // pages in the file.
                Execute(transaction, connection.CreateCommand("WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 200) INSERT INTO filler (data) SELECT hex(randomblob(1000)) FROM n"));
                Execute(transaction, connection.DropTableIfExists("filler"));
            });
            var freePages = Query<long>("PRAGMA freelist_count");

            // Vacuum rebuilds the database file, which brings the free-page count back to zero.
            _storage.Vacuum();

            Assert.True(freePages > 0);
            Assert.Equal(0L, Query<long>("PRAGMA freelist_count"));
        }
    }
}
