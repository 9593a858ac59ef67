/*
 * Scripts a view from its stored text, and any difference in that text counts as a change. Init
 * also builds column synchronizers through TableSynchronizer's helper. GetObjectTypeString gives
 * the OBJECT :: prefix used in permission statements.
 */
namespace GarteTo.DataModel.MsSql.Synchronizers
{
	/// <summary>
	/// A view is created from its text; a changed text re-creates it.
	/// </summary>
	internal sealed class ViewSynchronizer : SchemaObjectSynchronizer<View>
	{
		public override void Init(DatabaseSynchronizer databaseBuilder, Element newObject, Element oldObject)
		{
			base.Init(databaseBuilder, newObject, oldObject);
			TableSynchronizer.CreateColumnSynchronizers(databaseBuilder, NewObject, OldObject);
		}

		internal override string GetObjectTypeName()
		{
			return "VIEW";
		}

		internal override bool IsObjectEquals()
		{
			return NewObject.Text == OldObject.Text;
		}

		internal override void BuildCreateScript()
		{
			Script script = NewCreateScript(NewObject);
			script.Append(NewObject.Text);
		}

		internal override string GetObjectTypeString()
		{
			return "OBJECT ::";
		}
	}
}
