/*
 * Records the result for an object after synchronizing: equal, created, dropped, altered or
 * re-created.
 */
namespace GarteTo.DataModel.MsSql.Synchronizers
{
	//--------------------------------
	public enum SynchronizerState
	{
		#region Enum Elements
		Equals,

		//--------------------------------
		Created,

		//--------------------------------
		Droped,

		//--------------------------------
		Altered,

		//--------------------------------
		ReCreated
		#endregion
	}
}
