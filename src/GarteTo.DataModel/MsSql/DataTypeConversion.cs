namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// Tells how SQL Server converts the data of a column from one type to another.
	/// </summary>
	internal static class DataTypeConversion
	{
		private const ConvertAction I = ConvertAction.Implicit;
		private const ConvertAction E = ConvertAction.Explicit;
		private const ConvertAction N = ConvertAction.NotAllowed;

		// Rows: from; columns: to. Number, DateTime, Char, LongChar, Binary, Image, Guid, Xml, Variant.
		private static readonly ConvertAction[,] actions = new ConvertAction[,]
		{
			{ I, I, I, N, I, N, N, N, I },
			{ E, I, I, N, E, N, N, N, I },
			{ I, I, I, I, E, N, I, I, I },
			{ N, N, I, I, N, N, N, I, N },
			{ I, E, I, N, I, I, I, I, I },
			{ N, N, N, N, I, I, N, I, N },
			{ N, N, I, N, I, N, I, N, I },
			{ N, N, E, E, E, N, N, I, N },
			{ E, E, E, N, E, N, E, N, I }
		};

		/// <summary>
		/// None for the same type; user types convert as their base types; CLR types only to
		/// themselves.
		/// </summary>
		internal static ConvertAction GetAction(DataType oldType, DataType newType)
		{
			if (oldType.DataTypeEquals(newType))
				return ConvertAction.None;
			DataType from = oldType.BaseType;
			DataType to = newType.BaseType;
			if (from is DataType.UserCLRType || to is DataType.UserCLRType)
				return ConvertAction.NotAllowed;
			if (from.DataTypeEquals(to))
				return ConvertAction.None;
			return actions[GetCategory(from), GetCategory(to)];
		}

		private static int GetCategory(DataType type)
		{
			if (type is DataType.DateTime || type is DataType.SmallDateTime)
				return 1;
			if (type is DataType.Char || type is DataType.VarChar || type is DataType.NChar || type is DataType.NVarChar)
				return 2;
			if (type is DataType.Text || type is DataType.NText)
				return 3;
			if (type is DataType.Binary || type is DataType.VarBinary || type is DataType.TimeStamp)
				return 4;
			if (type is DataType.Image)
				return 5;
			if (type is DataType.UniqueIdentifier)
				return 6;
			if (type is DataType.Xml)
				return 7;
			if (type is DataType.SqlVariant)
				return 8;
			return 0;
		}
	}
}
