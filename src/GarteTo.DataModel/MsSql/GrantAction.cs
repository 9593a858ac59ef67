namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// A permission that can be granted, denied or revoked on a securable.
	/// </summary>
	public enum GrantAction
	{
		None,
		Select,
		Insert,
		Update,
		Delete,
		Execute,
		References,
		Alter,
		Control
	}
}
