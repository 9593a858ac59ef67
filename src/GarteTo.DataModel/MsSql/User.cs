/*
 * A database user scripted by UserSynchronizer. Its own saved setting is UserType, which decides
 * whether the user is created WITHOUT LOGIN; a change of UserType re-creates the user.
 */
using System.ComponentModel;
using GarteTo.DataModel.MsSql.Synchronizers;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// A database user.
	/// </summary>
	[Synchronizer(typeof(UserSynchronizer))]
	public sealed class User : Principal
	{
		private UserType userType;

		public User()
		{
		}

		public User(string name)
			: base(name)
		{
		}

		[DefaultValue(UserType.SQLUser)]
		[XSerializable]
		public UserType UserType
		{
			get { return userType; }
			set { userType = value; }
		}
	}
}
