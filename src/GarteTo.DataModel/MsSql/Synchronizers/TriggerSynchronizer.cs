/*
 * Scripts a table or view trigger by appending its stored text alone, so that text must hold the
 * whole CREATE TRIGGER statement. Any change in the text drops the trigger and creates it again,
 * and the drop names the trigger by its schema and name.
 */
namespace GarteTo.DataModel.MsSql.Synchronizers
{
	/// <summary>
	/// A table trigger is created from its text; a changed text re-creates it.
	/// </summary>
	internal sealed class TriggerSynchronizer : StandardSynchronizer<Trigger>
	{
		internal override bool IsObjectEquals()
		{
			return NewObject.Text == OldObject.Text;
		}

		internal override void BuildCreateScript()
		{
			Script script = NewCreateScript(NewObject);
			script.Append(NewObject.Text);
		}

		internal override void BuildDropScript()
		{
			Script script = NewDropScript(OldObject);
			script.AppendDrop("TRIGGER", OldObject.Schema.Name, OldObject.Name);
		}

		internal override void BuildAlterScript()
		{
			BuildDropScript();
			BuildCreateScript();
		}

		protected override SynchronizerState GetStateAccordingAlterRealization()
		{
			return SynchronizerState.ReCreated;
		}

		internal override string GetExtendedPropertyDefinition(bool isNewObject)
		{
			Trigger trigger = isNewObject ? NewObject : OldObject;
			// The trigger sits at level two below its schema and its table or view, e.g. ...,
			// @level2type = N'TRIGGER', @level2name = N'trg', with quotes in the name doubled.
			return GetSchemaLevels(trigger.Schema.Name, trigger.Table is View ? "VIEW" : "TABLE", trigger.Table.Name) +
				", @level2type = N'TRIGGER', @level2name = N'" + trigger.Name.Replace("'", "''") + "'";
		}
	}
}
