using System.Collections.ObjectModel;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// The parameters of a function; each added parameter gets the function as its owner.
	/// </summary>
	public sealed class ParameterBaseCollection : Collection<ParameterBase>
	{
		private readonly FunctionBase owner;

		public ParameterBaseCollection(FunctionBase owner)
		{
			this.owner = owner;
		}

		protected override void InsertItem(int index, ParameterBase item)
		{
			base.InsertItem(index, item);
			item.Owner = owner;
		}

		protected override void SetItem(int index, ParameterBase item)
		{
			base.SetItem(index, item);
			item.Owner = owner;
		}

		protected override void RemoveItem(int index)
		{
			this[index].Owner = null;
			base.RemoveItem(index);
		}
	}
}
