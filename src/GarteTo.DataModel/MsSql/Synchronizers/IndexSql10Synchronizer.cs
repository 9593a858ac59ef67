/*
 * Addresses an index's extended properties at level two under its schema and table, using VIEW as
 * the level-one type when the index belongs to a view.
 */
namespace GarteTo.DataModel.MsSql.Synchronizers
{
	internal sealed class IndexSql10Synchronizer : IndexSynchronizer
	{
		internal override string GetExtendedPropertyDefinition(bool isNewObject)
		{
			Index index = isNewObject ? NewObject : OldObject;
			return GetSchemaLevels(index.Schema.Name, index.Table is View ? "VIEW" : "TABLE", index.Table.Name) +
				", @level2type = N'INDEX', @level2name = N'" + index.Name.Replace("'", "''") + "'";
		}
	}
}
