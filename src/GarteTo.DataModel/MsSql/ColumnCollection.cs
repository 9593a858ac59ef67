/*
 * Collection of a table's columns that keeps each column's Owner pointing at the table. Inserting
 * or replacing a column sets its Owner, while removing it, replacing it or clearing the collection
 * resets its Owner to null.
 */
using System.Collections.ObjectModel;

namespace GarteTo.DataModel.MsSql 
{
    public sealed class ColumnCollection : Collection<ColumnBase>
    {
        private readonly TableBase owner;

        public ColumnCollection(TableBase owner)
        {
            this.owner = owner;
        }

        public TableBase Owner 
        {
            get {return owner;}
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name that returns the first match, or null when
        /// no column matches.
        /// </summary>
        public ColumnBase this[string name]
        {
            get
            {
                foreach (ColumnBase column in Items)
                {
                    if (column.Name == name)
                    {
                        return column;
                    }
                }
                return null;
            }
        }

        protected override void InsertItem(int index, ColumnBase item)
        {
            base.InsertItem(index, item);

            item.Owner = owner;
        }

        protected override void RemoveItem(int index)
        {
            // The Owner is reset before the base removal, while this[index] still refers to the
            // outgoing column.
            this[index].Owner = null;

            base.RemoveItem(index);
        }

        /// <summary>
        /// The column being replaced loses its Owner reference.
        /// </summary>
        protected override void SetItem(int index, ColumnBase item)
        {
            this[index].Owner = null;
            base.SetItem(index, item);

            item.Owner = owner;
        }

        protected override void ClearItems()
        {
            // Each column is detached first, because once the base class clears the list they can
            // no longer be reached.
            foreach (ColumnBase column in Items)
            {
                column.Owner = null;
            }
            base.ClearItems();
        }
    }
}
