/*
 * Names the action to take on an object: none, create, drop, alter or re-create.
 */
namespace GarteTo.DataModel.MsSql.Synchronizers
{
	//--------------------------------
	public enum SynchronizerAction
	{
		#region Enum Elements
		None,

		//--------------------------------
		Create,

		//--------------------------------
		Drop,

		//--------------------------------
		Alter,

		//--------------------------------
		ReCreate
		#endregion
	}
}
