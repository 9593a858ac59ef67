/*
 * Text-defined database function, tied to FunctionSynchronizer, which drops it and recreates it
 * from its text.
 */
using System.Diagnostics.CodeAnalysis;

using GarteTo.DataModel.MsSql.Synchronizers;

namespace GarteTo.DataModel.MsSql
{
    [Synchronizer(typeof(FunctionSynchronizer))]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Function")]
    public sealed class Function : TextObject
    {
    }
}
