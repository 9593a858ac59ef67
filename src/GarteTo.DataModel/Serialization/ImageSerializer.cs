/*
 * Stores an Image as base64 text inside its own XML element and rebuilds the picture from that
 * text when reading.
 */
using System;
using System.Xml;
using System.IO;
using System.Drawing;
using System.ComponentModel;

namespace GarteTo.DataModel.Serialization
{
	[ExcludeDocumentation]
	public class ImageSerializer : XSerializer
	{
		public override XSerializeMode GetSerializeMode()
		{
			return XSerializeMode.Element;
		}

		public override void Deserialize(ref object target, XmlReader reader, Type type, XSerializationManager manager)
		{
			// Read moves past the element's start tag so that ReadString returns its text. That
			// text is base64-decoded into the bytes that Image.FromStream loads.
			reader.Read();
			string base64String = reader.ReadString();
			byte[] buffer = Convert.FromBase64String(base64String);
			MemoryStream stream = new MemoryStream(buffer);
			target = Image.FromStream(stream);
		}

		public override void Serialize(object target, XmlWriter writer, XSerializationManager manager)
		{
			Image img = (Image) target;

			// The Image type converter turns the picture into a byte array, which is written as
			// base64 content of the element.
			TypeConverter tc = TypeDescriptor.GetConverter(typeof(Image));
			byte[] buffer = (byte[]) tc.ConvertTo(img, typeof(byte[]));
			writer.WriteBase64(buffer, 0, buffer.Length);
		}
	}
}
