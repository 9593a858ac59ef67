namespace GarteTo.DataModel.MsSql.Synchronizers
{
	internal sealed class StoredProcedureSynchronizer : TextFunctionSynchronizer<StoredProcedure>
	{
		protected override string GetObjectTypeName()
		{
			return "PROCEDURE";
		}

		internal override string GetObjectTypeString()
		{
			return "OBJECT ::";
		}

		internal override string GetExtendedPropertyDefinition(bool isNewObject)
		{
			StoredProcedure procedure = isNewObject ? NewObject : OldObject;
			return GetSchemaLevels(procedure.Schema.Name, "PROCEDURE", procedure.Name);
		}
	}
}
