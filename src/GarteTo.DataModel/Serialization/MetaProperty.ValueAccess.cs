namespace GarteTo.DataModel.Serialization
{
	/// <summary>
	/// Value access of a property; MetaPropertyProvider emits faster overrides.
	/// </summary>
	public abstract partial class MetaProperty
	{
		public virtual object GetValue(object obj)
		{
			return propertyInfo.GetValue(obj, null);
		}

		public virtual void SetValue(object obj, object value)
		{
			propertyInfo.SetValue(obj, value, null);
		}

		public virtual bool ShouldSerialize(object obj)
		{
			return true;
		}
	}
}
