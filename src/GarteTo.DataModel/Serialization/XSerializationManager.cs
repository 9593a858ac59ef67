/*
 * Converts an object graph to and from XML, optionally compressed through ZipBuffer. Static Write
 * and Read overloads funnel into a fresh manager instance per call, so the id and reference tables
 * last for one document only. On writing, each object gets a sequential id and its type's
 * serializer writes its content. On reading, serializers rebuild objects, ids are recorded, and
 * references to targets not yet read are queued for FixReferences. MetaType descriptions are
 * cached in a static table shared by all instances.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections;
using System.Reflection;
using System.IO.Compression;

namespace GarteTo.DataModel.Serialization
{
	[ExcludeDocumentation]
	public class XSerializationManager
	{
		/// <summary>
		/// Holds the last id handed out; ids start at 1, and -1 stands for null.
		/// </summary>
		private int id_count;

		private ArrayList references = new ArrayList();
		private Hashtable objectsTable = new Hashtable();
		/// <summary>
		/// Static cache shared by every instance and guarded by the lock in GetMetaType.
		/// </summary>
		private static Hashtable metaTypeTable = new Hashtable();
		private Hashtable idTable = new Hashtable();

		/// <summary>
		/// Deep-copies by writing the object to an in-memory XML string and reading it back, so
		/// only what the serializers persist survives.
		/// </summary>
		public static object Clone(object target)
		{
			StringBuilder builder = new StringBuilder();
			Write(target, new StringWriter(builder));
			StringReader reader = new StringReader(builder.ToString());
			return Read(reader);
		}

		public static void Write(object target, string fileName, SerializationMode mode)
		{
			using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
				Write(target, fileStream, mode);
		}

		public static void Write(object target, string fileName)
		{
			Write(target, fileName, SerializationMode.UncompressedXml);
		}

		public static void Write(object target, Stream stream, SerializationMode mode)
		{
			if (mode == SerializationMode.CompressedXml)
			{
				ZipBuffer zipBuffer = GetCompressedObject(target);
				// Compressed mode first serializes to uncompressed XML in memory, then writes only
				// the compressed byte count to the stream.
				stream.Write(zipBuffer.CompressedBuffer, 0, (int)zipBuffer.CompressedLength);
			}
			else
				Write(target, new XmlTextWriter(stream, Encoding.UTF8));
		}

		public static void Write(object target, Stream stream)
		{
			Write(target, stream, SerializationMode.UncompressedXml);
		}

		public static void Write(object target, TextWriter writer)
		{
			Write(target, new XmlTextWriter(writer));
		}

		public static void Write(object target, XmlTextWriter writer)
		{
			new XSerializationManager().Serialize(target, writer);
		}

		private static ZipBuffer GetCompressedObject(object target)
		{
			MemoryStream stream = new MemoryStream();
			Write(target, stream);

			return new ZipBuffer(stream.ToArray(), CompressionMode.Compress);
		}

		private static XmlTextReader CreateReader(XmlTextReader reader)
		{
			// A null resolver keeps the reader from fetching external resources such as DTDs.
			reader.XmlResolver = null;
			return reader;
		}

		public static object Read(string fileName, SerializationMode mode)
		{
			object result = null;
			if (mode == SerializationMode.UncompressedXml)
			using (XmlReader reader = CreateReader(new XmlTextReader(fileName)))
				result = Read(reader);
			else
			{
				using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
					result = Read(fileStream, mode);
			}

			return result;
		}

		public static object Read(string fileName)
		{
			return Read(fileName, SerializationMode.UncompressedXml);
		}

		public static object Read(Stream stream, SerializationMode mode)
		{
			object result = null;
			if (mode == SerializationMode.UncompressedXml)
				result = Read(CreateReader(new XmlTextReader(stream)));
			else
			{
				// Compressed input is read whole into one buffer sized from the stream's Length.
				byte[] byteBuffer = new byte[stream.Length];
				stream.Read(byteBuffer, 0, byteBuffer.Length);

				ZipBuffer zipBuffer = new ZipBuffer(byteBuffer, CompressionMode.Decompress);
				result = Read(CreateReader(new XmlTextReader(new MemoryStream(zipBuffer.UncompressedBuffer))));
			}
			return result;
		}

		public static object Read(Stream stream)
		{
			return Read(stream, SerializationMode.UncompressedXml);
		}

		public static object Read(TextReader reader)
		{
			return Read(CreateReader(new XmlTextReader(reader)));
		}

		public static object Read(XmlReader reader)
		{
			return new XSerializationManager().Deserialize(reader);
		}

		public static object Read(Type type, string resourceName)
		{
			using (Stream source = type.Assembly.GetManifestResourceStream(type, resourceName))
				return Read(source);
		}

		public void AddPendingReference(object obj, MetaProperty descriptor, int id)
		{
			references.Add(new Reference(obj, descriptor, id));
		}

		private void FixReferences()
		{
			foreach (Reference r in references)
			{
				// An id with no registered object is skipped, so that property keeps its current
				// value.
				object obj = GetObjectByID(r.ID);
				if (obj != null)
					r.Descriptor.SetValue(r.Target, obj);
			}
		}

		public void RegisterObjectID(object obj, int id)
		{
			// The first registration wins, and a later object with the same id is ignored.
			if (!objectsTable.Contains(id))
				objectsTable.Add(id, obj);
		}

		public object GetObjectByID(int id)
		{
			return objectsTable[id];
		}

		public int GetObjectID(object obj)
		{
			if (obj == null)
				return -1;

			object idObject = idTable[obj];
			if (idObject != null)
				return (int)idObject;

			// Example: the first new object gets 1 and the next gets 2; asking again for the first
			// returns 1 from idTable.
			int id = ++id_count;
			idTable.Add(obj, id);
			return id;
		}

		public static XSerializer GetSerializer(Type type, MetaProperty property)
		{
			// A property-level serializer overrides the type's default one.
			if (property != null && property.Serializer != null)
				return property.Serializer;

			return GetMetaType(type).Serializer;
		}

		public static XSerializer GetSerializer(Type type)
		{
			return GetSerializer(type, null);
		}

		public static MetaType GetMetaType(Type type)
		{
			lock (metaTypeTable)
			{
				MetaType mt = metaTypeTable[type] as MetaType;
				if (mt != null)
					return mt;

				mt = new MetaType(type);
				metaTypeTable.Add(type, mt);
				return mt;
			}
		}

		public static Hashtable GetProperties(object target)
		{
			return GetMetaType(target.GetType()).Properties;
		}

		internal void SerializeObject(object target, XmlWriter writer, string tagName)
		{
			writer.WriteStartElement(tagName);
			writer.WriteAttributeString("type", target.GetType().FullName);
			// Calling GetObjectID here assigns the object its id the first time it is written.
			writer.WriteAttributeString("id", GetObjectID(target).ToString());
			writer.WriteAttributeString("version", "2");
			GetSerializer(target.GetType()).Serialize(target, writer, this);
			writer.WriteEndElement();
		}

		public void Serialize(object target, XmlWriter writer)
		{
			// Passing true writes standalone="yes" in the XML declaration.
			writer.WriteStartDocument(true);
			SerializeObject(target, writer, "root");
			writer.WriteEndDocument();
			writer.Flush();
		}

		private void ReadElement(XmlReader reader)
		{
			// Skips the declaration, whitespace and comments, leaving the reader on the first
			// element.
			while (reader.Read())
				if (reader.NodeType == XmlNodeType.Element)
					break;
		}

		internal object DeserializeObject(XmlReader reader)
		{
			// The type attribute holds the full type name written by SerializeObject.
			Type objType = TypeUtilities.FindType(reader.GetAttribute("type"));
			if (objType == null)
				throw ExceptionBuilder.UnknownObjectExceptions.UnknownType();

			string idString = reader.GetAttribute("id");
			string versionString = reader.GetAttribute("version");

			object obj = null;
			GetSerializer(objType).Deserialize(ref obj, reader, objType, this);

			// An object without an id attribute is not registered, so no queued reference can
			// resolve to it.
			if (idString != null && idString != string.Empty)
			{
				int id = int.Parse(idString);
				RegisterObjectID(obj, id);
			}

			// Runs after every object is read, not only the root, so each pass assigns all queued
			// references whose targets are registered by then.
			FixReferences();

			return obj;
		}

		public object Deserialize(XmlReader reader)
		{
			ReadElement(reader);
			return DeserializeObject(reader);
		}
	}
}
