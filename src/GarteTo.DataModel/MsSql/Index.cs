using System.Collections.Generic;
using System.ComponentModel;
using GarteTo.DataModel.MsSql.Synchronizers;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// A relational index on columns of a table or view.
	/// </summary>
	[Synchronizer(typeof(IndexSynchronizer))]
	public class Index : IndexBase
	{
		private IndexColumnCollection columns = new IndexColumnCollection();
		private IndexBehavior indexBehavior;

		public Index()
			: this(string.Empty, null)
		{
		}

		public Index(string name, TableBase table)
			: base(name, table)
		{
		}

		[Category("Data definition")]
		[XSerializable]
		public IndexColumnCollection Columns
		{
			get { return columns; }
		}

		[Category("Data definition")]
		[DefaultValue(IndexBehavior.None)]
		[XSerializable]
		public IndexBehavior IndexBehavior
		{
			get { return indexBehavior; }
			set { indexBehavior = value; }
		}

		/// <summary>
		/// The WHERE clause of a filtered index; null when the index has none.
		/// </summary>
		internal virtual string FilterClause
		{
			get { return null; }
		}

		internal override IEnumerable<Element> GetLogicDependencies()
		{
			yield return Table;
			foreach (IndexColumn column in Columns)
				yield return column.Column;
		}
	}
}
