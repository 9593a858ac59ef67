/*
 * Lets code serialization turn a LocalizationBindCollection into an InstanceDescriptor. The
 * collection is rebuilt by calling its (LocalizationProvider, IList) constructor with the
 * collection's provider and an array copy of its binds. Other destination types fall back to the
 * base TypeConverter.
 */
using System;
using System.Reflection;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;

namespace GarteTo.DataModel.Localization.Design
{
	[ExcludeDocumentation]
	public class LocalizationBindCollectionConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
				return true;

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
			{
				LocalizationBindCollection collection = (LocalizationBindCollection)value;
				Type type = collection.GetType();

				// The constructor is looked up by exact parameter types; the LocalizationBind
				// array passed below fills the IList parameter.
				MemberInfo member = type.GetConstructor(new Type[2] {typeof(LocalizationProvider), typeof(IList)});

				LocalizationBind[] binds = new LocalizationBind[collection.Count];
				for (int i=0; i<collection.Count; i++)
					binds[i] = collection[i];

				object[] args = new object[2] {collection.Provider, binds};

				// Passing true marks the descriptor as complete, so no extra property assignments
				// follow construction.
				return new InstanceDescriptor(member, args, true);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
