/*
 * A step that is run with a connection and its open transaction.
 */
using System.Data.SQLite;

namespace TradingPlatform.BusinessLayer.Modules.Utilities.SQLite;

public delegate void MigrationAction(SQLiteConnection connection, SQLiteTransaction transaction);
