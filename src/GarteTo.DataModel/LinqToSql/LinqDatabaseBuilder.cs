/*
 * Builds a Database object model from a LINQ to SQL MetaModel. It starts from a database seeded
 * with system objects, adds each mapped table with its schema, columns and primary key, then the
 * foreign keys, and last, only when CreateFunctions is set, the functions. Column types come from
 * the member's DbType text, parsed by TypeParser, or else from the member's CLR type. Functions
 * are not built here: for each mapped function the FunctionRequire event asks a handler for the
 * FunctionBase object. Schemas are looked up by name in database.Objects and created on first use,
 * so objects with one schema name share one Schema.
 */
namespace GarteTo.DataModel.LinqToSql
{
    using GarteTo.DataModel;
    using GarteTo.DataModel.MsSql;
    using System;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.Linq;
    using System.Xml.Linq;

    public sealed class LinqDatabaseBuilder
    {
        /// <summary>
        /// Off by default; while false, no function is added and FunctionRequire is never raised.
        /// </summary>
        private bool createFunctions;

        /// <summary>
        /// Raised once per mapped function with its split schema and object name; a handler must
        /// set Function, or CreateDatabase throws.
        /// </summary>
        public event EventHandler<FunctionRequareEventArgs> FunctionRequire;

        /// <summary>
        /// Both steps resolve schemas against the same database.Objects, so a schema created for a
        /// table is reused by a function with the same schema name.
        /// </summary>
        public Database CreateDatabase(MetaModel metaModel)
        {
            Database database = Database.CreateDatabaseWithSystemObjects();
            ReverseSchemasAndTables(database, metaModel);
            this.ReverseFunctionsAndProcedures(database, metaModel);
            return database;
        }

        /// <summary>
        /// Infers a SQL Server type from a member's CLR type when no DbType is mapped; nullable
        /// forms map like their base types. Types whose range does not fit the same-sized SQL type
        /// move to a wider one: sbyte to smallint, ushort to int, uint to bigint, and ulong to
        /// decimal(20,0), since its maximum 18446744073709551615 has 20 digits. Any type not
        /// listed, enums included, throws UnknownDataType.
        /// </summary>
        private DataType GetDataType(Type type)
        {
            if ((type == typeof(bool)) || (type == typeof(bool?)))
            {
                return new DataType.Bit();
            }
            if ((type == typeof(byte)) || (type == typeof(byte?)))
            {
                return new DataType.TinyInt();
            }
            if ((type == typeof(sbyte)) || (type == typeof(sbyte?)))
            {
                return new DataType.SmallInt();
            }
            if ((type == typeof(char)) || (type == typeof(char?)))
            {
                return new DataType.NChar { MaxSize = 1 };
            }
            if (type == typeof(char[]))
            {
                return new DataType.Char { MaxSize = 4000 };
            }
            if ((type == typeof(DateTime)) || (type == typeof(DateTime?)))
            {
                return new DataType.DateTime();
            }
            if ((type == typeof(decimal)) || (type == typeof(decimal?)))
            {
                return new DataType.Decimal(29, 4);
            }
            if ((type == typeof(double)) || (type == typeof(double?)))
            {
                return new DataType.Float();
            }
            if ((type == typeof(float)) || (type == typeof(float?)))
            {
                return new DataType.Real();
            }
            if ((type == typeof(Guid)) || (type == typeof(Guid?)))
            {
                return new DataType.UniqueIdentifier();
            }
            if ((type == typeof(short)) || (type == typeof(short?)))
            {
                return new DataType.SmallInt();
            }
            if ((type == typeof(ushort)) || (type == typeof(ushort?)))
            {
                return new DataType.Int();
            }
            if ((type == typeof(uint)) || (type == typeof(uint?)))
            {
                return new DataType.BigInt();
            }
            if ((type == typeof(int)) || (type == typeof(int?)))
            {
                return new DataType.Int();
            }
            if ((type == typeof(long)) || (type == typeof(TimeSpan)) || (type == typeof(long?)) || (type == typeof(TimeSpan?)))
            {
                return new DataType.BigInt();
            }
            if ((type == typeof(ulong)) || (type == typeof(ulong?)))
            {
                return new DataType.Decimal(20, 0);
            }
            if (type == typeof(object))
            {
                return new DataType.SqlVariant();
            }
            if (type == typeof(string))
            {
                return new DataType.NVarChar { MaxSize = 4000 };
            }
            if (type == typeof(byte[]))
            {
                return new DataType.VarBinary { MaxSize = 8000 };
            }
            if (type == typeof(Binary))
            {
                return new DataType.Binary { MaxSize = 4000 };
            }
            if (type == typeof(XElement))
            {
                return new DataType.Xml();
            }
            if (type == typeof(XDocument))
            {
                throw new NotImplementedException("XDocument is not supported yet.");
            }
            throw ExceptionBuilder.UnknownObjectExceptions.UnknownDataType(type.ToString());
        }

