/*
 * Builds the T-SQL text used during a schema sync. Setup steps come back as prolog Script objects
 * (a temporary user, disabling database DDL triggers, a helper conversion procedure), matching
 * teardown steps as epilog Script objects, and in-body statements as plain strings. Calls that
 * name the temporary user or the helper procedure depend on the prolog scripts having run first,
 * since they refer to objects those scripts create.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
    internal static class ScriptFactory
    {
        /// <summary>
        /// Shared by the create, drop and schema-authorization statements, so all three refer to
        /// the same database principal.
        /// </summary>
        private const string temporaryUserName = "GarteTowareTemporaryUser";
        /// <summary>
        /// Shared by the create, drop and call builders so the EXEC targets exactly the procedure
        /// the prolog creates.
        /// </summary>
        private const string convertColumnStoredProcedureFullName = "[dbo].[GarteTowareConvertColumn]";

        private static Script NewPrologScript()
        {
            return new Script(ScriptSection.Prolog, 0, false);
        }

        private static Script NewEpilogScript()
        {
            return new Script(ScriptSection.Epilog, 0, false);
        }

        /// <summary>
        /// Doubles every occurrence of the quote character so the value can sit inside a literal
        /// delimited by that character, for example O'Brien with ' becomes O''Brien; null is passed
        /// through unchanged.
        /// </summary>
        private static string EscapeLiteral(string value, char quote)
        {
            if (value == null)
                return null;
            string q = quote.ToString();
            return value.Replace(q, q + q);
        }

        /// <summary>
        /// The table name is inserted verbatim, for example "[dbo].[T]" with true gives "SET
        /// IDENTITY_INSERT [dbo].[T] ON".
        /// </summary>
        internal static string SetIdentityInsert(string tableName, bool on)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SET IDENTITY_INSERT {0} ", tableName);
            if (on)
                sb.Append("ON");
            else
                sb.Append("OFF");
            return sb.ToString();
        }

        internal static Script CreateTemporaryUser()
        {
            Script script = NewPrologScript();
            script.Append("CREATE USER [");
            script.Append(temporaryUserName);
            script.Append("] WITHOUT LOGIN");
            return script;
        }

        internal static Script DropTemporaryUser()
        {
            Script script = NewEpilogScript();
            script.Append("DROP USER [");
            script.Append(temporaryUserName);
            script.Append("]");
            return script;
        }

        /// <summary>
        /// Transfers the schema's ownership to the temporary user, so the CreateTemporaryUser
        /// prolog must have run before this statement executes.
        /// </summary>
        internal static string GetAlterAuthorizationOnSchema(string schemaName)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("ALTER AUTHORIZATION ON SCHEMA::");
            sb.Append(schemaName);
            sb.Append(" TO ");
            sb.Append(temporaryUserName);
            return sb.ToString();
        }

        internal static Script DisableAllDdlTriggers()
        {
            Script script = NewPrologScript();
            script.Append("DISABLE TRIGGER ALL ON DATABASE");
            return script;
        }

        internal static Script EnableDdlTrigger(string triggerName)
        {
            Script script = NewEpilogScript();
            script.Append("ENABLE TRIGGER [");
            script.Append(triggerName);
            script.Append("] ON DATABASE");
            return script;
        }

        internal static Script CreateConvertColumnStoredProcedure()
        {
            Script s = NewPrologScript();
            StringBuilder sb = new StringBuilder();
            sb.Append(@"CREATE PROCEDURE ");
            sb.Append(convertColumnStoredProcedureFullName);
            // The procedure first tries one set-based UPDATE of the whole column; if that fails,
            // its CATCH walks the rows with a cursor, converting each row on its own and writing
            // the default value into any row whose conversion fails. With @convertToNotNullColumn
            // = 1, the set-based attempt skips rows whose source is NULL. Column names are
            // concatenated into the dynamic SQL as given, while schema and table names are
            // bracketed here.
            sb.Append(@" @schemaName sysname,
  @tableName sysname,
  @sourceColumn sysname,
  @targetColumn sysname,
  @targetColumnType sysname,
  @defaultValue sysname,
  @convertToNotNullColumn bit
AS
BEGIN
  DECLARE @sql VARCHAR(MAX);
  DECLARE @tableFullName VARCHAR(MAX);
  DECLARE @updateString VARCHAR(MAX);
  DECLARE @whereIsNotNull VARCHAR(MAX);
  SET @tableFullName = ' [' + @schemaName + '].[' + @tableName + '] ';
  SET @updateString =
  ' UPDATE ' + @tableFullName +
  ' SET ' + @targetColumn + ' = CONVERT(' + @targetColumnType + ', ' + @sourceColumn + ') ';
  SET @whereIsNotNull = '';
  IF @convertToNotNullColumn = 1
  BEGIN
    SET @whereIsNotNull = 'WHERE ' + @sourceColumn + ' IS NOT NULL ';
  END
  SET @sql =
  'BEGIN TRY ' +
  @updateString +
  @whereIsNotNull +
  '; ' +
  'END TRY ' +

  'BEGIN CATCH ' +

  'DECLARE cur CURSOR FOR ' +
  'SELECT ' + @sourceColumn + ' FROM ' + @tableFullName + '; ' +
  'OPEN cur; ' +

  'FETCH NEXT FROM cur ' +

  'WHILE (@@FETCH_STATUS = 0) ' +
  'BEGIN ' +
  '   BEGIN TRY ' +
        @updateString + 
  '     WHERE CURRENT OF cur; '+
  '   END TRY ' +
  '   BEGIN CATCH ' +
  '     UPDATE ' + @tableFullName +
  '     SET ' + @targetColumn + ' = ' + @defaultValue +
  '     WHERE CURRENT OF cur; ' +
  '   END CATCH ' +

  '   FETCH NEXT FROM cur ' +
  'END ' +
  'CLOSE cur; ' +
  'DEALLOCATE cur; ' +

  'END CATCH; '

   PRINT @sql;

   EXEC(@sql);
END");
            s.Append(sb.ToString());
            return s;
        }

        internal static Script DropConvertColumnStoredProcedure()
        {
            Script s = NewEpilogScript();
            string sql = String.Format(@"DROP PROCEDURE {0};", convertColumnStoredProcedureFullName);
            s.Append(sql);
            return s;
        }

        /// <summary>
        /// Returns a single statement rather than a procedure. For example, columns [a] and [b]
        /// copied from #tmp into [dbo].[T] give: IF EXISTS(SELECT * FROM #tmp) EXEC('INSERT INTO
        /// [dbo].[T] ([a], [b]) SELECT [a], [b] FROM #tmp WITH (HOLDLOCK TABLOCKX)').
        /// </summary>
        internal static string CreateReplaceDataStoredProcedure(List<string> columnNames, string fromTableName, string toTableName)
        {
            StringBuilder sb = new StringBuilder();
            // This occurrence sits outside the EXEC string literal, so it is not escaped, unlike
            // the names placed inside it.
            sb.AppendFormat("IF EXISTS(SELECT * FROM {0}) ", fromTableName);
            sb.AppendFormat("EXEC('INSERT INTO {0} ", EscapeLiteral(toTableName, '\''));
            sb.Append("(");
            for (int i = 0; i < columnNames.Count; i++)
            {
                sb.Append(EscapeLiteral(columnNames[i], '\''));
                if (i != columnNames.Count - 1)
                {
                    sb.Append(", ");
                }
            }
            sb.Append(") ");
            sb.Append("SELECT ");
            for (int i = 0; i < columnNames.Count; i++)
            {
                sb.Append(EscapeLiteral(columnNames[i], '\''));
                if (i != columnNames.Count - 1)
                {
                    sb.Append(", ");
                }
            }
            // HOLDLOCK TABLOCKX takes an exclusive lock on the source table and holds it until the
            // transaction ends.
            sb.AppendFormat(" FROM {0} WITH (HOLDLOCK TABLOCKX)')", EscapeLiteral(fromTableName, '\''));
            return sb.ToString();
        }

        internal static string CallConvertColumnStoredProcedure(string schemaName, string tableName, string sourceColumn, string targetColumn, string targetColumnType, string defaultValue, bool convertToNotNullColumn)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("EXEC ");
            sb.Append(convertColumnStoredProcedureFullName);
            sb.Append(" '");
            sb.Append(EscapeLiteral(schemaName, '\''));
            sb.Append("', '");
            sb.Append(EscapeLiteral(tableName, '\''));
            sb.Append("', '");
            sb.Append(EscapeLiteral(sourceColumn, '\''));
            sb.Append("', '");
            sb.Append(EscapeLiteral(targetColumn, '\''));
            sb.Append("', '");
            sb.Append(EscapeLiteral(targetColumnType, '\''));
            // The default value is wrapped in double quotes with embedded double quotes doubled;
            // the other text arguments use single quotes, and the flag is written as 1 or 0.
            sb.Append("', \"");
            sb.Append(EscapeLiteral(defaultValue, '"'));
            sb.Append("\", ");
            sb.Append(convertToNotNullColumn ? "1" : "0");
            return sb.ToString();
        }
    }
}
