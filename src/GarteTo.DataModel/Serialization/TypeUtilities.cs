/*
 * Resolves type names to Type objects through a shared cache, converts values between types, and
 * lists types derived from a given base. FindType rewrites the name, checks the cache, then falls
 * back to Type.GetType and a scan of loaded assemblies. It caches only hits, so a failed name is
 * searched again on every call. CastType tries a TypeConverter, then IConvertible, then plain
 * assignability, and turns any exception into null.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace GarteTo.DataModel.Serialization
{
	[ExcludeDocumentation]
	public sealed class TypeUtilities
	{
		private TypeUtilities()
		{
		}

		// Synchronized, so that models loaded on several threads at once share the cache.
		private static Hashtable typesList = Hashtable.Synchronized(new Hashtable());


		/// <summary>
		/// Type.GetType with a name that isn't assembly-qualified searches only the calling
		/// assembly and mscorlib. Other names reach the loop, which returns the first loaded
		/// assembly's match.
		/// </summary>
		private static Type FindTypeInternal(string typeName)
		{
			Type type = Type.GetType(typeName);
			if (type == null)
			{
				Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
				foreach (Assembly asm in assemblies)
				{
					type = asm.GetType(typeName);
					if (type != null)
						return type;
				}
			}
			return type;
		}
		
		public static Type FindType(string typeName)
		{
			if (typeName == null || typeName.Length == 0)
				return null;

			// Type names written under the JalveVex namespace are rewritten to GarteTo before
			// lookup, so both spellings resolve to the same type and share one cache entry.
			typeName = typeName.Replace("JalveVex", "GarteTo");

			if (typesList.ContainsKey(typeName))
				return (Type)typesList[typeName];

			Type type = FindTypeInternal(typeName);
			if (type != null)
				typesList[typeName] = type;

			return type;
		}

		public static object CastType(object value, Type destinationType)
		{
			object convertedValue = null;

			try
			{
				if (value != null)
				{
					TypeConverter conv = TypeDescriptor.GetConverter(destinationType);
					if (conv != null && conv.CanConvertFrom(value.GetType()))
					{
						// Example: value "12" to typeof(int) goes through Int32Converter, which
						// accepts strings, and yields 12 parsed with invariant culture.
						convertedValue = conv.ConvertFrom(null, CultureInfo.InvariantCulture, value);
					}
					else
						if (value is IConvertible)
					{
						object result = Convert.ChangeType(value, destinationType, CultureInfo.InvariantCulture);
						if (result.GetType().IsSubclassOf(destinationType) || result.GetType() == destinationType)
							convertedValue = result;
					}
						else
						if (value.GetType() == destinationType || value.GetType().IsSubclassOf(destinationType))
						convertedValue = value;
				}
			}
			catch
			{
				convertedValue = null;
			}

			return convertedValue;
		}

		/// <summary>
		/// Searches only the assembly defining neededBaseType, walking BaseType chains. The base
		/// type itself is excluded, and an interface never matches because no BaseType equals it.
		/// </summary>
		public static Type[] GetAllDerived(Type neededBaseType)
		{
			Assembly assembly = Assembly.GetAssembly(neededBaseType);
			Type[] types = assembly.GetTypes();
			ArrayList al = new ArrayList();
			foreach (Type type in types)
			{
				if (ProcessType(neededBaseType, type))
				{
					al.Add(type);
				}
			}
			Type[] retTypes = new Type[al.Count];
			for (int i = 0; i < al.Count; i++)
			{
				retTypes[i] = (Type)al[i];
			}
			return retTypes;
		}

		// Получает тот факт, является ли тип типом типом, произошедшим
		// от "neededBaseType", просматривая все типы его #baseType#
		private static bool ProcessType(Type neededBaseType, Type type)
		{
			if (type == null)
				return false;
			Type cbType = type.BaseType;
			if (cbType == neededBaseType)
				return true;
			else if (cbType == typeof(object))
				return false;

			return ProcessType(neededBaseType, cbType);
		}

	}
}
