/*
 * An XML schema collection that belongs to a schema and is scripted by
 * XmlSchemaCollectionSynchronizer.
 */
using GarteTo.DataModel.MsSql.Synchronizers;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// An XML schema collection; Text holds its XML schemas.
	/// </summary>
	[Synchronizer(typeof(XmlSchemaCollectionSynchronizer))]
	public sealed class XmlSchemaCollection : SchemaObject
	{
		private string text = string.Empty;

		public XmlSchemaCollection()
		{
		}

		public XmlSchemaCollection(string name, Schema schema, string text)
		{
			Name = name;
			Schema = schema;
			this.text = text;
		}

		[XSerializable]
		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		/// <summary>
		/// Equal when name, schema name and text all match. A null argument gives false, and both
		/// objects need a Schema set.
		/// </summary>
		public bool IsEqualsTo(XmlSchemaCollection collection)
		{
			return collection != null && Name == collection.Name &&
				Schema.Name == collection.Schema.Name && Text == collection.Text;
		}
	}
}
