/*
 * Decides and scripts the changes to one table column between an old model and a new model.
 * CompareObjects classifies the pair by which side is present and by type equality, and
 * PrepareCore turns that state into an action. PrepareCore forces recreation when any dependency
 * other than a view column needs work. BuildScripts emits ALTER TABLE ADD or DROP COLUMN
 * statements only when the owning table is itself neither created nor dropped. Subclasses supply
 * the column's definition text and any alter script.
 */
using System;

using System.Diagnostics.CodeAnalysis;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
    internal abstract class ColumnSynchronizer : Synchronizer<Column>
    {
        public abstract void AppendDefinition(Script script);
        
        internal override void CompareObjects()
        {
            // A missing new object means the column was removed and a missing old one means it was
            // added. When both exist, they differ only if TypeEquals reports a type difference.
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
                State = SynchronizerState.Altered; 
            }
            else
            {
                State = SynchronizerState.Equals; 
            }
        }
        
        internal override SynchronizerAction PrepareCore()
        {
            SynchronizerAction result;
            
            // A changed dependency outweighs State, so even a column whose state is Equals is
            // recreated.
            if (this.ShouldReCreate())
            {
                result = SynchronizerAction.ReCreate;
            }
            else
            {
                switch (State)
                {
                    case SynchronizerState.Created:
                        result = SynchronizerAction.Create;
                        break;
                        
                    case SynchronizerState.Droped:
                        result = SynchronizerAction.Drop;
                        break;
                        
                    case SynchronizerState.Altered:
                        // A type change becomes ReCreate, which BuildScriptsCore routes to
                        // BuildAlterScript.
                        result = SynchronizerAction.ReCreate;
                        break;
                        
                    default:
                        result = SynchronizerAction.None;
                        break;
                }
            }
            
            return result;
        }
        
        internal bool ShouldReCreate()
        {
            bool result = false;
            
            if (NewObject != null)
            {
                // Each dependency's builder runs Prepare, and the loop stops at the first
                // dependency that needs any action. View columns are skipped.
                foreach(Element dependency in NewObject.GetAllDependencies())
                {
                    if (!(dependency is ViewColumn))
                    {
                        Synchronizer builder = DatabaseBuilder.GetCorrespondingBuilder(dependency);
                        SynchronizerAction action = builder.Prepare();
                        
                        if (action != SynchronizerAction.None)
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
        
            return result;
        }
        
        internal override void BuildScripts()
        {
            TableSynchronizer tableBuilder = null; 
            
            // The table is read from whichever side exists, since a dropped column has only
            // OldObject.
            if (NewObject != null)
            {
                tableBuilder = DatabaseBuilder.GetCorrespondingBuilder(NewObject.Table) as TableSynchronizer;
            }
            else
            {
                tableBuilder = DatabaseBuilder.GetCorrespondingBuilder(OldObject.Table) as TableSynchronizer;
            }
            
            // When the table is being created or dropped, the column emits no script of its own.
            this.BuildScriptsCore(
                tableBuilder.Action == SynchronizerAction.Create, 
                tableBuilder.Action == SynchronizerAction.Drop);
        }

        protected virtual void BuildScriptsCore(bool newTable, bool oldTable)
        {
            if (!newTable && !oldTable)
            {
                switch (this.Action)
                {
                    case SynchronizerAction.Create:
                        this.BuildCreateScript();
                        break;
                        
                    case SynchronizerAction.Drop:
                        this.BuildDropScript();
                        break;
                        
                    // Alter and ReCreate both go to BuildAlterScript, which is empty here, so a
                    // changed column produces a script only if a subclass overrides it.
                    case SynchronizerAction.Alter:
                    case SynchronizerAction.ReCreate:
                        this.BuildAlterScript();
                        break;
                }
            }
        }
        
        internal void BuildCreateScript()
        {
            Script script = this.NewCreateScript(NewObject);
            // Produces ALTER TABLE for the new column's schema and table, followed by ADD, the
            // column name and its definition.
            script.AppendAlter("TABLE", this.NewObject.Table.Schema.Name, this.NewObject.Table.Name);
            script.Append(" ADD ");
            this.AppendNameAndDefinition(script);
        }
        
        internal void BuildDropScript()
        {
            Script script = this.NewDropScript(OldObject);
            script.AppendAlter("TABLE", this.OldObject.Table.Schema.Name, this.OldObject.Table.Name);
            script.Append(" DROP COLUMN ");
            script.AppendName(this.OldObject.Name);
            
        }
        
        internal virtual void BuildAlterScript()
        {
        }

        /// <summary>
        /// Writes the new column's name, a space, and then the subclass's definition.
        /// </summary>
        public void AppendNameAndDefinition(Script script)
        {
            script.AppendName(NewObject.Name);
            script.Append(" ");
            this.AppendDefinition(script);
        }
    }

    /// <summary>
    /// Typed view of the base synchronizer whose hiding properties cast to T, giving null when the
    /// object is absent or of another type.
    /// </summary>
    internal abstract class ColumnSynchronizer<T> : ColumnSynchronizer where T : Column 
    {
        public new T NewObject
        {
            get {return base.NewObject as T;}
        }
        
        public new T OldObject 
        {
            get {return base.OldObject as T;}
        }
    }
}
