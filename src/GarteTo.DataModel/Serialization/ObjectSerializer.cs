/*
 * Writes an object's saved properties to XML and reads them back, using the name-to-property table
 * from MetaType. Attribute-mode values are converted to strings. A reference is written as the id
 * that XSerializationManager gives the referenced object, and on reading it is resolved later
 * through AddPendingReference. Every other value becomes a child element named after its property,
 * which the manager serializes in turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace GarteTo.DataModel.Serialization
{
	/// <summary>
	/// Writes the [XSerializable] properties of an object: attribute-mode values and references
	/// (as the referenced object's id) as attributes, the rest as child elements.
	/// </summary>
	internal sealed class ObjectSerializer : XSerializer
	{
		private readonly Hashtable byName;
		private readonly List<MetaProperty> properties = new List<MetaProperty>();

		/// <param name="byName">Property name to MetaProperty.</param>
		public ObjectSerializer(Hashtable byName)
		{
			this.byName = byName;
			foreach (MetaProperty property in byName.Values)
				properties.Add(property);
			// The ordinal sort by name gives a fixed output order, whatever order the Hashtable
			// returns.
			properties.Sort(delegate(MetaProperty a, MetaProperty b) { return string.CompareOrdinal(a.Name, b.Name); });
		}

		public override XSerializeMode GetSerializeMode()
		{
			return XSerializeMode.Element;
		}

		private static bool IsAttribute(MetaProperty property, object value)
		{
			return property.ReferenceMode == ReferencePersistMode.Reference ||
				XSerializationManager.GetSerializer(value.GetType(), property).GetSerializeMode() == XSerializeMode.Attribute;
		}

		public override void Serialize(object target, XmlWriter writer, XSerializationManager manager)
		{
			List<KeyValuePair<MetaProperty, object>> elements = new List<KeyValuePair<MetaProperty, object>>();
			foreach (MetaProperty property in properties)
			{
				// Properties with ReferenceMode None, properties that NeedSerialize rejects, and
				// null values write nothing, so on reading they keep whatever the new object
				// holds.
				if (property.ReferenceMode == ReferencePersistMode.None || !property.NeedSerialize(target))
					continue;
				object value = property.GetValue(target);
				if (value == null)
					continue;
				if (property.ReferenceMode == ReferencePersistMode.Reference)
					writer.WriteAttributeString(property.Name, manager.GetObjectID(value).ToString());
				else if (IsAttribute(property, value))
					writer.WriteAttributeString(property.Name, XSerializationManager.GetSerializer(value.GetType(), property).SerializeToAttribute(value, property.Converter));
				else
					elements.Add(new KeyValuePair<MetaProperty, object>(property, value));
			}
			// Child elements are written after the loop because XmlWriter accepts attributes only
			// before an element's content.
			foreach (KeyValuePair<MetaProperty, object> element in elements)
				manager.SerializeObject(element.Value, writer, element.Key.Name);
		}

		public override void Deserialize(ref object target, XmlReader reader, Type type, XSerializationManager manager)
		{
			if (target == null)
				target = Activator.CreateInstance(type, true);
			MetaProperty meta;
			if (reader.MoveToFirstAttribute())
			{
				do
				{
					// Attributes with no matching property, such as an id, are skipped.
					meta = (MetaProperty)byName[reader.LocalName];
					if (meta == null)
						continue;
					if (meta.ReferenceMode == ReferencePersistMode.Reference)
						manager.AddPendingReference(target, meta, int.Parse(reader.Value));
					else
						meta.SetValue(target, XSerializationManager.GetSerializer(meta.PropertyInfo.PropertyType, meta).DeserializeFromAttribute(reader.Value, meta.Converter));
				}
				while (reader.MoveToNextAttribute());
				// This moves back to the element so that IsEmptyElement and Read work from its
				// start tag.
				reader.MoveToElement();
			}
			if (reader.IsEmptyElement)
				return;
			while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
					continue;
				meta = (MetaProperty)byName[reader.LocalName];
				// Unknown child elements throw, unlike unknown attributes.
				if (meta == null)
					throw new SerializationException(target, type, reader.LocalName, null, "Unknown property " + reader.LocalName + ".");
				// A writable property gets a newly read object. Any other property is filled
				// through DeserializeInPlace.
				if (meta.PropertyInfo.CanWrite)
					meta.SetValue(target, manager.DeserializeObject(reader));
				else
					DeserializeInPlace(meta.GetValue(target), reader, manager);
			}
		}

		/// <summary>
		/// A read-only property, such as a collection, is filled in the object it already holds.
		/// </summary>
		private static void DeserializeInPlace(object value, XmlReader reader, XSerializationManager manager)
		{
			// The id is read first because Deserialize moves the reader. The existing object is
			// then registered under that id so that references to it resolve to this object.
			string id = reader.GetAttribute("id");
			XSerializationManager.GetSerializer(value.GetType()).Deserialize(ref value, reader, value.GetType(), manager);
			if (!string.IsNullOrEmpty(id))
				manager.RegisterObjectID(value, int.Parse(id));
		}
	}
}
