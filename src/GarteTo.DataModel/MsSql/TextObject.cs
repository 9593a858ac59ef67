using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// A schema object defined by its SQL text, which holds the whole CREATE statement.
	/// </summary>
	public abstract class TextObject : SchemaObject
	{
		private string text = string.Empty;

		[XSerializable]
		public string Text
		{
			get { return text; }
			set { text = value; }
		}
	}
}
