using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// A database model: its objects and the options that steer synchronization.
	/// </summary>
	public sealed class Database
	{
		private DatabaseObjectCollection objects;
		private DatabaseSyncOptions syncOptions = new DatabaseSyncOptions();

		public Database()
		{
			objects = new DatabaseObjectCollection(this);
		}

		[XSerializable]
		public DatabaseObjectCollection Objects
		{
			get { return objects; }
		}

		[XSerializable]
		public DatabaseSyncOptions SyncOptions
		{
			get { return syncOptions; }
		}

		/// <summary>
		/// Creates a database holding the system users dbo, guest, INFORMATION_SCHEMA and sys and
		/// the schemas of the same names, each owned by its user.
		/// </summary>
		public static Database CreateDatabaseWithSystemObjects()
		{
			Database database = new Database();
			foreach (string name in new string[] { "dbo", "guest", "INFORMATION_SCHEMA", "sys" })
			{
				User user = new User(name);
				user.IsSystem = true;
				Schema schema = new Schema(name);
				schema.Owner = user;
				schema.IsSystem = true;
				database.Objects.Add(user);
				database.Objects.Add(schema);
			}
			return database;
		}
	}
}
