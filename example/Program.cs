using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.IO;
using GarteTo.DataModel.LinqToSql;
using GarteTo.DataModel.MsSql;
using GarteTo.DataModel.MsSql.Synchronizers;
using GarteTo.DataModel.Serialization;

[Table(Name = "sales.Customer")]
public class Customer
{
	[Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id;
	[Column(DbType = "NVarChar(40) NOT NULL", CanBeNull = false)] public string Name;
}

public class ShopContext : DataContext
{
	public Table<Customer> Customers;
	public ShopContext() : base("") { }
}

public static class Program
{
	public static void Main()
	{
		// Job 1: the model of a LINQ to SQL mapping.
		Database old = new LinqDatabaseBuilder().CreateDatabase(new AttributeMappingSource().GetModel(typeof(ShopContext)));

		// Job 3: save it compressed and load it back.
		string file = Path.Combine(Path.GetTempPath(), "shop.model");
		XSerializationManager.Write(old, file, SerializationMode.CompressedXml);
		Database changed = (Database)XSerializationManager.Read(file, SerializationMode.CompressedXml);

		// Change the loaded model: a wider name and a new column.
		Table customer = changed.Objects.GetObject<Table>("sales", "Customer");
		((DataColumn)customer.Columns["Name"]).DataType = new DataType.NVarChar(80);
		customer.Columns.Add(new DataColumn("Email", new DataType.NVarChar(100), true));

		// Job 2: the script that turns the old database into the changed one.
		Console.Write(new DatabaseSynchronizer(changed, old).Synchronize());
	}
}
