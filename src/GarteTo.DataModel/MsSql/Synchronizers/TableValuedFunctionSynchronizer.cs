/*
 * Supplies the two type strings that the generic text-function synchronizer base asks for.
 */
namespace GarteTo.DataModel.MsSql.Synchronizers
{
	internal sealed class TableValuedFunctionSynchronizer : TextFunctionSynchronizer<TableValuedFunction>
	{
		protected override string GetObjectTypeName()
		{
			return "FUNCTION";
		}
		
		internal override string GetObjectTypeString()
		{
			return "OBJECT ::";
		}

	}


}
