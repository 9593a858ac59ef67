using System.Collections.ObjectModel;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// The grants given on one securable.
	/// </summary>
	public sealed class GrantCollection : Collection<Grant>
	{
		/// <summary>
		/// Removes every grant of the given action.
		/// </summary>
		public void Remove(GrantAction action)
		{
			for (int i = Count - 1; i >= 0; i--)
				if (this[i].Action == action)
					RemoveAt(i);
		}
	}
}
