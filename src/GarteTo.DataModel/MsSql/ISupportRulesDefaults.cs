namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// Marks an object that rules and defaults can be bound to.
	/// </summary>
	public interface ISupportRulesDefaults
	{
	}
}
