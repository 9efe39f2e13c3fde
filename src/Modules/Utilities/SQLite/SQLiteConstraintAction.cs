/*
 * Action keywords for SQLiteForeignKey's ON UPDATE and ON DELETE clauses, inserted into the SQL
 * text exactly as written.
 */
using System.Reflection;

namespace TradingPlatform.BusinessLayer.Modules.Utilities.SQLite;

[Obfuscation(Exclude = true)]
public static class SQLiteConstraintAction
{
	public const string SET_NULL = "SET NULL";
	public const string SET_DEFAULT = "SET DEFAULT";
	public const string RESTRICT = "RESTRICT";
	public const string NO_ACTION = "NO ACTION";
	public const string CASCADE = "CASCADE";
}
