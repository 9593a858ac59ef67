/*
 * Pairs one column with a sort order for a position in an index. The column is marked
 * ReferencePersistMode.Reference for serialization.
 */
using System.ComponentModel;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	public sealed class IndexColumn
	{
		/// <summary>
		/// Leaves Column null, matching its DefaultValue(null).
		/// </summary>
		public IndexColumn() : this(null)
		{
		}

		public IndexColumn(ColumnBase column)
		{
			this.column = column;
		}

		private ColumnBase column;
		private IndexColumnOrder order;

		[XSerializable(ReferencePersistMode.Reference)]
		[DefaultValue(null)]
		public ColumnBase Column
		{
			get { return column; }
			set { column = value; }
		}

		[XSerializable]
		[DefaultValue(IndexColumnOrder.Ascending)]
		public IndexColumnOrder Order
		{
			get { return order; }
			set { order = value; }
		}
	}
}
