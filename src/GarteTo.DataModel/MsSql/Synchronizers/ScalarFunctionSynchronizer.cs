/*
 * Specializes the text-function synchronizer for scalar functions, supplying its type keywords and
 * adding return-type and null-input checks to equality.
 */
namespace GarteTo.DataModel.MsSql.Synchronizers
{
	internal sealed class ScalarFunctionSynchronizer : TextFunctionSynchronizer<ScalarFunction>
	{
		protected override string GetObjectTypeName()
		{
			return "FUNCTION";
		}

		internal override string GetObjectTypeString()
		{
			return "OBJECT ::";
		}

		internal override bool IsObjectEquals()
		{
			// Beyond the base comparison, a changed return data type or null-input option also
			// counts as a difference.
			return 
				base.IsObjectEquals() && 
				this.NewObject.ReturnValueType.DataTypeEquals(this.OldObject.ReturnValueType) &&
				this.NewObject.NullInputOption == this.OldObject.NullInputOption;
		}
	}
}
