/*
 * Synchronizes objects defined by their source text, such as functions. Equality is a plain text
 * comparison, and any change is applied by dropping the old object and running the new text, so
 * alterations report ReCreated. FunctionSynchronizer supplies only the keyword used in the DROP
 * statement.
 */
namespace GarteTo.DataModel.MsSql.Synchronizers 
{
    internal abstract class TextObjectSynchronizer<T> : StandardSynchronizer<T> where T : TextObject 
    {
        internal abstract string GetObjectTypeName();

        internal override bool IsObjectEquals()
        {
            return (NewObject.Text == OldObject.Text);
        }
        
        internal override void BuildAlterScript()
        {
            // The drop comes first so that the create text does not meet the object that already
            // exists.
            BuildDropScript();
            BuildCreateScript();
        }

        internal override void BuildCreateScript()
        {
            Script script = NewCreateScript(NewObject);
            script.Append(NewObject.Text);
        }

        internal override void BuildDropScript()
        {
            Script script = NewDropScript(OldObject);
            script.AppendDrop(GetObjectTypeName(), OldObject.Schema.Name, OldObject.Name);
        }

        protected override SynchronizerState GetStateAccordingAlterRealization()
        {
            return SynchronizerState.ReCreated;
        }
    }
    
    internal sealed class FunctionSynchronizer : TextObjectSynchronizer<Function> 
    {
        internal override string GetObjectTypeName() 
        { 
            return "FUNCTION"; 
        } 
    }
}
