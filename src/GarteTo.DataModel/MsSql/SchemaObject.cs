/*
 * An element that lives in a schema and carries extended properties, identified by schema plus
 * name. FullName renders as [Sales].[Orders], and RelatesTo pairs objects only when both name and
 * schema name match, so Schema must be set before either is read.
 */
using System.ComponentModel;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	public abstract class SchemaObject : DatabaseObject, ISchemaObject, ISupportExtendedProperties, ISecurable
	{
		private Schema schema;
		private ExtendedPropertyCollection extendedProperties = new ExtendedPropertyCollection();

		[Category("Data definition")]
		[DefaultValue((string)null)]
		[XSerializable(ReferencePersistMode.Reference)]
		public Schema Schema
		{
			get
			{
				return schema;
			}
			set
			{
				schema = value;
			}
		}

		public override string FullName
		{
			get
			{
				return "[" + this.Schema.Name + "].[" + Name + "]";
			}
		}

		public override bool RelatesTo(Element element)
		{
			SchemaObject schemaObject = element as SchemaObject;
			if (schemaObject == null)
				return false;
			return Name == schemaObject.Name && this.Schema.Name == schemaObject.Schema.Name;
		}

		[XSerializable]
		public ExtendedPropertyCollection ExtendedProperties
		{
			get
			{
				return extendedProperties;
			}
		}
	}
}
