/*
 * Serialization exception that can also record the object, its type, and the XML element and
 * attribute names involved. These fields stay null when the message-only constructors are used.
 */
using System;
using System.Runtime.Serialization;
using GarteTo.DataModel;

namespace GarteTo.DataModel.Serialization
{
	[ExcludeDocumentation]
	public class SerializationException : Exception
	{
		public SerializationException(string message, Exception exception) : base(message, exception)
		{
		}

		public SerializationException(string message) : base(message)
		{
		}

		/// <summary>
		/// Fills the same fields as the next constructor and also passes an inner exception to the
		/// base.
		/// </summary>
		public SerializationException(object obj, Type type, string elementName, string attributeName, string message, Exception exception) : base(message, exception)
		{
			this.obj = obj;
			this.type = type;
			this.elementName = elementName;
			this.attributeName = attributeName;
		}

		public SerializationException(object obj, Type type, string elementName, string attributeName, string message) : base(message)
		{
			this.obj = obj;
			this.type = type;
			this.elementName = elementName;
			this.attributeName = attributeName;
		}

		private object obj;
		public object Obj
		{
			get {return obj;}
		}

		private Type type;
		public Type Type
		{
			get {return type;}
		}

		private string elementName;
		public string ElementName
		{
			get {return elementName;}
		}

		private string attributeName;
		public string AttributeName
		{
			get {return attributeName;}
		}
	}
}
