namespace GarteTo.DataModel.MsSql.Synchronizers
{
	/// <summary>
	/// Base of the synchronizers of schema objects that a change re-creates: drop, then create.
	/// </summary>
	internal abstract class SchemaObjectSynchronizer<T> : StandardSynchronizer<T> where T : SchemaObject
	{
		/// <summary>
		/// The object type in DROP statements and extended-property levels, e.g. TYPE.
		/// </summary>
		internal abstract string GetObjectTypeName();

		internal override void BuildDropScript()
		{
			Script script = NewDropScript(OldObject);
			script.AppendDrop(GetObjectTypeName(), OldObject.Schema.Name, OldObject.Name);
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
			T obj = isNewObject ? NewObject : OldObject;
			return GetSchemaLevels(obj.Schema.Name, GetObjectTypeName(), obj.Name);
		}
	}
}
