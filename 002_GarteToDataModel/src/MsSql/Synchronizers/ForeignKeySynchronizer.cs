using System;
using System.Text;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
	internal class ForeignKeySynchronizer : ConstrainSynchronizer
	{
		internal override bool IsObjectEquals()
		{
			bool retVal = base.IsObjectEquals();
			if (NewObject == null || OldObject == null)
				return retVal;
			// A foreign key also counts as changed when either table, a referential action or the
			// referenced columns differ.
			retVal = retVal && NewObject.Table.Schema.Name == OldObject.Table.Schema.Name
				&& NewObject.Table.Name == OldObject.Table.Name
				&& NewObject.ParentTable.Schema.Name == OldObject.ParentTable.Schema.Name
				&& NewObject.ParentTable.Name == OldObject.ParentTable.Name
				&& NewObject.OnDelete == OldObject.OnDelete
				&& NewObject.OnUpdate == OldObject.OnUpdate
				&& IsColumnsRefEquals(NewObject.ParentColumns, OldObject.ParentColumns);
			return retVal;
		}

		internal override void BuildCreateScript()
		{
			Script script;
			base.BuildCreateScript();
			// Relies on the base call having just added the ADD CONSTRAINT script as the last one.
			script = Scripts[Scripts.Count - 1];
			script.Append("FOREIGN KEY (");
			script.Append(ColumnRef.ToScriptString(NewObject.Columns, NewObject.Options));
            script.Append(") REFERENCES [" + NewObject.ParentTable.Schema.Name.Replace("]", "]]") + "].[" + NewObject.ParentTable.Name.Replace("]", "]]") + "](");
			script.Append(ColumnRef.ToScriptString(NewObject.ParentColumns, true, NewObject.Options));
			script.Append(")");
			// When foreign keys are set up as a later step, the ON DELETE and ON UPDATE clauses
			// are left out here.
			if (!NewObject.Options.ForeignKeysAsPostAction.IsReferenceOptions())
			{
				script.Append(" ON DELETE ");
				script.Append(ReferenceOptions.GetString(NewObject.OnDelete));
				script.Append(" ON UPDATE ");
				script.Append(ReferenceOptions.GetString(NewObject.OnUpdate));
			}
		}

		internal override void BuildDropScript()
		{
			base.BuildDropScript();
		}
	}
}
