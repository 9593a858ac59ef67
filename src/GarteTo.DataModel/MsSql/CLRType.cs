/*
 * Models a user type implemented by a class of an assembly. It is serialized with its class name
 * and with a reference to its Assembly element, and CLRTypeSynchronizer handles it.
 * GetLogicDependencies yields the assembly, so the assembly is ordered before the type.
 */
using System.Collections.Generic;
using GarteTo.DataModel.MsSql.Synchronizers;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// A user type implemented by a class of a CLR assembly.
	/// </summary>
	[Synchronizer(typeof(CLRTypeSynchronizer))]
	public sealed class CLRType : SchemaObject
	{
		private string className = string.Empty;
		private Assembly assembly;

		public CLRType()
		{
		}

		public CLRType(string name, Schema schema, Assembly assembly, string className)
		{
			Name = name;
			Schema = schema;
			this.assembly = assembly;
			this.className = className;
		}

		[XSerializable]
		public string ClassName
		{
			get { return className; }
			set { className = value; }
		}

		[XSerializable(ReferencePersistMode.Reference)]
		public Assembly Assembly
		{
			get { return assembly; }
			set { assembly = value; }
		}

		internal override IEnumerable<Element> GetLogicDependencies()
		{
			yield return Assembly;
		}
	}
}
