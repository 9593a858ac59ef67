namespace GarteTo.DataModel.MsSql.Synchronizers
{
	/// <summary>
	/// A CLR type binds a type name to a class of an assembly.
	/// </summary>
	internal sealed class CLRTypeSynchronizer : SchemaObjectSynchronizer<CLRType>
	{
		internal override string GetObjectTypeName()
		{
			return "TYPE";
		}

		internal override bool IsObjectEquals()
		{
			return NewObject.ClassName == OldObject.ClassName && NewObject.Assembly.Name == OldObject.Assembly.Name;
		}

		internal override void BuildCreateScript()
		{
			Script script = NewCreateScript(NewObject);
			script.AppendCreate("TYPE", NewObject.Schema.Name, NewObject.Name);
			script.Append(" EXTERNAL NAME ");
			script.AppendName(NewObject.Assembly.Name, NewObject.ClassName);
		}

		internal override string GetObjectTypeString()
		{
			return "TYPE ::";
		}
	}
}
