/*
 * Lets a designer serialize a LocalizationBind as code by turning it into an InstanceDescriptor
 * that names its four-string constructor. CanConvertTo reports InstanceDescriptor as supported so
 * that the serializer will request it from ConvertTo. Any other target type goes to the base
 * TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Resources;

namespace GarteTo.DataModel.Localization.Design
{
    [ExcludeDocumentation]
    public class LocalizationBindConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                LocalizationBind lb = (LocalizationBind)value;
                Type type = lb.GetType();
                System.Reflection.MemberInfo mi =
                    type.GetConstructor(new Type[] { typeof(string), typeof(string), typeof(string), typeof(string) });
                // The argument order must match the constructor's parameters: section, string
                // name, property name, default value.
                string[] args = new string[] { lb.SectionName, lb.StringName, 
                    lb.ProperyName, lb.DefaultValue };
                // Passing true marks the descriptor complete, so the constructor call alone
                // recreates the object and no property assignments follow.
                return new System.ComponentModel.Design.Serialization.InstanceDescriptor(mi, args, true);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
