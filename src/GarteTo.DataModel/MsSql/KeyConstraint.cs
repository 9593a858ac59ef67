/*
 * Base for primary keys and unique constraints: an ordered list of index columns plus clustering
 * and index options, all serialized. Lock settings default to true, the other flags to false and
 * the fill factor to 0. Each default matches its DefaultValue attribute.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// Base of primary keys and unique constraints: an indexed list of columns.
	/// </summary>
	public abstract class KeyConstraint : Constraint
	{
		/// <summary>
		/// The collection is created once and has no setter, so callers fill it rather than replace
		/// it.
		/// </summary>
		private IndexColumnCollection columns = new IndexColumnCollection();
		private bool clustered;
		private bool allowPageLocks = true;
		private bool allowRowLocks = true;
		/// <summary>
		/// Stays 0 unless it is set, which matches DefaultValue(0) below.
		/// </summary>
		private int fillFactor;
		private bool ignoreDupKey;
		private bool padIndex;
		private bool statisticNoRecompute;

		protected KeyConstraint(string name, Table table)
			: base(name, table)
		{
		}

		[Category("Data definition")]
		[XSerializable]
		public IndexColumnCollection Columns
		{
			get { return columns; }
		}

		[DefaultValue(false)]
		[XSerializable]
		public bool Clustered
		{
			get { return clustered; }
			set { clustered = value; }
		}

		[Category("Index options")]
		[DefaultValue(true)]
		[XSerializable]
		public bool AllowPageLocks
		{
			get { return allowPageLocks; }
			set { allowPageLocks = value; }
		}

		[Category("Index options")]
		[DefaultValue(true)]
		[XSerializable]
		public bool AllowRowLocks
		{
			get { return allowRowLocks; }
			set { allowRowLocks = value; }
		}

		[Category("Index options")]
		[DefaultValue(0)]
		[XSerializable]
		public int FillFactor
		{
			get { return fillFactor; }
			set { fillFactor = value; }
		}

		[Category("Index options")]
		[DefaultValue(false)]
		[XSerializable]
		public bool IgnoreDupKey
		{
			get { return ignoreDupKey; }
			set { ignoreDupKey = value; }
		}

		[Category("Index options")]
		[DefaultValue(false)]
		[XSerializable]
		public bool PadIndex
		{
			get { return padIndex; }
			set { padIndex = value; }
		}

		[Category("Index options")]
		[DefaultValue(false)]
		[XSerializable]
		public bool StatisticNoRecompute
		{
			get { return statisticNoRecompute; }
			set { statisticNoRecompute = value; }
		}

		/// <summary>
		/// Yields the table, as the base does, then the column of each index entry in list order,
		/// so the key is ordered after every column it covers.
		/// </summary>
		internal override IEnumerable<Element> GetLogicDependencies()
		{
			yield return Table;
			foreach (IndexColumn column in Columns)
				yield return column.Column;
		}
	}
}
