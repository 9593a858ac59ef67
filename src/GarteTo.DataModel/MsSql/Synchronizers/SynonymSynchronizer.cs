/*
 * Scripts a synonym as CREATE SYNONYM schema.name FOR its base object name. Only a changed base
 * name counts as a difference, and the inherited handling then drops and re-creates the synonym.
 */
namespace GarteTo.DataModel.MsSql.Synchronizers
{
	internal sealed class SynonymSynchronizer : SchemaObjectSynchronizer<Synonym>
	{
		internal override string GetObjectTypeName()
		{
			return "SYNONYM";
		}

		internal override bool IsObjectEquals()
		{
			return NewObject.BaseObjectName == OldObject.BaseObjectName;
		}

		internal override void BuildCreateScript()
		{
			Script script = NewCreateScript(NewObject);
			script.AppendCreate("SYNONYM", NewObject.Schema.Name, NewObject.Name);
			script.Append(" FOR ");
			// The base object name is appended exactly as stored, with no brackets added.
			script.Append(NewObject.BaseObjectName);
		}

		internal override string GetObjectTypeString()
		{
			return "OBJECT ::";
		}
	}
}
