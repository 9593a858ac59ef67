namespace GarteTo.DataModel.Serialization
{
	/// <summary>
	/// The form a model is saved in.
	/// </summary>
	public enum SerializationMode
	{
		UncompressedXml,
		CompressedXml
	}
}
