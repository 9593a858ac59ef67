using System;
using System.ComponentModel;
using System.Xml.Serialization;

using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
    /// <summary>
    ///  ласс-обертка дл¤ различных типов данных SQL-Server-а
    /// </summary>
    public abstract class DataType
    {
        /// <summary>
        /// ѕолучает стандартное значение дл¤ типа данных
        /// </summary>
        public abstract string DefaultValue { get; }

        /// <summary>
        /// ¬озвращает текстовое определение данного типа
        /// </summary>
        public abstract string GetTypeDefinition();

        /// <summary>
        /// Returns the SQL type text, so a DataType can be concatenated straight into a script,
        /// e.g. "NVARCHAR(50)".
        /// </summary>
        public override string ToString()
        {
            return GetTypeDefinition();
        }

        /// <summary>
        /// ¬озвращает или устанавливает значение показывающее: поддерживает ли тип данных COLLATE настройку сопоставлени¤
        /// </summary>
        public virtual bool SupportCollation
        {
            // Only the character types in this file return true: Text, NText, Char, NChar, VarChar
            // and NVarChar.
            get { return false; }
        }

        /// <summary>
        /// ¬озвращает или устанавливает значение показывающее: Пользовательским ли типом¤вл¤ет¤тс¤ тип данных
        /// </summary>
        public virtual bool IsUserDefinedType
        {
            get { return false; }
        }

        /// <summary>
        /// ¬озвращает базовый тип данных. ѕоведение изменено, как дл¤ неизвестного UserDefinedType
        /// </summary>
        public virtual DataType BaseType
        {
            // Built-in types are their own base. UserType returns the base of the referenced type,
            // so callers can read BaseType without checking IsUserDefinedType first.
            get { return this; }
        }

        /// <summary>
        /// ¬зятие хеш-кода дл¤ экземпл¤ра
        /// </summary>
        /// <returns>’еш-код</returns>
        public override int GetHashCode()
        {
            // A constant hash stays consistent with Equals, whose result depends on mutable
            // subclass fields such as size, precision and schema references. Every instance falls
            // in the same hash bucket, so hash lookups keyed by DataType become linear scans.
            return 0;
        }

        /// <summary>
        /// ќпредел¤ет идентичность объектов
        /// </summary>
        /// <param name="obj">объект дл¤ сравнени¤</param>
        public override bool Equals(object obj)
        {
            // Null and non-DataType arguments are filtered out here. Subclasses change equality
            // only by overriding DataTypeEquals.
            DataType type = obj as DataType;
            if (type == null)
                return false;
            return DataTypeEquals(type);
        }

        /// <summary>
        /// ѕровер¤ет идентичность данного типа, с указанным типом
        /// </summary>
        /// <param name="dt">“ип данных дл¤ проверки на идентичность</param>
        /// <returns>true, если независимо от индификаторов типы идентичны; иначе - false</returns>
        public virtual bool DataTypeEquals(DataType dt)
        {
            // With no parameters, the runtime type is the whole identity: any two Int instances
            // are equal. Unlike Equals, there is no null check here, so a direct call with null
            // throws NullReferenceException.
            return dt.GetType() == GetType();
        }
       
        #region Subclasses

        /// <summary>
        /// Представляет тип данных xml
        /// </summary>
        public sealed class Xml : DataType
        {
            /// <summary>
            /// A null collection means untyped XML. IsXmlDocument is then ignored both in the
            /// definition and in the comparison.
            /// </summary>
            private XmlSchemaCollection xmlSchemaCollection;
            private bool isXmlDocument;

            /// <summary>
            /// Инициализирует по умолчанию
            /// </summary>
            public Xml()
                : this(null, false)
            { }

            /// <summary>
            /// Инициализирует с указанной коллекцией схем и типом содержимого
            /// </summary>
            /// <param name="xmlSchemaCollection">Коллекция схем, определяющих тип xml-данных</param>
            /// <param name="isXmlDocument">Является ли содержимое документом</param>
            public Xml(XmlSchemaCollection xmlSchemaCollection, bool isXmlDocument)
            {
                this.xmlSchemaCollection = xmlSchemaCollection;
                this.isXmlDocument = isXmlDocument;
            }

            /// <summary>
            /// ¬озвращает стандартное значение типа данных
            /// </summary> 
            public override string DefaultValue
            {
                get { return "''"; }
            }

            /// <summary>
            /// Возвращает определение типа данных xml
            /// </summary>
            public override string GetTypeDefinition()
            {
                // Example: schema dbo and collection Orders give "XML(DOCUMENT dbo.Orders)" when
                // IsXmlDocument is true, and "XML(CONTENT dbo.Orders)" when it is false.
                if (XmlSchemaCollection == null)
                    return "XML";
                if (IsXmlDocument)
                    return "XML(DOCUMENT " + XmlSchemaCollection.Schema.Name + "." + XmlSchemaCollection.Name + ")";
                return "XML(CONTENT " + XmlSchemaCollection.Schema.Name + "." + XmlSchemaCollection.Name + ")";
            }

            /// <summary>
            /// ѕроверка эквивалентности типов данных
            /// </summary>
            public override bool DataTypeEquals(DataType dt)
            {
                Xml type = dt as Xml;
                if (type == null)
                    return false;

                // Two untyped XML types are equal even if IsXmlDocument differs, because the flag
                // has no effect without a schema collection.
                if (XmlSchemaCollection == null && type.XmlSchemaCollection == null)
                    return true;
                // When both are typed, the collections are compared with IsEqualsTo rather than by
                // reference, and the DOCUMENT/CONTENT flag must also match.
                if (XmlSchemaCollection != null && type.XmlSchemaCollection != null)
                {
                    return XmlSchemaCollection.IsEqualsTo(type.XmlSchemaCollection) &&
                        IsXmlDocument == type.IsXmlDocument;
                }
                // Exactly one side has a schema collection, so the types are never equal.
                return false;
            }

            /// <summary>
            /// ¬озвращает или устанавливает значение укантелли¤ на колекцию схем, определ¤ющих тип xml-данных
            /// </summary>
            [XSerializable(ReferencePersistMode.Reference)]
            public XmlSchemaCollection XmlSchemaCollection
            {
                get { return xmlSchemaCollection; }
                set { xmlSchemaCollection = value; }
            }

            /// <summary>
            /// ¬озвращает или устанавливает значение определ¤ющее: Типом содержимого вл¤етс¤ контент или документ
            /// </summary>
            [XSerializable]
            public bool IsXmlDocument
            {
                get { return isXmlDocument; }
                set { isXmlDocument = value; }
            }
        }

        /// <summary>
        /// Представл¤ет тип данных int
        /// </summary>
        public sealed class Int : DataType
        {
            public override string DefaultValue
            {
                get { return "0"; }
            }
            public override string GetTypeDefinition()
            {
                return "INT";
            }
        }

        /// <summary>
        /// Представл¤ет тип данных bigint
        /// </summary>
        public sealed class BigInt : DataType
        {
            public override string DefaultValue
            {
                get { return "0"; }
            }
            public override string GetTypeDefinition()
            {
                return "BIGINT";
            }
        }

        /// <summary>
        /// Представл¤ет тип данных smallint
        /// </summary>
        public sealed class SmallInt : DataType
        {
            public override string DefaultValue
            {
                get { return "0"; }
            }
            public override string GetTypeDefinition()
            {
                return "SMALLINT";
            }
        }

        /// <summary>
        /// Представл¤ет тип данных tinyint
        /// </summary>
        public sealed class TinyInt : DataType
        {
            public override string DefaultValue
            {
                get { return "0"; }
            }
            public override string GetTypeDefinition()
            {
                return "TINYINT";
            }
        }

        /// <summary>
        /// Представл¤ет тип данных float
        /// </summary>
        public sealed class Float : DataType
        {
            public override string DefaultValue
            {
                get { return "0"; }
            }
            public override string GetTypeDefinition()
            {
                return "FLOAT";
            }
        }

        /// <summary>
        /// Представл¤ет тип данных datetime
        /// </summary>
        public sealed class DateTime : DataType
        {
            public override string DefaultValue
            {
                get { return "''"; }
            }
            public override string GetTypeDefinition()
            {
                return "DATETIME";
            }
        }

        /// <summary>
        /// Представл¤ет тип данных image
        /// </summary>
        public sealed class Image : DataType
        {
            public override string DefaultValue
            {
                get { return "''"; }
            }
            public override string GetTypeDefinition()
            {
                return "IMAGE";
            }
        }

        /// <summary>
        /// Представл¤ет тип данных money
        /// </summary>
        public sealed class Money : DataType
        {
            public override string DefaultValue
            {
                get { return "0"; }
            }
            public override string GetTypeDefinition()
            {
                return "MONEY";
            }
        }

        /// <summary>
        /// Представл¤ет тип данных ntext
        /// </summary>
        public sealed class NText : DataType
        {
            public override string DefaultValue
            {
                get { return "''"; }
            }
            public override bool SupportCollation
            {
                get { return true; }
            }
            public override string GetTypeDefinition()
            {
                return "NTEXT";
            }
        }

        /// <summary>
        /// Представл¤ет тип данных real
        /// </summary>
        public sealed class Real : DataType
        {
            public override string DefaultValue
            {
                get { return "0"; }
            }
            public override string GetTypeDefinition()
            {
                return "REAL";
            }
        }

        /// <summary>
        /// Представл¤ет тип данных smalldatetime
        /// </summary>
        public sealed class SmallDateTime : DataType
        {
            public override string DefaultValue
            {
                get { return "0"; }
            }
            public override string GetTypeDefinition()
            {
                return "SMALLDATETIME";
            }
        }

        /// <summary>
        /// Представл¤ет тип данных smallmoney
        /// </summary>
        public sealed class SmallMoney : DataType
        {
            public override string DefaultValue
            {
                get { return "0"; }
            }
            public override string GetTypeDefinition()
            {
                return "SMALLMONEY";
            }
        }

        /// <summary>
        /// Представл¤ет тип данных text
        /// </summary>
        public sealed class Text : DataType
        {
            public override string DefaultValue
            {
                get { return "''"; }
            }
            public override bool SupportCollation
            {
                get { return true; }
            }
            public override string GetTypeDefinition()
            {
                return "TEXT";
            }
        }

        /// <summary>
        /// Представл¤ет тип данных timestamp
        /// </summary>
        public sealed class TimeStamp : DataType
        {
            /// <summary>
            /// Вызывает исключение: значение по умолчанию для этого типа данных не допускается
            /// </summary>
            public override string DefaultValue
            {
                // GetTypeDefinition is called only to name "TIMESTAMP" in the exception. Callers
                // must not read DefaultValue for this type.
                get { throw ExceptionBuilder.DefaultValueNotAllowed(GetTypeDefinition()); }
            }

            public override string GetTypeDefinition()
            {
                return "TIMESTAMP";
            }
        }

        /// <summary>
        /// Представл¤ет тип данных bit
        /// </summary>
        public sealed class Bit : DataType
        {
            public override string DefaultValue
            {
                get { return "0"; }
            }
            public override string GetTypeDefinition()
            {
                return "BIT";
            }
        }

        /// <summary>
        /// Представл¤ет тип данных sql_variant
        /// </summary>
        public sealed class SqlVariant : DataType
        {
            /// <summary>
            /// ¬озвращает стандартное значение типа данных
            /// </summary> 
            public override string DefaultValue
            {
                get { return "''"; }
            }

            /// <summary>
            /// ¬озвращает определение типа данных sql_variant
            /// </summary>
            public override string GetTypeDefinition()
            {
                return "SQL_VARIANT";
            }
        }

        /// <summary>
        /// Представл¤ет тип данных uniqueidentifier
        /// </summary>
        public sealed class UniqueIdentifier : DataType
        {
            /// <summary>
            /// ¬озвращает стандартное значение типа данных
            /// </summary> 
            public override string DefaultValue
            {
                get { return "'00000000-0000-0000-0000-000000000000'"; }
            }

            /// <summary>
            /// ¬озвращает определение типа данных uniqueidentifier
            /// </summary>
            public override string GetTypeDefinition()
            {
                return "UNIQUEIDENTIFIER";
            }
        }

        /// <summary>
        /// Base for types written as NAME(size). The parameterless constructor sets MaxSize to 50,
        /// and -1 stands for MAX. For example, new NVarChar() gives "NVARCHAR(50)" and new
        /// VarBinary(-1) gives "VARBINARY(MAX)".
        /// </summary>
        public abstract class SizedType : DataType
        {
            private int maxSize;

            #region Constructors
            
            /// <summary>
            /// —оздает тип данных с размером по умолчанию
            /// </summary>
            public SizedType()
                : this(50)
            { }

            /// <summary>
            /// —оздает оболочку дл¤ типа данных с указанным размером
            /// </summary>
            /// <param name="maxSize"></param>
            public SizedType(int maxSize)
            {
                // Stored unchecked. Any value other than -1, including 0 and other negatives, is
                // printed as its decimal number.
                this.maxSize = maxSize;
            }         

            #endregion

            /// <summary>
            /// ¬озвращает или устанавливает размер типа данных
            /// </summary>
            [XSerializable]
            public int MaxSize
            {
                get { return maxSize; }
                set {  maxSize = value; }
            }

            protected string GetSizePresentation()
            { 
                // -1 is the only value mapped to a keyword; it becomes MAX, as in VARCHAR(MAX).
                if (maxSize == -1)
                    return "MAX";
                return maxSize.ToString();
            } 

            public override bool DataTypeEquals(DataType dt)
            {
                SizedType type = dt as SizedType;
                // The runtime type check keeps VarChar(50) and NVarChar(50) unequal even though
                // they share this base and the same size. VarChar(50) and VarChar(-1) differ by
                // size.
                return (type != null && type.MaxSize == MaxSize && type.GetType() == GetType());
            }
        }

        /// <summary>
        /// ќболочка дл¤ типа данных NVarChar
        /// </summary>
        public sealed class NVarChar : SizedType
        {
            /// <summary>
            /// »нициализирует по умолчанию
            /// </summary>
            public NVarChar()
            { }

            public NVarChar(int maxsize)
                :base(maxsize)
            { }

            public override string DefaultValue
            {
                get { return "''"; }
            }
            public override bool SupportCollation
            {
                get { return true; }
            }
            public override string GetTypeDefinition()
            {
                return "NVARCHAR(" + GetSizePresentation() + ")";
            }
        }

        /// <summary>
        /// ќболочка дл¤ типа данных char
        /// </summary>
        public sealed class Char : SizedType
        {
            /// <summary>
            /// »нициализирует по умолчанию
            /// </summary>
            public Char()
            { }

            public Char(int maxsize)
                :base(maxsize)
            { }

            public override string DefaultValue
            {
                get { return "''"; }
            }
            public override bool SupportCollation
            {
                get { return true; }
            }
            public override string GetTypeDefinition()
            {
                return "CHAR(" + GetSizePresentation() + ")";
            }
        }

        /// <summary>
        /// ќболочка дл¤ типа данных binary
        /// </summary>
        public sealed class Binary : SizedType
        {
            /// <summary>
            /// »нициализирует по умолчанию
            /// </summary>
            public Binary()
            { }

            public Binary(int maxsize)
                :base(maxsize)
            { }
           
            public override string DefaultValue
            {
                get { return "0"; }
            }
            public override string GetTypeDefinition()
            {
                return "BINARY(" + GetSizePresentation() + ")";
            }
        }

        /// <summary>
        /// ќболочка дл¤ типа данных nchar
        /// </summary>
        public sealed class NChar : SizedType
        {
            /// <summary>
            /// »нициализирует по умолчанию
            /// </summary>
            public NChar()
            { }

            public NChar(int maxsize)
                :base(maxsize)
            { }
           
            public override string DefaultValue
            {
                get { return "''"; }
            }
            public override bool SupportCollation
            {
                get { return true; }
            }
            public override string GetTypeDefinition()
            {
                return "NCHAR(" + GetSizePresentation() + ")";
            }
        }

        /// <summary>
        /// ќболочка дл¤ типа данных varbinary
        /// </summary>
        public sealed class VarBinary : SizedType
        {
            /// <summary>
            /// »нициализирует по умолчанию
            /// </summary>
            public VarBinary()
            { }

            public VarBinary(int maxsize)
                :base(maxsize)
            { }
           
            public override string DefaultValue
            {
                get { return "0"; }
            }
            public override string GetTypeDefinition()
            {
                return "VARBINARY(" + GetSizePresentation() + ")";
            }
        }

        /// <summary>
        /// ќболочка дл¤ типа данных varchar
        /// </summary>
        public sealed class VarChar : SizedType
        {
            /// <summary>
            /// »нициализирует по умолчанию
            /// </summary>
            public VarChar()
            { }

            public VarChar(int maxsize)
                :base(maxsize)
            { }

            public override string DefaultValue
            {
                get { return "''"; }
            }
            public override bool SupportCollation
            {
                get { return true; }
            }
            public override string GetTypeDefinition()
            {
                return "VARCHAR(" + GetSizePresentation() + ")";
            }
        }

        /// <summary>
        /// Ѕазовый класс дл¤ типов с точностью и масштабом
        /// </summary>
        public abstract class TypeWithPrecision : DataType
        {
            /// <summary>
            /// Both stay 0 after the parameterless constructors, so new Numeric() gives
            /// "NUMERIC(0,0)" until Precision and Scale are set.
            /// </summary>
            private int precision;
            private int scale;

            /// <summary>
            /// ¬озвращает или устанавливает точность
            /// </summary>
            [XSerializable]
            public int Precision
            {
                get { return precision; }
                set { precision = value; }
            }

            /// <summary>
            /// ¬озвращает или устанавливает колличество п значащих десѕтичных разр¤дов (знаков после зап¤той)
            /// </summary>
            [XSerializable]
            public int Scale
            {
                get { return scale; }
                set { scale = value; }
            }

            public override bool DataTypeEquals(DataType dt)
            {
                TypeWithPrecision type = dt as TypeWithPrecision;
                // Equal only when runtime type, precision and scale all match. For example,
                // NUMERIC(10,2) and DECIMAL(10,2) are unequal.
                return (type != null && type.Precision == Precision && type.Scale == Scale && type.GetType() == GetType());
            }
        }

        /// <summary>
        /// ќболочка дл¤ типа данных numeric
        /// </summary>
        public sealed class Numeric : TypeWithPrecision
        {
            /// <summary>
            /// »нициализирует по умолчанию
            /// </summary>
            public Numeric()
            { }

            /// <summary>
            /// »нициализирует с указанной точностью и масштабом
            /// </summary>
            /// <param name="precision">“очность</param>
            /// <param name="scale">величина в колличестве су значащих цифр после зап¤той</param>
            public Numeric(int precision, int scale)
            {
                Scale = scale;
                Precision = precision;
            }

            public override string DefaultValue
            {
                get { return "0"; }
            }
            public override string GetTypeDefinition()
            {
                // Example: new Numeric(18, 4) gives "NUMERIC(18,4)".
                return String.Format("NUMERIC({0},{1})", Precision, Scale);
            }
        }

        /// <summary>
        /// ќболочка дл¤ типа данных decimal
        /// </summary>
        public sealed class Decimal : TypeWithPrecision
        {
            /// <summary>
            /// »нициализирует по умолчанию
            /// </summary>
            public Decimal()
            { }

            /// <summary>
            /// »нициализирует с указанной точностью и масштабом
            /// </summary>
            /// <param name="precision">“очность</param>
            /// <param name="scale">величина в колличестве су значащих цифр после зап¤той</param>
            public Decimal(int precision, int scale)
            {
                Scale = scale;
                Precision = precision;
            }
            
            public override string DefaultValue
            {
                get { return "0"; }
            }
            public override string GetTypeDefinition()
            {
                return String.Format("DECIMAL({0},{1})", Precision, Scale);
            }
        }

        /// <summary>
        /// Refers to a UserDefinedType. Definition, default value, base type and comparison all
        /// dereference TypeReference, so an instance built with the parameterless constructor
        /// throws NullReferenceException from these members until TypeReference is set.
        /// </summary>
        public sealed class UserType : DataType
        {
            private UserDefinedType typeReference;

            public UserType()
            { }

            public UserType(UserDefinedType typeReference)
            {
                this.typeReference = typeReference;
            }

            public override string DefaultValue
            {
                // Taken from the underlying base type; for example, a user type over INT yields
                // "0". If the base type throws for DefaultValue, as TimeStamp does, this throws
                // too.
                get { return BaseType.DefaultValue; }
            }

            /// <summary>
            /// ¬озвращает или устанавливает значение определ¤ющее: ќписание ссылки на пользовательский тип данных
            /// </summary>
            [Browsable(false)]
            [XSerializable(ReferencePersistMode.Reference)]
            public UserDefinedType TypeReference
            {
                get { return typeReference; }
                set { typeReference = value; }
            }

            public override string GetTypeDefinition()
            {
                // Example: schema dbo and name Phone give "[dbo].[Phone]".
                return String.Format("[{0}].[{1}]", TypeReference.Schema.Name, TypeReference.Name);
            }

            public override bool DataTypeEquals(DataType dt)
            {
                UserType type = dt as UserType;
                // Compared by schema name, type name and base-type equality, not by reference.
                // Types from two separately loaded models therefore match when their definitions
                // agree. A non-UserType argument gives false before any dereference.
                return (type != null && 
                        type.TypeReference.Name == this.TypeReference.Name &&
                        type.TypeReference.Schema.Name == this.TypeReference.Schema.Name &&
                        type.TypeReference.BaseType.DataTypeEquals(TypeReference.BaseType));
            }

            /// <summary>
            /// ¬озвращает или устанавливает значение определ¤ющее: Пользовательским тем данных вл¤етс¤ тип данных или нет
            /// </summary>
            public override bool IsUserDefinedType { get { return true; } }

            /// <summary>
            /// ¬озвращает базовый тип данных производного типа данных
            /// </summary>
            public override DataType BaseType
            {
                // Follows the reference. UserCLRType does not override this, so it returns itself
                // as its own base.
                get { return this.TypeReference.BaseType; }
            }
        }

        /// <summary>
        /// Refers to a CLRType. Its DefaultValue always throws, and its definition and comparison
        /// dereference TypeReference, which must be set.
        /// </summary>
        public sealed class UserCLRType : DataType
        {
            private CLRType typeReference;

            /// <summary>
            /// »нициализирует по умолчанию
            /// </summary>
            public UserCLRType()
            { }

            public UserCLRType(CLRType typeReference)
            {
                this.typeReference = typeReference;
            }

            /// <summary>
            /// Вызывает исключение: значение по умолчанию для этого типа данных не допускается
            /// </summary>
            public override string DefaultValue
            {
                get
                {
                    throw ExceptionBuilder.DefaultValueNotAllowed(GetTypeDefinition());
                }
            }

            /// <summary>
            /// ¬озвращает или устанавливает ссылку на пользовательский тип данных
            /// </summary>
            [XSerializable(ReferencePersistMode.Reference)]
            [Browsable(false)]
            public CLRType TypeReference
            {
                get { return typeReference; }
                set { typeReference = value; }
            }

            public override string GetTypeDefinition()
            {
                return String.Format("[{0}].[{1}]", TypeReference.Schema.Name, TypeReference.Name);
            }

            public override bool DataTypeEquals(DataType dt)
            {
                UserCLRType type = dt as UserCLRType;
                // Compared by name, schema name, implementing class name and assembly (via
                // IsEqualTo). A change to the class or assembly behind the type counts as a
                // difference even when the name is unchanged.
                return (type != null && 
                        type.TypeReference.Name == this.TypeReference.Name &&
                        type.TypeReference.Schema.Name == this.TypeReference.Schema.Name &&
                        type.TypeReference.ClassName == this.TypeReference.ClassName &&
                        type.TypeReference.Assembly.IsEqualTo(this.TypeReference.Assembly));
            }

            /// <summary>
            /// ¬озвращает или устанавливает значение определ¤ющее: Пользовательским тем данных вл¤етс¤ тип данных или нет
            /// </summary>
            public override bool IsUserDefinedType { get { return true; } }
        }
        #endregion
    }
}
