using System;

namespace GarteTo.DataModel.Serialization
{
	/// <summary>
	/// Specifies that the property can be serialized.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class XSerializableAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="XSerializableAttribute"/> class.
		/// </summary>
		public XSerializableAttribute()
		{
			// Properties marked without an argument are saved as inner objects.
			this.referencePersistMode = ReferencePersistMode.Content;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="XSerializableAttribute"/> class
		/// with the specified <paramref name="referencePersistMode"/>.
		/// </summary>
		/// <param name="referencePersistMode">Reference persist mode.</param>
		public XSerializableAttribute(ReferencePersistMode referencePersistMode)
		{
			// Reference mode saves only a link to an object held elsewhere; None skips the value
			// so it must be rebuilt after loading.
			this.referencePersistMode = referencePersistMode;
		}

		private ReferencePersistMode referencePersistMode;

		/// <summary>
		/// Gets the way the property value is saved.
		/// </summary>
		public ReferencePersistMode ReferenceMode
		{
			get { return referencePersistMode; }
		}
	}
}
