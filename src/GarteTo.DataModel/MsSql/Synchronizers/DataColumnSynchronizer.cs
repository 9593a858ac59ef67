/*
 * Generates the scripts that add, drop and change a data column. Adding goes through CreateColumn,
 * which also pre-fills existing rows when the column is NOT NULL. Changing picks a path from
 * DataTypeConversion. Convertible types go through MoveData: it adds a TEMP_COLUMN with the new
 * definition, copies the values (with CONVERT for explicit conversions), drops the old column and
 * renames the temporary one. Non-convertible types, or identity on both versions, drop the column
 * and add it again. WillRecreate reports ahead of time whether that drop-and-add path applies.
 */
using System;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
    internal sealed class DataColumnSynchronizer : TableColumnSynchronizer<DataColumn>
    {
        internal override Script BuildCreateScript()
        {
            Script script = NewCreateScript(NewObject);
            CreateColumn(script, NewObject.Name);
            return script;
        }

        /// <summary>
        /// Writes ALTER TABLE ... ADD under columnName, which is the real name on create and
        /// TEMP_COLUMN during MoveData.
        /// </summary>
        private void CreateColumn(Script script, string columnName)
        {
            script.AppendAlter("TABLE", NewObject.Owner.Schema.Name, NewObject.Owner.Name);
            script.Append(" ADD ");

            script.AppendName(columnName);
            script.Append(" ");
            script.Append(NewObject.DataType.GetTypeDefinition());

            // With SynchronizeCollation on, the new collation is written. Otherwise the old
            // column's collation is kept, and a plain create with no old column gets no COLLATE
            // clause at all.
            if(!String.IsNullOrEmpty(NewObject.Collation) && NewObject.DataType.SupportCollation)
            {
                if (DatabaseBuilder.Options.SynchronizeCollation)
                {
                    script.Append(" COLLATE ");
                    script.Append(NewObject.Collation);
                }
                else if(OldObject != null && !String.IsNullOrEmpty(OldObject.Collation) && OldObject.DataType.SupportCollation)
                {
                    script.Append(" COLLATE ");
                    script.Append(OldObject.Collation);
                }
            }
            
            // An identity column is written as NOT NULL with its identity specification instead of
            // the nullability flag.
            if (NewObject.Identity == null)
            {
                script.AppendIf(NewObject.AllowNulls, " NULL ", " NOT NULL ");
            }
            else 
            {
                script.Append(" NOT NULL ");
                script.Append(NewObject.Identity.ToString());
            }

            script.AppendIf(NewObject.NotForReplication, " NOT FOR REPLICATION");
            script.AppendIf(NewObject.RowGuidColumn, " ROWGUIDCOL");
            // завершим свыполнением default  значения по умолчанию для данного типа
            if (!NewObject.AllowNulls && NewObject.Identity == null && !(NewObject.DataType is DataType.TimeStamp))
            {
                // CLR types have no default value to fill existing rows with, so a NOT NULL CLR
                // column is refused.
                if (NewObject.DataType is DataType.UserCLRType)
                {
                    throw ExceptionBuilder.NotAllowedNullsForCLRType();
                }
                // Existing rows need a value for the new NOT NULL column, so WITH VALUES fills
                // them with the type's DefaultValue. The constraint is dropped in the next batch,
                // so the column keeps no default. Timestamp and identity columns are excluded
                // above because the server fills them itself.
                script.Append(" CONSTRAINT TEMP_CONSTRAINT DEFAULT ");
                script.Append(NewObject.DataType.DefaultValue);
                script.Append(" WITH VALUES");

                script.Go();

                script.AppendAlter("TABLE", NewObject.Owner.Schema.Name, NewObject.Owner.Name);
                script.Append(" DROP CONSTRAINT TEMP_CONSTRAINT");
            }
        }

        public override void AppendDefinition(Script script)
        {
            AppendDefinition(script, NewObject, false);
        }

        /// <summary>
        /// Writes the type, collation, nullability or identity, and flags without the name;
        /// useBaseType swaps in the type's base type. Unlike CreateColumn, it always uses the
        /// column's own collation and adds no temporary default.
        /// </summary>
        private void AppendDefinition(Script script, DataColumn column, bool useBaseType)
        {
            if (useBaseType)
            {
                script.Append(column.DataType.BaseType.GetTypeDefinition());
            }
            else
            {
                script.Append(column.DataType.GetTypeDefinition());
            }
            if (!String.IsNullOrEmpty(column.Collation) && column.DataType.SupportCollation)
            {
                script.Append(" COLLATE ");
                script.Append(column.Collation);
            }
            if (column.Identity == null)
            {
                script.AppendIf(column.AllowNulls, " NULL ", " NOT NULL ");
            }
            else
            {
                script.Append(" NOT NULL ");
                script.Append(column.Identity.ToString());
            }

            script.AppendIf(column.NotForReplication, " NOT FOR REPLICATION");
            script.AppendIf(column.RowGuidColumn, " ROWGUIDCOL");
        }

        internal override void BuildAlterScript()
        {
            // Two identity versions are not migrated in place: the column is dropped and added
            // again, so its values are regenerated rather than copied.
            if (NewObject.Identity != null && OldObject.Identity != null)
            {
                BuildDropScript();
                BuildCreateScript();
            }
            else
            {
                ConvertAction action = DataTypeConversion.GetAction(OldObject.DataType, NewObject.DataType);
                switch (action)
                {
                    case ConvertAction.Implicit:
                    case ConvertAction.None:
                        MoveData(false);
                        break;
                    case ConvertAction.Explicit:
                        MoveData(true);
                        break;
                    case ConvertAction.NotAllowed:
                        BuildDropScript();
                        BuildCreateScript();
                        break;
                    default:
                        throw ExceptionBuilder.UnknownObjectExceptions.UnknownConvertAction(action.ToString());
                }
            }
        }

        /// <summary>
        /// For user types, a drop-phase ALTER COLUMN first switches the old column to its type's
        /// base type. The create script then runs ADD TEMP_COLUMN, the UPDATE copy, DROP of the old
        /// column and a rename. Go separates these steps so that later statements can see the added
        /// column.
        /// </summary>
        private void MoveData(bool withConvert)
        {
            Script script;
            if(NewObject.DataType is DataType.UserType)
            {
                script = NewDropScript(NewObject);
                script.AppendAlter("TABLE", NewObject.Owner.Schema.Name, NewObject.Owner.Name);
                script.Append(" ALTER COLUMN ");
                script.AppendName(NewObject.Name);
                script.Append(" ");
                AppendDefinition(script, OldObject, true);
            }
            // The variable is reassigned here, so everything from this point on goes into the
            // create script.
            script = NewCreateScript(NewObject);
            CreateColumn(script, "TEMP_COLUMN");
            script.Go();
            if (NewObject.Identity == null)
            {
                // не копируем, а генерим data для identity поля
                script.Append("UPDATE ");
                script.AppendName(NewObject.Owner.Schema.Name, NewObject.Owner.Name);
                if (withConvert)
                {
                    script.Append(" set TEMP_COLUMN = CONVERT(");
                    script.Append(NewObject.DataType.BaseType.GetTypeDefinition());
                    script.Append(",");
                }
                else
                {
                    script.Append(" set TEMP_COLUMN = (");
                }
                script.AppendName(OldObject.Name);
                script.Append(")");

                // For a NOT NULL target, rows whose old value is null are not updated and keep the
                // type default set by CreateColumn's temporary constraint. Example: old values 5
                // and null end as 5 and DefaultValue.
                if (!NewObject.AllowNulls)
                {
                    script.Append(" WHERE ");
                    script.AppendName(OldObject.Name);
                    script.Append(" IS NOT NULL");
                }
                script.Go();
            }

            script.AppendAlter("TABLE", OldObject.Owner.Schema.Name, OldObject.Owner.Name);
            script.Append(" DROP COLUMN ");
            script.AppendName(OldObject.Name);
            script.Go();

            script.AppendRename(NewObject.Owner.Schema.Name + "." + NewObject.Owner.Name + ".TEMP_COLUMN", NewObject.Name, "COLUMN");
        }

        protected override SynchronizerState GetStateAccordingAlterRealization()
        {
            return SynchronizerState.ReCreated;
        }

        /// <summary>
        /// Returns true only for an Alter or ReCreate action that BuildAlterScript turns into drop
        /// and add: non-convertible types, or identity on both versions. Returns false when either
        /// version is missing.
        /// </summary>
        internal bool WillRecreate()
        {
            if (OldObject == null || NewObject == null)
            {
                return false;
            }

            ConvertAction action = DataTypeConversion.GetAction(OldObject.DataType, NewObject.DataType);
            return (this.Action == SynchronizerAction.Alter || this.Action == SynchronizerAction.ReCreate) &&
                (action == ConvertAction.NotAllowed || 
                (NewObject.Identity != null && OldObject.Identity != null));
        }
    }
}
