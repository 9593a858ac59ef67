/*
 * Writes the body of a key constraint: name, the constraint type from the subclass, clustering,
 * the ordered column list and a WITH option list. It also decides whether two versions differ. A
 * difference in clustering, columns or any index option counts as a change, and the base class
 * applies that by building both add and drop scripts.
 */
using System.Collections.Generic;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
    internal abstract class KeyConstraintSynchronizer<T> : ConstraintSynchronizer<T>
        where T : KeyConstraint
    {
        /// <summary>
        /// Created on first use and then shared by every instance; the conditional in
        /// GetDefinitionScript assigns it the first time.
        /// </summary>
        private static ToStringConvertion<IndexColumn> columnNameConvertion;
        private static string StringConvertion(IndexColumn column)
        {
            // Example: ascending column Id becomes "[Id] ASC", and descending becomes "[Id] DESC".
            return (column.Order == IndexColumnOrder.Ascending) ?
                "[" + column.Column.Name + "] ASC" :
                "[" + column.Column.Name + "] DESC";
        }


        internal abstract string GetConstraintTypeName();

        /// <summary>
        /// Appended after the base class's ADD CONSTRAINT, for example: [Name] type NONCLUSTERED
        /// ([Id] ASC)  WITH(options).
        /// </summary>
        internal override void GetDefinitionScript(Script script)
        {
            script.AppendName(NewObject.Name);
            script.Append(" ");
            script.Append(GetConstraintTypeName());
            script.AppendIf(NewObject.Clustered, " CLUSTERED", " NONCLUSTERED");
            script.Append(" (");
            script.AppendList<IndexColumn>(NewObject.Columns, (columnNameConvertion == null) ?
                columnNameConvertion = StringConvertion :
                columnNameConvertion);
            script.Append(") ");
            script.Append(" WITH(");
            script.AppendList<OptionInfo>(GetOptions());
            script.Append(")");
        }


        internal override bool IsObjectEquals()
        {
            return NewObject.Clustered == OldObject.Clustered &&
            IsIndexColumnsEquals(NewObject.Columns, OldObject.Columns) &&
            NewObject.AllowPageLocks == OldObject.AllowPageLocks &&
            NewObject.AllowRowLocks == OldObject.AllowRowLocks &&
            NewObject.FillFactor == OldObject.FillFactor &&
            NewObject.IgnoreDupKey == OldObject.IgnoreDupKey &&
            NewObject.PadIndex == OldObject.PadIndex &&
            NewObject.StatisticNoRecompute == OldObject.StatisticNoRecompute;
        }

        private List<OptionInfo> GetOptions()
        {
            List<OptionInfo> options = new List<OptionInfo>();
            options.Add(new OptionInfo("PAD_INDEX", NewObject.PadIndex));
            // A FillFactor of 0 leaves the option out, so the server's default fill factor
            // applies.
            if (NewObject.FillFactor != 0)
            {
                options.Add(new OptionInfo("FILLFACTOR", NewObject.FillFactor.ToString()));
            }
            options.Add(new OptionInfo("IGNORE_DUP_KEY", NewObject.IgnoreDupKey));
            options.Add(new OptionInfo("STATISTICS_NORECOMPUTE", NewObject.StatisticNoRecompute));
            options.Add(new OptionInfo("ALLOW_ROW_LOCKS", NewObject.AllowRowLocks));
            options.Add(new OptionInfo("ALLOW_PAGE_LOCKS", NewObject.AllowPageLocks));
            return options;
        }
    }
}
