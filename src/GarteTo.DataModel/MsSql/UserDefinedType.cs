using System.Text;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using GarteTo.DataModel.Serialization;
using GarteTo.DataModel.MsSql.Synchronizers;
namespace GarteTo.DataModel.MsSql {
    /// <summary>
    /// Represents alias user type.
    /// </summary>
    [Synchronizer(typeof(UserDefinedTypeSynchronizer))]
    public sealed class UserDefinedType : SchemaObject, ISupportRulesDefaults {
        /// <summary>
        /// Stays null when built through the parameterless constructor, until BaseType is set or
        /// deserialized.
        /// </summary>
        private DataType baseType;
        /// <summary>
        /// Initializes a new instance of the <see cref="UserDefinedType"/> class.
        /// </summary>
        public UserDefinedType()
            : this(string.Empty, null, null) {
        }
        /// <summary>
        /// Gets or sets the base <see cref="DataType"/> of the alias type.
        /// </summary>
        [XSerializable]
        [Category("Data definition")]
        public DataType BaseType {
            get { return baseType; }
            set { baseType = value; }
        }
        private bool allowNulls = true;
        /// <summary>
        /// Must match the field initializer above; for example, a type that allows nulls keeps the
        /// default true and is treated as not needing to be written.
        /// </summary>
        [DefaultValue(true)]
        [XSerializable]
        [Category("Data definition")]
        public bool AllowNulls {
            get { return allowNulls; }
            set { allowNulls = value; }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="UserDefinedType"/> class.
        /// </summary>
        /// <param name="name">name of type</param>
        /// <param name="schema">Scheme to which type belongs</param>
        /// <param name="baseType">Base data type</param>
        public UserDefinedType(string name, Schema schema, DataType baseType) {
            Name = name;
            Schema = schema;
            this.baseType = baseType;
        }
        /// <summary>
        /// Gets the full name of this UserDefinedType
        /// </summary>
        public override string FullName {
            // Produces "[schema].[name]", for example "[dbo].[Phone]"; Schema must be set, since a
            // null Schema throws here.
            get {
                StringBuilder sb = new StringBuilder();
                sb.Append("[");
                sb.Append(Schema.Name);
                sb.Append("].[");
                sb.Append(Name);
                sb.Append("]");
                return sb.ToString();
            }
        }
    }
}
