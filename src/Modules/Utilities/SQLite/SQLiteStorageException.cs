/*
 * The exception that ExecuteTransaction rethrows instead of logging, so callers can catch it.
 */
using System.Reflection;

namespace TradingPlatform.BusinessLayer.Modules.Utilities.SQLite;

[Obfuscation(Exclude = true)]
public class SQLiteStorageException : Exception
{
	public SQLiteStorageException(string message)
		: base(message)
	{
	}
}
