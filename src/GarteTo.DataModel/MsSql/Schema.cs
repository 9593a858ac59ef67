/*
 * A named database schema with an optional owner principal and a collection of extended
 * properties. The owner is the only element it reports as a logic dependency, and IsEqualsTo
 * compares the name and the owner.
 */
using System.Drawing.Design;
using GarteTo.DataModel.MsSql.Synchronizers;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
    [Synchronizer(typeof(SchemaSynchronizer))]
	public sealed class Schema : DatabaseObject, ISupportExtendedProperties, ISecurable
    {
		/// <summary>
		/// Chains to the named constructor with an empty name; the field initializer below still
		/// runs for both constructors.
		/// </summary>
		public Schema() 
			: this(string.Empty)
		{
		}

		/// <summary>
		/// Has no setter, so callers change the collection's contents rather than replace it.
		/// </summary>
		private ExtendedPropertyCollection extendedProperties = new ExtendedPropertyCollection();

		public Schema(string name)
		{
			Name = name;
		}

		private Principal owner;

		[XSerializable(ReferencePersistMode.Reference)]
		public Principal Owner
		{
			get { return owner; }
			set { owner = value; }
		}
		
		[XSerializable]
		public ExtendedPropertyCollection ExtendedProperties
		{
			get { return extendedProperties; }
		}

        internal override System.Collections.Generic.IEnumerable<Element> GetLogicDependencies()
        {
            // An unowned schema yields nothing and so has no logic dependencies.
            if (Owner != null) yield return Owner;
        }

		public bool IsEqualsTo(Schema schema)
		{
			if (schema == null)
				return false;

			// Two missing owners are equal; one missing owner is a difference. A null argument
			// returns false.
			return Name == schema.Name &&
				(Owner == null || schema.Owner == null ? Owner == schema.Owner : Owner.IsEqualsTo(schema.Owner));
		}
	}
}
