namespace GarteTo.DataModel.MsSql.Synchronizers
{
	/// <summary>
	/// The parts of the upgrade script, in the order they run.
	/// </summary>
	public enum ScriptSection
	{
		Prolog,
		Drop,
		Create,
		Epilog
	}
}