        private void OnFunctionRequire(FunctionRequareEventArgs args)
        {
            // With no subscriber nothing runs, args.Function stays null and the caller throws.
            if (this.FunctionRequire != null)
            {
                this.FunctionRequire(this, args);
            }
        }

        /// <summary>
        /// Example: 'dbo.MyFunc' raises the event with SchemaName 'dbo' and FunctionName 'MyFunc';
        /// a name without a dot gives an empty SchemaName. The result is whatever the handler
        /// stored.
        /// </summary>
        private FunctionBase RaiseFunctionRequire(string functionName)
        {
            FullName name = new FullName(functionName);
            FunctionRequareEventArgs args = new FunctionRequareEventArgs(name.SchemaName, name.ObjectName);
            this.OnFunctionRequire(args);
            return args.Function;
        }

        private void ReverseFunctionsAndProcedures(Database database, MetaModel metaModel)
        {
            if (this.CreateFunctions)
            {
                foreach (System.Data.Linq.Mapping.MetaFunction metaFunction in metaModel.GetFunctions())
                {
                    FunctionBase function = this.RaiseFunctionRequire(metaFunction.MappedName);
                    if (function == null)
                    {
                        throw new Exception("Function " + metaFunction.MappedName + " is not initialized.");
                    }
                    FullName name = new FullName(metaFunction.MappedName);
                    // No schema part means dbo; an existing schema is reused; otherwise a new one
                    // is created and added before the function, so later objects with that name
                    // find it.
                    if (string.IsNullOrEmpty(name.SchemaName))
                    {
                        function.Schema = database.Objects.GetElement<Schema>("dbo");
                    }
                    else if (database.Objects.GetElement<Schema>(name.SchemaName) != null)
                    {
                        function.Schema = database.Objects.GetElement<Schema>(name.SchemaName);
                    }
                    else
                    {
                        function.Schema = new Schema(name.SchemaName);
                        database.Objects.Add(function.Schema);
                    }
                    database.Objects.Add(function);
                }
            }
        }

