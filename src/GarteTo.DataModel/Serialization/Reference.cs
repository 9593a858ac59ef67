/*
 * Records one link left open during deserialization: the property on Target, described by
 * Descriptor, is later set to the object registered under ID.
 */
namespace GarteTo.DataModel.Serialization
{
	[ExcludeDocumentation]
	public class Reference
	{
		public Reference(object target, MetaProperty descriptor, int id)
		{
			this.target = target;
			this.descriptor = descriptor;
			this.id = id;
		}

		private object target;
		public object Target
		{
			get {return target;}
		}

		private MetaProperty descriptor;
		public MetaProperty Descriptor
		{
			get {return descriptor;}
		}

		private int id;
		public int ID
		{
			get {return id;}
		}
	}
}
