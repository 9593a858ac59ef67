/*
 * Routines defined by stored text: creation emits the text as written, and any exact-string
 * difference, whitespace included, counts as a change.
 */
using GarteTo.DataModel.MsSql;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
    internal abstract class TextFunctionSynchronizer<T> : FunctionBaseSynchronizer<T>
        where T : TextFunction
    {
        internal override void BuildCreateScript()
        {
            Script script = NewCreateScript(NewObject);
            script.Append(NewObject.Text);
        }

        internal override bool IsObjectEquals()
        {
            return base.IsObjectEquals() && NewObject.Text == OldObject.Text;
        }
    }
}
