namespace GarteTo.DataModel.MsSql.Synchronizers
{
	/// <summary>
	/// Creates a rule from its text and binds it to its columns and types; a rule is unbound
	/// before it is dropped.
	/// </summary>
	internal sealed class RuleSynchronizer : SchemaObjectSynchronizer<Rule>
	{
		internal override string GetObjectTypeName()
		{
			return "RULE";
		}

		internal override bool IsObjectEquals()
		{
			return NewObject.Text == OldObject.Text && NewObject.RuleObjects.IsEqualsTo(OldObject.RuleObjects);
		}

		internal override void BuildCreateScript()
		{
			Script script = NewCreateScript(NewObject);
			script.Append(NewObject.Text);
			foreach (RuleDefaultObject obj in NewObject.RuleObjects)
			{
				script.Go();
				AppendProcedure(script, "sp_bindrule N'" + NewObject.FullName.Replace("'", "''") + "', ", obj);
			}
		}

		internal override void BuildDropScript()
		{
			Script script = NewDropScript(OldObject);
			foreach (RuleDefaultObject obj in OldObject.RuleObjects)
			{
				AppendProcedure(script, "sp_unbindrule ", obj);
				script.Go();
			}
			script.AppendDrop("RULE", OldObject.Schema.Name, OldObject.Name);
		}

		private static void AppendProcedure(Script script, string call, RuleDefaultObject obj)
		{
			script.Append("EXEC " + call + "N'" + obj.Obj.FullName.Replace("'", "''") + "'");
		}
	}
}
