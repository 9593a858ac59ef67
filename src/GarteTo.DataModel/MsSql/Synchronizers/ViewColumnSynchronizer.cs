/*
 * Decides what a schema synchronization does with a single view column. CompareObjects sets State
 * from which of the new and old columns exist and whether their types match. PrepareCore turns
 * that State into an action, but first forces ReCreate when any dependency's synchronizer plans
 * work. A type change counts as ReCreated rather than Altered, and SetStateForColumn raises
 * Altered, Created or ReCreated to ReCreated. GetExtendedPropertyDefinition builds the schema,
 * view and column level arguments for extended-property calls.
 */
using System;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
    internal sealed class ViewColumnSynchronizer : Synchronizer<ViewColumn>
    {
        #region Synchronizer methods

        /// <summary>
        /// A view column has no script of its own; the view's text defines it.
        /// </summary>
        internal override void BuildScripts()
        {
        }

        internal override void CompareObjects()
        {
            if (NewObject == null)
                State = SynchronizerState.Droped;
            else if (OldObject == null)
                State = SynchronizerState.Created;
            else if (!NewObject.TypeEquals(OldObject))
                State = GetStateAccordingAlterRealization();
            else
                State = SynchronizerState.Equals;
        }

        internal override SynchronizerAction PrepareCore()
        {
            // The dependency check runs before State is read, so a column whose own state is
            // Equals is still recreated when something it depends on changes.
            if (ShouldReCreate())
                return SynchronizerAction.ReCreate;
            switch (State)
            {
                case SynchronizerState.Created:
                    return SynchronizerAction.Create;
                case SynchronizerState.Droped:
                    return SynchronizerAction.Drop;
                case SynchronizerState.Altered:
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
                foreach (Element child in NewObject.GetAllDependencies())
                {
                    Synchronizer builder = DatabaseBuilder.GetCorrespondingBuilder(child);
                    // Returns at the first dependency whose builder plans any action other than
                    // None.
                    if (builder.Prepare() != SynchronizerAction.None)
                        return true;
                }
            }
            return false;
        }
        
        internal override string GetExtendedPropertyDefinition(bool isNewObject)
        {
            ViewColumn column = isNewObject ? NewObject : OldObject;
            // For schema dbo, view V and column C this yields @level0name = N'dbo', @level1name =
            // N'V', @level2name = N'C'. EscapeLiteral doubles single quotes so each N'' literal
            // stays closed.
            return "@level0type = N'SCHEMA', @level0name = N'" + EscapeLiteral(column.Owner.Schema.Name) + "', " +
                "@level1type = N'VIEW', @level1name = N'" + EscapeLiteral(column.Owner.Name) + "', " +
                "@level2type = N'COLUMN', @level2name = N'" + EscapeLiteral(column.Name) + "'";
        }

        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        protected override SynchronizerState GetStateAccordingAlterRealization()
        {
            return SynchronizerState.ReCreated;
        }

        internal void SetStateForColumn(SynchronizerState state)
        {
            if (state == SynchronizerState.Altered ||
                state == SynchronizerState.Created || 
                state == SynchronizerState.ReCreated)
                State = SynchronizerState.ReCreated;
        }

        #endregion
    }
}
