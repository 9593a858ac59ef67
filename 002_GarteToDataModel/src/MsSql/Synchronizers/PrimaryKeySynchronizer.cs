using System;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
	/// <summary>
	/// Emitted as a table constraint rather than CREATE INDEX, while comparison stays as for
	/// indexes.
	/// </summary>
	internal class PrimaryKeySynchronizer : IndexSynchronizer
	{
		internal override void BuildCreateScript()
		{
			Script script = NewCreateScript(NewObject.Table.GetAlterScript(Action));
			script.Append("ADD CONSTRAINT [" + NewObject.Name.Replace("]", "]]") + "] PRIMARY KEY");
			if((NewObject.IndexBehavior & IndexBehavior.Clustered) > 0)
				script.Append(" CLUSTERED");
			else
				script.Append(" NONCLUSTERED");
            script.Append(" (");
			script.Append(IndexColumn.ToScriptString(NewObject.Columns, true, NewObject.Options));
			script.Append(")");
		}

		/// <summary>
		/// Dropped as a constraint, since a primary key cannot be removed with DROP INDEX.
		/// </summary>
		internal override void BuildDropScript()
		{
			Script script = NewDropScript(OldObject.Table.GetAlterScript(Action));
			script.Append("DROP CONSTRAINT [" + OldObject.Name.Replace("]", "]]") + "]");
		}

        internal override void BuildAlterScript()
        {
        }
	}
}
