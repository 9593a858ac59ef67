using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// A reference to a column, as a foreign key holds it.
	/// </summary>
	public sealed class ColumnRef
	{
		private ColumnBase column;

		public ColumnRef()
		{
		}

		public ColumnRef(ColumnBase column)
		{
			this.column = column;
		}

		[XSerializable(ReferencePersistMode.Reference)]
		public ColumnBase Column
		{
			get { return column; }
			set { column = value; }
		}
	}
}
