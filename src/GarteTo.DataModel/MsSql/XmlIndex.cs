/*
 * Describes an XML index on a table: whether it is primary, which column it covers, an optional
 * XML index it builds on, its index type, and options such as padding, fill factor, locking and
 * parallelism. Each option is a plain serializable property with a designer category and a
 * DefaultValue attribute. The field initializers match those defaults, so untouched options are
 * left out when serialized. GetLogicDependencies lazily lists the table, the XML column, the index
 * it uses if one is set, and every key constraint on the same table.
 */
using System;
using System.ComponentModel;
using GarteTo.DataModel.MsSql.Synchronizers;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
    [Synchronizer(typeof(XmlIndexSynchronizer))]
	public sealed class XmlIndex : IndexBase
	{
		/// <summary>
		/// Passes an empty name and a null table to the base constructor, so Table stays null until
		/// it is assigned.
		/// </summary>
		public XmlIndex()
			: this(string.Empty, null)
		{
		}

		public XmlIndex(string name, Table table)
			: base(name, table)
		{
		}

		private bool primary;
		
		[Category("Data definition")]
		[DefaultValue(false)]
		[XSerializable]
		public bool Primary
		{
			get { return primary; }
			set { primary = value; }
		}
		
		private ColumnBase xmlColumn;
		
		[Category("Data definition")]
		[XSerializable(ReferencePersistMode.Reference)]
		[DefaultValue(null)]
		public ColumnBase XmlColumn
		{
			get { return xmlColumn; }
			set { xmlColumn = value; }
		}
		
		/// <summary>
		/// Null means no other XML index is used, and GetLogicDependencies then skips it.
		/// </summary>
		private XmlIndex usingXmlIndex;
		
		[Category("Data definition")]
		[XSerializable(ReferencePersistMode.Reference)]
		[DefaultValue(null)]
		public XmlIndex UsingXmlIndex
		{
			get { return usingXmlIndex; }
			set { usingXmlIndex = value; }
		}
		
		private XmlIndexType indexType;
		
		[Category("Data definition")]
		[DefaultValue(XmlIndexType.Value)]
		[XSerializable]
		public XmlIndexType IndexType
		{
			get { return indexType; }
			set { indexType = value; }
		}
		
		private bool padIndex;
		
		[Category("Index options")]
		[DefaultValue(false)]
		[XSerializable]
		public bool PadIndex
		{
			get { return padIndex; }
			set { padIndex = value; }
		}
		
		/// <summary>
		/// The field default of 0 equals DefaultValue(0), so MetaProperty.NeedSerialize omits an
		/// unchanged fill factor.
		/// </summary>
		private int fillFactor;
		
		[Category("Index options")]
		[DefaultValue(0)]
		[XSerializable]
		public int FillFactor
		{
			get { return fillFactor; }
			set { fillFactor = value; }
		}
		
		private bool sortInTempDb;
		
		[Category("Index options")]
		[DefaultValue(false)]
		[XSerializable]
		public bool SortInTempDb
		{
			get { return sortInTempDb; }
			set { sortInTempDb = value; }
		}
		
		private bool statisticNoRecompute;
		
		[Category("Index options")]
		[DefaultValue(false)]
		[XSerializable]
		public bool StatisticNoRecompute
		{
			get { return statisticNoRecompute; }
			set { statisticNoRecompute = value; }
		}
		
		/// <summary>
		/// Initialized to true to match DefaultValue(true); without the initializer a new index
		/// would read false and would always be serialized as differing.
		/// </summary>
		private bool allowRowLock = true;
		
		[Category("Index options")]
		[DefaultValue(true)]
		[XSerializable]
		public bool AllowRowLock
		{
			get { return allowRowLock; }
			set { allowRowLock = value; }
		}
		
		private bool allowPageLocks = true;
		
		[Category("Index options")]
		[DefaultValue(true)]
		[XSerializable]
		public bool AllowPageLocks
		{
			get { return allowPageLocks; }
			set { allowPageLocks = value; }
		}
		
		private int maxDop;
		
		[Category("Index options")]
		[DefaultValue(0)]
		[XSerializable]
		public int MaxDop
		{
			get { return maxDop; }
			set { maxDop = value; }
		}

		internal override System.Collections.Generic.IEnumerable<Element> GetLogicDependencies()
		{
			yield return this.Table;
			yield return this.XmlColumn;

			if (UsingXmlIndex != null)
				yield return this.UsingXmlIndex;

			// Because this is an iterator, the scan over every KeyConstraint in Database.Objects
			// runs only when a caller enumerates past the earlier yields. It keeps only
			// constraints whose Table matches this index's table.
			foreach (KeyConstraint kc in this.Database.Objects.GetElements<KeyConstraint>())
			{
				if (kc.Table == this.Table)
				{
					yield return kc;
				}
			}
		}
	}

}
