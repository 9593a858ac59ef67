/*
 * Starts from the model that Shop.CreateDatabase returns and adds a user-defined type, an XML
 * schema collection, a scalar function, a filtered index, an extended property, a user with
 * permissions and a sync option, tied to the dbo schema or the sales.Customer table. Each call
 * returns a new instance, so tests can compare separately built or reloaded models.
 */
using GarteTo.DataModel.MsSql;

namespace GarteTo.DataModel.Tests
{
	/// <summary>
	/// Builds a fresh model of the shop mapping extended by hand, so that two equal models can be
	/// compared and one of them changed.
	/// </summary>
	public static class Models
	{
		public static Database Build()
		{
			Database database = Shop.CreateDatabase();
			Schema dbo = database.Objects.GetElement<Schema>("dbo");
			Table customer = database.Objects.GetObject<Table>("sales", "Customer");

			// The type and the schema collection are added to the model before the columns that
			// use them, so those column types point at objects the model itself holds.
			UserDefinedType phone = new UserDefinedType("Phone", dbo, new DataType.VarChar(20));
			database.Objects.Add(phone);
			customer.Columns.Add(new DataColumn("Phone", new DataType.UserType(phone), true));

			XmlSchemaCollection schemas = new XmlSchemaCollection("OrderSchemas", dbo, "<xsd:schema xmlns:xsd='http://www.w3.org/2001/XMLSchema'/>");
			database.Objects.Add(schemas);
			customer.Columns.Add(new DataColumn("Notes", new DataType.Xml(schemas, true), true));

			ScalarFunction function = new ScalarFunction("Twice", "CREATE FUNCTION [dbo].[Twice](@x INT) RETURNS INT AS BEGIN RETURN @x * 2 END");
			function.Schema = dbo;
			function.ReturnValueType = new DataType.Int();
			function.Parameters.Add(new InParameter("@x", new DataType.Int()));
			database.Objects.Add(function);

			IndexSql10 index = new IndexSql10("IX_Customer_Name", customer);
			index.Columns.Add(new IndexColumn(customer.Columns["Name"]) { Order = IndexColumnOrder.Descending });
			index.Filter = new IndexFilter("[Credit] > 0");
			database.Objects.Add(index);

			customer.ExtendedProperties.Add(new ExtendedProperty("Caption", "Customers"));

			User clerk = new User("clerk");
			database.Objects.Add(clerk);
			// These are two permissions on the same table; the round-trip test expects them back
			// as one Permission whose second entry is the Deny.
			clerk.Permissions.AddPermission(customer, GrantAction.Select, GrantMode.Grant);
			clerk.Permissions.AddPermission(customer, GrantAction.Delete, GrantMode.Deny);
			// Setting this option makes sync options part of what a round trip has to keep.
			database.SyncOptions.SynchronizeCollation = true;
			return database;
		}
	}
}
