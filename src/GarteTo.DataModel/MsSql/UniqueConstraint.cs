/*
 * A unique key constraint scripted by UniqueConstraintSynchronizer. The parameterless constructor
 * leaves it with an empty name and no table.
 */
using GarteTo.DataModel.MsSql.Synchronizers;

namespace GarteTo.DataModel.MsSql
{
	[Synchronizer(typeof(UniqueConstraintSynchronizer))]
	public sealed class UniqueConstraint : KeyConstraint
	{
		public UniqueConstraint()
			: this(string.Empty, null)
		{
		}

		public UniqueConstraint(string name, Table table)
			: base(name, table)
		{
		}
	}
}
