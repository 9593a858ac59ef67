using GarteTo.DataModel.MsSql.Synchronizers;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// A column of a view; the view's text defines it.
	/// </summary>
	[Synchronizer(typeof(ViewColumnSynchronizer))]
	public sealed class ViewColumn : ColumnBase
	{
		public ViewColumn()
		{
		}

		public ViewColumn(string name)
		{
			Name = name;
		}

		public override bool TypeEquals(ColumnBase other)
		{
			return other is ViewColumn && AllowNulls == other.AllowNulls;
		}
	}
}
