/*
 * An ordered list of column references, as foreign keys hold them.
 */
using System.Collections.ObjectModel;

namespace GarteTo.DataModel.MsSql
{
	public sealed class ColumnRefCollection : Collection<ColumnRef>
	{
	}
}
