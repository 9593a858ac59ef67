/*
 * Synchronizes an XML schema collection by dropping and re-creating it on any change, with
 * equality decided by the collection's own IsEqualsTo. The create script embeds the schema text as
 * a single-quoted SQL literal.
 */
using System;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
    internal class XmlSchemaCollectionSynchronizer : StandardSynchronizer<XmlSchemaCollection>
    {
        internal override bool IsObjectEquals()
        {
            return NewObject.IsEqualsTo(OldObject);
        }

        internal override void BuildAlterScript()
        {
            this.BuildDropScript();
            this.BuildCreateScript();
        }

        internal override void BuildCreateScript()
        {
            Script script = NewCreateScript(NewObject);
            script.AppendCreate("XML SCHEMA COLLECTION", NewObject.Schema.Name, NewObject.Name);
            script.Append(" AS ");
            // Null text becomes an empty literal, and each single quote is doubled: text a'b is
            // written as 'a''b'.
            script.Append("'" + (NewObject.Text ?? "").Replace("'", "''") + "'");
        }


        internal override void BuildDropScript()
        {
            Script script = NewDropScript(OldObject);
            script.AppendDrop("XML SCHEMA COLLECTION", OldObject.Schema.Name, OldObject.Name);
        }

        protected override SynchronizerState GetStateAccordingAlterRealization()
        {
            return SynchronizerState.ReCreated;
        }

        /// <summary>
        /// Extended properties address the collection at level 1 with type XML SCHEMA COLLECTION
        /// under its schema.
        /// </summary>
        internal override string GetExtendedPropertyDefinition(bool isNewObject)
        {
            var col = isNewObject ? NewObject : OldObject;
            return GetSchemaLevels(col.Schema.Name, "XML SCHEMA COLLECTION", col.Name);
        }

        internal override string GetObjectTypeString()
        {
            return "XML SCHEMA COLLECTION ::";
        }
    }
}
