/*
 * Builds the text of one T-SQL script in a single StringBuilder and keeps its section, index and
 * sort direction, which DatabaseSynchronizer uses to order all the scripts. The helpers append
 * bracketed names, CREATE/ALTER/DROP statements, sp_rename calls, comma-separated lists and GO
 * separators. GetText returns what has been built so far, and a script that is still empty is left
 * out of the result.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
	/// <summary>
	/// One T-SQL script of the upgrade. Scripts are ordered by section, then by index (descending
	/// where reversedSort is set).
	/// </summary>
	public sealed class Script
	{
		private readonly ScriptSection section;
		private readonly int index;
		/// <summary>
		/// DatabaseSynchronizer orders such a script by -index, so within its section a higher
		/// index comes first.
		/// </summary>
		private readonly bool reversedSort;
		private readonly StringBuilder text = new StringBuilder();

		public Script(ScriptSection section, int index, bool reversedSort)
		{
			this.section = section;
			this.index = index;
			this.reversedSort = reversedSort;
		}

		public ScriptSection Section
		{
			get { return section; }
		}

		public int Index
		{
			get { return index; }
		}

		public bool ReversedSort
		{
			get { return reversedSort; }
		}

		public void Append(string value)
		{
			text.Append(value);
		}

		public void AppendIf(bool condition, string value)
		{
			if (condition)
				text.Append(value);
		}

		public void AppendIf(bool condition, string trueValue, string falseValue)
		{
			// Unlike the two-argument form, this always appends one of the two values, e.g. NULL
			// or NOT NULL.
			text.Append(condition ? trueValue : falseValue);
		}

		/// <summary>
		/// Writes [name], doubling any ] in it.
		/// </summary>
		public void AppendName(string name)
		{
			// For example, a]b becomes [a]]b]. A null name throws at Replace.
			text.Append("[").Append(name.Replace("]", "]]")).Append("]");
		}

		public void AppendName(string schemaName, string name)
		{
			AppendName(schemaName);
			text.Append(".");
			AppendName(name);
		}

		public void AppendAlter(string objectType, string schemaName, string name)
		{
			AppendStatement("ALTER ", objectType, schemaName, name);
		}

		public void AppendCreate(string objectType, string schemaName, string name)
		{
			AppendStatement("CREATE ", objectType, schemaName, name);
		}

		public void AppendDrop(string objectType, string schemaName, string name)
		{
			AppendStatement("DROP ", objectType, schemaName, name);
		}

		private void AppendStatement(string verb, string objectType, string schemaName, string name)
		{
			text.Append(verb).Append(objectType).Append(" ");
			// For example, AppendDrop("TABLE", "dbo", "T") gives DROP TABLE [dbo].[T].
			AppendName(schemaName, name);
		}

		/// <summary>
		/// DROP objectType [name] ON DATABASE, for database-level objects.
		/// </summary>
		public void AppendDropOnDatabase(string objectType, string name)
		{
			text.Append("DROP ").Append(objectType).Append(" ");
			AppendName(name);
			text.Append(" ON DATABASE");
		}

		public void AppendRename(string objectName, string newName, string objectType)
		{
			// Both names have single quotes doubled for their N'...' literals, while the object
			// type is appended as given.
			text.Append("EXEC sp_rename N'").Append(objectName.Replace("'", "''"))
				.Append("', N'").Append(newName.Replace("'", "''"))
				.Append("', N'").Append(objectType).Append("'");
		}

		public void AppendList<T>(IEnumerable<T> items)
		{
			AppendList<T>(items, delegate(T item) { return item.ToString(); });
		}

		public void AppendList<T>(IEnumerable<T> items, ToStringConvertion<T> convertion)
		{
			// The separator goes before every item except the first, so an empty sequence appends
			// nothing and a single item appends no comma.
			bool first = true;
			foreach (T item in items)
			{
				if (!first)
					text.Append(", ");
				text.Append(convertion(item));
				first = false;
			}
		}

		/// <summary>
		/// Ends a batch inside the script.
		/// </summary>
		public void Go()
		{
			// GO stands alone on its own line so that tools which split batches on it recognise
			// it.
			text.Append(Environment.NewLine).Append("GO").Append(Environment.NewLine);
		}

		public string GetText()
		{
			return text.ToString();
		}
	}
}
