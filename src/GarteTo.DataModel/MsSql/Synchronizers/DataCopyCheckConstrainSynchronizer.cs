/*
 * Alters a data-copy check constraint by dropping it, then creating it again.
 */
namespace GarteTo.DataModel.MsSql.Synchronizers
{
	internal class DataCopyCheckConstrainSynchronizer : DataCopyBaseConstrainSynchronizer<DataCopyCheckConstrain>
	{
		internal override void BuildAlterScript()
		{
			BuildDropScript();
			BuildCreateScript();
		}
	}
}
