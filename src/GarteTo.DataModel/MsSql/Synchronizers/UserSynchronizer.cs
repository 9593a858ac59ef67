/*
 * Scripts a database user and the permission changes between its old and new definitions. Creation
 * adds WITHOUT LOGIN for anything but a Windows user, and a change of user type is carried out as
 * a drop followed by a create. After the base scripts, BuildPermissionScripts pairs old and new
 * grants by securable full name and action. It writes GRANT, DENY, REVOKE GRANT OPTION or REVOKE
 * only where the mode differs or the securable is re-created. The synchronizer of each securable,
 * found through DatabaseBuilder, tells whether the securable is re-created or dropped and supplies
 * the object-type prefix of each statement.
 */
using System.Collections.Generic;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
	/// <summary>
	/// Creates and drops users and writes the GRANT, DENY and REVOKE statements that turn the old
	/// permissions of a user into the new ones.
	/// </summary>
	internal sealed class UserSynchronizer : StandardSynchronizer<User>
	{
		/// <summary>
		/// Only the type is compared. Permission changes are scripted separately on every run that
		/// has a new user, so they never force the user itself to be re-created.
		/// </summary>
		internal override bool IsObjectEquals()
		{
			return NewObject.UserType == OldObject.UserType;
		}

		internal override void BuildScripts()
		{
			base.BuildScripts();
			if (NewObject != null)
				BuildPermissionScripts();
		}

		internal override void BuildCreateScript()
		{
			Script script = NewCreateScript(NewObject);
			script.Append("CREATE USER ");
			script.AppendName(NewObject.Name);
			script.AppendIf(NewObject.UserType != UserType.WindowsUser, " WITHOUT LOGIN");
		}

		internal override void BuildDropScript()
		{
			Script script = NewDropScript(OldObject);
			script.Append("DROP USER ");
			script.AppendName(OldObject.Name);
		}

		internal override void BuildAlterScript()
		{
			BuildDropScript();
			BuildCreateScript();
		}

		/// <summary>
		/// Grants run after every create, revokes before every drop. A re-created user or
		/// securable has lost its permissions, so they are given again.
		/// </summary>
		private void BuildPermissionScripts()
		{
			// A created or re-created user starts with no permissions, so no old grants are read
			// and every new grant is written.
			bool userRecreated = Action == SynchronizerAction.Create || Action == SynchronizerAction.ReCreate;
			Dictionary<string, GrantMode> oldGrants = new Dictionary<string, GrantMode>();
			// An example key is "[sales].[Customer]|Update". A later grant with the same key
			// overwrites an earlier one.
			if (OldObject != null && !userRecreated)
				foreach (Permission permission in OldObject.Permissions)
					foreach (Grant grant in permission.PermissionList)
						oldGrants[permission.Securable.FullName + "|" + grant.Action] = grant.Mode;

			foreach (Permission permission in NewObject.Permissions)
			{
				Synchronizer securable = DatabaseBuilder.GetCorrespondingBuilder((Element)permission.Securable);
				bool recreated = securable.Action == SynchronizerAction.ReCreate;
				foreach (Grant grant in permission.PermissionList)
				{
					string key = permission.Securable.FullName + "|" + grant.Action;
					GrantMode oldMode;
					bool known = oldGrants.TryGetValue(key, out oldMode);
					// Keys still present after this loop belong to old grants that the new model
					// no longer has.
					oldGrants.Remove(key);
					if (known && oldMode == grant.Mode && !recreated)
						continue;
					// A permission granted WITH GRANT OPTION is taken back with CASCADE.
					bool cascade = known && oldMode == GrantMode.GrantWithGrantOption && !recreated;
					Script script = NewScript(ScriptSection.Create, int.MaxValue - 1, false);
					// A true cascade means the new mode is Grant or Deny, since an equal mode was
					// skipped above. A Grant keeps the permission and takes back only the option.
					if (cascade && grant.Mode == GrantMode.Grant)
					{
						script.Append("REVOKE GRANT OPTION FOR ");
						AppendPermission(script, grant.Action, securable, permission.Securable, " FROM ");
					}
					else
					{
						script.Append(grant.Mode == GrantMode.Deny ? "DENY " : "GRANT ");
						AppendPermission(script, grant.Action, securable, permission.Securable, " TO ");
						script.AppendIf(grant.Mode == GrantMode.GrantWithGrantOption, " WITH GRANT OPTION");
					}
					script.AppendIf(cascade, " CASCADE");
				}
			}

			if (OldObject == null || userRecreated)
				return;
			foreach (Permission permission in OldObject.Permissions)
			{
				Synchronizer securable = DatabaseBuilder.GetCorrespondingBuilder((Element)permission.Securable);
				// A dropped securable takes its permissions with it, so nothing is revoked on it.
				if (securable.Action == SynchronizerAction.Drop)
					continue;
				foreach (Grant grant in permission.PermissionList)
				{
					if (!oldGrants.ContainsKey(permission.Securable.FullName + "|" + grant.Action))
						continue;
					Script script = NewScript(ScriptSection.Drop, int.MaxValue - 1, true);
					script.Append("REVOKE ");
					AppendPermission(script, grant.Action, securable, permission.Securable, " FROM ");
					script.AppendIf(grant.Mode == GrantMode.GrantWithGrantOption, " CASCADE");
				}
			}
		}

		/// <summary>
		/// The grantee is always NewObject's name, giving for example UPDATE ON OBJECT
		/// ::[sales].[Customer] TO [clerk].
		/// </summary>
		private void AppendPermission(Script script, GrantAction action, Synchronizer securableSynchronizer, ISecurable securable, string preposition)
		{
			script.Append(action.ToString().ToUpperInvariant());
			script.Append(" ON ");
			script.Append(securableSynchronizer.GetObjectTypeString());
			script.Append(securable.FullName);
			script.Append(preposition);
			script.AppendName(NewObject.Name);
		}

		protected override SynchronizerState GetStateAccordingAlterRealization()
		{
			return SynchronizerState.ReCreated;
		}

		internal override string GetObjectTypeString()
		{
			return "USER ::";
		}
	}
}
