using System;
using System.Collections.Generic;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
	/// <summary>
	/// Creates and drops tables with all their columns; changes of single columns come from the
	/// column synchronizers. A re-created table keeps its rows.
	/// </summary>
	internal sealed class TableSynchronizer : StandardSynchronizer<Table>
	{
		public override void Init(DatabaseSynchronizer databaseBuilder, Element newObject, Element oldObject)
		{
			base.Init(databaseBuilder, newObject, oldObject);
			CreateColumnSynchronizers(databaseBuilder, NewObject, OldObject);
		}

		/// <summary>
		/// The column synchronizers of a table or view join the database builder's list.
		/// </summary>
		internal static void CreateColumnSynchronizers(DatabaseSynchronizer databaseBuilder, TableBase newTable, TableBase oldTable)
		{
			Synchronizer.CreateSynchronizers<ColumnBase>(databaseBuilder, databaseBuilder.SynchronizerList,
				newTable != null ? newTable.Columns : null,
				oldTable != null ? oldTable.Columns : null, databaseBuilder.newBuilders, databaseBuilder.oldBuilders);
		}

		/// <summary>
		/// A table pairs by name and schema and has nothing else of its own to compare.
		/// </summary>
		internal override bool IsObjectEquals()
		{
			return true;
		}

		/// <summary>
		/// The table is scripted after the types of its columns, which come before the columns.
		/// </summary>
		private static int GetOrder(Table table)
		{
			int order = table.DependenceOrder;
			foreach (ColumnBase column in table.Columns)
				order = Math.Max(order, column.DependenceOrder);
			return order;
		}

		internal override void BuildScripts()
		{
			if (Action == SynchronizerAction.ReCreate && !NewObject.IsSystem)
				BuildReCreateScripts();
			else
				base.BuildScripts();
		}

		internal override void BuildCreateScript()
		{
			AppendCreateTable(NewScript(ScriptSection.Create, GetOrder(NewObject), false));
		}

		private void AppendCreateTable(Script script)
		{
			script.AppendCreate("TABLE", NewObject.Schema.Name, NewObject.Name);
			script.Append(" (");
			bool first = true;
			foreach (ColumnBase column in NewObject.Columns)
			{
				script.AppendIf(!first, ", ");
				((TableColumnSynchronizer)DatabaseBuilder.GetCorrespondingBuilder(column)).AppendNameAndDefinition(script);
				first = false;
			}
			script.Append(")");
		}

		internal override void BuildDropScript()
		{
			Script script = NewScript(ScriptSection.Drop, GetOrder(OldObject), true);
			script.AppendDrop("TABLE", OldObject.Schema.Name, OldObject.Name);
		}

		/// <summary>
		/// Nothing of the table itself is altered in place.
		/// </summary>
		internal override void BuildAlterScript()
		{
		}

		/// <summary>
		/// The old table is renamed away, the new one created and filled with the rows of the
		/// columns both share, and the old one dropped.
		/// </summary>
		private void BuildReCreateScripts()
		{
			string oldName = OldObject.Name + "_old";
			Script script = NewScript(ScriptSection.Drop, GetOrder(OldObject), true);
			script.AppendRename(OldObject.Schema.Name + "." + OldObject.Name, oldName, "OBJECT");

			script = NewScript(ScriptSection.Create, GetOrder(NewObject), false);
			AppendCreateTable(script);
			script.Go();
			List<string> columnNames = new List<string>();
			bool identity = false;
			foreach (ColumnBase column in NewObject.Columns)
			{
				DataColumn dataColumn = column as DataColumn;
				if (dataColumn != null && OldObject.Columns[column.Name] is DataColumn)
				{
					columnNames.Add("[" + column.Name.Replace("]", "]]") + "]");
					identity |= dataColumn.Identity != null;
				}
			}
			string tableName = NewObject.FullName;
			if (columnNames.Count > 0)
			{
				if (identity)
					script.Append(ScriptFactory.SetIdentityInsert(tableName, true) + Environment.NewLine);
				script.Append(ScriptFactory.CreateReplaceDataStoredProcedure(columnNames, "[" + OldObject.Schema.Name + "].[" + oldName + "]", tableName));
				if (identity)
					script.Append(Environment.NewLine + ScriptFactory.SetIdentityInsert(tableName, false));
				script.Go();
			}
			script.AppendDrop("TABLE", OldObject.Schema.Name, oldName);
		}

		protected override SynchronizerState GetStateAccordingAlterRealization()
		{
			return SynchronizerState.ReCreated;
		}

		internal override string GetExtendedPropertyDefinition(bool isNewObject)
		{
			Table table = isNewObject ? NewObject : OldObject;
			return GetSchemaLevels(table.Schema.Name, "TABLE", table.Name);
		}

		internal override string GetObjectTypeString()
		{
			return "OBJECT ::";
		}
	}
}
