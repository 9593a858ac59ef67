/*
 * xUnit tests that run DatabaseSynchronizer over pairs of models from Models.Build, each altered
 * per test, and check the resulting upgrade script by substring. InOrder asserts that fragments
 * appear in sequence, while other checks use Contains and DoesNotContain. Each test builds fresh
 * new and old models so that edits to one do not reach the other, and a null model stands for an
 * empty database. The cases cover run order across dependencies, column changes through a
 * temporary column, text objects, permissions and schema owners, CLR assemblies, rules, DDL
 * triggers, collations, extended properties, table rebuilds that keep rows, XML indexes and the
 * handler events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarteTo.DataModel.MsSql;
using GarteTo.DataModel.MsSql.Synchronizers;
using GarteTo.DataModel.Serialization;
using Xunit;

namespace GarteTo.DataModel.Tests
{
	public class DatabaseSynchronizerTests
	{
		/// <summary>
		/// The new model comes first and the old one second. The result is the script that turns
		/// the old database into the new one.
		/// </summary>
		private static string Sync(Database newDatabase, Database oldDatabase)
		{
			return new DatabaseSynchronizer(newDatabase, oldDatabase).Synchronize();
		}

		/// <summary>
		/// Each part is searched from one past the previous match, so parts must appear in the
		/// given order. A missing part gives -1, which never exceeds the previous position. A part
		/// may start inside the previous match, and repeating a part requires two occurrences.
		/// </summary>
		private static void InOrder(string script, params string[] parts)
		{
			int position = -1;
			foreach (string part in parts)
			{
				int next = script.IndexOf(part, position + 1, StringComparison.Ordinal);
				Assert.True(next > position, "'" + part + "' is missing or out of order in:\n" + script);
				position = next;
			}
		}

		private static Table Customer(Database database)
		{
			return database.Objects.GetObject<Table>("sales", "Customer");
		}

		private static Table Orders(Database database)
		{
			return database.Objects.GetObject<Table>("dbo", "Orders");
		}

		[Fact]
		public void Synchronize_WritesTheUpgradeScriptInRunOrder()
		{
			// The old model gets a Region table, its key, an Orders.RegionId column and a foreign
			// key to Region, none of which exist in the new model.
			Database oldDatabase = Models.Build();
			Schema dbo = oldDatabase.Objects.GetElement<Schema>("dbo");
			Table region = new Table("Region", dbo);
			region.Columns.Add(new DataColumn("RegionId", new DataType.Int(), false));
			oldDatabase.Objects.Add(region);
			PrimaryKey regionKey = new PrimaryKey("PK_Region", region);
			regionKey.Columns.Add(new IndexColumn(region.Columns["RegionId"]));
			oldDatabase.Objects.Add(regionKey);
			Orders(oldDatabase).Columns.Add(new DataColumn("RegionId", new DataType.Int(), true));
			ForeignKey toRegion = new ForeignKey("FK_Orders_Region", Orders(oldDatabase), region);
			toRegion.Columns.Add(new ColumnRef(Orders(oldDatabase).Columns["RegionId"]));
			toRegion.ForeignColumns.Add(new ColumnRef(region.Columns["RegionId"]));
			oldDatabase.Objects.Add(toRegion);

			// The new model adds a billing schema with two tables, keys, a unique constraint, a
			// filtered index and a cascading foreign key, plus two Customer columns and a new type
			// for Orders.Total.
			Database newDatabase = Models.Build();
			Schema billing = new Schema("billing") { Owner = newDatabase.Objects.GetElement<User>("dbo") };
			newDatabase.Objects.Add(billing);
			Table batch = new Table("Batch", billing);
			// A default Identity is expected to script as IDENTITY(1,1), and Identity(100,5) below
			// gives IDENTITY(100,5).
			batch.Columns.Add(new DataColumn("BatchId", new DataType.Int(), false) { Identity = new Identity() });
			newDatabase.Objects.Add(batch);
			PrimaryKey batchKey = new PrimaryKey("PK_Batch", batch) { Clustered = true };
			batchKey.Columns.Add(new IndexColumn(batch.Columns["BatchId"]));
			newDatabase.Objects.Add(batchKey);
			Table invoice = new Table("Invoice", billing);
			invoice.Columns.Add(new DataColumn("InvoiceId", new DataType.Int(), false) { Identity = new Identity(100, 5) });
			invoice.Columns.Add(new DataColumn("Number", new DataType.VarChar(10), false));
			invoice.Columns.Add(new DataColumn("BatchId", new DataType.Int(), true));
			newDatabase.Objects.Add(invoice);
			PrimaryKey invoiceKey = new PrimaryKey("PK_Invoice", invoice);
			invoiceKey.Columns.Add(new IndexColumn(invoice.Columns["InvoiceId"]));
			newDatabase.Objects.Add(invoiceKey);
			UniqueConstraint unique = new UniqueConstraint("UQ_Invoice_Number", invoice) { FillFactor = 80 };
			unique.Columns.Add(new IndexColumn(invoice.Columns["Number"]));
			newDatabase.Objects.Add(unique);
			IndexSql10 filtered = new IndexSql10("IX_Invoice_Batch", invoice) { IndexBehavior = IndexBehavior.Unique, Filter = new IndexFilter("[BatchId] IS NOT NULL") };
			filtered.Columns.Add(new IndexColumn(invoice.Columns["BatchId"]));
			newDatabase.Objects.Add(filtered);
			ForeignKey toBatch = new ForeignKey("FK_Invoice_Batch", invoice, batch) { DeleteAction = ForeignKeyAction.CascadeDelete };
			toBatch.Columns.Add(new ColumnRef(invoice.Columns["BatchId"]));
			toBatch.ForeignColumns.Add(new ColumnRef(batch.Columns["BatchId"]));
			newDatabase.Objects.Add(toBatch);
			Customer(newDatabase).Columns.Add(new DataColumn("Email", new DataType.NVarChar(100), true));
			Customer(newDatabase).Columns.Add(new DataColumn("Status", new DataType.Int(), false));
			((DataColumn)Orders(newDatabase).Columns["Total"]).DataType = new DataType.Money();

			string script = Sync(newDatabase, oldDatabase);

			// Drops come first in reverse dependency order: the foreign key, then the referenced
			// key, then the table, and only then the column that referenced it. Creates follow in
			// dependency order, with each table before its constraints and Batch before the
			// foreign key into it.
			InOrder(script,
				"ALTER TABLE [dbo].[Orders] DROP CONSTRAINT [FK_Orders_Region]",
				"ALTER TABLE [dbo].[Region] DROP CONSTRAINT [PK_Region]",
				"DROP TABLE [dbo].[Region]",
				"ALTER TABLE [dbo].[Orders] DROP COLUMN [RegionId]",
				"CREATE SCHEMA [billing] AUTHORIZATION [dbo]",
				"CREATE TABLE [billing].[Batch] ([BatchId] INT NOT NULL IDENTITY(1,1))",
				"ALTER TABLE [billing].[Batch] ADD CONSTRAINT [PK_Batch] PRIMARY KEY CLUSTERED ([BatchId] ASC)",
				"CREATE TABLE [billing].[Invoice] ([InvoiceId] INT NOT NULL IDENTITY(100,5), [Number] VARCHAR(10) NOT NULL , [BatchId] INT NULL )",
				"ADD CONSTRAINT [PK_Invoice] PRIMARY KEY NONCLUSTERED",
				"ADD CONSTRAINT [UQ_Invoice_Number] UNIQUE NONCLUSTERED ([Number] ASC)  WITH(PAD_INDEX = OFF, FILLFACTOR = 80,",
				"CREATE UNIQUE NONCLUSTERED INDEX [IX_Invoice_Batch] ON [billing].[Invoice]([BatchId] ASC) WHERE [BatchId] IS NOT NULL",
				"ALTER TABLE [billing].[Invoice] ADD CONSTRAINT [FK_Invoice_Batch] FOREIGN KEY ([BatchId]) REFERENCES [billing].[Batch]([BatchId]) ON DELETE CASCADE ON UPDATE NO ACTION");
			// A nullable column is added with a plain ADD.
			Assert.Contains("ALTER TABLE [sales].[Customer] ADD [Email] NVARCHAR(100) NULL ", script);
			// A NOT NULL column needs a value for existing rows. It is added with a temporary
			// DEFAULT 0 WITH VALUES, the batch ends, and then the temporary constraint is dropped.
			InOrder(script,
				"ALTER TABLE [sales].[Customer] ADD [Status] INT NOT NULL  CONSTRAINT TEMP_CONSTRAINT DEFAULT 0 WITH VALUES",
				"GO",
				"ALTER TABLE [sales].[Customer] DROP CONSTRAINT TEMP_CONSTRAINT");
			// A type change goes through TEMP_COLUMN: add it, copy the non-null values, drop the
			// old column, then rename the temporary one to the old name.
			InOrder(script,
				"ALTER TABLE [dbo].[Orders] ADD [TEMP_COLUMN] MONEY NOT NULL  CONSTRAINT TEMP_CONSTRAINT DEFAULT 0 WITH VALUES",
				"UPDATE [dbo].[Orders] set TEMP_COLUMN = ([Total]) WHERE [Total] IS NOT NULL",
				"ALTER TABLE [dbo].[Orders] DROP COLUMN [Total]",
				"EXEC sp_rename N'dbo.Orders.TEMP_COLUMN', N'Total', N'COLUMN'");
			// Customer is altered in place, not re-created.
			Assert.DoesNotContain("DROP TABLE [sales].[Customer]", script);
			// The script ends with a GO batch separator line.
			Assert.EndsWith("GO" + Environment.NewLine, script);
		}

		[Fact]
		public void EqualModelsGiveAnEmptyScript()
		{
			// Equal models, and two null models, give no script at all, not even a GO.
			Assert.Equal(string.Empty, Sync(Models.Build(), Models.Build()));
			Assert.Equal(string.Empty, Sync(null, null));
		}

		[Fact]
		public void WholeModelsAreCreatedAfterTheirDependenciesAndDroppedBeforeThem()
		{
			// Building from nothing runs schema, user type, the table using that type, key, user,
			// grant and extended property in that order.
			string create = Sync(Models.Build(), null);
			InOrder(create, "CREATE SCHEMA [sales]", "CREATE TYPE [dbo].[Phone] FROM VARCHAR(20) NULL",
				"CREATE TABLE [sales].[Customer]", "[Phone] [dbo].[Phone] NULL , [Notes] XML(DOCUMENT dbo.OrderSchemas) NULL",
				"PRIMARY KEY", "CREATE USER [clerk]", "GRANT SELECT ON OBJECT ::[sales].[Customer] TO [clerk]",
				"EXEC sys.sp_addextendedproperty @name = N'Caption'");
			Assert.Contains("DENY DELETE ON OBJECT ::[sales].[Customer] TO [clerk]", create);
			// The text before CREATE SCHEMA [sales] must not mention [dbo], so no dbo object is
			// scripted ahead of it.
			Assert.DoesNotContain("[dbo]", create.Substring(0, create.IndexOf("CREATE SCHEMA [sales]")));

			// Dropping everything runs the same chain backwards, from extended properties through
			// indexes, constraints and tables to types and schemas.
			string drop = Sync(null, Models.Build());
			InOrder(drop, "sp_dropextendedproperty", "DROP INDEX [IX_Customer_Name] ON [sales].[Customer]",
				"DROP CONSTRAINT [Customer]", "DROP TABLE [sales].[Customer]", "DROP TYPE [dbo].[Phone]", "DROP SCHEMA [sales]");
			// No REVOKE is written, because permission scripts are built only for users that still
			// exist.
			Assert.DoesNotContain("REVOKE", drop);
			// The dbo schema is kept.
			Assert.DoesNotContain("DROP SCHEMA [dbo]", drop);
		}

		[Fact]
		public void CyclicDependenciesAreRefused()
		{
			Database database = Models.Build();
			Table customer = Customer(database);
			Table orders = Orders(database);
			// Customer and Orders now depend on each other, so no run order exists and Sync
			// throws. IsType checks for exactly InvalidOperationException.
			customer.DependOn.Add(new Dependency(orders));
			orders.DependOn.Add(new Dependency(customer));
			Assert.IsType<InvalidOperationException>(Record.Exception(() => Sync(database, null)));
		}

		[Fact]
		public void AColumnIsMovedOffAChangedUserType()
		{
			Database newDatabase = Models.Build();
			// Changing the base of the Phone user type means the type must be dropped and created
			// again.
			newDatabase.Objects.GetElement<UserDefinedType>("Phone").BaseType = new DataType.VarChar(30);

			string script = Sync(newDatabase, Models.Build());

			// A type still used by a column cannot be dropped. So the column is first switched to
			// the old base type, the type is re-created, and the column is moved back through
			// TEMP_COLUMN.
			InOrder(script,
				"ALTER TABLE [sales].[Customer] ALTER COLUMN [Phone] VARCHAR(20) NULL",
				"DROP TYPE [dbo].[Phone]",
				"CREATE TYPE [dbo].[Phone] FROM VARCHAR(30) NULL",
				"ALTER TABLE [sales].[Customer] ADD [TEMP_COLUMN] [dbo].[Phone] NULL",
				"UPDATE [sales].[Customer] set TEMP_COLUMN = ([Phone])",
				"ALTER TABLE [sales].[Customer] DROP COLUMN [Phone]",
				"EXEC sp_rename N'sales.Customer.TEMP_COLUMN', N'Phone', N'COLUMN'");
		}

		[Fact]
		public void ColumnTypeChangesKeepDataAsTheConversionAllows()
		{
			Database newDatabase = Models.Build();
			Database oldDatabase = Models.Build();
			// Since goes from DateTime to Int, Credit to NVarChar(40) and Notes to Int, and each
			// pair expects a different way of carrying data.
			Customer(oldDatabase).Columns.Add(new DataColumn("Since", new DataType.DateTime(), true));
			Customer(newDatabase).Columns.Add(new DataColumn("Since", new DataType.Int(), true));
			((DataColumn)Customer(newDatabase).Columns["Credit"]).DataType = new DataType.NVarChar(40);
			((DataColumn)Customer(newDatabase).Columns["Notes"]).DataType = new DataType.Int();

			string script = Sync(newDatabase, oldDatabase);

			// DateTime to Int is copied through an explicit CONVERT, while Credit is copied as it
			// is.
			Assert.Contains("UPDATE [sales].[Customer] set TEMP_COLUMN = CONVERT(INT,[Since])", script);
			Assert.Contains("UPDATE [sales].[Customer] set TEMP_COLUMN = ([Credit])", script);
			// Notes is dropped and added again with no copy, so its data is not kept.
			InOrder(script, "ALTER TABLE [sales].[Customer] DROP COLUMN [Notes]", "ALTER TABLE [sales].[Customer] ADD [Notes] INT NULL");
			Assert.DoesNotContain("set TEMP_COLUMN = ([Notes])", script);

			((DataColumn)Customer(newDatabase).Columns["Id"]).Identity = new Identity(5, 1);
			InOrder(Sync(newDatabase, oldDatabase), "DROP COLUMN [Id]", "ADD [Id] INT NOT NULL IDENTITY(5,1)");
		}

		[Fact]
		public void TextObjectsAreReCreatedWhenTheirTextChanges()
		{
			Database oldDatabase = Models.Build();
			Database newDatabase = Models.Build();
			// Both models get the same procedure, view, trigger and table-valued function, so at
			// first there is nothing to script.
			foreach (Database database in new[] { oldDatabase, newDatabase })
			{
				Schema dbo = database.Objects.GetElement<Schema>("dbo");
				database.Objects.Add(new StoredProcedure("ListOrders", "CREATE PROCEDURE [dbo].[ListOrders] AS SELECT 1") { Schema = dbo });
				database.Objects.Add(new View("OrderTotals", dbo, "CREATE VIEW [dbo].[OrderTotals] AS SELECT 1 AS A"));
				database.Objects.Add(new Trigger("OrdersChanged", Orders(database)) { Text = "CREATE TRIGGER [dbo].[OrdersChanged] ON [dbo].[Orders] AFTER INSERT AS RETURN" });
				database.Objects.Add(new TableValuedFunction("Top1", "CREATE FUNCTION [dbo].[Top1]() RETURNS TABLE AS RETURN SELECT 1 AS A") { Schema = dbo });
			}
			Assert.Equal(string.Empty, Sync(newDatabase, oldDatabase));

			// Even one appended space counts as a change to the function's text.
			newDatabase.Objects.GetElement<ScalarFunction>("Twice").Text += " ";
			newDatabase.Objects.GetElement<StoredProcedure>("ListOrders").Text += " -- v2";
			newDatabase.Objects.GetElement<View>("OrderTotals").Text += ", 2 AS B";
			newDatabase.Objects.GetElement<Trigger>("OrdersChanged").Text += " -- v2";
			newDatabase.Objects.GetElement<TableValuedFunction>("Top1").Text += " -- v2";
			string script = Sync(newDatabase, oldDatabase);

			// Each changed text object is dropped before it is created again with its new text.
			InOrder(script, "DROP FUNCTION [dbo].[Twice]", "CREATE FUNCTION [dbo].[Twice]");
			InOrder(script, "DROP PROCEDURE [dbo].[ListOrders]", "CREATE PROCEDURE [dbo].[ListOrders] AS SELECT 1 -- v2");
			InOrder(script, "DROP VIEW [dbo].[OrderTotals]", "CREATE VIEW [dbo].[OrderTotals] AS SELECT 1 AS A, 2 AS B");
			InOrder(script, "DROP TRIGGER [dbo].[OrdersChanged]", "AFTER INSERT AS RETURN -- v2");
			InOrder(script, "DROP FUNCTION [dbo].[Top1]", "RETURN SELECT 1 AS A -- v2");
		}

		[Fact]
		public void SchemaOwnersAndUserPermissionsAreScripted()
		{
			Database oldDatabase = Models.Build();
			Database newDatabase = Models.Build();
			User owner = new User("owner");
			newDatabase.Objects.Add(owner);
			newDatabase.Objects.GetElement<Schema>("sales").Owner = owner;
			User clerk = newDatabase.Objects.GetElement<User>("clerk");
			// The clerk's DENY DELETE is removed, and the clerk gains UPDATE with grant option,
			// EXECUTE on Twice and a DENY of ALTER on the sales schema; SELECT stays as it was.
			clerk.Permissions.RevokePermission(Customer(newDatabase), GrantAction.Delete);
			clerk.Permissions.AddPermission(Customer(newDatabase), GrantAction.Update, GrantMode.GrantWithGrantOption);
			clerk.Permissions.AddPermission(newDatabase.Objects.GetElement<ScalarFunction>("Twice"), GrantAction.Execute, GrantMode.Grant);
			clerk.Permissions.AddPermission(newDatabase.Objects.GetElement<Schema>("sales"), GrantAction.Alter, GrantMode.Deny);

			string script = Sync(newDatabase, oldDatabase);

			// The removed DENY is taken back with REVOKE ahead of the new owner's creation. The
			// schema is then handed to the owner, and the grants come after.
			InOrder(script, "REVOKE DELETE ON OBJECT ::[sales].[Customer] FROM [clerk]", "CREATE USER [owner] WITHOUT LOGIN",
				"ALTER AUTHORIZATION ON SCHEMA::[sales] TO [owner]", "GRANT UPDATE ON OBJECT ::[sales].[Customer] TO [clerk] WITH GRANT OPTION");
			Assert.Contains("GRANT EXECUTE ON OBJECT ::[dbo].[Twice] TO [clerk]", script);
			// The schema securable prints as SCHEMA ::sales, its full name without brackets.
			Assert.Contains("DENY ALTER ON SCHEMA ::sales TO [clerk]", script);
			// The unchanged SELECT grant is not scripted. No temporary user appears because the
			// old owner is not dropped.
			Assert.DoesNotContain("SELECT ON", script);
			Assert.DoesNotContain("TemporaryUser", script);
			// GrantAction.None is rejected with ArgumentException.
			Assert.Throws<ArgumentException>(() => clerk.Permissions.AddPermission(Customer(newDatabase), GrantAction.None, GrantMode.Grant));
		}

		[Fact]
		public void ASchemaIsHeldByATemporaryUserWhileItsOwnerIsDropped()
		{
			Database oldDatabase = Models.Build();
			User auditor = new User("auditor");
			oldDatabase.Objects.Add(auditor);
			// auditor owns sales in the old model and is gone from the new one, where keeper owns
			// it.
			oldDatabase.Objects.GetElement<Schema>("sales").Owner = auditor;
			Database newDatabase = Models.Build();
			User keeper = new User("keeper");
			newDatabase.Objects.Add(keeper);
			newDatabase.Objects.GetElement<Schema>("sales").Owner = keeper;

			// The schema is parked on a temporary user while its old owner is dropped, then handed
			// to the new owner, and the temporary user is dropped last.
			string[] steps = { "CREATE USER [GarteTowareTemporaryUser] WITHOUT LOGIN", "ALTER AUTHORIZATION ON SCHEMA::[sales] TO GarteTowareTemporaryUser",
				"DROP USER [auditor]", "CREATE USER [keeper] WITHOUT LOGIN", "ALTER AUTHORIZATION ON SCHEMA::[sales] TO [keeper]", "DROP USER [GarteTowareTemporaryUser]" };
			string script = Sync(newDatabase, oldDatabase);
			InOrder(script, steps);
			// Splitting on the statement gives one more piece than there are occurrences, so this
			// asserts the temporary user is created exactly once.
			Assert.Equal(1, script.Split(new[] { "CREATE USER [GarteTowareTemporaryUser]" }, StringSplitOptions.None).Length - 1);

			newDatabase.Objects.Remove(keeper);
			// auditor returns as a Windows user. That is a type change, so it is dropped and
			// created again while the temporary user holds the schema.
			User windowsAuditor = new User("auditor") { UserType = UserType.WindowsUser };
			newDatabase.Objects.Add(windowsAuditor);
			newDatabase.Objects.GetElement<Schema>("sales").Owner = windowsAuditor;
			script = Sync(newDatabase, oldDatabase);
			InOrder(script, steps[0], steps[1], "DROP USER [auditor]", "CREATE USER [auditor]", "ALTER AUTHORIZATION ON SCHEMA::[sales] TO [auditor]", steps[5]);
			// The schema itself is not re-created. SCHEMA::[sales] has no space, so it does not
			// match.
			Assert.DoesNotContain("SCHEMA [sales]", script);
		}

		[Fact]
		public void GrantOptionsAreTakenBackWithCascade()
		{
			Database oldDatabase = Models.Build();
			// Another instance of the same table joins the permissions of the first.
			oldDatabase.Objects.GetElement<User>("clerk").Permissions.AddPermission(new Table("Customer", Customer(oldDatabase).Schema), GrantAction.Update, GrantMode.GrantWithGrantOption);
			Database newDatabase = Models.Build();
			User clerk = newDatabase.Objects.GetElement<User>("clerk");

			// The old mode had the grant option, so a plain Grant becomes REVOKE GRANT OPTION FOR
			// ... CASCADE, which keeps UPDATE itself.
			clerk.Permissions.AddPermission(Customer(newDatabase), GrantAction.Update, GrantMode.Grant);
			Assert.Contains("REVOKE GRANT OPTION FOR UPDATE ON OBJECT ::[sales].[Customer] FROM [clerk] CASCADE", Sync(newDatabase, oldDatabase));
			// With UPDATE gone from the new model, the leftover old grant is revoked, with CASCADE
			// because it carried the grant option.
			clerk.Permissions.RevokePermission(Customer(newDatabase), GrantAction.Update);
			Assert.Contains("REVOKE UPDATE ON OBJECT ::[sales].[Customer] FROM [clerk] CASCADE", Sync(newDatabase, oldDatabase));
			// A Deny that replaces the old grant option is written as DENY with CASCADE.
			clerk.Permissions.AddPermission(Customer(newDatabase), GrantAction.Update, GrantMode.Deny);
			Assert.Contains("DENY UPDATE ON OBJECT ::[sales].[Customer] TO [clerk] CASCADE", Sync(newDatabase, oldDatabase));
		}

		[Fact]
		public void PlainIndexesAreCreatedAndReCreatedWhenTheirKindChanges()
		{
			Database oldDatabase = Models.Build();
			Database newDatabase = Models.Build();
			// A plain Index is scripted as NONCLUSTERED, and making IX_Customer_Name unique drops
			// and re-creates it.
			Index plain = new Index("IX_Customer_Credit", Customer(newDatabase));
			plain.Columns.Add(new IndexColumn(Customer(newDatabase).Columns["Credit"]));
			newDatabase.Objects.Add(plain);
			newDatabase.Objects.GetElement<IndexSql10>("IX_Customer_Name").IndexBehavior = IndexBehavior.Unique;

			string script = Sync(newDatabase, oldDatabase);
			Assert.Contains("CREATE NONCLUSTERED INDEX [IX_Customer_Credit] ON [sales].[Customer]([Credit] ASC)", script);
			InOrder(script, "DROP INDEX [IX_Customer_Name] ON [sales].[Customer]", "CREATE UNIQUE NONCLUSTERED INDEX [IX_Customer_Name]");
		}

		[Fact]
		public void AssembliesClrTypesAndClrFunctionsAreScripted()
		{
			// The assembly content is loaded from a temporary file of three bytes and kept as
			// lowercase hex text.
			string path = System.IO.Path.GetTempFileName();
			System.IO.File.WriteAllBytes(path, new byte[] { 0x4D, 0x5A, 0x0F });
			Database oldDatabase = Models.Build();
			Database newDatabase = Models.Build();
			foreach (Database database in new[] { oldDatabase, newDatabase })
			{
				Schema dbo = database.Objects.GetElement<Schema>("dbo");
				Assembly assembly = new Assembly("Geo") { Owner = database.Objects.GetElement<User>("dbo"), PermissionSet = PermissionSet.ExternalAccess };
				assembly.LoadContent(path);
				database.Objects.Add(assembly);
				CLRType point = new CLRType("Point", dbo, assembly, "Geo.Point");
				database.Objects.Add(point);
				Orders(database).Columns.Add(new DataColumn("Place", new DataType.UserCLRType(point), true));
				ScalarCLRFunction distance = new ScalarCLRFunction("Distance") { Schema = dbo, Assembly = assembly, ClassName = "Geo.Functions", MethodName = "Distance", ReturnValueType = new DataType.Float() };
				distance.Parameters.Add(new InParameter("@a", new DataType.UserCLRType(point)));
				database.Objects.Add(distance);
			}
			Assert.Equal("4d5a0f", newDatabase.Objects.GetElement<Assembly>("Geo").Content);

			// On creation the assembly comes first, then the CLR type, then the column using that
			// type, then the CLR function using both.
			string create = Sync(newDatabase, null);
			InOrder(create, "CREATE ASSEMBLY [Geo] AUTHORIZATION [dbo] FROM 0x4d5a0f WITH PERMISSION_SET = EXTERNAL_ACCESS",
				"CREATE TYPE [dbo].[Point] EXTERNAL NAME [Geo].[Geo.Point]",
				"[Place] [dbo].[Point] NULL",
				"CREATE FUNCTION [dbo].[Distance](@a [dbo].[Point]) RETURNS FLOAT WITH  EXECUTE AS CALLER AS EXTERNAL NAME [Geo].[Geo.Functions].Distance");

			// Changed content re-creates the assembly, so the function bound to it is dropped
			// before the assembly and created after it.
			newDatabase.Objects.GetElement<Assembly>("Geo").Content = "4d5a10";
			string script = Sync(newDatabase, oldDatabase);
			InOrder(script, "DROP FUNCTION [dbo].[Distance]", "DROP ASSEMBLY [Geo]", "CREATE ASSEMBLY [Geo]", "CREATE FUNCTION [dbo].[Distance]");
			// Loading from a missing path throws FileNotFoundException.
			Assert.Throws<System.IO.FileNotFoundException>(() => new Assembly("x").LoadContent(path + ".missing"));

			// An ownerless assembly that is unchanged in both models gives no script. Giving it an
			// owner in the new model re-creates it with AUTHORIZATION.
			foreach (Database database in new[] { oldDatabase, newDatabase })
				database.Objects.Add(new Assembly("Plain") { Content = "00" });
			Assert.DoesNotContain("[Plain]", Sync(newDatabase, oldDatabase));
			newDatabase.Objects.GetElement<Assembly>("Plain").Owner = newDatabase.Objects.GetElement<User>("dbo");
			InOrder(Sync(newDatabase, oldDatabase), "DROP ASSEMBLY [Plain]", "CREATE ASSEMBLY [Plain] AUTHORIZATION [dbo]");
		}

		[Fact]
		public void RulesAreBoundAndSynonymsCreated()
		{
			Database oldDatabase = Models.Build();
			Database newDatabase = Models.Build();
			Rule rule = new Rule("Positive") { Schema = newDatabase.Objects.GetElement<Schema>("dbo"), Text = "CREATE RULE [dbo].[Positive] AS @value > 0" };
			rule.RuleObjects.Add(new RuleDefaultObject(Orders(newDatabase).Columns["Total"]));
			newDatabase.Objects.Add(rule);
			newDatabase.Objects.Add(new Synonym("Clients") { Schema = newDatabase.Objects.GetElement<Schema>("dbo"), BaseObjectName = "[sales].[Customer]" });

			// Creating the rule comes before binding it to Orders.Total through sp_bindrule.
			// Swapping the models unbinds before the rule is dropped, and drops the synonym.
			InOrder(Sync(newDatabase, oldDatabase), "CREATE RULE [dbo].[Positive] AS @value > 0",
				"EXEC sp_bindrule N'[dbo].[Positive]', N'[dbo].[Orders].[Total]'");
			Assert.Contains("CREATE SYNONYM [dbo].[Clients] FOR [sales].[Customer]", Sync(newDatabase, oldDatabase));
			InOrder(Sync(oldDatabase, newDatabase), "EXEC sp_unbindrule N'[dbo].[Orders].[Total]'", "DROP RULE [dbo].[Positive]");
			Assert.Contains("DROP SYNONYM [dbo].[Clients]", Sync(oldDatabase, newDatabase));
		}

		[Fact]
		public void DdlTriggersAreDisabledWhileTheScriptRunsWhenAsked()
		{
			Database newDatabase = Models.Build();
			newDatabase.Objects.Add(new DdlTrigger("Audit") { Text = "CREATE TRIGGER [Audit] ON DATABASE FOR CREATE_TABLE AS RETURN" });
			newDatabase.Objects.Add(new DdlTrigger("Off") { Text = "CREATE TRIGGER [Off] ON DATABASE FOR DROP_TABLE AS RETURN", IsDisabled = true });
			// Without the option, each trigger is created and then enabled, or disabled by name
			// when IsDisabled is set.
			InOrder(Sync(newDatabase, Models.Build()), "FOR CREATE_TABLE AS RETURN", "ENABLE TRIGGER Audit ON DATABASE", "DISABLE TRIGGER Off ON DATABASE");

			// With DisableDdlTriggers, the script opens by disabling all database triggers and
			// closes by enabling only Audit, in brackets. Off stays disabled, and the per-trigger
			// ENABLE is not written.
			newDatabase.SyncOptions.DisableDdlTriggers = true;
			string script = Sync(newDatabase, Models.Build());
			Assert.StartsWith("DISABLE TRIGGER ALL ON DATABASE", script);
			Assert.EndsWith("ENABLE TRIGGER [Audit] ON DATABASE" + Environment.NewLine + "GO" + Environment.NewLine, script);
			Assert.DoesNotContain("ENABLE TRIGGER Audit", script);
			Assert.DoesNotContain("ENABLE TRIGGER [Off]", script);
			// A model synced against itself still gives an empty script, with no disable and
			// enable wrapper.
			Assert.Equal(string.Empty, Sync(newDatabase, newDatabase));
			Assert.Contains("DROP TRIGGER [Audit] ON DATABASE", Sync(Models.Build(), newDatabase));
		}

		[Fact]
		public void CollationsAreWrittenOnlyWhenSynchronized()
		{
			Database oldDatabase = Models.Build();
			Database newDatabase = Models.Build();
			((DataColumn)Customer(oldDatabase).Columns["Name"]).Collation = "Latin1_General_CI_AS";
			((DataColumn)Customer(newDatabase).Columns["Name"]).Collation = "Cyrillic_General_CI_AS";
			// A collation change rebuilds the column through TEMP_COLUMN with the new collation.
			Assert.Contains("[TEMP_COLUMN] NVARCHAR(40) COLLATE Cyrillic_General_CI_AS NOT NULL", Sync(newDatabase, oldDatabase));

			// With SynchronizeCollation off, a collation difference alone gives nothing. A later
			// type change keeps the old Latin1 collation, not the new model's.
			newDatabase.SyncOptions.SynchronizeCollation = false;
			Assert.Equal(string.Empty, Sync(newDatabase, oldDatabase));
			((DataColumn)Customer(newDatabase).Columns["Name"]).DataType = new DataType.NVarChar(50);
			Assert.Contains("[TEMP_COLUMN] NVARCHAR(50) COLLATE Latin1_General_CI_AS NOT NULL", Sync(newDatabase, oldDatabase));
		}

		[Fact]
		public void ExtendedPropertiesAreAddedChangedAndDropped()
		{
			Database oldDatabase = Models.Build();
			Database newDatabase = Models.Build();
			// Caption changes, Owner is added and Old is removed, while Doc is added to a function
			// parameter and to a procedure present in both models.
			Customer(newDatabase).ExtendedProperties["Caption"].Value = "Clients";
			Customer(newDatabase).ExtendedProperties.Add(new ExtendedProperty("Owner", "Sales's"));
			Customer(oldDatabase).ExtendedProperties.Add(new ExtendedProperty("Old", "x"));
			((InParameter)newDatabase.Objects.GetElement<ScalarFunction>("Twice").Parameters[0]).ExtendedProperties.Add(new ExtendedProperty("Doc", "value"));
			foreach (Database database in new[] { oldDatabase, newDatabase })
				database.Objects.Add(new StoredProcedure("ListOrders", "CREATE PROCEDURE [dbo].[ListOrders] AS SELECT 1") { Schema = database.Objects.GetElement<Schema>("dbo") });
			newDatabase.Objects.GetElement<StoredProcedure>("ListOrders").ExtendedProperties.Add(new ExtendedProperty("Doc", "list"));

			string script = Sync(newDatabase, oldDatabase);

			Assert.Contains("EXEC sys.sp_updateextendedproperty @name = N'Caption', @value = N'Clients', @level0type = N'SCHEMA', @level0name = N'sales', @level1type = N'TABLE', @level1name = N'Customer'", script);
			// The quote in Sales's is doubled inside the N'...' literal.
			Assert.Contains("EXEC sys.sp_addextendedproperty @name = N'Owner', @value = N'Sales''s'", script);
			Assert.Contains("EXEC sys.sp_dropextendedproperty @name = N'Old', @level0type = N'SCHEMA'", script);
			// A parameter property is addressed three levels deep: schema, then function, then
			// parameter.
			Assert.Contains("@name = N'Doc', @value = N'value', @level0type = N'SCHEMA', @level0name = N'dbo', @level1type = N'FUNCTION', @level1name = N'Twice', @level2type = N'PARAMETER', @level2name = N'@x'", script);
			Assert.Contains("@name = N'Doc', @value = N'list', @level0type = N'SCHEMA', @level0name = N'dbo', @level1type = N'PROCEDURE', @level1name = N'ListOrders'", script);
		}

		[Fact]
		public void AReCreatedTableKeepsItsRows()
		{
			Database oldDatabase = Models.Build();
			Database newDatabase = Models.Build();
			foreach (Database database in new[] { oldDatabase, newDatabase })
				Customer(database).DependOn.Add(new Dependency(database.Objects.GetElement<ScalarFunction>("Twice")));
			newDatabase.Objects.GetElement<ScalarFunction>("Twice").Text += " ";
			Customer(newDatabase).Columns.Add(new DataColumn("Email", new DataType.NVarChar(100), true));

			string script = Sync(newDatabase, oldDatabase);

			// The rebuild first drops the indexes and the foreign keys that reference the table,
			// then renames it to Customer_old. It creates the new table with Email and copies the
			// old columns' rows with identity insert on. Finally it drops the old table and
			// restores keys, indexes, grants and extended properties.
			InOrder(script, "DROP INDEX [IX_Customer_Name]", "ALTER TABLE [dbo].[Orders] DROP CONSTRAINT [Customer]",
				"EXEC sp_rename N'sales.Customer', N'Customer_old', N'OBJECT'",
				"CREATE TABLE [sales].[Customer] (", "[Email] NVARCHAR(100) NULL )",
				"SET IDENTITY_INSERT [sales].[Customer] ON",
				"IF EXISTS(SELECT * FROM [sales].[Customer_old]) EXEC('INSERT INTO [sales].[Customer] ([Id], [Name], [Credit], [Phone], [Notes]) SELECT [Id], [Name], [Credit], [Phone], [Notes] FROM [sales].[Customer_old] WITH (HOLDLOCK TABLOCKX)')",
				"SET IDENTITY_INSERT [sales].[Customer] OFF", "DROP TABLE [sales].[Customer_old]",
				"ADD CONSTRAINT [PK_Customer]", "ADD CONSTRAINT [Customer] FOREIGN KEY", "CREATE NONCLUSTERED INDEX [IX_Customer_Name]",
				"GRANT SELECT ON OBJECT ::[sales].[Customer] TO [clerk]", "sp_addextendedproperty @name = N'Caption'");
			// Email is part of the new CREATE TABLE, so no separate ADD is written.
			Assert.DoesNotContain("ADD [Email]", script);
		}

		[Fact]
		public void XmlIndexesAndSchemaCollectionsAreScripted()
		{
			Database newDatabase = Models.Build();
			Table customer = Customer(newDatabase);
			// A primary XML index on Notes, and a secondary PATH index built on it.
			XmlIndex primary = new XmlIndex("PXML_Notes", customer) { Primary = true, XmlColumn = customer.Columns["Notes"] };
			newDatabase.Objects.Add(primary);
			newDatabase.Objects.Add(new XmlIndex("XML_Notes_Path", customer) { XmlColumn = customer.Columns["Notes"], UsingXmlIndex = primary, IndexType = XmlIndexType.Path, FillFactor = 90 });

			string script = Sync(newDatabase, Models.Build());
			// The primary XML index is created before the secondary one and dropped after it.
			InOrder(script, "CREATE PRIMARY XML INDEX [PXML_Notes] ON [sales].[Customer]([Notes]) WITH(PAD_INDEX = OFF, SORT_IN_TEMPDB = OFF",
				"CREATE XML INDEX [XML_Notes_Path] ON [sales].[Customer]([Notes])USING XML INDEX [PXML_Notes] FOR PATH WITH(PAD_INDEX = OFF, FILLFACTOR = 90,");
			InOrder(Sync(Models.Build(), newDatabase), "DROP INDEX [XML_Notes_Path] ON [sales].[Customer]", "DROP INDEX [PXML_Notes] ON [sales].[Customer]");

			// The clone is edited apart from newDatabase, which stays as it was for comparison.
			Database changed = (Database)XSerializationManager.Clone(newDatabase);
			XmlIndex path = changed.Objects.GetElement<XmlIndex>("XML_Notes_Path");
			// Changing the index type drops and re-creates the secondary index.
			path.IndexType = XmlIndexType.Value;
			InOrder(Sync(changed, newDatabase), "DROP INDEX [XML_Notes_Path]", "USING XML INDEX [PXML_Notes] FOR VALUE");
			// A new object under the same name, with PROPERTY type, gives the same drop and
			// create.
			changed.Objects[changed.Objects.IndexOf(path)] = new XmlIndex("XML_Notes_Path", Customer(changed)) { XmlColumn = path.XmlColumn, UsingXmlIndex = path.UsingXmlIndex, IndexType = XmlIndexType.Property };
			InOrder(Sync(changed, newDatabase), "DROP INDEX [XML_Notes_Path]", "USING XML INDEX [PXML_Notes] FOR PROPERTY");

			Database database = Models.Build();
			// Moving the schema collection to the sales schema drops it from dbo and creates it in
			// sales.
			database.Objects.GetElement<XmlSchemaCollection>("OrderSchemas").Schema = database.Objects.GetElement<Schema>("sales");
			InOrder(Sync(database, Models.Build()), "DROP XML SCHEMA COLLECTION [dbo].[OrderSchemas]", "CREATE XML SCHEMA COLLECTION [sales].[OrderSchemas]");
		}

		[Fact]
		public void HandlersSeeTheSynchronizersAndTheScriptsInRunOrder()
		{
			Database newDatabase = Models.Build();
			newDatabase.Objects.Add(new Synonym("Clients") { Schema = newDatabase.Objects.GetElement<Schema>("dbo"), BaseObjectName = "x" });
			newDatabase.Objects.Remove(newDatabase.Objects.GetElement<IndexSql10>("IX_Customer_Name"));
			DatabaseSynchronizer synchronizer = new DatabaseSynchronizer(newDatabase, Models.Build());
			// The updating handler gets this synchronizer and turns off the synonym's
			// synchronizer, so only the removed index is left to script.
			synchronizer.DatabaseUpdating += (sender, e) =>
			{
				Assert.Same(synchronizer, e.DatabaseSynchronizer);
				e.DatabaseSynchronizer.Synchronizers.Single(s => s.NewObject is Synonym).NeedSynchronizing = false;
			};
			List<string> executed = new List<string>();
			// ScriptExecute receives each script's text as it is produced.
			synchronizer.ScriptExecute += (sender, e) => executed.Add(e.Text);

			string script = synchronizer.Synchronize();

			Assert.Equal(new[] { "DROP INDEX [IX_Customer_Name] ON [sales].[Customer]" }, executed);
			// The returned script is that text followed by a GO line.
			Assert.Equal(executed[0] + Environment.NewLine + "GO" + Environment.NewLine, script);
			// Options is the new model's SyncOptions object itself.
			Assert.Same(newDatabase.SyncOptions, synchronizer.Options);

			// Handlers add up, so the first one still runs. This second one throws
			// AbortUpdateException, which leaves an empty script and no executed text.
			synchronizer.DatabaseUpdating += (sender, e) => { throw new AbortUpdateException(); };
			executed.Clear();
			Assert.Equal(string.Empty, synchronizer.Synchronize());
			Assert.Empty(executed);
		}
	}
}
