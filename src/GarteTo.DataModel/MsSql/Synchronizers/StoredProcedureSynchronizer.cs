/*
 * Gives PROCEDURE as the type name for stored procedures and OBJECT :: as their securable class.
 */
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
	}
}
