/*
 * Parses a SQL Server type definition such as a LINQ to SQL DbType into a DataType. ParseNext
 * reads one lexeme and advances a shared position; ParseName reads a plain or bracketed name on
 * top of it; ParseType reads an optional schema, the type name and an optional '(n)' or '(p,s)'
 * suffix; GetDataType turns that into a concrete DataType. Built-in names match ignoring case;
 * other names are looked up among the user-defined and CLR types of the given Database.
 */
namespace GarteTo.DataModel.LinqToSql
{
    using GarteTo.DataModel.MsSql;
    using System;

    internal class TypeParser
    {
        /// <summary>
        /// Characters that end a word; each one except space also comes back as a one-character
        /// lexeme, so '(' and ',' split numbers and names.
        /// </summary>
        private char[] delimeters = new char[] { '[', ']', '(', ')', '.', ',', ' ' };
        /// <summary>
        /// Skipped before each lexeme, so a space only separates words and never becomes a lexeme
        /// itself.
        /// </summary>
        private string ignored = " ";

        /// <summary>
        /// Reads one lexeme at startIndex and moves startIndex just past it. Keywords match
        /// ignoring case, words int.TryParse accepts are Integer, and any other word is Identifier.
        /// Example: 'nvarchar(50) NOT NULL' yields nvarchar, (, 50, ), NOT, NULL, then SourceEnd.
        /// </summary>
        private LexemType ParseNext(string source, ref int startIndex, out string lexem)
        {
            lexem = string.Empty;
            while ((startIndex < source.Length) && (this.ignored.IndexOf(source[startIndex]) != -1))
            {
                startIndex++;
            }
            // Only spaces or nothing left; startIndex has already moved past the spaces.
            if (startIndex >= source.Length)
            {
                return LexemType.SourceEnd;
            }
            int endIndex = source.IndexOfAny(this.delimeters, startIndex);
            if (endIndex == -1)
            {
                endIndex = source.Length;
                lexem = source.Substring(startIndex, endIndex - startIndex);
            }
            else if (endIndex == startIndex)
            {
                // A delimiter right at startIndex is itself the lexeme.
                lexem = source.Substring(startIndex, 1);
                endIndex = startIndex + 1;
            }
            else
            {
                lexem = source.Substring(startIndex, endIndex - startIndex);
            }
            if (lexem == string.Empty)
            {
                return LexemType.SourceEnd;
            }
            startIndex = endIndex;
            switch (lexem.ToUpper())
            {
                case "[":
                    return LexemType.SquareBracketOpened;

                case "]":
                    return LexemType.SquareBracketClosed;

                case "(":
                    return LexemType.RoundBracketOpened;

                case ")":
                    return LexemType.RoundBracketClosed;

                case ".":
                    return LexemType.Dot;

                case ",":
                    return LexemType.Comma;

                case "CONTENT":
                    return LexemType.Content;

                case "DOCUMENT":
                    return LexemType.Document;

                case "NOT":
                    return LexemType.Not;

                case "NULL":
                    return LexemType.Null;

                case "IDENTITY":
                    return LexemType.Identity;
            }
            int value;
            if (int.TryParse(lexem, out value))
            {
                return LexemType.Integer;
            }
            return LexemType.Identifier;
        }

        /// <summary>
        /// Reads a name as one Identifier lexeme or as all text between '[' and the next ']', which
        /// may hold spaces, dots or keywords. startIndex changes only on success. A bare keyword or
        /// number, such as NULL or 5, is not an Identifier and throws CannotParse.
        /// </summary>
        private string ParseName(string source, ref int startIndex)
        {
            int index = startIndex;
            string lexem = string.Empty;
            string identifier = string.Empty;
            LexemType type = this.ParseNext(source, ref index, out identifier);
            if (type == LexemType.Identifier)
            {
                startIndex = index;
                lexem = identifier;
            }
            else if (type == LexemType.SquareBracketOpened)
            {
                // Example: for '[dbo].[MyType]' index is 1 after '[', the next ']' is at 4, the
                // name is 'dbo' and startIndex becomes 1 + 3 + 1 = 5, at the dot.
                if (source.IndexOf(']', index) != -1)
                {
                    lexem = source.Substring(index, source.IndexOf(']', index) - index);
                    startIndex = (index + lexem.Length) + 1;
                }
                else
                {
                    throw ExceptionBuilder.TypeParsing.LexemExpected("]", LexemType.SquareBracketClosed.ToString());
                }
            }
            else
            {
                throw ExceptionBuilder.TypeParsing.CannotParse(source);
            }
            return lexem;
        }

