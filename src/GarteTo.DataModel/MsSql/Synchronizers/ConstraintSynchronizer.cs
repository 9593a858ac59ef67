/*
 * Builds ALTER TABLE scripts that add or drop a table constraint. Subclasses supply the constraint
 * body through GetDefinitionScript and may write text before ADD through DefinitionCheck. Any
 * change to an existing constraint is applied by building both the create and the drop script, and
 * is reported as a re-creation.
 */
namespace GarteTo.DataModel.MsSql.Synchronizers
{
    internal abstract class ConstraintSynchronizer : StandardSynchronizer<Constraint>
    {
        internal abstract void GetDefinitionScript(Script script);

        internal override void BuildCreateScript()
        {
            Script script = NewCreateScript(NewObject);
            script.AppendAlter("TABLE", NewObject.Table.Schema.Name, NewObject.Table.Name);
            DefinitionCheck(script);
            script.Append(" ADD CONSTRAINT ");
            GetDefinitionScript(script);
        }

        internal override void BuildDropScript()
        {
            Script script = NewDropScript(OldObject);
            script.AppendAlter("TABLE", OldObject.Table.Schema.Name, OldObject.Table.Name);
            script.Append(" DROP CONSTRAINT ");
            script.AppendName(OldObject.Name);
        }

        internal override void BuildAlterScript()
        {
            BuildCreateScript();
            BuildDropScript();
        }

        internal virtual void DefinitionCheck(Script script) {}

        protected override SynchronizerState GetStateAccordingAlterRealization()
        {
            return SynchronizerState.ReCreated;
        }
    }

    /// <summary>
    /// Re-exposes the new and old objects typed as T; the as-cast yields null when an object is not
    /// a T.
    /// </summary>
    internal abstract class ConstraintSynchronizer<T> : ConstraintSynchronizer
        where T : Constraint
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
