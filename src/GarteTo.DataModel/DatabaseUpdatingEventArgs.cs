/*
 * Event arguments carrying one DatabaseSynchronizer, set once in the constructor and exposed only
 * through a read-only property.
 */
using System;
using GarteTo.DataModel.MsSql.Synchronizers;

namespace GarteTo.DataModel
{
	public class DatabaseUpdatingEventArgs : EventArgs
	{
		private DatabaseSynchronizer databaseSynchronizer;

		public DatabaseUpdatingEventArgs(DatabaseSynchronizer databaseSynchronizer)
		{
			this.databaseSynchronizer = databaseSynchronizer;
		}

		public DatabaseSynchronizer DatabaseSynchronizer
		{
			get {return databaseSynchronizer;}
		}
	}
}
