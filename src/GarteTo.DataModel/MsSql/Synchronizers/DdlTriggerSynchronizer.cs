/*
 * Compares database-level DDL triggers by their text and disabled flag, and writes the SQL scripts
 * that create, drop or recreate them. An alter is written as a drop followed by a create, which
 * matches the ReCreated state the synchronizer reports.
 */
using GarteTo.DataModel.MsSql.Synchronizers;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
    internal sealed class DdlTriggerSynchronizer : StandardSynchronizer<DdlTrigger>
    {
        internal override bool IsObjectEquals()
        {
            return
                NewObject.Text == OldObject.Text &&
                NewObject.IsDisabled == OldObject.IsDisabled;
        }

        internal override void BuildAlterScript()
        {
            BuildDropScript();
            BuildCreateScript();
        }

        internal override void BuildCreateScript()
        {
            Script script = NewCreateScript( NewObject );
            script.Append( NewObject.Text );

            // A disabled trigger gets an explicit DISABLE after it is created. Otherwise an
            // explicit ENABLE is added, unless the DisableDdlTriggers option is set, in which case
            // no statement follows the trigger text.
            if ( NewObject.IsDisabled == true )
            {
                script.Go();
                script.Append( "DISABLE TRIGGER " );
                script.Append( NewObject.FullName );
                script.Append( " ON DATABASE" );    
            }
            else if ( DatabaseBuilder.Options.DisableDdlTriggers == false )
            {
                script.Go();
                script.Append( "ENABLE TRIGGER " );
                script.Append( NewObject.FullName );
                script.Append( " ON DATABASE" );    
            }
        }

        internal override void BuildDropScript()
        {
            Script script = NewDropScript( OldObject );
            script.AppendDropOnDatabase( "TRIGGER", OldObject.Name );
        }
        
        internal override string GetExtendedPropertyDefinition( bool isNewObject )
        {
            DdlTrigger obj;
            if ( isNewObject == true )
            {
                obj = NewObject;
            }
            else
            {
                obj = OldObject;
            }
            // The trigger is named at level 0 because it sits ON DATABASE rather than in a schema;
            // for example, the name Audit gives @level0type = N'TRIGGER', @level0name = N'Audit'.
            return "@level0type = N'TRIGGER', @level0name = N'" + obj.Name + "'";
        }

        protected override SynchronizerState GetStateAccordingAlterRealization()
        {
            return SynchronizerState.ReCreated;
        }
    }
}
