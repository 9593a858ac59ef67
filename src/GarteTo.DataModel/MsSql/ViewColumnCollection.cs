/*
 * Plain list of view columns that does no owner tracking, unlike ColumnCollection.
 */
using System.Collections.ObjectModel;

namespace GarteTo.DataModel.MsSql 
{
    public sealed class ViewColumnCollection : Collection<ViewColumn>
    {
    }
}
