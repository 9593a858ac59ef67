using System;
using System.ComponentModel;


namespace GarteTo.DataModel.Serialization
{
	/// <summary>
	/// Int32 ordinary value serializer.
	/// </summary>
	[ExcludeDocumentation]
	public class Int32Serializer : XSerializer
	{
		/// <summary>
		/// Deserializes the string to the corresponding object.
		/// </summary>
		/// <param name="value">String value being deserialized to the object.</param>
		/// <param name="converter">Type converter that can be used to deserialize the value.</param>
		/// <returns>The deserialized object.</returns>
		public override object DeserializeFromAttribute(string value, TypeConverter converter)
		{
			// XmlConvert parses invariant XML integer syntax, independent of culture, and throws
			// on empty, non-numeric or out-of-range text.
			return System.Xml.XmlConvert.ToInt32(value);
		}

		/// <summary>
		/// Serializes the object target to the corresponding string.
		/// </summary>
		/// <param name="target">Object which needed to be serialized.</param>
		/// <param name="converter">Type converter that can be used to serialize the value.</param>
		/// <returns>Serialized value.</returns>
		public override string SerializeToAttribute(object target, TypeConverter converter)
		{
			// Target must be a boxed int; any other type, including null, fails the cast. Output
			// is culture-invariant so it round-trips with DeserializeFromAttribute.
			return System.Xml.XmlConvert.ToString((int) target);
		}

		/// <summary>
		/// Gets a serialization mode.
		/// </summary>
		/// <returns>Serialization mode.</returns>
		public override XSerializeMode GetSerializeMode()
		{
			// Int32 values are always written as an XML attribute, never as a child element.
			return XSerializeMode.Attribute;
		}
	}
}
