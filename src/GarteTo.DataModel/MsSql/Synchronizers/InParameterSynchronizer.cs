/*
 * Parameter synchronizer that writes no scripts and always returns action None. Its only job is to
 * name the parameter as a level-2 extended-property target under its owning routine.
 */
namespace GarteTo.DataModel.MsSql.Synchronizers
{
    internal sealed class InParameterSynchronizer : Synchronizer<InParameter>
    {
        internal override void BuildScripts()
        {
        }

        internal override void CompareObjects()
        {
        }

        internal override SynchronizerAction PrepareCore()
        {
            return SynchronizerAction.None;
        }

        internal override string GetExtendedPropertyDefinition(bool isNewObject)
        {
            var param = isNewObject ? NewObject : OldObject;
            string type = "";
            // Any owner other than StoredProcedure is addressed as FUNCTION.
            if (param.Owner is StoredProcedure)
            {
                type = "PROCEDURE";
            }
            else
            {
                type = "FUNCTION";
            }
            // Example: parameter @id of procedure P in schema dbo gives SCHEMA dbo, PROCEDURE P,
            // PARAMETER @id.
            return "@level0type = N'SCHEMA', @level0name = N'" + param.Owner.Schema.Name + 
                "', @level1type = N'" + type +
                "', @level1name = N'" + param.Owner.Name + "', @level2type = N'PARAMETER', @level2name = N'" + param.Name + "'";
        }

        protected override SynchronizerState GetStateAccordingAlterRealization()
        {
            return SynchronizerState.Altered;
        }
    }
}