        /// <summary>
        /// Works in two passes. The first adds every table with columns and primary key; the second
        /// adds foreign keys, because each key looks up both its own and the referenced table in
        /// database.Objects, and the referenced table may come later in GetTables order.
        /// </summary>
        private void ReverseSchemasAndTables(Database database, MetaModel metaModel)
        {
            foreach (System.Data.Linq.Mapping.MetaTable table in metaModel.GetTables())
            {
                MsSql.Table dbTable;
                ColumnBase column;
                DataType type;
                PrimaryKey key;
                // Example: '[Sales].[Order]' gives schema 'Sales' and table name 'Order'; the
                // schema is then resolved as for functions.
                FullName name = new FullName(table.TableName);
                dbTable = new MsSql.Table {
                    Name = name.ObjectName
                };
                if (string.IsNullOrEmpty(name.SchemaName))
                {
                    dbTable.Schema = database.Objects.GetElement<Schema>("dbo");
                }
                else if (database.Objects.GetElement<Schema>(name.SchemaName) != null)
                {
                    dbTable.Schema = database.Objects.GetElement<Schema>(name.SchemaName);
                }
                else
                {
                    dbTable.Schema = new Schema(name.SchemaName);
                    database.Objects.Add(dbTable.Schema);
                }
                foreach (System.Data.Linq.Mapping.MetaDataMember member in table.RowType.DataMembers)
                {
                    // Association members are navigation properties, not columns, so they are
                    // skipped here and turned into foreign keys in the second pass.
                    if (member.Association == null)
                    {
                        // A member with an Expression becomes a computed column with no type;
                        // otherwise an explicit DbType wins over the CLR mapping. Nullability
                        // comes from CanBeNull, since the parsed type carries no NOT NULL.
                        if (string.IsNullOrEmpty(member.Expression))
                        {
                            if (string.IsNullOrEmpty(member.DbType))
                            {
                                type = this.GetDataType(member.Type);
                            }
                            else
                            {
                                type = new TypeParser().ParseType(member.DbType, database);
                            }
                            DataColumn dc = new DataColumn(member.MappedName, type, member.CanBeNull);
                            column = dc;
                            // Database-generated members get an identity with seed 1 and increment
                            // 1.
                            if (member.IsDbGenerated)
                            {
                                dc.Identity = new Identity(1L, 1L);
                            }
                        }
                        else
                        {
                            column = new ComputedColumn(member.MappedName, member.Expression);
                        }
                        dbTable.Columns.Add(column);
                    }
                }
                database.Objects.Add(dbTable);
                // Identity members form the primary key, named 'PK_' plus the table name, e.g.
                // 'PK_Order', with columns in IdentityMembers order. Each is looked up by
                // MappedName among the columns added above.
                if (table.RowType.IdentityMembers.Count > 0)
                {
                    key = new PrimaryKey("PK_" + dbTable.Name, dbTable);
                    foreach (System.Data.Linq.Mapping.MetaDataMember identityMember in table.RowType.IdentityMembers)
                    {
                        key.Columns.Add(new IndexColumn(dbTable.Columns[identityMember.MappedName]));
                    }
                    database.Objects.Add(key);
                }
            }
            // Every table now exists in database.Objects, so both ends of each foreign key can be
            // found.
            foreach (System.Data.Linq.Mapping.MetaTable metaTable in metaModel.GetTables())
            {
                foreach (System.Data.Linq.Mapping.MetaAssociation association in metaTable.RowType.Associations)
                {
                    if (association.IsForeignKey)
                    {
                        // ThisMember's type is the entity on the other side, so GetTable returns
                        // the referenced table's mapping.
                        System.Data.Linq.Mapping.MetaTable foreignMetaTable = metaModel.GetTable(association.ThisMember.Type);
                        FullName tableName = new FullName(metaTable.TableName);
                        FullName foreignTableName = new FullName(foreignMetaTable.TableName);
                        ForeignKey constraint = new ForeignKey();
                        database.Objects.Add(constraint);
                        // The constraint is named after the association member's mapped name, not
                        // after the tables.
                        constraint.Name = association.ThisMember.MappedName;
                        constraint.Table = database.Objects.GetObject<MsSql.Table>(tableName.SchemaName, tableName.ObjectName);
                        constraint.ForeignTable = database.Objects.GetObject<MsSql.Table>(foreignTableName.SchemaName, foreignTableName.ObjectName);
                        // ThisKey and OtherKey are added in the same order, so the nth local
                        // column pairs with the nth referenced column.
                        foreach (System.Data.Linq.Mapping.MetaDataMember thisKeyMember in association.ThisKey)
                        {
                            ColumnRef columnRef = new ColumnRef(constraint.Table.Columns[thisKeyMember.MappedName]);
                            constraint.Columns.Add(columnRef);
                        }
                        foreach (System.Data.Linq.Mapping.MetaDataMember otherKeyMember in association.OtherKey)
                        {
                            ColumnRef foreignColumnRef = new ColumnRef(constraint.ForeignTable.Columns[otherKeyMember.MappedName]);
                            constraint.ForeignColumns.Add(foreignColumnRef);
                        }
                    }
                }
            }
        }

        public bool CreateFunctions
        {
            get { return this.createFunctions; }
            set { this.createFunctions = value; }
        }

        /// <summary>
        /// Splits a possibly bracketed two-part name at its first dot and trims spaces and square
        /// brackets from each part.
        /// </summary>
        private struct FullName
        {
            private string schemaName;
            private string objectName;
            public string SchemaName
            {
                get { return schemaName; }
            }

            public string ObjectName
            {
                get { return objectName; }
            }
            public FullName(string name)
            {
                // Example: '[dbo].[Orders]' gives 'dbo' and 'Orders'; 'Orders' gives an empty
                // schema and 'Orders'. The split ignores brackets, so '[a.b]' gives 'a' and 'b'.
                if (name.Contains("."))
                {
                    schemaName = name.Substring(0, name.IndexOf('.')).Trim(' ', '[', ']');
                    objectName = name.Substring(name.IndexOf('.') + 1).Trim(' ', '[', ']');
                }
                else
                {
                    this.schemaName = string.Empty;
                    this.objectName = name.Trim(' ', '[', ']');
                }
            }
        }
    }
}
