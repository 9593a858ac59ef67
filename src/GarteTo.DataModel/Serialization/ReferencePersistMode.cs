namespace GarteTo.DataModel.Serialization
{
	/// <summary>
	/// Determines reference properties saving mode.
	/// </summary>
	public enum ReferencePersistMode
	{
		/// <summary>
		/// The value will be saved as an inner object.
		/// </summary>
		Content,
		/// <summary>
		/// Another name of <see cref="Content"/>.
		/// </summary>
		Entity = Content,
		/// <summary>
		/// The value will not be saved (can be restored with the <see cref="XSerializer.ProcessDeserializedObject"/> method).
		/// </summary>
		None,
		/// <summary>
		/// The value will be saved as a reference (used for properties that refer to objects from Serializator).
		/// </summary>
		Reference
	}
}
