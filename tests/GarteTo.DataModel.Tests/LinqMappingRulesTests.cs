/*
 * Pins how LinqDatabaseBuilder turns LINQ to SQL mappings into SQL types, schemas and functions.
 * Each small entity type maps one case. OneTableContext<T> lets a test build a model of that
 * single table, while SchemasContext spreads tables over several schemas. Build reads the
 * attributes and builds the database in one step, so a bad mapping surfaces as the exception the
 * test records.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Xml.Linq;
using GarteTo.DataModel.LinqToSql;
using GarteTo.DataModel.MsSql;
using Xunit;

namespace GarteTo.DataModel.Tests
{
	public class OneTableContext<T> : DataContext where T : class
	{
		public Table<T> Items;

		public OneTableContext() : base("") { }
	}

	/// <summary>
	/// Fields without a DbType exercise the mapping from each CLR type to its default SQL type.
	/// </summary>
	[Table(Name = "ClrTypes")]
	public class ClrTypes
	{
		[Column] public bool Bool;
		[Column] public byte Byte;
		[Column] public sbyte SByte;
		[Column] public char Char;
		[Column] public char[] Chars;
		[Column] public DateTime? Date;
		[Column] public double Double;
		[Column] public float Single;
		[Column] public Guid Guid;
		[Column] public ushort UShort;
		[Column] public uint UInt;
		[Column] public TimeSpan Span;
		[Column] public ulong ULong;
		[Column] public object Variant;
		[Column] public string Text;
		[Column] public byte[] Bytes;
		[Column] public Binary Binary;
		[Column] public XElement Xml;
	}

	/// <summary>
	/// Brackets around schema and table name are stripped, giving schema sales and table Parsed.
	/// </summary>
	[Table(Name = "[sales].[Parsed]")]
	public class ParsedTypes
	{
		/// <summary>
		/// DbType text is parsed in any letter case, with or without brackets, with a space before
		/// the length, NULL or NOT NULL after it, and spaces inside the parentheses.
		/// </summary>
		[Column(DbType = "bit")] public bool A;
		[Column(DbType = "[varchar] (10) NULL")] public string B;
		[Column(DbType = "UniqueIdentifier NOT NULL")] public Guid C;
		[Column(DbType = "numeric(5, 1)")] public decimal D;
	}

	[Table(Name = "sales.Extra")]
	public class SalesExtra
	{
		[Column] public int Id;
	}

	[Table(Name = "crm.Lead")]
	public class Lead
	{
		[Column] public int Id;
	}

	/// <summary>
	/// Parsed and Extra share the sales schema, Lead needs crm, and Plain has no schema, so it
	/// falls to dbo.
	/// </summary>
	public class SchemasContext : DataContext
	{
		public Table<ParsedTypes> Parsed;
		public Table<SalesExtra> Extra;
		public Table<Lead> Leads;
		public Table<Plain> Plains;

		public SchemasContext() : base("") { }
	}

	[Table] public class Plain { [Column] public int Id; }

	public enum Color { Red }

	[Table] public class EnumColumn { [Column] public Color Value; }
	/// <summary>
	/// Each of these DbTypes is malformed or unsupported; DbTypeErrorsAreReported expects a
	/// particular exception for each.
	/// </summary>
	[Table] public class MaxColumn { [Column(DbType = "NVarChar(MAX)")] public string Value; }
	[Table] public class UnknownColumn { [Column(DbType = "[dbo].[Phone]")] public string Value; }
	[Table] public class OpenBracketColumn { [Column(DbType = "[Int")] public int Value; }
	[Table] public class HalfPairColumn { [Column(DbType = "Decimal(18,")] public decimal Value; }
	[Table] public class CommaColumn { [Column(DbType = ", Int")] public int Value; }

	public class LinqMappingRulesTests
	{
		private static Database Build<TContext>()
		{
			return new LinqDatabaseBuilder().CreateDatabase(new AttributeMappingSource().GetModel(typeof(TContext)));
		}

		private static string TypeOf(Table table, string column)
		{
			return ((DataColumn)table.Columns[column]).DataType.GetTypeDefinition();
		}

		[Fact]
		public void ClrTypesMapToSqlTypes()
		{
			Table table = Build<OneTableContext<ClrTypes>>().Objects.GetElement<Table>("ClrTypes");
			var expected = new[]
			{
				"Bool:BIT", "Byte:TINYINT", "SByte:SMALLINT", "Char:NCHAR(1)", "Chars:CHAR(4000)", "Date:DATETIME",
				"Double:FLOAT", "Single:REAL", "Guid:UNIQUEIDENTIFIER", "UShort:INT", "UInt:BIGINT", "Span:BIGINT",
				"ULong:DECIMAL(20,0)", "Variant:SQL_VARIANT", "Text:NVARCHAR(4000)", "Bytes:VARBINARY(8000)",
				"Binary:BINARY(4000)", "Xml:XML"
			};
			// Columns come out in field declaration order, so the whole list is compared at once;
			// unsigned types widen to a larger signed type, for example uint to BIGINT and ulong
			// to DECIMAL(20,0).
			Assert.Equal(expected, table.Columns.Select(c => c.Name + ":" + TypeOf(table, c.Name)).ToArray());
			Assert.True(table.Columns["Date"].AllowNulls);
			// An enum column has no SQL type and is refused.
			Assert.IsType<NotSupportedException>(Record.Exception(() => Build<OneTableContext<EnumColumn>>()));
		}

		[Fact]
		public void DbTypeFormsAreParsed()
		{
			Table table = Build<SchemasContext>().Objects.GetObject<Table>("sales", "Parsed");
			Assert.Equal("BIT", TypeOf(table, "A"));
			Assert.Equal("VARCHAR(10)", TypeOf(table, "B"));
			Assert.Equal("UNIQUEIDENTIFIER", TypeOf(table, "C"));
			Assert.Equal("NUMERIC(5,1)", TypeOf(table, "D"));
		}

		[Fact]
		public void DbTypeErrorsAreReported()
		{
			// A MAX length throws NotImplementedException, a user-defined type throws
			// NotSupportedException, and text that cannot be parsed throws FormatException, whose
			// message names the missing ']' for an unclosed bracket.
			Assert.IsType<NotImplementedException>(Record.Exception(() => Build<OneTableContext<MaxColumn>>()));
			Assert.IsType<NotSupportedException>(Record.Exception(() => Build<OneTableContext<UnknownColumn>>()));
			Assert.Contains("']'", Assert.IsType<FormatException>(Record.Exception(() => Build<OneTableContext<OpenBracketColumn>>())).Message);
			Assert.Contains("Cannot parse", Assert.IsType<FormatException>(Record.Exception(() => Build<OneTableContext<HalfPairColumn>>())).Message);
			Assert.Contains("Cannot parse", Assert.IsType<FormatException>(Record.Exception(() => Build<OneTableContext<CommaColumn>>())).Message);
		}

		[Fact]
		public void TablesResolveTheirSchemas()
		{
			Database database = Build<SchemasContext>();
			Schema sales = database.Objects.GetElement<Schema>("sales");
			// Looked up by table name alone, both sales tables point to the very same Schema
			// object, and only one sales schema is created.
			Assert.Same(sales, database.Objects.GetObject<Table>(null, "Parsed").Schema);
			Assert.Same(sales, database.Objects.GetObject<Table>(null, "Extra").Schema);
			Assert.Single(database.Objects.GetElements<Schema>(), s => s.Name == "sales");
			// A schema created for a mapping is not a system schema.
			Assert.False(sales.IsSystem);
			Assert.Equal("crm", database.Objects.GetObject<Table>(null, "Lead").Schema.Name);
			Assert.Same(database.Objects.GetElement<Schema>("dbo"), database.Objects.GetObject<Table>(null, "Plain").Schema);
		}

		[Fact]
		public void FunctionsAreAskedOfHandlers()
		{
			// With CreateFunctions set, the builder raises FunctionRequire for the mapped function
			// and uses the function the handler supplies, placing it in the schema taken from the
			// mapped name.
			LinqDatabaseBuilder builder = new LinqDatabaseBuilder { CreateFunctions = true };
			string asked = null;
			builder.FunctionRequire += (sender, e) =>
			{
				asked = e.SchemaName + "." + e.FunctionName;
				e.Function = new ScalarFunction(e.FunctionName, "CREATE FUNCTION ...");
			};
			Database database = builder.CreateDatabase(Shop.Mapping);
			Assert.Equal("sales.GetCredit", asked);
			ScalarFunction function = database.Objects.GetObject<ScalarFunction>("sales", "GetCredit");
			Assert.Same(database.Objects.GetElement<Schema>("sales"), function.Schema);

			// Without a handler to supply the function, building fails with a message naming it;
			// with CreateFunctions left off, no functions are created.
			Exception error = Record.Exception(() => new LinqDatabaseBuilder { CreateFunctions = true }.CreateDatabase(Shop.Mapping));
			Assert.Contains("GetCredit", error.Message);
			Assert.Empty(Shop.CreateDatabase().Objects.GetElements<FunctionBase>());
		}
	}
}
