/*
 * Converts one item of type T to its string form.
 */
namespace GarteTo.DataModel.MsSql.Synchronizers
{
	[ExcludeDocumentation]
	public delegate string ToStringConvertion<T>(T item);
}
