/*
 * Checks that XSerializationManager writes a database model and reads it back without loss in
 * file, stream, text and clone form. It also checks that default values are left out, that bad
 * input throws the library's exceptions, and that ClipboardAdapter carries elements through the
 * system clipboard. Two models count as equal when DatabaseSynchronizer's Synchronize returns an
 * empty string, and rebuilt references are checked for identity with Assert.Same.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GarteTo.DataModel.MsSql;
using GarteTo.DataModel.MsSql.Synchronizers;
using GarteTo.DataModel.Serialization;
using Xunit;

namespace GarteTo.DataModel.Tests
{
	/// <summary>
	/// Tests in one xUnit collection never run in parallel with each other, and the clipboard test
	/// uses the machine-wide clipboard.
	/// </summary>
	[Collection("Dialogs")]
	public class SerializationTests
	{
		/// <summary>
		/// Writing and reading use the same mode and the same new temporary file.
		/// </summary>
		private static Database Reload(Database database, SerializationMode mode)
		{
			string file = Path.GetTempFileName();
			XSerializationManager.Write(database, file, mode);
			return (Database)XSerializationManager.Read(file, mode);
		}

		[Fact]
		public void SavedModelLoadsBackWithItsReferences()
		{
			Database original = Models.Build();
			Database loaded = Reload(original, SerializationMode.UncompressedXml);

			Assert.Equal(string.Empty, new DatabaseSynchronizer(loaded, original).Synchronize());
			// Compares type name plus object name in order, so a lost, added or reordered object
			// fails here.
			Assert.Equal(original.Objects.Select(o => o.GetType().Name + o.Name), loaded.Objects.Select(o => o.GetType().Name + o.Name));
			Assert.True(loaded.SyncOptions.SynchronizeCollation);
			Table customer = loaded.Objects.GetObject<Table>("sales", "Customer");
			// Assert.Same checks that a reference points at the loaded instance itself. For
			// example, the Phone column's type must hold the very UserDefinedType found in
			// loaded.Objects.
			Assert.Same(loaded.Objects.GetElement<Schema>("sales"), customer.Schema);
			Assert.Same(loaded, customer.Database);
			Assert.Same(customer, customer.Columns["Phone"].Owner);
			Assert.Same(loaded.Objects.GetElement<UserDefinedType>("Phone"), ((DataType.UserType)((DataColumn)customer.Columns["Phone"]).DataType).TypeReference);
			Assert.Same(loaded.Objects.GetElement<XmlSchemaCollection>("OrderSchemas"), ((DataType.Xml)((DataColumn)customer.Columns["Notes"]).DataType).XmlSchemaCollection);
			Assert.Equal("IDENTITY(1,1)", ((DataColumn)customer.Columns["Id"]).Identity.ToString());
			ForeignKey foreignKey = loaded.Objects.GetElements<ForeignKey>().Single();
			Assert.Same(customer, foreignKey.ForeignTable);
			Assert.Same(customer.Columns["Id"], foreignKey.ForeignColumns[0].Column);
			IndexSql10 index = loaded.Objects.GetElement<IndexSql10>("IX_Customer_Name");
			Assert.Same(customer.Columns["Name"], index.Columns[0].Column);
			Assert.Equal(IndexColumnOrder.Descending, index.Columns[0].Order);
			Assert.Equal("[Credit] > 0", index.Filter.Text);
			ScalarFunction function = loaded.Objects.GetElement<ScalarFunction>("Twice");
			Assert.Same(function, function.Parameters[0].Owner);
			Assert.IsType<DataType.Int>(function.ReturnValueType);
			Assert.Equal("Customers", customer.ExtendedProperties["Caption"].Value);
			// Single expects the Select grant and the Delete deny to come back as one Permission
			// holding two entries.
			Permission permission = loaded.Objects.GetElement<User>("clerk").Permissions.Single();
			Assert.Same(customer, permission.Securable);
			Assert.Equal(GrantMode.Deny, permission.PermissionList[1].Mode);
		}

		[Fact]
		public void EveryFormRoundTrips()
		{
			Database original = Models.Build();
			Assert.Equal(string.Empty, new DatabaseSynchronizer(Reload(original, SerializationMode.CompressedXml), original).Synchronize());
			Assert.Equal(string.Empty, new DatabaseSynchronizer((Database)XSerializationManager.Clone(original), original).Synchronize());

			MemoryStream stream = new MemoryStream();
			XSerializationManager.Write(original, stream, SerializationMode.CompressedXml);
			byte[] compressed = stream.ToArray();
			stream = new MemoryStream();
			XSerializationManager.Write(original, stream);
			// Write without a mode gives the uncompressed form, and the compressed bytes must be
			// under half its length.
			Assert.True(compressed.Length < stream.Length / 2);
			Assert.Equal(new byte[] { 0x1f, 0x8b }, compressed.Take(2));
			Assert.IsType<Database>(XSerializationManager.Read(new MemoryStream(compressed), SerializationMode.CompressedXml));
			Assert.IsType<Database>(XSerializationManager.Read(new MemoryStream(stream.ToArray())));
		}

		[Fact]
		public void DefaultValuesAreNotWritten()
		{
			StringWriter writer = new StringWriter();
			// An XmlIndex with no table and only FillFactor changed, so defaulted properties and
			// the null table reference must not appear in the XML.
			XSerializationManager.Write(new XmlIndex("IX", null) { FillFactor = 70 }, writer);
			string xml = writer.ToString();
			Assert.Contains("FillFactor=\"70\"", xml);
			Assert.DoesNotContain("MaxDop", xml);
			Assert.DoesNotContain("AllowRowLock", xml);
			Assert.DoesNotContain("Table=", xml);
			XmlIndex index = (XmlIndex)XSerializationManager.Read(new StringReader(xml));
			Assert.Equal(70, index.FillFactor);
			// AllowRowLock was not written yet reads back true, so an absent property keeps its
			// default.
			Assert.True(index.AllowRowLock);
		}

		[Fact]
		public void BadInputFailsWithTheLibrarysExceptions()
		{
			// Malformed text gives an XmlException or a subclass. Well-formed XML the model cannot
			// map gives exactly the library's SerializationException: an unknown type, a root
			// without type, or an unknown member.
			Assert.ThrowsAny<System.Xml.XmlException>(() => XSerializationManager.Read(new StringReader("not xml")));
			Assert.Throws<GarteTo.DataModel.Serialization.SerializationException>(() => XSerializationManager.Read(new StringReader("<root type=\"No.Such.Type\" id=\"1\"/>")));
			Assert.Throws<GarteTo.DataModel.Serialization.SerializationException>(() => XSerializationManager.Read(new StringReader("<model/>")));
			Assert.Throws<GarteTo.DataModel.Serialization.SerializationException>(() => XSerializationManager.Read(new StringReader(
				"<root type=\"GarteTo.DataModel.MsSql.Database\" id=\"1\"><Unknown type=\"System.String\" value=\"x\"/></root>")));
		}

		[Fact]
		public void ElementsGoThroughTheClipboard()
		{
			Exception error = null;
			// The Windows Forms clipboard needs an STA thread, so the work runs on one. Any
			// exception, failed assertions included, is kept in error and checked after Join,
			// because on this thread it would not fail the test.
			Thread thread = new Thread(() =>
			{
				try
				{
					ClipboardAdapter adapter = new ClipboardAdapter();
					adapter.Elements.Add(new Schema("sales"));
					adapter.Elements.Add(new ExtendedProperty("Caption", "Customers"));
					adapter.SaveToClipboard();
					ClipboardAdapter pasted = ClipboardAdapter.LoadFromClipboard();
					Assert.Equal("sales", ((Schema)pasted.Elements[0]).Name);
					Assert.Equal("Customers", ((ExtendedProperty)pasted.Elements[1]).Value);

					// Once plain text replaces the copied elements, LoadFromClipboard must return
					// null.
					Clipboard.SetText("plain text");
					Assert.Null(ClipboardAdapter.LoadFromClipboard());
				}
				catch (Exception e)
				{
					error = e;
				}
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			thread.Join();
			Assert.Null(error);
		}
	}
}
