/*
 * Reads a SQL Server database's catalog views through the base ReverseEngine's reader and fills
 * the model in `database.Objects` with tables, indexes, spatial indexes, table types, function
 * parameters and CLR functions. Most methods follow one pattern. A query sorted by owner and
 * ordinal is streamed row by row, a new model object is created whenever the grouping names
 * change, and every row adds one column or parameter to the current object. Lookups such as
 * GetObject and GetElement read schemas, tables, rules, defaults, assemblies and XML schema
 * collections that are already in the model. Table types read their columns first and then their
 * keys, default constraints and check constraints, which resolve those columns by name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using GarteTo.DataModel.MsSql.Builders;

namespace GarteTo.DataModel.MsSql.Reverse
{
    /// <summary>
    /// Supplies the catalog queries and row handling for this SQL Server version. It overrides the
    /// base steps for tables, indexes, spatial indexes, table types, parameters and CLR functions,
    /// and returns the SQL text the base engine runs for assemblies, CLR types and dependencies.
    /// </summary>
    internal class ReverseEngineSql2008 : ReverseEngine
    {
        /// <summary>
        /// Passes the open connection, its transaction, the progress callback and the version
        /// straight to the base engine; no extra state is kept here.
        /// </summary>
        internal ReverseEngineSql2008(SqlConnection connection, SqlTransaction transaction, ProgressCallback progress, SqlVersionEnum sqlVersion)
            : base(connection, transaction, progress, sqlVersion)
        {
        }

        protected override void ReverseSpatialIndexes()
        {
            // Returns one row per key column of each spatial index on a user table ('U') or view
            // ('V'). The grid levels, bounding box and cells per object come from
            // sys.spatial_index_tessellations, and no_recompute comes from the sys.stats row whose
            // stats_id equals the index id. Sorting by schema, object, index name and key_ordinal
            // keeps each index's rows together and its columns in key order.
            string sql = @"
SELECT 
    a.[object_id]		    AS [object_id]
   ,g.name			        AS schema_name
   ,a.name			        AS [object_name]
   ,b.index_id			    AS index_id
   ,b.name			        AS index_name
   ,c.tessellation_scheme	AS tessellation_scheme
   ,c.bounding_box_xmin		AS xmin
   ,c.bounding_box_ymin		AS ymin
   ,c.bounding_box_xmax		AS xmax
   ,c.bounding_box_ymax		AS ymax
   ,c.level_1_grid_desc		AS level_1
   ,c.level_2_grid_desc		AS level_2
   ,c.level_3_grid_desc		AS level_3
   ,c.level_4_grid_desc		AS level_4
   ,c.cells_per_object		AS cells_per_object
   ,e.is_descending_key		AS is_descending_key
   ,f.name			        AS column_name
   ,b.[ignore_dup_key]		AS [ignore_dup_key]
   ,b.is_padded			    AS is_padded
   ,b.fill_factor		    AS fill_factor
   ,b.[allow_row_locks]		AS [allow_row_locks]
   ,b.[allow_page_locks]	AS [allow_page_locks]
   ,d.no_recompute		    AS no_recompute
   ,b.is_disabled		    AS is_disabled
   
FROM 		sys.objects			            AS  a
  	JOIN	sys.spatial_indexes		        AS  b	ON ( b.[object_id] = a.[object_id] )
	JOIN 	sys.spatial_index_tessellations	AS  c	ON ( c.[object_id] = a.[object_id] AND c.index_id = b.index_id )
	JOIN	sys.stats			            AS  d 	ON ( d.[object_id] = a.[object_id] AND d.stats_id = b.index_id )
	JOIN	sys.index_columns		        AS  e	ON ( e.[object_id] = a.[object_id] AND e.index_id = b.index_id )
	JOIN	sys.columns			            AS  f	ON ( f.[object_id] = a.[object_id] AND f.column_id = e.column_id )
	JOIN	sys.schemas			            AS  g   ON ( g.schema_id = a.schema_id )
WHERE a.[type] = 'V' OR a.[type] = 'U'
ORDER BY g.name, a.name, b.name, e.key_ordinal
";
            // Names of the index being built; each row is compared with them to find where the
            // next index starts.
            string currTableSchema = "";
            string currTableName = "";
            string currIndexName = "";
            // Holds the index being built across loop iterations, so the rows after the first one
            // of a group add their columns to it.
            SpatialIndexSql10 index = null;
            using (IDataReader reader = CreateReader(sql))
                while (reader.Read())
                {
                    // A change in any of the three names marks the first row of a new index. Rows
                    // are contiguous only because of the ORDER BY, so changing that clause would
                    // split one index into several.
                    if (currTableSchema != (string)reader["schema_name"] || currTableName != (string)reader["object_name"] || currIndexName != (string)reader["index_name"])
                    {
                        currTableSchema = (string)reader["schema_name"];
                        currTableName = (string)reader["object_name"];
                        currIndexName = (string)reader["index_name"];
                        // The owning table or view is looked up in the model by schema and name,
                        // so it has to be there before this step runs.
                        index = new SpatialIndexSql10(currIndexName, database.Objects.GetObject<TableBase>(currTableSchema, currTableName));
                        OnProgress("Reverse spatial index: " + GetFullName(index.Schema.Name, index.Name));
                        database.Objects.Add(index);
                        // Options and tessellation are read from the first row of the group only;
                        // those columns repeat unchanged on every row of the same index.
                        index.SetOptions(reader);
                        index.SetTesselation(reader);
                        // Extended properties are matched on the object id plus the index id as
                        // minor id.
                        FillExtendedProperties(index, (int)reader["object_id"], (int)reader["index_id"]);
                    }
                    // Every row, including the first of a group, adds one key column found by name
                    // in the table's column list.
                    IndexColumn ic = new IndexColumn();
                    ic.Column = GetColumnByName(index.Table.Columns, (string)reader["column_name"]);
                    index.Columns.Add(ic);
                }
        }

        protected override void ReveresParameters()
        {
            // Reads the parameters of T-SQL scalar functions ('FN'), inline and multi-statement
            // table functions ('IF', 'TF') and procedures ('P'), one row per parameter ordered by
            // schema, name and parameter_id. For nchar and nvarchar, max_length counts bytes and
            // is halved to characters: an nvarchar(50) stores 100 and yields 50, while -1 for the
            // max length stays -1.
            const string Sql = @"
SELECT
udf.object_id AS [ID],
udf.name AS [Name],
SCHEMA_NAME(udf.schema_id) AS [Schema],
sap.name as [paramName],
sap.parameter_id as [paramId],
st.name as [paramTypeName],
sap.precision as [paramPrecision],
sap.scale as [paramScale],
ss.name as [paramSchema],
sap.has_default_value as [paramHasDefaultValue],
sap.default_value as [paramDefaultValue],
ISNULL(st.collation_name, N'') as [paramCollationName],
is_output as [paramIsOutput],
CAST(CASE WHEN st.name IN (N'nchar', N'nvarchar') AND sap.max_length <> -1 THEN sap.max_length/2 ELSE sap.max_length END AS int) AS [paramLength],
xmlsc.name as xml_collection,
sxmlsc.name as schema_name_xml_collection,
sap.is_xml_document as is_xml_document,
sap.is_readonly as is_readonly
FROM
sys.all_objects AS udf
LEFT OUTER JOIN sys.sql_modules AS smudf ON smudf.object_id = udf.object_id
LEFT OUTER JOIN sys.assembly_modules AS amudf ON amudf.object_id = udf.object_id
LEFT OUTER JOIN sys.assemblies AS asmbludf ON asmbludf.assembly_id = amudf.assembly_id
left join sys.all_parameters sap on sap.object_id = udf.object_id
inner join sys.types st on st.user_type_id = sap.user_type_id
inner join sys.schemas ss on ss.schema_id = st.schema_id
LEFT OUTER JOIN sys.system_sql_modules AS ssmudf ON ssmudf.object_id = udf.object_id
left join sys.xml_schema_collections xmlsc on (sap.xml_collection_id = xmlsc.xml_collection_id)
left join sys.schemas sxmlsc on (sxmlsc.schema_id = xmlsc.schema_id)
WHERE
udf.type in ('FN', 'IF', 'TF', 'P') and (udf.object_id > 0)
order by [Schema], [Name], [paramId]";

            using (IDataReader reader = CreateReader(Sql))
                while (reader.Read())
                {
                    // The function is looked up by its schema and name.
                    TextFunction funcBase = database.Objects.GetObject<TextFunction>((string)reader["Schema"], (string)reader["Name"]);
                    // Stays null unless the parameter is bound to an XML schema collection, which
                    // is then found in the model by its schema and name.
                    XmlSchemaCollection xmlSchemaCollection = null;
                    if (reader["xml_collection"] != System.DBNull.Value)
                        xmlSchemaCollection = (XmlSchemaCollection)FindObject((string)reader["schema_name_xml_collection"], (string)reader["xml_collection"], null);
                    // paramLength is cast to int in the SQL, so the boxed value must be unboxed as
                    // int before narrowing to short; unboxing straight to short would throw.
                    // Parameters are always passed as not ANSI padded.
                    DataType type = GetDataType((string)reader["paramSchema"], (string)reader["paramTypeName"],
                        (short)(int)reader["paramLength"], (byte)reader["paramPrecision"], (byte)reader["paramScale"], false, xmlSchemaCollection, (bool)reader["is_xml_document"]);
                    // An output row on a ScalarFunction sets its return type. Any other row,
                    // output or not, becomes an InParameter on the function object the lookup
                    // returned.
                    if ((bool)reader["paramIsOutput"] && funcBase is ScalarFunction)
                        (funcBase as ScalarFunction).ReturnValueType = type;
                    else
                    {
                        InParameter param = new InParameter();
                        param.Readonly = (bool)reader["is_readonly"];
                        param.Name = (string)reader["paramName"];
                        param.Type = type;
                        // The default text is stored only when the catalog says a default exists;
                        // otherwise DefaultValue is not assigned.
                        if ((bool)reader["paramHasDefaultValue"])
                            param.DefaultValue = reader["paramDefaultValue"].ToString();
                        // Extended properties of a parameter are keyed by the owning object id and
                        // the parameter id.
                        FillExtendedProperties(param, (int)reader["ID"], (int)reader["paramId"]);
                        funcBase.Parameters.Add(param);
                    }
                }
        }

        protected override void ReverseTables()
        {
            // Returns one row per column of every user table, joined with identity, computed
            // column, type, XML collection and bound rule or default data. The left joins leave
            // those fields null where they don't apply. Ordering by schema, table and column_id
            // groups each table's rows and keeps columns in their defined order.
            const string Sql = @"select
t.object_id as table_id,
c.column_id,
s.name as schema_name,
t.name as table_name,
ic.seed_value,
ic.increment_value,
cc.definition as computed_definition,
cc.is_persisted,
c.is_ansi_padded as is_ansi_padded,
ts.name as column_schema_name,
c.collation_name as collation_name,
c.is_identity as is_identity,
c.max_length as max_length,
c.precision as precision,
c.scale as scale,
c.is_nullable as is_nullable,
c.name as column_name,
ty.name as type_name,
c.is_computed as is_computed,
c.is_rowguidcol as is_rowguidcol,
ic.is_not_for_replication as is_not_for_replication,
xmlsc.name as xml_collection,
sxmlsc.name as schema_name_xml_collection,
c.is_xml_document as is_xml_document,
rules.name as rulename,
defaults.name as defname,
c.is_filestream as is_column_filestream,
c.is_sparse as is_column_sparse,
c.is_column_set as is_column_columnset
from sys.tables t
join sys.columns c on (c.object_id = t.object_id)
join sys.schemas s on (s.schema_id = t.schema_id)
left join sys.computed_columns cc on ((cc.column_id = c.column_id) and (cc.object_id = t.object_id))
left join sys.identity_columns ic on ((ic.object_id = t.object_id) and (ic.column_id = c.column_id))
join sys.types ty on (ty.user_type_id = c.user_type_id)
join sys.schemas ts on (ts.schema_id = ty.schema_id)
left join sys.xml_schema_collections xmlsc on (c.xml_collection_id = xmlsc.xml_collection_id)
left join sys.schemas sxmlsc on (sxmlsc.schema_id = xmlsc.schema_id)
left join sys.objects as rules on (c.rule_object_id=rules.object_id)
left join sys.objects as defaults on (c.default_object_id=defaults.object_id)
order by s.name, t.name, c.column_id";
            using (IDataReader reader = CreateReader(Sql))
            {
                // Names of the table being built, compared with each row to detect the start of
                // the next table.
                string currTableName = "";
                string currTableSchema = "";
                Table table = null;
                while (reader.Read())
                {
                    // A new schema or table name starts a new table. The table is added to the
                    // model and gets its extended properties and permissions from the first row's
                    // table_id.
                    if (currTableSchema != (string)reader["schema_name"] || currTableName != (string)reader["table_name"])
                    {
                        // GetElement finds the owning schema in the model by name.
                        table = new Table((string)reader["table_name"], database.Objects.GetElement<Schema>((string)reader["schema_name"]));
                        OnProgress("Reverse table: " + GetFullName(table.Schema.Name, table.Name));
                        database.Objects.Add(table);
                        FillExtendedProperties(table, (int)reader["table_id"]);
                        FillPermissions(table, (int)reader["table_id"]);
                        // The tracking names are taken from the created table rather than from the
                        // reader.
                        currTableSchema = table.Schema.Name;
                        currTableName = table.Name;
                    }

                    //table columns

                    if (!(bool)reader["is_computed"])
                    {
                        // Non-computed columns become DataColumnSql10 with identity, type,
                        // nullability, sparse and column set flags. Computed columns take the else
                        // branch and keep only name, nullability, persistence and expression.
                        DataColumnSql10 column = new DataColumnSql10();
                        column.Name = GetStringValue(reader, "column_name");
                        column.Collation = GetStringValue(reader, "collation_name");
                        column.RowGuidColumn = (bool)reader["is_rowguidcol"];

                        if ((bool)reader["is_identity"])
                        {
                            column.Identity = new Identity();
                            // seed_value and increment_value are sql_variant, whose boxed type
                            // follows the column's type, so Convert.ToInt64 is used instead of a
                            // direct unboxing cast. A seed of 1000 boxed as a decimal still yields
                            // 1000L.
                            column.Identity.Seed = Convert.ToInt64(reader["seed_value"]);
                            column.Identity.Increment = Convert.ToInt64(reader["increment_value"]);
                        }
                        // NOT FOR REPLICATION is read only for identity columns:
                        // is_not_for_replication comes from the identity left join and is null for
                        // other columns, where the bool cast would fail.
                        if (column.Identity != null)
                            column.NotForReplication = (bool)reader["is_not_for_replication"];

                        XmlSchemaCollection xmlScheme = null;
                        if (reader["xml_collection"] != System.DBNull.Value)
                            xmlScheme = (XmlSchemaCollection)FindObject((string)reader["schema_name_xml_collection"], (string)reader["xml_collection"], null);

                        // max_length is smallint in sys.columns and so unboxes directly to short.
                        // Unlike the parameter query it is not halved, so an nvarchar(50) column
                        // passes 100.
                        column.DataType = GetDataType((string)reader["column_schema_name"], (string)reader["type_name"], (short)reader["max_length"],
                            (byte)reader["precision"], (byte)reader["scale"], (bool)reader["is_ansi_padded"],  xmlScheme,  (bool)reader["is_xml_document"]);
                        column.AllowNulls = (bool)reader["is_nullable"];
                        column.IsSparse = (bool)reader["is_column_sparse"];
                        column.IsColumnset = (bool)reader["is_column_columnset"];
                        // Column extended properties use the table id and the column_id as minor
                        // id.
                        FillExtendedProperties(column, (int)reader["table_id"], (int)reader["column_id"]);

                        // A rule bound to the column is looked up by name. The column is added to
                        // the rule's objects only when no entry already exists under the key
                        // column.DataType.GetTypeDefinition(), which keeps the same binding from
                        // being recorded twice.
                        if (reader["rulename"].GetType() != typeof(System.DBNull))
                        {
                            Rule rule = database.Objects.GetElement<Rule>((string)reader["rulename"]);
                            if (rule != null && rule.RuleObjects[column.DataType.GetTypeDefinition()] == null)
                                rule.RuleObjects.Add(new RuleDefaultObject(column));
                        }

                        // Bound defaults follow the same lookup and duplicate check as bound
                        // rules.
                        if (reader["defname"].GetType() != typeof(System.DBNull))
                        {
                            Default defBase = database.Objects.GetElement<Default>((string)reader["defname"]);
                            if (defBase != null && defBase.DefaultObjects[column.DataType.GetTypeDefinition()] == null)
                                defBase.DefaultObjects.Add(new RuleDefaultObject(column));
                        }

                        // The column is added after its rule and default links are made, so
                        // table.Columns follows column_id order.
                        table.Columns.Add(column);

                    }
                    else
                    {
                        // Computed columns get no data type here; their expression text comes from
                        // sys.computed_columns through the left join.
                        ComputedColumn column = new ComputedColumn();
                        column.Name = GetStringValue(reader, "column_name");
                        column.AllowNulls = (bool)reader["is_nullable"];
                        column.Persisted = (bool)reader["is_persisted"];
                        column.Expression = GetStringValue(reader, "computed_definition");
                        FillExtendedProperties(column, (int)reader["table_id"], (int)reader["column_id"]);
                        table.Columns.Add(column);
                    }
                }
            }
        }

        protected override void ReverseIndexes()
        {
            // Returns one row per column of each relational index on tables and views. It leaves
            // out primary keys, unique constraints, XML indexes and spatial indexes; spatial ones
            // are read by ReverseSpatialIndexes. Sorting by object_id and index_id instead of
            // names still keeps each index's rows contiguous, which is all the grouping needs.
            const string Sql = @"
select
i.object_id,
i.index_id,
s.name as schema_name,
t.name as table_name,
i.name as index_name,
i.type_desc as type_desc,
i.is_unique as is_unique,
i.is_primary_key as is_primary_key,
c.name as column_name,
ic.is_descending_key as is_descending_key,
ic.is_included_column as is_included_column,
i.ignore_dup_key as ignore_dup_key,
i.fill_factor as fill_factor,
i.allow_row_locks as allow_row_locks,
i.allow_page_locks as allow_page_locks,
i.is_padded as is_padded,
i.has_filter as has_filter,
i.filter_definition as filter_definition
from sys.indexes i
join sys.index_columns ic on ((i.object_id = ic.object_id) and (i.index_id = ic.index_id))
join sys.columns c on ((ic.object_id = c.object_id) and (ic.column_id = c.column_id))
join sys.objects t on (t.object_id = i.object_id) and ((t.type = 'V') or (t.type = 'U'))
join sys.schemas s on (t.schema_id = s.schema_id)
where (is_primary_key = 0) and (i.type_desc <> 'XML') and (i.type_desc <> 'SPATIAL') and (i.is_unique_constraint = 0)
order by schema_name, i.object_id, i.index_id, ic.key_ordinal
";
            string currTableSchema = "";
            string currTableName = "";
            string currIndexName = "";
            IndexSql10 index = null;
            using (IDataReader reader = CreateReader(Sql))
                while (reader.Read())
                {
                    // Same grouping as in ReverseSpatialIndexes: the first row of an index sets
                    // every index-level option.
                    if (currTableSchema != (string)reader["schema_name"] || currTableName != (string)reader["table_name"] || currIndexName != (string)reader["index_name"])
                    {
                        currTableSchema = (string)reader["schema_name"];
                        currTableName = (string)reader["table_name"];
                        currIndexName = (string)reader["index_name"];
                        index = new IndexSql10(currIndexName, database.Objects.GetObject<TableBase>(currTableSchema, currTableName));
                        OnProgress("Reverse index: " + GetFullName(index.Schema.Name, index.Name));
                        database.Objects.Add(index);
                        // Only the type_desc 'CLUSTERED' sets Clustered; every other kind, such as
                        // 'NONCLUSTERED', leaves it false.
                        index.Clustered = ((string)reader["type_desc"] == "CLUSTERED");
                        index.Unique = (bool)reader["is_unique"];
                        index.AllowRowLocks = (bool)reader["allow_row_locks"];
                        index.AllowPageLocks = (bool)reader["allow_page_locks"];
                        // fill_factor is tinyint in the catalog, so it unboxes as byte.
                        index.FillFactor = (byte)reader["fill_factor"];
                        index.IgnoreDupKey = (bool)reader["ignore_dup_key"];
                        index.PadIndex = (bool)reader["is_padded"];
                        // Only filtered indexes get an IndexFilter, built from the stored filter
                        // text.
                        if ((bool)reader["has_filter"])
                            index.Filter = new IndexFilter((string)reader["filter_definition"]);
                        FillExtendedProperties(index, (int)reader["object_id"], (int)reader["index_id"]);
                    }
                    IndexColumn ic = new IndexColumn();
                    ic.Column = GetColumnByName(index.Table.Columns, (string)reader["column_name"]);
                    // Sort direction is read from is_descending_key on each row.
                    if ((bool)reader["is_descending_key"])
                        ic.Order = IndexColumnOrder.Descending;
                    else
                        ic.Order = IndexColumnOrder.Ascending;
                    // Included columns go to IncludedColumns as plain column references, so their
                    // order value is not kept. Key columns go to Columns with their order.
                    if ((bool)reader["is_included_column"])
                        index.IncludedColumns.Add(new ColumnRef(ic.Column));
                    else
                        index.Columns.Add(ic);
                }
        }

        protected override void ReverseUserDefinedTableTypes()
        {
            // Lists each user-defined table type with its schema and the object id of the table
            // that holds its columns.
            const string SqlReverseType = @"
SELECT 
	 a.name					AS type_name
	,b.name					AS schema_name
	,a.type_table_object_id	AS table_object_id
FROM		sys.table_types		AS a
	JOIN	sys.schemas			AS b	ON ( b.schema_id = a.schema_id )
";
            // Keyed by type_table_object_id; a repeated id would keep only the last type read.
            Dictionary<int, TableTypeSql10> tableTypeList = new Dictionary<int, TableTypeSql10>();
            // All types are read and the reader is disposed before any per-type query runs, so
            // only one reader is open on the connection at a time.
            using (IDataReader reader = CreateReader(SqlReverseType))
                while (reader.Read())
                    tableTypeList[(int)reader["table_object_id"]] = new TableTypeSql10((string)reader["type_name"], database.Objects.GetElement<Schema>((string)reader["schema_name"]));

            // Each type's underlying table, keys and constraints are filled before the type itself
            // is added to the model.
            foreach (KeyValuePair<int, TableTypeSql10> kv in tableTypeList)
            {
                ReverseUnderlyingTable(kv.Key, kv.Value);
                database.Objects.Add(kv.Value);
            }
        }

        private void ReverseUnderlyingTable(int table_id, TableTypeSql10 table_type)
        {
            // The same column query as in ReverseTables, restricted to one table type by its
            // type_table_object_id. The id is an int, so string.Format inserts only its digits.
            string Sql = string.Format(@"
SELECT
	 t.type_table_object_id		AS table_id
	,c.column_id				AS column_id
	,s.name						AS schema_name
	,t.name						AS table_name
	,ic.seed_value				AS seed_value
	,ic.increment_value			AS increment_value
	,cc.definition				AS computed_definition
	,cc.is_persisted			AS is_persisted
	,c.is_ansi_padded			AS is_ansi_padded
	,ts.name					AS column_schema_name
	,c.collation_name			AS collation_name
	,c.is_identity				AS is_identity
	,c.max_length				AS max_length
	,c.precision				AS precision
	,c.scale					AS scale
	,c.is_nullable				AS is_nullable
	,c.name						AS column_name
	,ty.name					AS type_name
	,c.is_computed				AS is_computed
	,c.is_rowguidcol			AS is_rowguidcol
	,ic.is_not_for_replication	AS is_not_for_replication
	,xmlsc.name					AS xml_collection
	,sxmlsc.name				AS schema_name_xml_collection
	,c.is_xml_document			AS is_xml_document
	,rules.name					AS rulename
	,defaults.name				AS defname
	,c.is_filestream			AS is_column_filestream
	,c.is_column_set			AS is_column_columnset
FROM
			  sys.table_types				AS t
		 JOIN sys.columns					AS c		ON ( c.object_id = t.type_table_object_id )
		 JOIN sys.schemas					AS s		ON ( s.schema_id = t.schema_id )
	LEFT JOIN sys.computed_columns			AS cc		ON ( (cc.column_id = c.column_id) and (cc.object_id = t.type_table_object_id) )
	LEFT JOIN sys.identity_columns			AS ic		ON ( (ic.object_id = t.type_table_object_id) and (ic.column_id = c.column_id) )
		 JOIN sys.types						AS ty		ON ( ty.user_type_id = c.user_type_id )
		 JOIN sys.schemas					AS ts		ON ( ts.schema_id = ty.schema_id )
	LEFT JOIN sys.xml_schema_collections	AS xmlsc	ON ( c.xml_collection_id = xmlsc.xml_collection_id )
	LEFT JOIN sys.schemas					AS sxmlsc	ON ( sxmlsc.schema_id = xmlsc.schema_id )
	LEFT JOIN sys.objects					AS rules	ON ( c.rule_object_id=rules.object_id )
	LEFT JOIN sys.objects					AS defaults ON ( c.default_object_id=defaults.object_id )
WHERE 
	type_table_object_id = {0}
ORDER BY 
	 s.name
	,t.name
	,c.column_id", table_id);
            using (IDataReader reader = CreateReader(Sql))
            {
                string currTableName = "";
                string currTableSchema = "";
                // The table built here is not added to database.Objects; it is reachable only
                // through the type's UnderlyingTable.
                Table table = null;
                while (reader.Read())
                {
                    // Every row belongs to the one requested type, so this branch runs on the
                    // first row and attaches the new table to the type.
                    if (currTableSchema != (string)reader["schema_name"] || currTableName != (string)reader["table_name"])
                    {
                        table = new Table((string)reader["table_name"], database.Objects.GetElement<Schema>((string)reader["schema_name"]));
                        table_type.UnderlyingTable = table;
                        currTableSchema = table.Schema.Name;
                        currTableName = table.Name;
                    }

                    //table columns
                    if (!(bool)reader["is_computed"])
                    {
                        DataColumnSql10 column = new DataColumnSql10();
                        column.Name = GetStringValue(reader, "column_name");
                        column.Collation = GetStringValue(reader, "collation_name");
                        column.RowGuidColumn = (bool)reader["is_rowguidcol"];

                        if ((bool)reader["is_identity"])
                        {
                            column.Identity = new Identity();
                            column.Identity.Seed = Convert.ToInt64(reader["seed_value"]);
                            column.Identity.Increment = Convert.ToInt64(reader["increment_value"]);
                        }
                        if (column.Identity != null)
                            column.NotForReplication = (bool)reader["is_not_for_replication"];

                        XmlSchemaCollection xmlScheme = null;
                        if (reader["xml_collection"] != System.DBNull.Value)
                            xmlScheme = (XmlSchemaCollection)FindObject((string)reader["schema_name_xml_collection"], (string)reader["xml_collection"], null);

                        column.DataType = GetDataType((string)reader["column_schema_name"], (string)reader["type_name"], (short)reader["max_length"],
                            (byte)reader["precision"], (byte)reader["scale"], (bool)reader["is_ansi_padded"], xmlScheme,  (bool)reader["is_xml_document"]);
                        column.AllowNulls = (bool)reader["is_nullable"];

                        if (reader["rulename"].GetType() != typeof(System.DBNull))
                        {
                            Rule rule = database.Objects.GetElement<Rule>((string)reader["rulename"]);
                            if (rule != null && rule.RuleObjects[column.DataType.GetTypeDefinition()] == null)
                                rule.RuleObjects.Add(new RuleDefaultObject(column));
                        }

                        if (reader["defname"].GetType() != typeof(System.DBNull))
                        {
                            Default defBase = database.Objects.GetElement<Default>((string)reader["defname"]);
                            if (defBase != null && defBase.DefaultObjects[column.DataType.GetTypeDefinition()] == null)
                                defBase.DefaultObjects.Add(new RuleDefaultObject(column));
                        }

                        table.Columns.Add(column);

                    }
                    else
                    {
                        ComputedColumn column = new ComputedColumn();
                        column.Name = GetStringValue(reader, "column_name");
                        column.AllowNulls = (bool)reader["is_nullable"];
                        column.Persisted = (bool)reader["is_persisted"];
                        column.Expression = GetStringValue(reader, "computed_definition");
                        table.Columns.Add(column);
                    }
                }
            }

            // Keys, default constraints and check constraints run after the column loop because
            // they look up columns on UnderlyingTable by name.
            ReverseUnderlayingTableKeys(table_id, table_type);
            ReverseUnderlayingDefaultConstraints(table_id, table_type);
            ReverseUnderlayingCheckConstraints(table_id, table_type);
        }

        private void ReverseUnderlayingCheckConstraints(int table_id, TableTypeSql10 table_type)
        {
            // Reads every check constraint whose parent is the table type's underlying table.
            string Sql = string.Format(@"
SELECT
	 ch.name			AS check_name
	,ch.definition		AS check_definition
FROM
			sys.check_constraints	AS ch
	JOIN	sys.table_types			AS t		ON ( t.type_table_object_id = ch.parent_object_id )
WHERE
	 t.type_table_object_id = {0}", table_id);
            using (IDataReader reader = CreateReader(Sql))
                while (reader.Read())
                {
                    // Each constraint is tied to the underlying table and keeps its definition
                    // text as stored.
                    CheckConstraint cch = new CheckConstraint((string)reader["check_name"], table_type.UnderlyingTable, (string)reader["check_definition"]);
                    table_type.CheckConstraints.Add(cch);
                }
        }

        private void ReverseUnderlayingDefaultConstraints(int table_id, TableTypeSql10 table_type)
        {
            // Reads the default constraints of the type's table with the name of the column each
            // one belongs to, sorted by column name and then constraint name.
            string Sql = string.Format(@"
SELECT
	 d.name				AS default_name
	,c.name				AS column_name
	,d.definition		AS default_definition
FROM
			sys.default_constraints		AS d
	JOIN	sys.table_types				AS t	ON ( t.type_table_object_id = d.parent_object_id )
	JOIN	sys.columns					AS c	ON ( c.object_id = t.type_table_object_id) and (c.column_id = d.parent_column_id )
WHERE
	t.type_table_object_id = {0}
ORDER BY
	 column_name
	,default_name", table_id);
            using (IDataReader reader = CreateReader(Sql))
                while (reader.Read())
                {
                    DefaultConstraint dc = new DefaultConstraint();
                    dc.Table = table_type.UnderlyingTable;
                    dc.Name = (string)reader["default_name"];
                    // The column is found by name in the underlying table's column collection and
                    // cast to TableColumn.
                    dc.Column = (TableColumn)dc.Table.Columns[((string)reader["column_name"])];
                    dc.Expression = (string)reader["default_definition"];
                    table_type.DefaultConstraints.Add(dc);
                }
        }

        private void ReverseUnderlayingTableKeys(int table_id, TableTypeSql10 table_type)
        {
            // Returns one row per key column of each primary key or unique constraint on the
            // type's table. The index behind the constraint, found through unique_index_id,
            // supplies clustering, locking, fill factor and padding, and key_ordinal keeps the
            // columns in key order within each constraint.
            string Sql = string.Format(@"
SELECT 
	 ct.type					AS key_type
	,s.name						AS schema_name
	,t.name						AS table_name
	,ct.name					AS constraint_name
	,c.name						AS column_name
	,i.type_desc				AS type_desc
	,i.ignore_dup_key			AS ignore_dup_key
	,i.fill_factor				AS fill_factor
	,i.allow_row_locks			AS allow_row_locks
	,i.allow_page_locks			AS allow_page_locks
	,i.is_padded				AS is_padded
	,ic.is_descending_key		AS is_descending_key
FROM
			sys.key_constraints			AS ct
	JOIN	sys.table_types				AS t		ON ( t.type_table_object_id = ct.parent_object_id )
	JOIN	sys.schemas					AS s		ON ( t.schema_id = s.schema_id )
	JOIN	sys.indexes					AS i		ON ( i.object_id = ct.parent_object_id) and (i.index_id = ct.unique_index_id )
	JOIN	sys.index_columns			AS ic		ON ( (i.object_id = ic.object_id) and (i.index_id = ic.index_id) )
	JOIN	sys.columns					AS c		ON ( (ic.object_id = c.object_id) and (ic.column_id = c.column_id) )
WHERE 
	 t.type_table_object_id = {0}
ORDER BY
	 schema_name
	,table_name
	,constraint_name
	,ic.key_ordinal", table_id);
            string currTableSchema = "";
            string currTableName = "";
            string currIndexName = "";
            KeyConstraint key = null;
            using (IDataReader reader = CreateReader(Sql))
                while (reader.Read())
                {
                    // A new constraint starts whenever schema, table or constraint name changes;
                    // for a single type only the constraint name varies.
                    if (currTableSchema != (string)reader["schema_name"] || currTableName != (string)reader["table_name"] || currIndexName != (string)reader["constraint_name"])
                    {
                        currTableSchema = (string)reader["schema_name"];
                        currTableName = (string)reader["table_name"];
                        currIndexName = (string)reader["constraint_name"];
                        // key_type 'PK' gives a PrimaryKey; any other value, such as 'UQ', gives a
                        // UniqueConstraint.
                        if ((string)reader["key_type"] == "PK")
                            key = new PrimaryKey();
                        else
                            key = new UniqueConstraint();

                        // The key is added to the type's list before its properties are set. The
                        // list holds this same object, so the later assignments show up there too.
                        table_type.KeyConstraints.Add(key);
                        key.Table = table_type.UnderlyingTable;
                        key.Name = currIndexName;
                        key.Clustered = ((string)reader["type_desc"] == "CLUSTERED");
                        key.AllowRowLocks = (bool)reader["allow_row_locks"];
                        key.AllowPageLocks = (bool)reader["allow_page_locks"];
                        key.FillFactor = (byte)reader["fill_factor"];
                        key.IgnoreDupKey = (bool)reader["ignore_dup_key"];
                        key.PadIndex = (bool)reader["is_padded"];
                    }
                    IndexColumn ic = new IndexColumn();
                    // Columns are resolved against key.Table, the underlying table set above, so
                    // this relies on ReverseUnderlyingTable having filled its columns first.
                    ic.Column = GetColumnByName(key.Table.Columns, (string)reader["column_name"]);
                    if ((bool)reader["is_descending_key"])
                        ic.Order = IndexColumnOrder.Descending;
                    else
                        ic.Order = IndexColumnOrder.Ascending;
                    key.Columns.Add(ic);
                }
        }

        /// <summary>
        /// Factory for table-valued CLR functions. Returning TableValuedCLRFunctionSql10 lets the
        /// final pass of ReverseCLRFunctions find them with GetElements and read their order
        /// columns.
        /// </summary>
        protected override CLRFunctionBase CreateClrTableValuedFunction()
        {
            return new TableValuedCLRFunctionSql10();
        }
        protected override void ReverseCLRFunctions()
        {
            // Unions two row sets into one list ordered by schema, name and paramId. The first set
            // gives the declared parameters of CLR scalar ('FS') and table-valued ('FT')
            // functions; the second gives the result columns of 'FT' functions, marked as outputs
            // with no default. ExecutionContext maps execute_as_principal_id so that null becomes
            // 1, -2 becomes 2 and any other id becomes 3, with that principal's name alongside.
            const string Sql = @"select * from
(
SELECT
udf.object_id,
udf.type as [FunctionType],
udf.name AS [Name],
udf.object_id AS [ID],
SCHEMA_NAME(udf.schema_id) AS [Schema],
case when amudf.object_id is null then N'' else asmbludf.name end AS [AssemblyName],
case when amudf.object_id is null then N'' else amudf.assembly_class end AS [ClassName],
case when amudf.object_id is null then N'' else amudf.assembly_method end AS [MethodName],
CAST(case when amudf.object_id is null then CAST(smudf.null_on_null_input AS bit) else amudf.null_on_null_input end AS bit) AS [ReturnsNullOnNullInput],
case when amudf.object_id is null then case isnull(smudf.execute_as_principal_id, -1) when -1 then 1 when -2 then 2 else 3 end else case isnull(amudf.execute_as_principal_id, -1) when -1 then 1
when -2 then 2 else 3 end end AS [ExecutionContext],
case when amudf.object_id is null then ISNULL(user_name(smudf.execute_as_principal_id),N'') else user_name(amudf.execute_as_principal_id) end AS [ExecutionContextPrincipal],
sap.name as [paramName]
,sap.parameter_id as [paramId]
,st.name as [paramTypeName]
,sap.precision as [paramPrecision]
,sap.scale as [paramScale]
,ss.name as [paramSchema]
,sap.has_default_value as [paramHasDefaultValue]
,sap.default_value as [paramDefaultValue]
,ISNULL(st.collation_name, N'') as [paramCollationName]
,is_output as [paramIsOutput]
,CAST(CASE WHEN st.name IN (N'nchar', N'nvarchar') AND sap.max_length <> -1 THEN sap.max_length/2 ELSE sap.max_length END AS int) AS [paramLength],
xmlsc.name as xml_collection,
sxmlsc.name as schema_name_xml_collection,
sap.is_xml_document as is_xml_document
FROM
sys.all_objects AS udf
LEFT OUTER JOIN sys.sql_modules AS smudf ON smudf.object_id = udf.object_id
LEFT OUTER JOIN sys.assembly_modules AS amudf ON amudf.object_id = udf.object_id
LEFT OUTER JOIN sys.assemblies AS asmbludf ON asmbludf.assembly_id = amudf.assembly_id
left join sys.all_parameters sap on sap.object_id = udf.object_id
inner join sys.types st on st.user_type_id = sap.user_type_id
inner join sys.schemas ss on ss.schema_id = st.schema_id
left join sys.xml_schema_collections xmlsc on (sap.xml_collection_id = xmlsc.xml_collection_id)
left join sys.schemas sxmlsc on (sxmlsc.schema_id = xmlsc.schema_id)
WHERE
udf.type in ('FS', 'FT')   AND udf.is_ms_shipped = 0

union

SELECT
udf.object_id,
udf.type as [FunctionType],
udf.name as [Name],
udf.object_id as [ID],
SCHEMA_NAME(udf.schema_id) AS [Schema],
case when amudf.object_id is null then N'' else asmbludf.name end AS [AssemblyName],
case when amudf.object_id is null then N'' else amudf.assembly_class end AS [ClassName],
case when amudf.object_id is null then N'' else amudf.assembly_method end AS [MethodName],
CAST(case when amudf.object_id is null then CAST(smudf.null_on_null_input AS bit) else amudf.null_on_null_input end AS bit) AS [ReturnsNullOnNullInput],
case when amudf.object_id is null then case isnull(smudf.execute_as_principal_id, -1) when -1 then 1 when -2 then 2 else 3 end else case isnull(amudf.execute_as_principal_id, -1) when -1 then 1
when -2 then 2 else 3 end end AS [ExecutionContext],
case when amudf.object_id is null then ISNULL(user_name(smudf.execute_as_principal_id),N'') else user_name(amudf.execute_as_principal_id) end AS [ExecutionContextPrincipal],
clmns.name AS [paramName],
clmns.column_id as [paramId],
usrt.name AS [paramTypeName],
clmns.precision AS [paramPrecision],
clmns.scale AS [paramScale],
sclmns.name AS [paramSchema],
CAST(0 AS bit) as [paramHasDefaultValue],
NULL as [paramDefaultValue],
ISNULL(clmns.collation_name, N'') AS [paramCollationName],
CAST(1 AS bit) as [paramIsOutput],
CAST(CASE WHEN baset.name IN (N'nchar', N'nvarchar') AND clmns.max_length <> -1 THEN clmns.max_length/2 ELSE clmns.max_length END AS int) AS [paramLength],
xmlsc.name as xml_collection,
sxmlsc.name as schema_name_xml_collection,
clmns.is_xml_document as is_xml_document
FROM
sys.all_objects AS udf
INNER JOIN sys.all_columns AS clmns ON clmns.object_id=udf.object_id
LEFT OUTER JOIN sys.objects AS d ON d.object_id = clmns.default_object_id
LEFT OUTER JOIN sys.types AS usrt ON usrt.user_type_id = clmns.user_type_id
LEFT OUTER JOIN sys.schemas AS sclmns ON sclmns.schema_id = usrt.schema_id
LEFT OUTER JOIN sys.types AS baset ON baset.user_type_id = clmns.system_type_id and baset.user_type_id = baset.system_type_id
LEFT OUTER JOIN sys.sql_modules AS smudf ON smudf.object_id = udf.object_id
LEFT OUTER JOIN sys.assembly_modules AS amudf ON amudf.object_id = udf.object_id
LEFT OUTER JOIN sys.assemblies AS asmbludf ON asmbludf.assembly_id = amudf.assembly_id
left join sys.xml_schema_collections xmlsc on (clmns.xml_collection_id = xmlsc.xml_collection_id)
left join sys.schemas sxmlsc on (sxmlsc.schema_id = xmlsc.schema_id)
WHERE
udf.type in ('FT')  AND udf.is_ms_shipped = 0
) as res
order by [Schema], [Name], [paramId]";

            using (IDataReader reader = CreateReader(Sql))
            {
                string functionName = string.Empty;
                string functionSchema = string.Empty;
                CLRFunctionBase func = null;
                while (reader.Read())
                {
                    // The first row of a new schema and name creates the function. Function-level
                    // columns repeat on every row and are read only here.
                    if (functionSchema != (string)reader["Schema"] || functionName != (string)reader["Name"])
                    {

                        // 'FS' makes a scalar CLR function; the only other type this query returns
                        // is 'FT', which goes through the factory.
                        if ((string)reader["FunctionType"] == "FS")
                            func = new ScalarCLRFunction();
                        else
                            func = CreateClrTableValuedFunction();
                        // Schema is set before the function is added and Name just after.
                        // FillExtendedProperties and FillPermissions work from the object id in
                        // the row.
                        func.Schema = database.Objects.GetElement<Schema>((string)reader["Schema"]);
                        FillExtendedProperties(func, (int)reader["object_id"]);
                        FillPermissions(func, (int)reader["object_id"]);
                        database.Objects.Add(func);
                        func.Name = (string)reader["Name"];
                        functionName = func.Name;
                        functionSchema = func.Schema.Name;
                        OnProgress("Reverse CLR-Function: " + GetFullName(func.Schema.Name, func.Name));
                        // The assembly is found in the model by its name.
                        func.Assembly = database.Objects.GetElement<Assembly>((string)reader["AssemblyName"]);
                        func.ClassName = (string)reader["ClassName"];
                        func.MethodName = (string)reader["MethodName"];
                        // Null input handling applies only to scalar functions; the
                        // ReturnsNullOnNullInput bit picks one of the two options.
                        if ((string)reader["FunctionType"] == "FS")
                        {
                            if ((bool)reader["ReturnsNullOnNullInput"])
                                (func as ScalarCLRFunction).NullInputOption = NullInputOption.ReturnsNullOnNullInput;
                            else
                                (func as ScalarCLRFunction).NullInputOption = NullInputOption.CalledOnNullInput;
                        }

                        // 1 means caller, 2 means owner and 3 means a named principal taken from
                        // ExecutionContextPrincipal. Any other value throws, although the query's
                        // CASE only yields these three.
                        int idExecContext = (int)reader["ExecutionContext"];
                        switch (idExecContext)
                        {
                            case 1: func.SetExecuteAsClause(ExecuteAsClause.Caller); break;
                            case 2: func.SetExecuteAsClause(ExecuteAsClause.Owner); break;
                            case 3: func.SetExecuteAsClause((string)reader["ExecutionContextPrincipal"]); break;
                            default: throw GarteTo.DataModel.MsSql.ExceptionBuilder.UnknownObjectExceptions.UnknownExecutionContext(idExecContext);
                        }
                    }

                    // Each row, including the first of a function, is then read as one parameter
                    // or result column.
                    string paramSchema = (string)reader["paramSchema"];
                    string paramTypeName = (string)reader["paramTypeName"];
                    // paramLength was cast to int in the SQL, so it is unboxed as int and narrowed
                    // to short when passed on. For an nvarchar(20) parameter the query gives 20
                    // rather than the stored 40.
                    int paramLength = (int)reader["paramLength"];
                    byte paramPrecision = (byte)reader["paramPrecision"];
                    byte paramScale = (byte)reader["paramScale"];
                    XmlSchemaCollection xmlSchemaCollection = null;
                    if (reader["xml_collection"] != System.DBNull.Value)
                        xmlSchemaCollection = (XmlSchemaCollection)FindObject((string)reader["schema_name_xml_collection"], (string)reader["xml_collection"], null);
                    DataType type = GetDataType(paramSchema, paramTypeName, (short)paramLength, paramPrecision, paramScale, false, xmlSchemaCollection,  (bool)reader["is_xml_document"]);
                    // Output rows of a scalar function set its return type. Output rows of a
                    // table-valued function are its result columns, added to ReturnsTable in
                    // paramId order.
                    if ((bool)reader["paramIsOutput"])
                        if ((string)reader["FunctionType"] == "FS")
                            (func as ScalarCLRFunction).ReturnValueType = type;
                        else
                            (func as TableValuedCLRFunction).ReturnsTable.Add(new OutParameter((string)reader["paramName"], type));
                    else
                    {
                        // Input parameters keep their default text when one is declared and get
                        // extended properties keyed by object id and parameter id.
                        InParameter param = new InParameter((string)reader["paramName"], type);
                        if ((bool)reader["paramHasDefaultValue"])
                            param.DefaultValue = reader["paramDefaultValue"].ToString();
                        FillExtendedProperties(param, (int)reader["object_id"], (int)reader["paramId"]);
                        func.Parameters.Add(param);
                    }
                }

            }
            // After the reader is closed, each TableValuedCLRFunctionSql10 in the model gets its
            // ordering columns read by a separate query.
            var cFuncs = database.Objects.GetElements<TableValuedCLRFunctionSql10>();
            foreach (TableValuedCLRFunctionSql10 cFunc in cFuncs)
            { ReverseOrderColumns(cFunc); }
            
        }
        /// <summary>
        /// Returns the query for user-defined assemblies: name, permission set, owner, id and the
        /// binary content of file 1, the assembly's main file.
        /// </summary>
        protected override string GetAssembliesStatement()
        {
            return @"
select
sa.[name] as assemblyName,
permission_set_desc as permission_set,
af.content as assemblyContent,
princip.name AS owner,
sa.assembly_id as id
from sys.assemblies sa
join sys.assembly_files af on (af.assembly_id = sa.assembly_id)
join sys.database_principals AS princip ON princip.principal_id = sa.principal_id
where af.file_id = 1 and sa.is_user_defined = 1
group by sa.assembly_id, sa.name, sa.permission_set_desc, af.content, princip.name";
        }

        /// <summary>
        /// Returns the query for user-defined CLR types with their schema, assembly and
        /// implementing class.
        /// </summary>
        protected override string GetCLRTypesStatement()
        {
            return @"
select
at.user_type_id,
at.Name as [name],
s.name as [schema],
a.name as [assembly],
at.assembly_class as [className]
from sys.assembly_types at
join sys.schemas s on at.schema_id = s.schema_id
join sys.assemblies a on at.assembly_id = a.assembly_id
where at.is_user_defined = 1";
        }

        /// <summary>
        /// Returns the dependency query: for each top-level object (parent_object_id = 0), the
        /// objects and columns it references. The left joins give null column names when a
        /// dependency is on a whole object rather than on a column.
        /// </summary>
        protected override string GetSqlDependenciesStatement()
        {
            return @"
select
s.name as schema_name,
o.name as object_name,
c1.name as column_name,
s1.name as schema_ref_object_name,
o1.name as ref_object_name,
c.name as ref_column_name,
d.class as class
from sys.sql_dependencies d
join sys.objects o on o.object_id = d.object_id
join sys.objects o1 on o1.object_id = d.referenced_major_id
join sys.schemas s on s.schema_id = o.schema_id
join sys.schemas s1 on s1.schema_id = o1.schema_id
left outer join sys.columns c on (c.object_id = o1.object_id) and (c.column_id = d.referenced_minor_id)
left outer join sys.columns c1 on (c1.object_id = o.object_id) and (c1.column_id = d.column_id)
WHERE o.parent_object_id = 0
order by object_name, ref_object_name";
        }

        /// <summary>
        /// Reads the ordering columns declared for one table-valued CLR function, matched by its
        /// name and schema. Each is added as a ParameterOrderRef pointing to the function's
        /// parameter with that column id, with its position and direction.
        /// </summary>
        private void ReverseOrderColumns(TableValuedCLRFunctionSql10 clrFunctionSql10)
        {
            const string strSqlOrderColumns = @"
SELECT 
	 a.order_column_id	AS column_order
	,a.column_id		AS column_ref_id
	,a.is_descending	AS is_descending		
FROM		
            sys.function_order_columns	AS a
	JOIN	sys.objects					AS b	ON  ( b.object_id = a.object_id )
	JOIN	sys.schemas					AS c	ON	( c.schema_id = b.schema_id )
WHERE
		b.name = '{0}' 
	AND	c.name = '{1}'
";
            // The names are formatted into string literals, so each one first passes through
            // EscapeLiteral; a name a'b appears as a''b inside the quotes.
            using (IDataReader reader = CreateReader(string.Format(strSqlOrderColumns, EscapeLiteral(clrFunctionSql10.Name), EscapeLiteral(clrFunctionSql10.Schema.Name))))
                while (reader.Read())
                    clrFunctionSql10.OrderColumns.Add(new ParameterOrderRef(clrFunctionSql10.GetParamater((int)reader["column_ref_id"]), (int)reader["column_order"], (bool)reader["is_descending"]));
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a T-SQL string literal, so a'b
        /// becomes a''b; null is returned as null.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
