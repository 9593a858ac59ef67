using System;
using System.ComponentModel;
using System.Xml;

namespace GarteTo.DataModel.Serialization
{
	/// <summary>
	/// Writes values of one kind to XML and reads them back. An attribute-mode value is one
	/// string; standing alone it is kept in the "value" attribute of its element.
	/// </summary>
	[ExcludeDocumentation]
	public abstract class XSerializer
	{
		public abstract XSerializeMode GetSerializeMode();

		public virtual void Serialize(object target, XmlWriter writer, XSerializationManager manager)
		{
			writer.WriteAttributeString("value", SerializeToAttribute(target, XSerializationManager.GetMetaType(target.GetType()).Converter));
		}

		/// <summary>
		/// The reader stands on the start tag of the element and is left on its end.
		/// </summary>
		public virtual void Deserialize(ref object target, XmlReader reader, Type type, XSerializationManager manager)
		{
			target = DeserializeFromAttribute(reader.GetAttribute("value"), XSerializationManager.GetMetaType(type).Converter);
		}

		public virtual string SerializeToAttribute(object target, TypeConverter converter)
		{
			return converter.ConvertToInvariantString(target);
		}

		public virtual object DeserializeFromAttribute(string value, TypeConverter converter)
		{
			return converter.ConvertFromInvariantString(value);
		}
	}
}
