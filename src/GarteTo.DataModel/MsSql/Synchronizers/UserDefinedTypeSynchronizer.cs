/*
 * Scripts an alias type as CREATE TYPE schema.name FROM its base type definition. A change in
 * either the base type or its nullability drops the type and re-creates it.
 */
namespace GarteTo.DataModel.MsSql.Synchronizers
{
	/// <summary>
	/// Alias types cannot be altered, so a change re-creates the type.
	/// </summary>
	internal sealed class UserDefinedTypeSynchronizer : SchemaObjectSynchronizer<UserDefinedType>
	{
		internal override string GetObjectTypeName()
		{
			return "TYPE";
		}

		internal override bool IsObjectEquals()
		{
			return NewObject.BaseType.DataTypeEquals(OldObject.BaseType) && NewObject.AllowNulls == OldObject.AllowNulls;
		}

		internal override void BuildCreateScript()
		{
			Script script = NewCreateScript(NewObject);
			script.AppendCreate("TYPE", NewObject.Schema.Name, NewObject.Name);
			script.Append(" FROM ");
			script.Append(NewObject.BaseType.GetTypeDefinition());
			// Nullability is always written explicitly, as either NULL or NOT NULL.
			script.AppendIf(NewObject.AllowNulls, " NULL", " NOT NULL");
		}

		internal override string GetObjectTypeString()
		{
			return "TYPE ::";
		}
	}
}
