using System;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// The flags combine, so Unique | Clustered gives 3.
	/// </summary>
	[Flags]
	public enum IndexBehavior
	{
		None = 0,
		Unique = 1,
		Clustered = 2
	}
}
