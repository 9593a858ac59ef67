using System.ComponentModel;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// Base of the indexes of a table or view.
	/// </summary>
	public abstract class IndexBase : DatabaseObject, ISupportExtendedProperties
	{
		private TableBase table;
		private ExtendedPropertyCollection extendedProperties = new ExtendedPropertyCollection();

		protected IndexBase(string name, TableBase table)
		{
			Name = name;
			this.table = table;
		}

		[Category("Data definition")]
		[XSerializable(ReferencePersistMode.Reference)]
		public TableBase Table
		{
			get { return table; }
			set { table = value; }
		}

		/// <summary>
		/// The schema of the table.
		/// </summary>
		[Browsable(false)]
		public Schema Schema
		{
			get { return table.Schema; }
		}

		[XSerializable]
		public ExtendedPropertyCollection ExtendedProperties
		{
			get { return extendedProperties; }
		}

		/// <summary>
		/// Indexes pair by name within related tables.
		/// </summary>
		public override bool RelatesTo(Element element)
		{
			IndexBase index = element as IndexBase;
			return index != null && Name == index.Name && Table.RelatesTo(index.Table);
		}
	}
}
