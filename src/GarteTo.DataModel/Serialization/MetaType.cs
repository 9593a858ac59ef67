/*
 * Builds, for one type, the converter, the table of saved properties and the serializer that the
 * XML code uses for it. The properties table is handed to ObjectSerializer, which writes and reads
 * exactly those properties.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;

namespace GarteTo.DataModel.Serialization
{
	/// <summary>
	/// What the serializers know of a type: its serializer, converter and saved properties.
	/// </summary>
	[ExcludeDocumentation]
	public sealed class MetaType
	{
		private readonly XSerializer serializer;
		private readonly TypeConverter converter;
		private readonly Hashtable properties = new Hashtable();

		public MetaType(Type type)
		{
			converter = TypeDescriptor.GetConverter(type);
			// Only public instance properties that have no index parameters and are marked
			// XSerializable are kept. If a name repeats, as with a hiding property, the first one
			// returned wins.
			foreach (PropertyInfo info in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
				if (!properties.ContainsKey(info.Name) && info.GetIndexParameters().Length == 0 &&
					Attribute.IsDefined(info, typeof(XSerializableAttribute)))
					properties.Add(info.Name, MetaPropertyProvider.GetMetaProperty(info));

			// An XSerializer attribute on the type wins. Otherwise the checks run in order, so int
			// gets its own serializer before the general primitive case that writes attributes.
			XSerializerAttribute attribute = (XSerializerAttribute)Attribute.GetCustomAttribute(type, typeof(XSerializerAttribute));
			if (attribute != null)
				serializer = attribute.Serializer;
			else if (type == typeof(int))
				serializer = new Int32Serializer();
			else if (typeof(Image).IsAssignableFrom(type))
				serializer = new ImageSerializer();
			else if (type == typeof(object))
				serializer = new UnknownTypeSerializer();
			else if (type == typeof(string) || type.IsPrimitive || type.IsEnum || type == typeof(decimal) || type == typeof(DateTime))
				serializer = new AttributeSerializer();
			else if (typeof(IList).IsAssignableFrom(type))
				serializer = new ListSerializer();
			else
				serializer = new ObjectSerializer(properties);
		}

		public XSerializer Serializer
		{
			get { return serializer; }
		}

		public TypeConverter Converter
		{
			get { return converter; }
		}

		/// <summary>
		/// Property name to MetaProperty.
		/// </summary>
		public Hashtable Properties
		{
			get { return properties; }
		}
	}
}
