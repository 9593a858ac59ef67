/*
 * Common synchronizer for routines whose drop statement uses the type name from GetObjectTypeName.
 * Init builds child synchronizers for the parameters by pairing the new and old parameter lists.
 * Those children carry the parameters' extended properties, and their script text is appended to
 * the routine's text. Any change is applied as drop then create. Equality covers name, schema, the
 * EXECUTE AS clause and parameters.
 */
using System;
using System.Text;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
    internal abstract class FunctionBaseSynchronizer<T> : StandardSynchronizer<T>
        where T : FunctionBase
    {
        public override void Init(DatabaseSynchronizer databaseBuilder, Element newObject, Element oldObject)
        {
            base.Init(databaseBuilder, newObject, oldObject);
            // A parameter list is null on the side where the routine does not exist; the database
            // synchronizer's newBuilders and oldBuilders are passed along as well.
            Synchronizer.CreateSynchronizers<ParameterBase>(
                databaseBuilder,
                parameterBuilders,
                NewObject != null ? NewObject.Parameters : null,
                OldObject != null ? OldObject.Parameters : null, databaseBuilder.newBuilders, databaseBuilder.oldBuilders);
        }

        private SynchronizerCollection<InParameterSynchronizer> parameterBuilders = new SynchronizerCollection<InParameterSynchronizer>();

        public SynchronizerCollection<InParameterSynchronizer> ParameterBuilders
        {
            get { return parameterBuilders; }
        }

        internal override void BuildAlterScript()
        {
            this.BuildDropScript();
            this.BuildCreateScript();
        }

        internal override void BuildDropScript()
        {
            Script script = NewDropScript(OldObject);
            script.AppendDrop(GetObjectTypeName(), OldObject.Schema.Name, OldObject.Name);
        }

        protected virtual string GetObjectTypeName()
        {
            return "FUNCTION";
        }

        internal override bool IsObjectEquals()
        {
            return NewObject.Name == OldObject.Name &&
                NewObject.Schema.Name == OldObject.Schema.Name &&
                NewObject.ExecuteAsClauseString == OldObject.ExecuteAsClauseString &&
                IsParametersEquals(NewObject.Parameters, OldObject.Parameters);
        }

        internal override void SynchronizeExtendedProperties(bool needSynchronize)
        {
            base.SynchronizeExtendedProperties(needSynchronize);
            foreach (var param in this.ParameterBuilders)
            {
                // Dropping and re-creating a routine in SQL Server also removes the extended
                // properties on its parameters, so each parameter builder is marked ReCreated
                // before it synchronizes its own.
                if (Action == SynchronizerAction.ReCreate || State == SynchronizerState.ReCreated)
                {
                    param.State = SynchronizerState.ReCreated;
                }
                param.SynchronizeExtendedProperties(needSynchronize);
            }
        }

        /// <summary>
        /// The level1type is the object type that GetObjectTypeName gives (FUNCTION, PROCEDURE).
        /// </summary>
        internal override string GetExtendedPropertyDefinition(bool isNewObject)
        {
            FunctionBase fn = (FunctionBase)(isNewObject ? NewObject : OldObject);
            return GetSchemaLevels(fn.Schema.Name, GetObjectTypeName(), fn.Name);
        }

        protected override SynchronizerState GetStateAccordingAlterRealization()
        {
            return SynchronizerState.ReCreated;
        }

        protected override string GetScriptsText()
        {
            var result = new StringBuilder(base.GetScriptsText());
            // Each non-empty parameter text goes on its own line after the routine's text, and
            // empty ones add nothing. Example: texts A, empty and B give the routine text,
            // newline, A, newline, B.
            foreach (var param in this.ParameterBuilders)
            {
                if (!String.IsNullOrEmpty(param.ScriptsText))
                {
                    result.AppendLine();
                }
                result.Append(param.ScriptsText);
            }

            return result.ToString();
        }
    }
}
