using System.Data.SQLite;
using System.Linq;
using System.Reflection;
using System.Text;

namespace TradingPlatform.BusinessLayer.Modules.Utilities.SQLite.Extensions;

[Obfuscation(Exclude = true)]
public static class SQLiteConnectionExtensions
{
	public static SQLiteCommand CreateCommand(this SQLiteConnection connection, string commandString)
	{
		return new SQLiteCommand(commandString, connection);
	}

	public static SQLiteCommand CreateTable(this SQLiteConnection connection, string tableName, IDictionary<string, string> columns,
		SQLiteForeignKey? foreignKey = null, string primaryKeyName = "id INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL")
	{
		// Each entry becomes "key value", so the dictionary maps a column name to its type text;
		// for example {price: DOUBLE} gives "price DOUBLE".
		var columnsArgs = string.Join(", ", columns.Select(i => $"{i.Key} {i.Value}"));
		// The primary key definition always comes first. A foreign key, if given, is appended as a
		// table constraint after the columns, using its ToString.
		string commandText = $"CREATE TABLE IF NOT EXISTS {tableName} ({primaryKeyName}, {columnsArgs} {(foreignKey != null ? $", {foreignKey}" : string.Empty)})";
		return CreateCommand(connection, commandText);
	}

	public static SQLiteCommand CreateCommandN(this SQLiteConnection connection, int rowByCommand, int argumentsCount, string commandString)
	{
		var sb = new StringBuilder(commandString);
		// For rowByCommand 2 and argumentsCount 3 this appends " (?,?,?), (?,?,?)", and 6 unnamed
		// parameters are added below, to be filled by position.
		for(int rowIndex = 0; rowIndex < rowByCommand; rowIndex++)
		{
			sb.Append(" (");
			for(int argumentIndex = 0; argumentIndex < argumentsCount; argumentIndex++)
			{
				sb.Append("?,");
			}
			// Assumes both counts are at least 1, since each Remove drops the last character
			// appended, the trailing comma.
			sb.Remove(sb.Length - 1, 1);
			sb.Append("),");
		}
		sb.Remove(sb.Length - 1, 1);
		var command = CreateCommand(connection, sb.ToString());
		for(int i = 0; i < rowByCommand * argumentsCount; i++)
		{
			command.Parameters.Add(new SQLiteParameter());
		}
		return command;
	}

	public static void SetVersion(this SQLiteConnection connection, SQLiteTransaction transaction, int version)
	{
		using var command = connection.SetVersion(version).WithTransaction(transaction);
		command.ExecuteNonQuery();
	}

	private static SQLiteCommand SetVersion(this SQLiteConnection connection, int version)
	{
		string commandString = $"PRAGMA user_version = {version}";
		return CreateCommand(connection, commandString);
	}

	public static int GetVersion(this SQLiteConnection connection)
	{
		using var command = CreateCommand(connection, "PRAGMA user_version");
		var result = command.ExecuteScalar();
		return (int)(long)result;
	}

	public static SQLiteCommand CreateIndex(this SQLiteConnection connection, string indexName, string tableName, params string[] columns)
	{
		string commandText = $"CREATE INDEX IF NOT EXISTS {indexName} ON {tableName} ({string.Join(", ", columns.Select(c => $"`{c}`"))})";
		return CreateCommand(connection, commandText);
	}

	public static SQLiteCommand AddTableColumn(this SQLiteConnection connection, string tableName, string columnName, string columnType)
	{
		string commandText = $"ALTER TABLE {tableName} ADD COLUMN {columnName} {columnType}";
		return CreateCommand(connection, commandText);
	}

	public static SQLiteCommand DropTableColumn(this SQLiteConnection connection, string tableName, string columnName)
	{
		return CreateCommand(connection, "ALTER TABLE " + tableName + " DROP COLUMN " + columnName);
	}

	public static SQLiteCommand DropTableIfExists(this SQLiteConnection connection, string tableName)
	{
		string commandText = "DROP TABLE IF EXISTS " + tableName;
		return CreateCommand(connection, commandText);
	}
}
