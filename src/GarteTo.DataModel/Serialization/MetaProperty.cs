/*
 * Describes one serializable property. The constructor reads its attributes once through
 * reflection and caches the reference mode, an optional serializer, the default value, any
 * ShouldSerialize method and a TypeConverter. NeedSerialize then decides for each object whether
 * the value is written: it checks the default value first, then the ShouldSerialize method, and
 * otherwise writes the value. The static constructor also hooks assembly resolution, so a
 * requested full name resolves to an assembly that is already loaded.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace GarteTo.DataModel.Serialization
{
	[ExcludeDocumentation]
	public abstract partial class MetaProperty
	{
		/// <summary>
		/// Runs once, before MetaProperty is first used, and leaves the handler attached to the
		/// current AppDomain.
		/// </summary>
		static MetaProperty()
		{
			AppDomain.CurrentDomain.AssemblyResolve +=new ResolveEventHandler(AssemblyResolve);	
		}

		#region Serializers

		/// <summary>
		/// A single shared instance serves every property declared as object that has no
		/// XSerializer attribute.
		/// </summary>
		private static UnknownTypeSerializer unknownTypeSerializer = new UnknownTypeSerializer();
		/// <summary>
		/// Stays null when the property has neither an XSerializer attribute nor the declared type
		/// object.
		/// </summary>
		private XSerializer serializer;

		#endregion

		#region Private Fields

		private PropertyInfo propertyInfo;
		
		private string name;
		
		private ReferencePersistMode referenceMode;
		
		private bool hasDefaultValue;
		
		private object defaultValue;
		
		private bool hasShouldSerializeMethod;
		
		private MethodInfo shouldSerializeMethod;
		
		private TypeConverter converter;
		#endregion

		#region Constructor

		public MetaProperty(PropertyInfo info)
		{
			propertyInfo = info;

			//ReferencePersistMode
			XSerializableAttribute xaProperty = (XSerializableAttribute)Attribute.GetCustomAttribute(
				propertyInfo, typeof(XSerializableAttribute));
			if (xaProperty != null)
			{
				referenceMode = xaProperty.ReferenceMode;
			}
			else
			{
				// A property without XSerializable cannot be described at all; construction fails
				// instead of guessing a mode.
				throw ExceptionBuilder.PropertyIsNotXSerializable();
			}

			//Serializer
			XSerializerAttribute xaSerializer = (XSerializerAttribute)Attribute.GetCustomAttribute(
				propertyInfo, typeof(XSerializerAttribute));
			if (xaSerializer != null)
			{
                // An explicit XSerializer attribute takes precedence over the object-type fallback
                // below.
                serializer = xaSerializer.Serializer;
            }
            else if (propertyInfo.PropertyType == typeof(object))
            {
                serializer = unknownTypeSerializer;
            }

			//Name
			name = propertyInfo.Name;
			
			//DefaultValue
			DefaultValueAttribute dva = (DefaultValueAttribute)Attribute.GetCustomAttribute(
				propertyInfo, typeof(DefaultValueAttribute));
			if (dva != null)
			{
				hasDefaultValue = true;
				defaultValue = dva.Value;
			}
			else
			{
				hasDefaultValue = false;
			}

			//ShouldSerialize
			MethodInfo mi = propertyInfo.DeclaringType.GetMethod("ShouldSerialize" + propertyInfo.Name);
			if (mi != null)
			{
				hasShouldSerializeMethod = true;
				shouldSerializeMethod = mi;
			}
			else
			{
				hasShouldSerializeMethod = false;
			}

			//TypeConverter
			converter = TypeDescriptor.GetConverter(propertyInfo.PropertyType);
		}
		#endregion

		#region Public Properties

		public XSerializer Serializer
		{
			get { return serializer; }
		}

		public PropertyInfo PropertyInfo
		{
			get { return propertyInfo; }
		}

		public string Name
		{
			get { return name; }
		}

		public ReferencePersistMode ReferenceMode
		{
			get { return referenceMode; }
		}

		private bool HasDefaultValue
		{
			get { return hasDefaultValue; }
		}

		private object DefaultValue
		{
			get { return defaultValue; }
		}

		private bool HasShouldSerializeMethod
		{
			get { return hasShouldSerializeMethod; }
		}

		private MethodInfo ShouldSerializeMethod
		{
			get { return shouldSerializeMethod; }
		}
		
		public TypeConverter Converter
		{
			get { return converter; }
		}

		#endregion

		#region Public Methods

		public bool NeedSerialize(object obj)
		{
			if (HasDefaultValue)
			{
				// When a default exists, the ShouldSerialize method is ignored. object.Equals
				// compares boxed values by value: AllowRowLock true against DefaultValue(true)
				// gives false and is not written, while false is written.
				return !object.Equals(GetValue(obj), DefaultValue);
			}
			else if (HasShouldSerializeMethod)
			{
				return ShouldSerialize(obj);
			}
			else
			{
				// Without a default or a ShouldSerialize method the value is always written.
				return true;
			}
		}

		#endregion

		#region Helpers
		
		private static Assembly AssemblyResolve(object sender, ResolveEventArgs args)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
                // Only an exact full-name match is returned, so a request for another version or a
                // partial name finds nothing.
                if (assembly.FullName == args.Name)
					return assembly;
			}
			// Returning null lets resolution fail as it would without this handler.
			return null; 			
		}
		#endregion
        
	}
	
}
