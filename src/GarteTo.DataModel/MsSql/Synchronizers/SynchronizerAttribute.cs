/*
 * Marks a model class with the synchronizer type that compares and scripts it. GetSynchronizerType
 * reads this attribute and throws when the class has none.
 */
using System;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
	/// <summary>
	/// Names the synchronizer that compares and scripts a model class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class SynchronizerAttribute : Attribute
	{
		private readonly Type synchronizerType;

		public SynchronizerAttribute(Type synchronizerType)
		{
			this.synchronizerType = synchronizerType;
		}

		public Type SynchronizerType
		{
			get { return synchronizerType; }
		}

		public static Type GetSynchronizerType(Type type)
		{
			SynchronizerAttribute attribute = (SynchronizerAttribute)GetCustomAttribute(type, typeof(SynchronizerAttribute));
			// Because the attribute is not inherited, each concrete class needs its own.
			if (attribute == null)
				throw ExceptionBuilder.NoSynchronizer(type);
			return attribute.SynchronizerType;
		}
	}
}
