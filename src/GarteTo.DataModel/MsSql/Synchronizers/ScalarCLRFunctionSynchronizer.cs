/*
 * Generates the CREATE FUNCTION script for a scalar CLR function and decides whether an existing
 * function already matches the new definition. The header, parameter list, return type and WITH
 * options are appended in order to the Script from NewCreateScript. The body is an EXTERNAL NAME
 * binding instead of T-SQL text.
 */
using GarteTo.DataModel.MsSql.Synchronizers;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
	internal sealed class ScalarCLRFunctionSynchronizer : FunctionBaseSynchronizer<ScalarCLRFunction>
	{
		internal override void BuildCreateScript()
		{
			Script script = NewCreateScript(this.NewObject);
			
			script.AppendCreate("FUNCTION", NewObject.Schema.Name, NewObject.Name);
			script.Append("(");
			script.AppendList(this.NewObject.Parameters);
			script.Append(")");
			script.Append(" RETURNS ");
			script.Append(this.NewObject.ReturnValueType.GetTypeDefinition());
			script.Append(" WITH ");
			// EXECUTE AS is always written after WITH. The null-input clause is placed in front of
			// it only for ReturnsNullOnNullInput, and any other value adds nothing.
			if (this.NewObject.NullInputOption == NullInputOption.ReturnsNullOnNullInput)
				script.Append(" RETURNS NULL ON NULL INPUT, ");
			script.Append(" EXECUTE AS ");
			script.Append(NewObject.ExecuteAsClauseString);
			script.Append(" AS EXTERNAL NAME ");
			// EXTERNAL NAME takes the form assembly.class.method. Assembly and class go through
			// AppendName, and the method name is appended unquoted after the dot.
			script.AppendName(this.NewObject.Assembly.Name, this.NewObject.ClassName);
			script.Append(".");
			script.Append(this.NewObject.MethodName);
		}

		internal override bool IsObjectEquals()
		{
			// The base comparison must hold, and so must the CLR binding (class and method), the
			// return type and the null-input option. A difference in any one of them makes the
			// objects unequal.
			return base.IsObjectEquals() &&
				this.NewObject.ClassName == this.OldObject.ClassName &&
				this.NewObject.MethodName == this.OldObject.MethodName &&
				this.NewObject.ReturnValueType.DataTypeEquals(this.OldObject.ReturnValueType) &&
				this.NewObject.NullInputOption == this.OldObject.NullInputOption;
		}

		internal override string GetObjectTypeString()
		{
			return "OBJECT ::";
		}
	}
}
