/*
 * Attaches a transaction to a command and returns that same command, so creating a command and
 * enlisting it chain in one expression.
 */
using System.Data.SQLite;
using System.Reflection;

namespace TradingPlatform.BusinessLayer.Modules.Utilities.SQLite.Extensions;

[Obfuscation(Exclude = true)]
public static class SQLiteCommandExtensions
{
	public static SQLiteCommand WithTransaction(this SQLiteCommand command, SQLiteTransaction transaction)
	{
		command.Transaction = transaction;
		return command;
	}
}
