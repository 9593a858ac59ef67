/*
 * Scripts a table constraint as ALTER statements on its table, adding it with ADD CONSTRAINT and
 * removing it with DROP CONSTRAINT. Two versions count as equal when their column lists match by
 * name in order; any other difference makes the constraint re-created, so the alter step stays
 * empty.
 */
using System;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
	internal class ConstrainSynchronizer : StandardSynchronizer<Constrain>
	{
		internal override bool IsObjectEquals()
		{
			return IsColumnsRefEquals(NewObject.Columns, OldObject.Columns);
		}

		protected override SynchronizerState GetStateAccordingAlterRealization()
		{
			return SynchronizerState.ReCreated;
		}

		internal override void BuildCreateScript()
		{
			Script script = NewCreateScript(NewObject.Table.GetAlterScript(Action));
			
			string constrainName = NewObject.Name;
			// A non-empty DatabaseConstrainName overrides Name, and a name a]b is emitted as
			// [a]]b].
			if (!String.IsNullOrEmpty(NewObject.DatabaseConstrainName))
				constrainName = NewObject.DatabaseConstrainName;

			script.Append("ADD CONSTRAINT [" + constrainName.Replace("]", "]]") + "]");
		}

		internal override void BuildDropScript()
		{
			Script script = NewDropScript(OldObject.Table.GetAlterScript(Action));

			string constrainName = OldObject.Name;
			if (!String.IsNullOrEmpty(OldObject.DatabaseConstrainName))
				constrainName = OldObject.DatabaseConstrainName;
            script.Append("DROP CONSTRAINT [" + constrainName.Replace("]", "]]") + "]");
		}

		internal override void BuildAlterScript()
		{
		}
	}
}
