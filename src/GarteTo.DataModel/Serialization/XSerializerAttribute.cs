/*
 * Names the serializer type for a class and creates one instance lazily through its public
 * parameterless constructor, caching it on this attribute instance. If there is no such
 * constructor, reading Serializer throws instead.
 */
using System;
using System.Reflection;

namespace GarteTo.DataModel.Serialization
{
	[ExcludeDocumentation]
	public class XSerializerAttribute : Attribute
	{
		private Type serializerType;
		private XSerializer serializer;

		public XSerializerAttribute(Type serializerType)
		{
			this.serializerType = serializerType;
		}

		public Type SerializerType
		{
			get
			{
				return serializerType;
			}
		}

		public XSerializer Serializer
		{
			get
			{
				if (serializer == null)
				{
					ConstructorInfo constructor = serializerType.GetConstructor(new Type[0]);
					if (constructor != null)
						serializer = (XSerializer)constructor.Invoke(new object[0]);
					else
						throw ExceptionBuilder.CanNotFindDefaultConstructor(serializerType);
				}
				return serializer;
			}
		}
	}
}
