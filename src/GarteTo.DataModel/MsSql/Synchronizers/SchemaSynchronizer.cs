namespace GarteTo.DataModel.MsSql.Synchronizers
{
	/// <summary>
	/// Creates and drops schemas; a new owner is given with ALTER AUTHORIZATION.
	/// </summary>
	internal sealed class SchemaSynchronizer : StandardSynchronizer<Schema>
	{
		internal override bool IsObjectEquals()
		{
			return NewObject.IsEqualsTo(OldObject);
		}

		internal override void BuildCreateScript()
		{
			Script script = NewCreateScript(NewObject);
			script.Append("CREATE SCHEMA ");
			script.AppendName(NewObject.Name);
			if (NewObject.Owner != null)
			{
				script.Append(" AUTHORIZATION ");
				script.AppendName(NewObject.Owner.Name);
			}
		}

		internal override void BuildDropScript()
		{
			Script script = NewDropScript(OldObject);
			script.Append("DROP SCHEMA ");
			script.AppendName(OldObject.Name);
		}

		/// <summary>
		/// A schema is kept when its owner is re-created, and given to that owner again.
		/// </summary>
		internal override SynchronizerAction PrepareCore()
		{
			SynchronizerAction action = base.PrepareCore();
			return action == SynchronizerAction.ReCreate ? SynchronizerAction.Alter : action;
		}

		internal override void BuildAlterScript()
		{
			Synchronizer oldOwner = OldObject.Owner != null ? DatabaseBuilder.GetCorrespondingBuilder(OldObject.Owner) : null;
			if (oldOwner != null && (oldOwner.Action == SynchronizerAction.Drop || oldOwner.Action == SynchronizerAction.ReCreate))
			{
				// The temporary user holds the schema from before its old owner is dropped.
				NewDropScript(OldObject).Append(ScriptFactory.GetAlterAuthorizationOnSchema("[" + OldObject.Name.Replace("]", "]]") + "]"));
				DatabaseBuilder.TemporaryUserNeeded = true;
			}
			Script script = NewCreateScript(NewObject);
			script.Append("ALTER AUTHORIZATION ON SCHEMA::");
			script.AppendName(NewObject.Name);
			script.Append(" TO ");
			script.AppendName(NewObject.Owner != null ? NewObject.Owner.Name : "dbo");
		}

		protected override SynchronizerState GetStateAccordingAlterRealization()
		{
			return SynchronizerState.Altered;
		}

		internal override string GetExtendedPropertyDefinition(bool isNewObject)
		{
			Schema schema = isNewObject ? NewObject : OldObject;
			return "@level0type = N'SCHEMA', @level0name = N'" + schema.Name.Replace("'", "''") + "'";
		}

		internal override string GetObjectTypeString()
		{
			return "SCHEMA ::";
		}
	}
}
