/*
 * Provides the UNIQUE keyword for the shared key-constraint script generation.
 */
namespace GarteTo.DataModel.MsSql.Synchronizers
{
	internal sealed class UniqueConstraintSynchronizer : KeyConstraintSynchronizer<UniqueConstraint>
	{
		internal override string GetConstraintTypeName()
		{
			return "UNIQUE";
		}
	}
}
