namespace GarteTo.DataModel.MsSql.Synchronizers
{
	/// <summary>
	/// The T-SQL text of the referential actions of a foreign key.
	/// </summary>
	internal static class ReferenceOptions
	{
		internal static string GetString(ForeignKeyAction action)
		{
			switch (action)
			{
				case ForeignKeyAction.CascadeDelete:
					return "CASCADE";
				case ForeignKeyAction.SetNull:
					return "SET NULL";
				case ForeignKeyAction.SetDefault:
					return "SET DEFAULT";
				default:
					return "NO ACTION";
			}
		}
	}
}
