/*
 * Decides whether a foreign key changed and writes its definition. Equality needs matching key
 * columns, owning and referenced table names and schemas, delete and update actions, and
 * referenced columns; all columns are compared by name in order.
 */
using System;
using System.Text;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
	internal class ForeignKeySynchronizer : ConstraintSynchronizer<ForeignKey>
	{
		/// <summary>
		/// Brackets a column name and doubles any ]: a]b becomes [a]]b].
		/// </summary>
		private static string ColumnName(ColumnRef column)
		{
			return "[" + column.Column.Name.Replace("]", "]]") + "]";
		}

		internal override bool IsObjectEquals()
		{
			bool retVal = IsColumnsRefEquals(NewObject.Columns, OldObject.Columns);
			retVal = retVal && NewObject.Table.Schema.Name == OldObject.Table.Schema.Name
				&& NewObject.Table.Name == OldObject.Table.Name
				&& NewObject.ForeignTable.Schema.Name == OldObject.ForeignTable.Schema.Name
				&& NewObject.ForeignTable.Name == OldObject.ForeignTable.Name
				&& NewObject.DeleteAction == OldObject.DeleteAction
				&& NewObject.UpdateAction == OldObject.UpdateAction
				&& IsColumnsRefEquals(NewObject.ForeignColumns, OldObject.ForeignColumns);
			return retVal;
		}

		/// <summary>
		/// Appends the name, FOREIGN KEY (columns) REFERENCES the foreign table (foreign columns),
		/// then ON DELETE and ON UPDATE with the actions turned into text by ReferenceOptions.
		/// </summary>
		internal override void GetDefinitionScript(Script script)
		{
			script.AppendName(NewObject.Name);
			script.Append(" FOREIGN KEY (");
			script.AppendList<ColumnRef>(NewObject.Columns, ColumnName);
			script.Append(") REFERENCES ");
			script.AppendName(NewObject.ForeignTable.Schema.Name, NewObject.ForeignTable.Name);
			script.Append("(");
			script.AppendList<ColumnRef>(NewObject.ForeignColumns, ColumnName);
			script.Append(")");
			script.Append(" ON DELETE ");
			script.Append(ReferenceOptions.GetString(NewObject.DeleteAction));
			script.Append(" ON UPDATE ");
			script.Append(ReferenceOptions.GetString(NewObject.UpdateAction));
		}
	}
}
