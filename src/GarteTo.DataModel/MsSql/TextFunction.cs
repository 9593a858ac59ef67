/*
 * A routine whose body is kept as text, alongside the inherited name, parameters and EXECUTE AS
 * clause.
 */
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	public abstract class TextFunction : FunctionBase
	{
		private string text;

		internal TextFunction() : this(string.Empty, string.Empty)
		{
		}

		internal TextFunction(string name, string text) : base(name)
		{
			this.text = text;
		}

		[XSerializable]
		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
			}
		}
	}
}
