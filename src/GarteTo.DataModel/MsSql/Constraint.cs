/*
 * Base for table constraints: a name and a table, with the table serialized as a reference.
 * GetLogicDependencies yields the table, so a constraint is ordered after it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// Base of the constraints of a table.
	/// </summary>
	public abstract class Constraint : DatabaseObject
	{
		private Table table;

		protected Constraint(string name, Table table)
		{
			Name = name;
			this.table = table;
		}

		[Category("Data definition")]
		[XSerializable(ReferencePersistMode.Reference)]
		public Table Table
		{
			get { return table; }
			set { table = value; }
		}

		internal override IEnumerable<Element> GetLogicDependencies()
		{
			yield return Table;
		}
	}
}
