using System;
using System.ComponentModel;
using System.Collections;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Globalization;
using System.Collections.Generic;

namespace GarteTo.DataModel
{
    /// <summary>
    /// Конструктор, создающий объект по умолчанию
    /// </summary>
    [AttributeUsageAttribute( AttributeTargets.Constructor )]
    [ExcludeDocumentation]
    internal sealed class DesignConstructorAttribute : Attribute
    {
        /// <summary>
        /// Создание атрибута конструктора
        /// </summary>
        public DesignConstructorAttribute()
        {
        }

    }

    /// <summary>
    /// Позволяет выполнять преобразования типов
    /// </summary>
    [ExcludeDocumentation]
    internal class GenericTypeConverter : TypeConverter
    {
        /// <summary>
        /// Определяет, может ли данный объект быть преобразован в заданный тип
        /// </summary>
        /// <param name="context">контекст куда можно добавлять объекты</param>
        /// <param name="type">заданный тип для преобразования</param>
        /// <returns><long>true</long>, если конвертор может производить данное преобразование,
        /// в противном случае <long>false</long>
        /// </returns>
        public override bool CanConvertTo( ITypeDescriptorContext context, Type type )
        {
            // InstanceDescriptor support lets the designer serialize the value as a constructor
            // call in generated code.
            if ( type == typeof( InstanceDescriptor ) )
            {
                return true;
            }

            if ( type == typeof( string ) )
            {
                return true;
            }

            return base.CanConvertTo( context, type );
        }

        private string UpperFirst( string source )
        {
            
            // Capitalizes the first character so a constructor parameter name such as "name" maps
            // to the property "Name"; an empty string throws here.
            return source[0].ToString().ToUpper() + source.Substring( 1, source.Length - 1 );
        }

        /// <summary>
        /// Преобразует данный объект в заданный тип
        /// </summary>
        /// <param name="context">контекст</param>
        /// <param name="culture">как преобразовывать</param>
        /// <param name="value">преобразуемый объект</param>
        /// <param name="destinationType">тип  преобразуемого объекта</param>
        /// <returns>Объект конечного типа</returns>
        public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
        {
            if ( destinationType == typeof( string ) )
            {
                if ( value == null )
                {
                    // A null value shows as "[None]" in the property grid.
                    return "[None]";
                }
                return value.ToString();
            }

            if ( destinationType == typeof( InstanceDescriptor ) )
            {
                // value must be non-null here; a null throws on GetType.
                Type type = value.GetType();
                ConstructorInfo constructorInfo = null;

                // Only a public constructor marked with DesignConstructorAttribute is used; the
                // first one found wins.
                foreach ( ConstructorInfo info in type.GetConstructors() )
                {
                    if ( Attribute.GetCustomAttribute( info, typeof( DesignConstructorAttribute ) ) != null )
                    {
                        constructorInfo = info;
                        break;
                    }
                }

                if ( constructorInfo == null )
                {
                    // Without a marked constructor no descriptor is produced, so the designer
                    // cannot emit code for this value.
                    return null;
                }

                ParameterInfo[] parameters = constructorInfo.GetParameters();
                object[] values = new object[ parameters.Length ];
                for ( int i = 0; i < parameters.Length; i++ )
                {
                    // Each constructor parameter needs a public property of the same name with a
                    // capitalized first letter; if it is missing GetProperty returns null and this
                    // throws.
                    values[ i ] = type.GetProperty( UpperFirst( parameters[ i ].Name ) ).GetValue( value, null );
                }

                return new InstanceDescriptor( constructorInfo, values );
            }

            return base.ConvertTo( context, culture, value, destinationType );
        }

        /// <summary>
        /// Определяет метод CreateInstances существует
        /// </summary>
        /// <param name="context">куда можно добавлять объекты</param>
        /// <returns><long>true</long>, если есть метод CreateInstance,
        /// в противном случае <long>false</long>
        /// </returns>
        public override bool GetCreateInstanceSupported( ITypeDescriptorContext context )
        {
            return true;
        }

        /// <summary>
        /// Создает инстанцию указанного объекта
        /// </summary>
        /// <param name="context">куда можно добавлять объекты</param>
        /// <param name="propertyValues">свойства создоваемого объекта</param>
        /// <returns>созданный объект</returns>
        public override object CreateInstance( ITypeDescriptorContext context, IDictionary propertyValues )
        {
            // The current property value is only used to learn the concrete type to build; when it
            // is null no instance is created.
            object anObj = context.PropertyDescriptor.GetValue( context.Instance );
            if ( anObj == null )
            {
                return null;
            }

            Type type = anObj.GetType();
            object obj;

            if ( type.IsClass == true )
            {
                // Reference types need a public parameterless constructor, otherwise
                // GetConstructor returns null and this throws.
                obj = type.GetConstructor( new Type[ 0 ] ).Invoke( null );
            }
            else
            {
                // Value types start from their default value, boxed so the properties below can be set.
                obj = Activator.CreateInstance( type );
            }

            PropertyInfo[] properties = type.GetProperties();
            foreach ( PropertyInfo pi in properties )
            {
                // Writable properties are copied straight from the grid values; names absent from
                // propertyValues keep their constructor defaults.
                if ( pi.CanWrite == true )
                {
                    if ( propertyValues.Contains( pi.Name ) == true )
                    {
                        pi.SetValue( obj, propertyValues[pi.Name], null );
                    }
                }
                else if ( typeof( IList ).IsAssignableFrom( pi.PropertyType ) == true && propertyValues.Contains( pi.Name ) == true )
                {
                    IList list = pi.GetValue( obj, new object[ 0 ] ) as IList;

                    if ( list != null )
                    {
                        IList originalList = propertyValues[pi.Name] as IList;

                        if ( originalList != null )
                        {
                            foreach ( object o in originalList )
                            {
                                list.Add( o );
                            }
                        }
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// Получает коллекцию объекта
        /// </summary>
        /// <param name="context">куда можно добавлять объекты</param>
        /// <param name="value">получаемый объект</param>
        /// <param name="attributes">атрибуты</param>
        /// <returns>коллекцию объекта</returns>
        public override PropertyDescriptorCollection GetProperties( ITypeDescriptorContext context, object value , Attribute[] attributes )
        {
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties( value.GetType(), attributes );
            // A null sort order sorts the properties by name.
            props = SortProperties( props, null );
            return props;
        }
        
        /// <summary>
        /// Определяет возможно ли получить коллекцию объекта
        /// </summary>
        /// <param name="context">куда можно добавлять объекты</param>
        /// <returns><long>true</long>, если метод GetProperties есть,
        /// в противном случае <long>false</long>
        /// </returns>
        public override bool GetPropertiesSupported( ITypeDescriptorContext context )
        {
            return true;
        }
    }
}
