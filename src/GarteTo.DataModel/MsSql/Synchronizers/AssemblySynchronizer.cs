/*
 * Scripts a CLR assembly as CREATE ASSEMBLY with an optional owner, its content as a hex literal
 * and a permission set. Any difference that IsEqualTo finds is handled by dropping the assembly
 * and creating it again, so an alter is reported as re-created.
 */
namespace GarteTo.DataModel.MsSql.Synchronizers
{
	/// <summary>
	/// Creates a CLR assembly from its hex content; any change re-creates it.
	/// </summary>
	internal sealed class AssemblySynchronizer : StandardSynchronizer<Assembly>
	{
		internal override bool IsObjectEquals()
		{
			return NewObject.IsEqualTo(OldObject);
		}

		internal override void BuildCreateScript()
		{
			Script script = NewCreateScript(NewObject);
			script.Append("CREATE ASSEMBLY ");
			script.AppendName(NewObject.Name);
			if (NewObject.Owner != null)
			{
				script.Append(" AUTHORIZATION ");
				script.AppendName(NewObject.Owner.Name);
			}
			// Content is appended exactly as stored after the 0x prefix, so it must already be hex
			// digits.
			script.Append(" FROM 0x");
			script.Append(NewObject.Content);
			script.Append(" WITH PERMISSION_SET = ");
			switch (NewObject.PermissionSet)
			{
				case PermissionSet.ExternalAccess:
					script.Append("EXTERNAL_ACCESS");
					break;
				case PermissionSet.Unsafe:
					script.Append("UNSAFE");
					break;
				// Any other permission set value, including the default one, is written as SAFE.
				default:
					script.Append("SAFE");
					break;
			}
		}

		internal override void BuildDropScript()
		{
			Script script = NewDropScript(OldObject);
			script.Append("DROP ASSEMBLY ");
			script.AppendName(OldObject.Name);
		}

		internal override void BuildAlterScript()
		{
			// The drop comes first because an assembly of the same name cannot be created while
			// the old one exists.
			BuildDropScript();
			BuildCreateScript();
		}

		protected override SynchronizerState GetStateAccordingAlterRealization()
		{
			return SynchronizerState.ReCreated;
		}

		internal override string GetExtendedPropertyDefinition(bool isNewObject)
		{
			Assembly assembly = isNewObject ? NewObject : OldObject;
			// Single quotes are doubled to keep the name inside the N'...' literal, e.g. a'b
			// becomes a''b.
			return "@level0type = N'ASSEMBLY', @level0name = N'" + assembly.Name.Replace("'", "''") + "'";
		}

		internal override string GetObjectTypeString()
		{
			return "ASSEMBLY ::";
		}
	}
}
