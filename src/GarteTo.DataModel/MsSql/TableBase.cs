using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// Base of tables and views: a schema object with columns.
	/// </summary>
	public abstract class TableBase : SchemaObject
	{
		private ColumnCollection columns;

		protected TableBase()
		{
			columns = new ColumnCollection(this);
		}

		protected TableBase(string name, Schema schema)
			: this()
		{
			Name = name;
			Schema = schema;
		}

		[XSerializable]
		public ColumnCollection Columns
		{
			get { return columns; }
		}
	}
}
