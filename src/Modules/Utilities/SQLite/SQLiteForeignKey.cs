/*
 * Holds the parts of a foreign key constraint and renders them as the SQL clause that CreateTable
 * appends.
 */
using System.Reflection;

namespace TradingPlatform.BusinessLayer.Modules.Utilities.SQLite;

[Obfuscation(Exclude = true)]
public class SQLiteForeignKey
{
	private readonly string column;
	private readonly string referenceTable;
	private readonly string referenceTableColumn;
	private readonly string updateAction;
	private readonly string deleteAction;

	public SQLiteForeignKey(string column, string referenceTable, string referenceTableColumn, string updateAction = SQLiteConstraintAction.NO_ACTION,
		string deleteAction = SQLiteConstraintAction.NO_ACTION)
	{
		this.column = column;
		this.referenceTable = referenceTable;
		this.referenceTableColumn = referenceTableColumn;
		this.updateAction = updateAction;
		this.deleteAction = deleteAction;
	}

	public override string ToString()
	{
		// With column "order_id", table "orders", column "id" and the default actions, this gives
		// FOREIGN KEY(order_id) REFERENCES orders(id) ON UPDATE NO ACTION ON DELETE NO ACTION.
		return $"FOREIGN KEY({column}) REFERENCES {referenceTable}({referenceTableColumn}) ON UPDATE {updateAction} ON DELETE {deleteAction}";
	}
}
