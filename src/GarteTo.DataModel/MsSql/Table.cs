using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Xml.Serialization;

using GarteTo.DataModel;
using GarteTo.DataModel.MsSql.Synchronizers;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// This class represents a database table.
	/// </summary>
	[Synchronizer(typeof(TableSynchronizer))]
	public sealed class Table : TableBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Table"/> class.
		/// </summary>
		public Table()
		{}

	
		/// <summary>
		/// Initializes a new instance of the <see cref="Table"/> class.
		/// </summary>
		/// <param name="name">Name of the table to create.</param>
		/// <param name="schema">Schema for the table. If null then <b>dbo</b> owner will be used by default.</param>
		public Table(string name, Schema schema) : base(name, schema)
		{}


        /// <summary>
        /// Columns are reported as children of the table, so they are handled together with it and
        /// not as standalone objects.
        /// </summary>
        internal override IEnumerable<Element> GetSubElements()
        {
            // Order follows the Columns collection, so sub-elements come out in column order.
            foreach (TableColumn column in Columns)
                yield return column;
        }
	}
}
