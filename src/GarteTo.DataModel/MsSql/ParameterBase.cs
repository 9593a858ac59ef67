/*
 * Keeps a function or procedure parameter's data type and the function that owns it; the parameter
 * has no sync options of its own and reads them from that owner.
 */
using System.ComponentModel;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// Base of the parameters of functions and procedures.
	/// </summary>
	public abstract class ParameterBase : Element
	{
		private DataType type;
		private FunctionBase owner;

		protected ParameterBase()
		{
		}

		protected ParameterBase(string name, DataType type)
		{
			Name = name;
			this.type = type;
		}

		[Category("Data definition")]
		[XSerializable]
		public DataType Type
		{
			get { return type; }
			set { type = value; }
		}

		[Browsable(false)]
		public FunctionBase Owner
		{
			get { return owner; }
			internal set { owner = value; }
		}

		internal override DatabaseSyncOptions Options
		{
			// Owner must be set first, or reading this throws.
			get { return Owner.Options; }
		}
	}
}
