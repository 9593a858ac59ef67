/*
 * Models a computed column as an expression string plus a persisted flag. Both are serializable
 * properties, and TypeEquals uses them, together with inherited nullability, to decide whether two
 * columns share a definition.
 */
using System.ComponentModel;
using GarteTo.DataModel.MsSql.Synchronizers;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	[Synchronizer(typeof(ComputedColumnSynchronizer))]
	public sealed class ComputedColumn : TableColumn
	{
		/// <summary>
		/// Chains with empty strings, so a default-built column has a non-null Name argument and an
		/// empty Expression, which matches its DefaultValue("").
		/// </summary>
		public ComputedColumn()
			: this(string.Empty, string.Empty)
		{
		}

		private string expression = string.Empty;
		private bool persisted;

		public ComputedColumn(string name, string expression)
		{
			Name = name;
			this.expression = expression;
		}

		[Category("Data definition")]
		[DefaultValue("")]
		[XSerializable]
		public string Expression
		{
			get { return expression; }
			set { expression = value; }
		}

		[Category("Data definition")]
		[XSerializable]
		[DefaultValue(false)]
		public bool Persisted
		{
			get { return persisted; }
			set { persisted = value; }
		}

		#region Overrides

		/// <summary>
		/// Returns false for null or any non-computed column. Otherwise all three values must
		/// match, Expression by case-sensitive ordinal ==, and Name is not compared.
		/// </summary>
		public override bool TypeEquals(ColumnBase other)
		{
			ComputedColumn column = other as ComputedColumn;
			if (column == null)
				return false;

			return
				Persisted == column.Persisted &&
				Expression == column.Expression &&
				AllowNulls == column.AllowNulls;
		}
		#endregion
	}
}
