/*
 * An element that belongs to a database, taking its sync options from that database's SyncOptions,
 * so Database must be set before Options is read.
 */
using System.ComponentModel;

namespace GarteTo.DataModel.MsSql
{
	public abstract class DatabaseObject : Element
	{
		private Database database;

		[Browsable(false)]
		public Database Database
		{
			get
			{
				return database;
			}
			internal set
			{
				database = value;
			}
		}

		internal override DatabaseSyncOptions Options
		{
			get
			{
				return this.Database.SyncOptions;
			}
		}
	}
}
