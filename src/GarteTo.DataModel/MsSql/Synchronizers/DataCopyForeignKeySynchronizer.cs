/*
 * Synchronizes data-copy foreign keys wholly through the inherited base behavior.
 */
namespace GarteTo.DataModel.MsSql.Synchronizers
{
	internal class DataCopyForeignKeySynchronizer : DataCopyBaseConstrainSynchronizer<DataCopyForeignKey>
	{
	}
}
