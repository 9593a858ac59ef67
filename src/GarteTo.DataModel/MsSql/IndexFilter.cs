using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// The filter of a filtered index: the text of its WHERE clause.
	/// </summary>
	public sealed class IndexFilter
	{
		private string text;

		public IndexFilter()
		{
		}

		public IndexFilter(string text)
		{
			this.text = text;
		}

		[XSerializable]
		public string Text
		{
			get { return text; }
			set { text = value; }
		}
	}
}
