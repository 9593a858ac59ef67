/*
 * Alters a data-copy unique constraint by dropping it, then creating it again.
 */
namespace GarteTo.DataModel.MsSql.Synchronizers
{
	internal class DataCopyUniqueConstrainSynchronizer : DataCopyBaseConstrainSynchronizer<DataCopyUniqueConstrain>
	{
		internal override void BuildAlterScript()
		{
			BuildDropScript();
			BuildCreateScript();
		}
	}
}
