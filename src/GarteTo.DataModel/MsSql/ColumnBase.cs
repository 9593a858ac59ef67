using System.Collections.Generic;
using System.ComponentModel;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// Base of table and view columns.
	/// </summary>
	public abstract class ColumnBase : Element
	{
		private TableBase owner;
		private bool allowNulls = true;

		[Browsable(false)]
		public TableBase Owner
		{
			get { return owner; }
			internal set { owner = value; }
		}

		[Category("Data definition")]
		[DefaultValue(true)]
		[XSerializable]
		public bool AllowNulls
		{
			get { return allowNulls; }
			set { allowNulls = value; }
		}

		/// <summary>
		/// [schema].[table].[column]
		/// </summary>
		public override string FullName
		{
			get { return Owner.FullName + ".[" + Name + "]"; }
		}

		internal override DatabaseSyncOptions Options
		{
			get { return Owner.Options; }
		}

		/// <summary>
		/// True when the other column has the same definition, so it needs no change.
		/// </summary>
		public abstract bool TypeEquals(ColumnBase other);

		/// <summary>
		/// A column is ordered after its table.
		/// </summary>
		internal override IEnumerable<Element> GetLogicDependencies()
		{
			yield return Owner;
		}
	}
}
