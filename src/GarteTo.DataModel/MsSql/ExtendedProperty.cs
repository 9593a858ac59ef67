/*
 * Stores a name and value pair for serialization. Value starts empty, while Name stays null unless
 * a constructor or the setter assigns it.
 */
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	public class ExtendedProperty
	{
		private string name;
		private string value = string.Empty;
		/// <summary>
		/// Never assigned after initialization, so DependenceOrder always returns int.MaxValue.
		/// </summary>
		private int dependenceOrder = int.MaxValue;

		public ExtendedProperty()
		{
		}
		
		public ExtendedProperty(string name)
		{
			Name = name;
		}
		
		public ExtendedProperty(string name, string value)
		{
			Name = name;
			this.value = value;
		}
		
		[XSerializable]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}
		
		[XSerializable]
		public string Value
		{
			get { return value; }
			set { this.value = value; }
		}

		internal int DependenceOrder
		{
			get { return dependenceOrder; }
		}

	}
}
