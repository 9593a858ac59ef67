/*
 * A view scripted by ViewSynchronizer. GetSubElements yields each column inherited from TableBase
 * as a child element. The full constructor sets name and schema through TableBase and stores the
 * text directly.
 */
using System.Collections.Generic;
using GarteTo.DataModel.MsSql.Synchronizers;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// A view; its Text holds the whole CREATE VIEW statement.
	/// </summary>
	[Synchronizer(typeof(ViewSynchronizer))]
	public sealed class View : TableBase
	{
		private string text = string.Empty;

		public View()
		{
		}

		public View(string name, Schema schema, string text)
			: base(name, schema)
		{
			this.text = text;
		}

		[XSerializable]
		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		internal override IEnumerable<Element> GetSubElements()
		{
			foreach (ColumnBase column in Columns)
				yield return column;
		}
	}
}
