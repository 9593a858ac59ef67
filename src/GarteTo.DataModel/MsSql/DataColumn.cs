/*
 * Models a table column that stores data: its data type, collation, identity and two flags,
 * handled by DataColumnSynchronizer. TypeEquals decides whether the old and new definitions
 * differ. GetLogicDependencies adds to the base class's dependencies the objects that the data
 * type refers to, so those objects are ordered before the column.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GarteTo.DataModel.MsSql.Synchronizers;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// A table column that stores data.
	/// </summary>
	[Synchronizer(typeof(DataColumnSynchronizer))]
	public sealed class DataColumn : TableColumn
	{
		private DataType dataType;
		private string collation;
		private Identity identity;
		private bool notForReplication;
		private bool rowGuidColumn;

		public DataColumn()
		{
		}

		/// <summary>
		/// The other settings keep their defaults: no collation, no identity, and both flags false.
		/// </summary>
		public DataColumn(string name, DataType type, bool allowNulls)
		{
			Name = name;
			dataType = type;
			AllowNulls = allowNulls;
		}

		[Category("Data definition")]
		[XSerializable]
		public DataType DataType
		{
			get { return dataType; }
			set { dataType = value; }
		}

		[Category("Data definition")]
		[DefaultValue(null)]
		[XSerializable]
		public string Collation
		{
			get { return collation; }
			set { collation = value; }
		}

		[Category("Data definition")]
		[DefaultValue(null)]
		[XSerializable]
		public Identity Identity
		{
			get { return identity; }
			set { identity = value; }
		}

		[DefaultValue(false)]
		[XSerializable]
		public bool NotForReplication
		{
			get { return notForReplication; }
			set { notForReplication = value; }
		}

		[DefaultValue(false)]
		[XSerializable]
		public bool RowGuidColumn
		{
			get { return rowGuidColumn; }
			set { rowGuidColumn = value; }
		}

		/// <summary>
		/// Collations are compared only when they are synchronized.
		/// </summary>
		public override bool TypeEquals(ColumnBase other)
		{
			DataColumn column = other as DataColumn;
			// A column of any other kind never counts as equal.
			if (column == null)
				return false;
			// The parts are checked in order and stop at the first mismatch. Options is read last,
			// through the owning table, so two columns that differ only in collation count as
			// equal unless SynchronizeCollation is set.
			return DataType.DataTypeEquals(column.DataType) &&
				AllowNulls == column.AllowNulls &&
				(identity == null ? column.Identity == null : identity.IsEqualTo(column.Identity)) &&
				NotForReplication == column.NotForReplication &&
				RowGuidColumn == column.RowGuidColumn &&
				(!Options.SynchronizeCollation || collation == column.Collation);
		}

		/// <summary>
		/// The user type, CLR type or XML schema collection of the column comes before it.
		/// </summary>
		internal override IEnumerable<Element> GetLogicDependencies()
		{
			foreach (Element element in base.GetLogicDependencies())
				yield return element;
			if (dataType is DataType.UserType)
				yield return ((DataType.UserType)dataType).TypeReference;
			if (dataType is DataType.UserCLRType)
				yield return ((DataType.UserCLRType)dataType).TypeReference;
			// An Xml type without a schema collection adds no dependency.
			if (dataType is DataType.Xml && ((DataType.Xml)dataType).XmlSchemaCollection != null)
				yield return ((DataType.Xml)dataType).XmlSchemaCollection;
		}
	}
}
