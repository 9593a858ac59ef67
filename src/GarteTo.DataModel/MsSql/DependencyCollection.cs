using System.Collections.ObjectModel;

namespace GarteTo.DataModel.MsSql
{
	public sealed class DependencyCollection : Collection<Dependency>
	{
	}
}
