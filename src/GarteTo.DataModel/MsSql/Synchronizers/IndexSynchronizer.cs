/*
 * Compares and scripts a table index. Any difference marks it re-created, so the alter step is
 * empty and a change becomes a drop plus a create. Creation writes CREATE, then UNIQUE when set,
 * then CLUSTERED or NONCLUSTERED INDEX, the ordered columns and an optional WHERE filter; dropping
 * writes DROP INDEX on the table.
 */
using System;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
	internal class IndexSynchronizer : StandardSynchronizer<Index>
	{
		/// <summary>
		/// Renders, for example, [Price] DESC; any order other than Descending becomes ASC.
		/// </summary>
		private static string ColumnName(IndexColumn column)
		{
			return "[" + column.Column.Name.Replace("]", "]]") + "]" +
				(column.Order == IndexColumnOrder.Descending ? " DESC" : " ASC");
		}

		internal override bool IsObjectEquals()
		{
			bool retVal;
			retVal=IsIndexColumnsEquals(NewObject.Columns, OldObject.Columns)
				&& NewObject.IndexBehavior == OldObject.IndexBehavior
				&& NewObject.Table.Name == OldObject.Table.Name
				&& CompareSchemas(NewObject.Table, OldObject.Table);
			// Filters compare case-insensitively, so Qty > 0 equals QTY > 0. Two empty filters
			// count as equal; an empty filter against a non-empty one does not.
			if (string.IsNullOrEmpty(NewObject.FilterClause))
				return retVal && (string.IsNullOrEmpty(OldObject.FilterClause));
			if (string.IsNullOrEmpty(OldObject.FilterClause))
				return false;
			return retVal && NewObject.FilterClause.ToLower() == OldObject.FilterClause.ToLower();
		}

		protected override SynchronizerState GetStateAccordingAlterRealization()
		{
			return SynchronizerState.ReCreated;
		}

		internal override void BuildCreateScript()
		{
			Script script = NewCreateScript(NewObject);
			script.Append("CREATE ");
			// IndexBehavior is a flag set, and each bit is tested on its own.
			if((NewObject.IndexBehavior & IndexBehavior.Unique) > 0)
				script.Append("UNIQUE ");
			if((NewObject.IndexBehavior & IndexBehavior.Clustered) > 0)
				script.Append("CLUSTERED ");
			else
				script.Append("NONCLUSTERED ");
			script.Append("INDEX [" + NewObject.Name.Replace("]", "]]") + "] ON ");
			script.AppendName(NewObject.Table.Schema.Name, NewObject.Table.Name);
			script.Append("(");
			script.AppendList<IndexColumn>(NewObject.Columns, ColumnName);
			script.Append(")");
			if(!string.IsNullOrEmpty(NewObject.FilterClause))
			{
				script.Append(" WHERE ");
				script.Append(NewObject.FilterClause);
			}
		}

		internal override void BuildDropScript()
		{
			// Gives the same section, order and reversed flag that NewDropScript would give for
			// OldObject.
			Script script = NewScript(ScriptSection.Drop, OldObject.DependenceOrder, true);
			script.Append("DROP INDEX [" + OldObject.Name.Replace("]", "]]") + "] ON ");
			script.AppendName(OldObject.Table.Schema.Name, OldObject.Table.Name);
		}

		internal override void BuildAlterScript()
		{
		}
	}
}
