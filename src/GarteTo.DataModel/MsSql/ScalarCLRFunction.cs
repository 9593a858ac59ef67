/*
 * Describes a scalar function whose body is a method of a class in a CLR assembly: its return
 * type, its null-input behaviour, and the assembly, class and method it binds to. The synchronizer
 * named in its attribute scripts it. Its logic dependencies tie it to the assembly, to a CLR
 * return type and to whatever its parameters depend on.
 */
using System.Collections.Generic;
using GarteTo.DataModel.MsSql.Synchronizers;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// A scalar function implemented by a method of a CLR assembly.
	/// </summary>
	[Synchronizer(typeof(ScalarCLRFunctionSynchronizer))]
	public sealed class ScalarCLRFunction : FunctionBase
	{
		private DataType returnValueType;
		private NullInputOption nullInputOption = NullInputOption.CalledOnNullInput;
		private Assembly assembly;
		private string className = string.Empty;
		private string methodName = string.Empty;

		public ScalarCLRFunction()
		{
		}

		public ScalarCLRFunction(string name)
			: base(name)
		{
		}

		[XSerializable]
		public DataType ReturnValueType
		{
			get { return returnValueType; }
			set { returnValueType = value; }
		}

		[XSerializable]
		public NullInputOption NullInputOption
		{
			get { return nullInputOption; }
			set { nullInputOption = value; }
		}

		[XSerializable(ReferencePersistMode.Reference)]
		public Assembly Assembly
		{
			get { return assembly; }
			set { assembly = value; }
		}

		[XSerializable]
		public string ClassName
		{
			get { return className; }
			set { className = value; }
		}

		[XSerializable]
		public string MethodName
		{
			get { return methodName; }
			set { methodName = value; }
		}

		internal override IEnumerable<Element> GetLogicDependencies()
		{
			yield return Assembly;
			// Only a user CLR return type adds a dependency, the type it references; other return
			// types add none.
			if (ReturnValueType is DataType.UserCLRType)
				yield return ((DataType.UserCLRType)ReturnValueType).TypeReference;
			foreach (Element element in GetLogicalDependensFromParameters())
				yield return element;
		}
	}
}
