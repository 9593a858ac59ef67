/*
 * Abstract base for named principals carrying a permission collection. Internal constructors keep
 * derivation inside this assembly, and IsEqualsTo compares only names, ignoring concrete type.
 */
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	public abstract class Principal : DatabaseObject, ISecurable
	{
		internal Principal()
			:
			this(string.Empty)
		{
		}

		private PermissionCollection permissions = new PermissionCollection();

		internal Principal(string name)
		{
			Name = name;
		}


		#region ISecurable Members

		[XSerializable]
		public PermissionCollection Permissions
		{
			get { return permissions; }
		}

		#endregion

		public virtual bool IsEqualsTo(Principal principal)
		{
			if (principal == null)
				return false;

			return Name == principal.Name;
		}
	}
}
