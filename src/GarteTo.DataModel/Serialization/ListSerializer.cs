using System;
using System.Collections;
using System.Xml;

namespace GarteTo.DataModel.Serialization
{
	/// <summary>
	/// Writes each item of a list as an "item" element and adds the read items to the list.
	/// </summary>
	internal sealed class ListSerializer : XSerializer
	{
		public override XSerializeMode GetSerializeMode()
		{
			return XSerializeMode.Element;
		}

		public override void Serialize(object target, XmlWriter writer, XSerializationManager manager)
		{
			foreach (object item in (IList)target)
				if (item != null)
					manager.SerializeObject(item, writer, "item");
		}

		public override void Deserialize(ref object target, XmlReader reader, Type type, XSerializationManager manager)
		{
			if (target == null)
				target = Activator.CreateInstance(type, true);
			IList list = (IList)target;
			if (reader.IsEmptyElement)
				return;
			while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
				if (reader.NodeType == XmlNodeType.Element)
					list.Add(manager.DeserializeObject(reader));
		}
	}
}
