/*
 * Callback that appends the script for one item of type T to a Script.
 */
namespace GarteTo.DataModel.MsSql.Synchronizers
{
	[ExcludeDocumentation]
	public delegate void AppendScript<T>(Script script, T item);
}