        /// <summary>
        /// Accepts 'name' or 'schema.name', followed by '(n)', '(p,s)', or by nothing, NOT, NULL or
        /// another word. Nothing after a closing bracket is read, so 'NVarChar(50) NOT NULL' parses
        /// like 'NVarChar(50)'.
        /// </summary>
        public DataType ParseType(string dbType, Database database)
        {
            if (string.IsNullOrEmpty(dbType))
            {
                throw ExceptionBuilder.TypeParsing.EmptyTypeDefinition();
            }
            string schemaName = string.Empty;
            string typeName = string.Empty;
            int maxLength = 0;
            int precision = 0;
            int defaultLength = 0;
            bool isXMLDocument = false;
            string identifier = string.Empty;
            int startIndex = 0;
            int savedIndex = 0;
            string firstName = string.Empty;
            // Built once with the whole dbType and thrown from several failure branches.
            Exception ex = ExceptionBuilder.TypeParsing.CannotParse(dbType);
            firstName = this.ParseName(dbType, ref startIndex);
            // Lets the parser rewind when the lexeme after the first name is not a dot, so that
            // lexeme is read again as the suffix.
            savedIndex = startIndex;
            LexemType type = this.ParseNext(dbType, ref startIndex, out identifier);
            if (type == LexemType.Dot)
            {
                schemaName = firstName;
                typeName = this.ParseName(dbType, ref startIndex);
            }
            else
            {
                startIndex = savedIndex;
                typeName = firstName;
            }
            type = this.ParseNext(dbType, ref startIndex, out identifier);
            if (type == LexemType.RoundBracketOpened)
            {
                savedIndex = startIndex;
                type = this.ParseNext(dbType, ref startIndex, out identifier);
                if (type == LexemType.Integer)
                {
                    defaultLength = int.Parse(identifier);
                    maxLength = defaultLength;
                    type = this.ParseNext(dbType, ref startIndex, out identifier);
                    if (type == LexemType.Comma)
                    {
                        type = this.ParseNext(dbType, ref startIndex, out identifier);
                        if (type == LexemType.Integer)
                        {
                            precision = int.Parse(identifier);
                            // Two numbers are precision and scale: for 'decimal(18,2)' maxLength
                            // is 18 and precision is 2, so GetDataType gets precision 18, scale 2
                            // and length 0.
                            return this.GetDataType(schemaName, typeName, 0, (byte)maxLength, (byte)precision, false, null, false, database);
                        }
                        throw ex;
                    }
                    if (type == LexemType.RoundBracketClosed)
                    {
                        // One number is passed both as length and as precision: 'nvarchar(50)'
                        // sets MaxSize 50, while 'decimal(10)' gives precision 10 and scale 0.
                        return this.GetDataType(schemaName, typeName, (short)defaultLength, (byte)maxLength, (byte)precision, false, null, false, database);
                    }
                    throw ex;
                }
                // A word instead of a number after '(' is treated as an XML schema collection form
                // and rejected.
                if (((type == LexemType.Content) || (type == LexemType.Document)) || (type == LexemType.Identifier))
                {
                    throw new NotImplementedException("XML types with XML schema collection is not supported yet.");
                }
            }
            else if (((type == LexemType.Not) || (type == LexemType.Null)) || ((type == LexemType.SourceEnd) || (type == LexemType.Identifier)))
            {
                // Length and precision stay 0 here. After a bare name only NOT, NULL, another word
                // or the end are accepted; anything else, IDENTITY or a comma included, reaches
                // the final throw.
                return this.GetDataType(schemaName, typeName, 0, 0, 0, false, null, isXMLDocument, database);
            }
            throw ex;
        }

