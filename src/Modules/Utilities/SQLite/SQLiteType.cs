/*
 * Column type strings used as the values of CreateTable's columns dictionary or as
 * AddTableColumn's columnType.
 */
using System.Reflection;

namespace TradingPlatform.BusinessLayer.Modules.Utilities.SQLite;

[Obfuscation(Exclude = true)]
public static class SQLiteType
{
	public const string INT = "INTEGER";
	public const string BIGINT = "BIGINT";
	public const string DOUBLE = "DOUBLE";
	public const string VARCHAR_100 = "VARCHAR(100)";
	public const string BOOLEAN = "BOOLEAN";
	public const string TEXT = "TEXT";
}
