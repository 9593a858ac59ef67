using System;

namespace GarteTo.DataModel
{
	/// <summary>
	/// Marks a type that is left out of the public documentation.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Enum | AttributeTargets.Delegate | AttributeTargets.Struct)]
	public sealed class ExcludeDocumentationAttribute : Attribute
	{
	}
}
