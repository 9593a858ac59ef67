/*
 * Writes a computed column's definition as AS followed by its expression, and handles any change
 * by dropping the column and adding it again.
 */
namespace GarteTo.DataModel.MsSql.Synchronizers
{
	/// <summary>
	/// A computed column is changed by dropping and adding it again.
	/// </summary>
	internal sealed class ComputedColumnSynchronizer : TableColumnSynchronizer<ComputedColumn>
	{
		public override void AppendDefinition(Script script)
		{
			script.Append("AS ");
			script.Append(NewObject.Expression);
			script.AppendIf(NewObject.Persisted, " PERSISTED");
			// NOT NULL is written only for persisted columns, so a non-persisted column that
			// disallows nulls gets neither keyword.
			script.AppendIf(NewObject.Persisted && !NewObject.AllowNulls, " NOT NULL");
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
	}
}
