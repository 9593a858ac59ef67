/*
 * Extends Index with an optional filter and exposes that filter's text to the base class through
 * FilterClause; the Synchronizer attribute names IndexSql10Synchronizer as this type's
 * synchronizer.
 */
using System;
using System.ComponentModel;
using GarteTo.DataModel.Serialization;
using GarteTo.DataModel.MsSql.Synchronizers;

namespace GarteTo.DataModel.MsSql
{
    [Synchronizer(typeof(IndexSql10Synchronizer))]
    public class IndexSql10: Index
    {
        #region Constructors
		
		/// <summary>
		/// Creates an index with an empty name and no owning table.
		/// </summary>
		public IndexSql10(): this(string.Empty, null) { }
		
        public IndexSql10(string name, TableBase table): base(name, table) { }
		
		#endregion
		
		private IndexFilter indexFilter;

        [Category("Data definition")]
        [XSerializable]
        public IndexFilter Filter
        {
            get { return this.indexFilter; }
            set { this.indexFilter = value; }
        }

        /// <summary>
        /// Returns null while no filter is set, otherwise the filter's Text.
        /// </summary>
        internal override string FilterClause
        {
            get { return indexFilter == null ? null : indexFilter.Text; }
        }
    }
}
