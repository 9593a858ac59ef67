using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// The column or user type a rule is bound to.
	/// </summary>
	public sealed class RuleDefaultObject
	{
		private Element obj;

		public RuleDefaultObject()
		{
		}

		public RuleDefaultObject(Element obj)
		{
			this.obj = obj;
		}

		[XSerializable(ReferencePersistMode.Reference)]
		public Element Obj
		{
			get { return obj; }
			set { obj = value; }
		}
	}
}
