/*
 * Builds the T-SQL that creates or drops an XML index and compares an old and a new index
 * definition. A change is not altered in place. The alter path emits both the create and the drop
 * script, and the state reported for an alter is ReCreated. Identifiers go through AppendName,
 * while names placed in the extended-property arguments are quoted as string literals.
 */
using System;
using System.Collections.Generic;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
	internal sealed class XmlIndexSynchronizer : StandardSynchronizer<XmlIndex>
	{
		#region Вспомогательные методы

		internal override void BuildAlterScript()
		{
			BuildCreateScript();
			BuildDropScript();
		}

		internal override void BuildCreateScript()
		{
			Script script = NewCreateScript(this.NewObject);

			script.Append("CREATE ");
			// AppendIf adds PRIMARY only for a primary XML index. A secondary one names the index
			// it builds on through the USING XML INDEX clause below.
			script.AppendIf(this.NewObject.Primary, "PRIMARY ");
			script.Append("XML INDEX ");
			script.AppendName(this.NewObject.Name);
			script.Append(" ON ");
			script.AppendName(this.NewObject.Table.Schema.Name, this.NewObject.Table.Name);
			script.Append("(");
			script.AppendName(this.NewObject.XmlColumn.Name);
			script.Append(")");

			if (this.NewObject.UsingXmlIndex != null)
			{
				script.Append("USING XML INDEX ");
				script.AppendName(this.NewObject.UsingXmlIndex.Name);
				script.Append(" FOR ");
				// The enum name of IndexType, upper-cased, becomes the keyword after FOR.
				script.Append(NewObject.IndexType.ToString().ToUpper());
			}

			script.Append(" WITH(");
			script.AppendList(this.GetOptions());
			script.Append(") ");
		}

		private List<OptionInfo> GetOptions()
		{
			List<OptionInfo> result = new List<OptionInfo>();

			result.Add(new OptionInfo("PAD_INDEX", NewObject.PadIndex));
			// A FillFactor of 0 leaves FILLFACTOR out of the WITH list.
			if (this.NewObject.FillFactor != 0)
				result.Add(new OptionInfo("FILLFACTOR", this.NewObject.FillFactor.ToString()));
			result.Add(new OptionInfo("SORT_IN_TEMPDB", this.NewObject.SortInTempDb));
			result.Add(new OptionInfo("STATISTICS_NORECOMPUTE", this.NewObject.StatisticNoRecompute));
			result.Add(new OptionInfo("ALLOW_ROW_LOCKS", this.NewObject.AllowRowLock));
			result.Add(new OptionInfo("ALLOW_PAGE_LOCKS", this.NewObject.AllowPageLocks));
			// MAXDOP is always emitted, including when it is 0.
			result.Add(new OptionInfo("MAXDOP", this.NewObject.MaxDop.ToString()));

			return result;
		}

		internal override void BuildDropScript()
		{
			Script script = NewDropScript(OldObject);

			script.Append("DROP INDEX ");
			script.AppendName(this.OldObject.Name);
			script.Append(" ON ");
			script.AppendName(OldObject.Table.Schema.Name, OldObject.Table.Name);
			// The index's extended properties are dropped together with it.
			this.DropAllExtendedProperties();
		}

		internal override bool IsObjectEquals()
		{
			// The XML column and the USING index are matched by name only. The remaining fields
			// compare the index kind and the WITH options that GetOptions emits.
			return
				this.NewObject.Primary == this.OldObject.Primary &&
				this.NewObject.IndexType == this.OldObject.IndexType &&
				this.NewObject.AllowPageLocks == this.OldObject.AllowPageLocks &&
				this.NewObject.AllowRowLock == this.OldObject.AllowRowLock &&
				this.NewObject.FillFactor == this.OldObject.FillFactor &&
				this.NewObject.MaxDop == this.OldObject.MaxDop &&
				this.NewObject.PadIndex == this.OldObject.PadIndex &&
				this.NewObject.SortInTempDb == this.OldObject.SortInTempDb &&
				this.NewObject.StatisticNoRecompute == this.OldObject.StatisticNoRecompute &&
				this.NewObject.XmlColumn.Name == this.OldObject.XmlColumn.Name &&
				this.IsXmlIndexEquals(this.NewObject.UsingXmlIndex, this.OldObject.UsingXmlIndex);
		}

		/// <summary>
		/// Two nulls are equal, and exactly one null is unequal. When both are set, the names
		/// decide.
		/// </summary>
		private bool IsXmlIndexEquals(XmlIndex xmlIndex1, XmlIndex xmlIndex2)
		{
			if (xmlIndex1 == null && xmlIndex2 == null)
				return true;
			
			if (xmlIndex1 == null && xmlIndex2 != null)
				return false;

			if (xmlIndex1 != null && xmlIndex2 == null)
				return false;

			return xmlIndex1.Name == xmlIndex2.Name;
		}

		internal override string GetExtendedPropertyDefinition(bool isNewObject)
		{
			XmlIndex obj = isNewObject ? this.NewObject : this.OldObject;
			string code = "";

			if (obj.Table is View)
				code = "VIEW";
			else
				code = "TABLE";

			return "@level0type = N'SCHEMA', @level0name = N'" + EscapeLiteral(obj.Schema.Name) + "', " +
				"@level1type = N'"+ code +"', @level1name = N'" + EscapeLiteral(obj.Table.Name) + "', " +
				"@level2type = N'INDEX', @level2name = N'" + EscapeLiteral(obj.Name) + "'";
		}

		/// <summary>
		/// Doubles each apostrophe so the value stays inside an N'...' literal. Null passes through
		/// unchanged, and the string concatenation above then renders it as empty text.
		/// </summary>
		private static string EscapeLiteral(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		protected override SynchronizerState GetStateAccordingAlterRealization()
		{
			return SynchronizerState.ReCreated;
		}

		#endregion
	}
}
