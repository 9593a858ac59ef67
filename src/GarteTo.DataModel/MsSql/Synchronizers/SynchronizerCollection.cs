using System.Collections;
using System.Collections.Generic;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
	/// <summary>
	/// A list of synchronizers that the creating code fills through IList.
	/// </summary>
	public sealed class SynchronizerCollection<T> : CollectionBase, IEnumerable<T> where T : Synchronizer
	{
		public new IEnumerator<T> GetEnumerator()
		{
			foreach (T item in List)
				yield return item;
		}
	}
}