        /// <summary>
        /// Every call in ParseType passes false for is_ansi_padded and isXmlDocument and null for
        /// the schema collection, so MaxSize is taken from maxLength as given.
        /// </summary>
        private DataType GetDataType(string typeSchemaName, string typeName, short maxLength, byte precision, byte scale, bool is_ansi_padded, XmlSchemaCollection xmlSchemaCollection, bool isXmlDocument, Database database)
        {
            DataType type = null;
            bool isUnicode = false;
            switch (typeName.ToLower())
            {
                case "bigint":
                    type = new DataType.BigInt();
                    break;

                case "binary":
                    type = new DataType.Binary();
                    break;

                case "bit":
                    type = new DataType.Bit();
                    break;

                case "char":
                    type = new DataType.Char();
                    break;

                case "datetime":
                    type = new DataType.DateTime();
                    break;

                case "decimal":
                    type = new DataType.Decimal();
                    break;

                case "float":
                    type = new DataType.Float();
                    break;

                case "image":
                    type = new DataType.Image();
                    break;

                case "int":
                    type = new DataType.Int();
                    break;

                case "money":
                    type = new DataType.Money();
                    break;

                case "nchar":
                    type = new DataType.NChar();
                    isUnicode = true;
                    break;

                case "ntext":
                    type = new DataType.NText();
                    isUnicode = true;
                    break;

                case "numeric":
                    type = new DataType.Numeric();
                    break;

                case "nvarchar":
                    type = new DataType.NVarChar();
                    isUnicode = true;
                    break;

                case "real":
                    type = new DataType.Real();
                    break;

                case "smalldatetime":
                    type = new DataType.SmallDateTime();
                    break;

                case "smallint":
                    type = new DataType.SmallInt();
                    break;

                case "smallmoney":
                    type = new DataType.SmallMoney();
                    break;

                case "sql_variant":
                    type = new DataType.SqlVariant();
                    break;

                case "text":
                    type = new DataType.Text();
                    break;

                case "timestamp":
                    type = new DataType.TimeStamp();
                    break;

                case "tinyint":
                    type = new DataType.TinyInt();
                    break;

                case "uniqueidentifier":
                    type = new DataType.UniqueIdentifier();
                    break;

                case "varbinary":
                    type = new DataType.VarBinary();
                    break;

                case "varchar":
                    type = new DataType.VarChar();
                    break;

                case "xml":
                    type = new DataType.Xml(xmlSchemaCollection, isXmlDocument);
                    break;

                default:
                    {
                        // Other names are compared as 'schema.name' with user-defined types, then
                        // CLR types. Without a schema the key is '.name', matching only an object
                        // whose schema name is empty. The second loop runs even after a user type
                        // matched, so a CLR type with the same full name replaces it.
                        bool found = false;
                        foreach (UserDefinedType userType in database.Objects.GetElements<UserDefinedType>())
                        {
                            if (userType.Schema.Name + "." + userType.Name == (typeSchemaName + "." + typeName))
                            {
                                type = new DataType.UserType(userType);
                                found = true;
                                break;
                            }
                        }
                        foreach (CLRType clrType in database.Objects.GetElements<CLRType>())
                        {
                            if ((clrType.Schema.Name + "." + clrType.Name) == (typeSchemaName + "." + typeName))
                            {
                                type = new DataType.UserCLRType(clrType);
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            throw ExceptionBuilder.UnknownObjectExceptions.UnknownDataType(typeName);
                        }
                        break;
                    }
            }
            // Size applies to sized types, precision and scale to types with precision; other
            // types such as int ignore the numbers.
            if (type is DataType.SizedType)
            {
                // With padding on a Unicode type the length is halved, e.g. 100 gives MaxSize 50.
                if (is_ansi_padded && (maxLength != -1) && isUnicode)
                {
                    (type as DataType.SizedType).MaxSize = maxLength / 2;
                }
                else
                {
                    (type as DataType.SizedType).MaxSize = maxLength;
                }
            }
            else if (type is DataType.TypeWithPrecision)
            {
                DataType.TypeWithPrecision typeWithPrecision = type as DataType.TypeWithPrecision;
                typeWithPrecision.Precision = precision;
                typeWithPrecision.Scale = scale;
            }
            return type;
        }

        /// <summary>
        /// Kinds of lexeme returned by ParseNext; SourceEnd means only spaces or nothing remain.
        /// </summary>
        private enum LexemType
        {
            SquareBracketOpened,
            SquareBracketClosed,
            RoundBracketOpened,
            RoundBracketClosed,
            Dot,
            Comma,
            Integer,
            Identifier,
            Content,
            Document,
            Not,
            Null,
            Identity,
            SourceEnd
        }
    }
}
