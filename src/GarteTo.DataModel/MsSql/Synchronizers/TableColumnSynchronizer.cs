/*
 * Base synchronizer for table columns. CompareObjects sets a state from which versions exist and
 * whether their types match. PrepareCore turns that state into an action, switching to ReCreate
 * when something the column depends on will change. BuildScripts writes column scripts only when
 * the owning table is merely altered. It routes Create to ADD, Drop to DROP COLUMN, and Alter or
 * ReCreate to BuildAlterScript, which subclasses implement.
 */
using System;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
    internal abstract class TableColumnSynchronizer : Synchronizer<TableColumn>
    {
        public abstract void AppendDefinition(Script script);
        #region Synchronizer implementation

        internal override void CompareObjects()
        {
            if (NewObject == null)
            {
                State = SynchronizerState.Droped;
            }
            else if (OldObject == null)
            {
                State = SynchronizerState.Created;
            }
            else if (!NewObject.TypeEquals(OldObject))
            {
                State = GetStateAccordingAlterRealization();
            }
            else
            {
                State = SynchronizerState.Equals;
            }
        }

        internal override SynchronizerAction PrepareCore()
        {
            // Dependencies are checked before the column's own state, so even a column that
            // compares equal is re-created when a dependency will change.
            if (ShouldReCreate())
            {
                return SynchronizerAction.ReCreate;
            }
            switch (State)
            {
                case SynchronizerState.Created:
                    return SynchronizerAction.Create;
                case SynchronizerState.Droped:
                    return SynchronizerAction.Drop;
                case SynchronizerState.Altered:
                    return SynchronizerAction.Alter;
                case SynchronizerState.ReCreated:
                    return SynchronizerAction.ReCreate;
                default:
                    return SynchronizerAction.None;
            }
        }

        internal bool ShouldReCreate()
        {
            if (NewObject != null && OldObject != null)
            {
                // This calls Prepare on each dependency's builder, so preparing a column prepares
                // its dependencies first. View columns are ignored, and only columns present in
                // both versions are checked.
                foreach (var dependency in NewObject.GetAllDependencies())
                {
                    if (!(dependency is ViewColumn))
                    {
                        Synchronizer depBuilder = DatabaseBuilder.GetCorrespondingBuilder(dependency);
                        if (depBuilder.Prepare() != SynchronizerAction.None)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        internal override void BuildScripts()
        {
            TableSynchronizer tableSynchronizer = null;
            if (NewObject != null)
            {
                // The owner's builder is found through the new column when there is one, otherwise
                // through the old one, so dropped columns still reach their table.
                tableSynchronizer = DatabaseBuilder.GetCorrespondingBuilder(NewObject.Owner) as TableSynchronizer;
            }
            else
            {
                tableSynchronizer = DatabaseBuilder.GetCorrespondingBuilder(OldObject.Owner) as TableSynchronizer;
            }
        
            // Column scripts are skipped when the whole table is being created, re-created or
            // dropped, because the table script already covers its columns.
            BuildScriptsCore(tableSynchronizer.Action == SynchronizerAction.Create || tableSynchronizer.Action == SynchronizerAction.ReCreate,
                tableSynchronizer.Action == SynchronizerAction.Drop);
        }

        protected virtual void BuildScriptsCore(bool newTable, bool oldTable)
        {
            // Action None writes nothing. ReCreate also goes through BuildAlterScript, which is
            // empty here, so such a column produces no script unless a subclass overrides it.
            if (!newTable && !oldTable)
            {
                switch (Action)
                {
                    case SynchronizerAction.Create:
                        BuildCreateScript();
                        break;
                    case SynchronizerAction.Drop:
                        BuildDropScript();
                        break;
                    case SynchronizerAction.Alter: 
                    case SynchronizerAction.ReCreate:
                        BuildAlterScript();
                        break;
                }
            }
        }

        #endregion

        internal virtual Script BuildCreateScript()
        {
            Script script = NewCreateScript(NewObject);
            script.AppendAlter("TABLE", NewObject.Owner.Schema.Name, NewObject.Owner.Name);
            script.Append(" ADD ");
            AppendNameAndDefinition(script);
            return script;
        }

        internal void BuildDropScript()
        {
            Script script = NewDropScript(OldObject);
            script.AppendAlter("TABLE", OldObject.Owner.Schema.Name, OldObject.Owner.Name);
            script.Append(" DROP COLUMN ");
            script.AppendName(OldObject.Name);
        }

        internal virtual void BuildAlterScript() {}

        public void AppendNameAndDefinition(Script script)
        {
            script.AppendName(NewObject.Name);
            script.Append(" ");
            AppendDefinition(script);
        }

        internal override string GetExtendedPropertyDefinition(bool isNewObject)
        {
            var col = isNewObject ? NewObject : OldObject;
            // Quotes in the column name are doubled to stay inside the N'...' literal: a'b becomes
            // N'a''b'.
            return GetSchemaLevels(col.Owner.Schema.Name, "TABLE", col.Owner.Name) +
                ", @level2type = N'COLUMN', @level2name = N'" + col.Name.Replace("'", "''") + "'";
        }
    }

    /// <summary>
    /// Typed views of the new and old columns; the as-cast yields null when the element is not a T.
    /// </summary>
    internal abstract class TableColumnSynchronizer<T> : TableColumnSynchronizer
        where T : TableColumn
    {
        public T NewObject
        {
            get { return base.NewObject as T; }
        }

        public T OldObject
        {
            get { return base.OldObject as T; }
        }
    }
}
