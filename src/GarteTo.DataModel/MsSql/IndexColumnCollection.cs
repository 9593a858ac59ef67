using System.Collections.ObjectModel;

namespace GarteTo.DataModel.MsSql
{
    /// <summary>
    /// Represents a collection of IndexColumns.
    /// </summary>
    public sealed class IndexColumnCollection : Collection<IndexColumn>
    {
        /// <summary>
        /// Internal constructor: only this assembly can create instances.
        /// </summary>
        internal IndexColumnCollection()
        {
        }
    }
}
