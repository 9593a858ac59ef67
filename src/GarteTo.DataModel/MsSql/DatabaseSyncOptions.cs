using System.ComponentModel;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// Options read while the upgrade script is written.
	/// </summary>
	public sealed class DatabaseSyncOptions
	{
		private bool synchronizeCollation;
		private bool disableDdlTriggers;

		/// <summary>
		/// When set, column collations of the new model are written; otherwise the old ones stay.
		/// </summary>
		[DefaultValue(false)]
		[XSerializable]
		public bool SynchronizeCollation
		{
			get { return synchronizeCollation; }
			set { synchronizeCollation = value; }
		}

		/// <summary>
		/// When set, DDL triggers are disabled while the script runs and enabled at its end.
		/// </summary>
		[DefaultValue(false)]
		[XSerializable]
		public bool DisableDdlTriggers
		{
			get { return disableDdlTriggers; }
			set { disableDdlTriggers = value; }
		}
	}
}
