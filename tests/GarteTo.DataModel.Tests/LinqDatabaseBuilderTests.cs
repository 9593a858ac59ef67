/*
 * Builds a database model from a LINQ to SQL attribute mapping of two related tables and checks
 * that LinqDatabaseBuilder turns the mapped tables, columns, keys and association into schema
 * objects. The entity and context types exist only to be read by AttributeMappingSource. Shop
 * wraps that step so the mapping rules tests can reuse the same mapping.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;
using GarteTo.DataModel.LinqToSql;
using GarteTo.DataModel.MsSql;
using Xunit;

namespace GarteTo.DataModel.Tests
{
	/// <summary>
	/// A dotted table name puts the table in the schema before the dot, here sales.
	/// </summary>
	[Table(Name = "sales.Customer")]
	public class Customer
	{
		/// <summary>
		/// IsDbGenerated with an IDENTITY DbType is expected to become an IDENTITY(1,1) column.
		/// </summary>
		[Column(IsPrimaryKey = true, IsDbGenerated = true, DbType = "Int NOT NULL IDENTITY")]
		public int Id;
		[Column(DbType = "NVarChar(40) NOT NULL", CanBeNull = false)]
		public string Name;
		[Column]
		public decimal? Credit;
		/// <summary>
		/// A column with an Expression becomes a ComputedColumn rather than a DataColumn.
		/// </summary>
		[Column(Expression = "[Name] + N'!'")]
		public string Display;
	}

	/// <summary>
	/// With no schema in the name, the table is expected in dbo.
	/// </summary>
	[Table(Name = "Orders")]
	public class Order
	{
		private EntityRef<Customer> customer;

		[Column(IsPrimaryKey = true)]
		public int OrderId;
		[Column(DbType = "Decimal(18,2)")]
		public decimal Total;
		[Column]
		public int CustomerId;

		/// <summary>
		/// The association marked IsForeignKey yields the foreign key from Orders.CustomerId to
		/// Customer.Id.
		/// </summary>
		[Association(Storage = "customer", ThisKey = "CustomerId", OtherKey = "Id", IsForeignKey = true)]
		public Customer Customer
		{
			get { return customer.Entity; }
			set { customer.Entity = value; }
		}
	}

	public class ShopContext : DataContext
	{
		public Table<Customer> Customers;
		public Table<Order> Orders;

		/// <summary>
		/// The context is only passed as a type to the mapping source and never constructed in
		/// these tests, so the connection string is not used.
		/// </summary>
		public ShopContext() : base("") { }

		[Function(Name = "sales.GetCredit", IsComposable = true)]
		public decimal? GetCredit(int id)
		{
			// Only the Function attribute is read; the body never runs.
			return null;
		}
	}

	/// <summary>Builds the model of a small LINQ to SQL mapping.</summary>
	public static class Shop
	{
		public static MetaModel Mapping
		{
			// Each read builds a new model from the attributes of ShopContext.
			get { return new AttributeMappingSource().GetModel(typeof(ShopContext)); }
		}

		public static Database CreateDatabase()
		{
			return new LinqDatabaseBuilder().CreateDatabase(Mapping);
		}
	}

	public class LinqDatabaseBuilderTests
	{
		[Fact]
		public void CreateDatabase_ImportsTablesColumnsAndKeys()
		{
			Database database = Shop.CreateDatabase();

			// The built database starts with the four system users, each owning a schema of the
			// same name.
			Assert.All(new[] { "dbo", "guest", "INFORMATION_SCHEMA", "sys" }, name =>
			{
				Assert.True(database.Objects.GetElement<User>(name).IsSystem);
				Assert.Same(database.Objects.GetElement<User>(name), database.Objects.GetElement<Schema>(name).Owner);
			});
			Table customer = database.Objects.GetObject<Table>("sales", "Customer");
			Table orders = database.Objects.GetObject<Table>("dbo", "Orders");
			Assert.NotNull(customer);
			Assert.NotNull(orders);

			DataColumn id = (DataColumn)customer.Columns["Id"];
			Assert.IsType<DataType.Int>(id.DataType);
			Assert.False(id.AllowNulls);
			Assert.Equal("IDENTITY(1,1)", id.Identity.ToString());
			DataColumn name = (DataColumn)customer.Columns["Name"];
			Assert.Equal("NVARCHAR(40)", name.DataType.GetTypeDefinition());
			Assert.False(name.AllowNulls);
			// A decimal without a DbType maps to DECIMAL(29,4) and, being nullable, allows nulls.
			Assert.Equal("DECIMAL(29,4)", ((DataColumn)customer.Columns["Credit"]).DataType.GetTypeDefinition());
			Assert.True(customer.Columns["Credit"].AllowNulls);
			Assert.Equal("[Name] + N'!'", ((ComputedColumn)customer.Columns["Display"]).Expression);
			Assert.Equal("DECIMAL(18,2)", ((DataColumn)orders.Columns["Total"]).DataType.GetTypeDefinition());

			// The primary key is named PK_ followed by the table name.
			PrimaryKey key = database.Objects.GetElement<PrimaryKey>("PK_Customer");
			Assert.Same(customer, key.Table);
			Assert.Same(id, key.Columns.Single().Column);
			ForeignKey foreignKey = database.Objects.GetElements<ForeignKey>().Single();
			Assert.Same(orders, foreignKey.Table);
			Assert.Same(customer, foreignKey.ForeignTable);
			Assert.Same(orders.Columns["CustomerId"], foreignKey.Columns.Single().Column);
			Assert.Same(id, foreignKey.ForeignColumns.Single().Column);
		}
	}
}
