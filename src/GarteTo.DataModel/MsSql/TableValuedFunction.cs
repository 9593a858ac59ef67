/*
 * A table-valued function held as its full CREATE FUNCTION text and scripted by
 * TableValuedFunctionSynchronizer. Its logical dependencies come only from its parameters, and the
 * parameterless constructor leaves name and text empty.
 */
using System.Collections.Generic;
using GarteTo.DataModel.MsSql.Synchronizers;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// A table-valued function defined by its text.
	/// </summary>
	[Synchronizer(typeof(TableValuedFunctionSynchronizer))]
	public sealed class TableValuedFunction : TextFunction
	{
		public TableValuedFunction()
			: this(string.Empty, string.Empty)
		{
		}

		public TableValuedFunction(string name, string text)
			: base(name, text)
		{
		}

		internal override IEnumerable<Element> GetLogicDependencies()
		{
			return GetLogicalDependensFromParameters();
		}
	}
}
