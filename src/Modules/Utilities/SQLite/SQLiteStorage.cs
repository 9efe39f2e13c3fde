/*
 * Stores a connection string set by Connect and opens a fresh connection for each
 * ExecuteTransaction or Vacuum call, so Connect must run first. Failures go to LogErrorAction
 * rather than being thrown, except SQLiteStorageException.
 */
using System.Data.SQLite;
using System.Reflection;
using TradingPlatform.BusinessLayer.Modules.Utilities.SQLite.Extensions;

namespace TradingPlatform.BusinessLayer.Modules.Utilities.SQLite;

[Obfuscation(Exclude = true)]
public abstract class SQLiteStorage
{
	/// <summary>
	/// Receives the exceptions that are caught; when it is null, those errors are dropped without
	/// notice.
	/// </summary>
	protected Action<Exception>? LogErrorAction;

	private string? connectionString;

	public virtual void Connect(string filePath)
	{
		var builder = CreateBuilder(filePath);
		connectionString = builder.ToString();
	}

	protected virtual SQLiteConnectionStringBuilder CreateBuilder(string filePath)
	{
		return new SQLiteConnectionStringBuilder
		{
			DataSource = filePath,
		};
	}

	public void ExecuteTransaction(Action<SQLiteConnection, SQLiteTransaction>? action)
	{
		using var con = new SQLiteConnection(connectionString)
		{
			BusyTimeout = 5000
		};
		try
		{
			con.Open();
			using var transaction = con.BeginTransaction();
			try
			{
				// A null action still commits an empty transaction.
				action?.Invoke(con, transaction);
				transaction.Commit();
			}
			catch (SQLiteStorageException)
			{
				throw;
			}
			catch (Exception ex)
			{
				// Any other exception rolls back and is logged, not rethrown, so the caller does
				// not see the failure.
				transaction.Rollback();
				LogErrorAction?.Invoke(ex);
			}
		}
		catch (SQLiteStorageException)
		{
			throw;
		}
		catch (Exception ex)
		{
			LogErrorAction?.Invoke(ex);
		}
		finally
		{
			con.Close();
		}
	}

	public void Vacuum()
	{
		using var con = new SQLiteConnection(connectionString)
		{
			BusyTimeout = 5000
		};
		try
		{
			con.Open();
			// Runs outside a transaction, since SQLite refuses VACUUM inside one.
			using var command = con.CreateCommand("VACUUM");
			command.ExecuteNonQuery();
		}
		catch (Exception ex)
		{
			LogErrorAction?.Invoke(ex);
		}
		finally
		{
			con.Close();
		}
	}
}
