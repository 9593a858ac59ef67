using System.Data.SqlClient;
using GarteTo.DataModel.MsSql.Synchronizers;
using System.ComponentModel;
using System.Windows.Forms.Design;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
    /// <summary>
    /// Входной параметр функции или хранимой процедуры
    /// </summary>
    [Synchronizer(typeof(InParameterSynchronizer))]
    public sealed class InParameter : ParameterBase, ISupportExtendedProperties
    {
        // private fields

        private string defaultValue = string.Empty;

        /// <summary>
        /// Created once per parameter and exposed read-only, so callers add to this instance rather
        /// than replace it.
        /// </summary>
        private ExtendedPropertyCollection extendedProperties = new ExtendedPropertyCollection();

        #region Constructors

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public InParameter()
        {
        }

        /// <summary>
        /// Создание параметра
        /// </summary>
        /// <param name="name">Имя</param>
        /// <param name="type">Тип</param>
        public InParameter( string name, DataType type )
            : base( name, type )
        {
        }

        /// <summary>
        /// Создание параметра со значением по умолчанию
        /// </summary>
        /// <param name="name">Имя</param>
        /// <param name="type">Тип</param>
        /// <param name="defaultValue">Значение по умолчанию</param>
        public InParameter( string name, DataType type, string defaultValue )
            : base( name, type )
        {
            // Stored as given; null is allowed here and is treated like an empty default by
            // ToString.
            this.defaultValue = defaultValue;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Значение по-умолчанию
        /// </summary>
        [XSerializable]
        public string DefaultValue
        {
            get
            {
                return defaultValue;
            }
            set
            {
                defaultValue = value;
            }
        }

        /// <summary>
        /// Коллекция расширенных свойств
        /// </summary>
        [XSerializable]
        public ExtendedPropertyCollection ExtendedProperties
        {
            get
            {
                return extendedProperties;
            }
        }

        #endregion

        #region Overridden members

        /// <summary>
        /// Представить объект в виде строки
        /// <example>
        /// Created_User nvarchar(32) = none
        /// </example>
        /// </summary>
        /// <returns>строку, описывающую параметр</returns>
        public override string ToString()
        {
            // With an empty or null DefaultValue the " = value" part is left out, so "Created_User
            // nvarchar(32)" prints without a default; Type must be non-null or this throws.
            return Name + " " + Type.GetTypeDefinition() + ( ( string.IsNullOrEmpty( DefaultValue ) ) ? string.Empty : " = " + DefaultValue );
        }
        #endregion
    }
}
