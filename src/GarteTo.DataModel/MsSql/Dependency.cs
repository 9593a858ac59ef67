using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// An explicit dependency of an element on another element.
	/// </summary>
	public sealed class Dependency
	{
		private Element element;

		public Dependency()
		{
		}

		public Dependency(Element element)
		{
			this.element = element;
		}

		[XSerializable(ReferencePersistMode.Reference)]
		public Element Element
		{
			get { return element; }
			set { element = value; }
		}
	}
}
