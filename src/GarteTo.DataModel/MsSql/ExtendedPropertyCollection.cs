using System.Collections.ObjectModel;

namespace GarteTo.DataModel.MsSql
{
	public sealed class ExtendedPropertyCollection : Collection<ExtendedProperty>
	{
		/// <summary>
		/// Returns the property of that name, or null when there is none.
		/// </summary>
		public ExtendedProperty this[string name]
		{
			get
			{
				foreach (ExtendedProperty property in Items)
					if (property.Name == name)
						return property;
				return null;
			}
		}
	}
}
