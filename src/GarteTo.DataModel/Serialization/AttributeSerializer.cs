namespace GarteTo.DataModel.Serialization
{
	/// <summary>
	/// Writes strings, primitives and enums as attributes through their type converters.
	/// </summary>
	internal sealed class AttributeSerializer : XSerializer
	{
		public override XSerializeMode GetSerializeMode()
		{
			return XSerializeMode.Attribute;
		}
	}
}
