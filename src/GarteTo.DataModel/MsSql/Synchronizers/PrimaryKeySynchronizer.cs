using System;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
	/// <summary>
	/// Emitted as a table constraint; only the constraint keyword differs from a unique
	/// constraint.
	/// </summary>
	internal class PrimaryKeySynchronizer : KeyConstraintSynchronizer<PrimaryKey>
	{
		internal override string GetConstraintTypeName()
		{
			return "PRIMARY KEY";
		}
	}
}
