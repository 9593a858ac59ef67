/*
 * Abstract step between ColumnBase and concrete table columns that adds no members.
 */
namespace GarteTo.DataModel.MsSql
{
	public abstract class TableColumn : ColumnBase
	{
		protected TableColumn()
		{
		}

	}

}
