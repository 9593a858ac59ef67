/*
 * Common flow for synchronizers whose subclasses supply equality and the create, drop and alter
 * scripts. CompareObjects sets State, Prepare turns State into an Action, and BuildScripts emits
 * the scripts for that Action, so they must be called in that order.
 */
using System;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
	internal abstract class StandardSynchronizer<T> : Synchronizer<T> where T : Element
	{
		internal abstract bool IsObjectEquals();
		internal abstract void BuildCreateScript();
		internal abstract void BuildDropScript();
		internal abstract void BuildAlterScript();

		internal override void CompareObjects()
		{
			if (NewObject == null)
			{
				State = SynchronizerState.Droped;
				return;
			}
			if (OldObject == null)
			{
				State = SynchronizerState.Created;
				return;
			}
			if (IsObjectEquals())
			{
				State = SynchronizerState.Equals;
				return;
			}
			State = GetStateAccordingAlterRealization();
		}

		internal override SynchronizerAction PrepareCore()
		{
			switch (State)
			{
				case SynchronizerState.Created:
					return SynchronizerAction.Create;
				case SynchronizerState.Droped:
					return SynchronizerAction.Drop;
				case SynchronizerState.Altered:
					return SynchronizerAction.Alter;
				case SynchronizerState.ReCreated:
					return SynchronizerAction.ReCreate;
				// Equal objects are still re-created when any non-schema dependency plans an
				// action.
				default:
					if (ShouldReCreate())
						return SynchronizerAction.ReCreate;
					return SynchronizerAction.None;
			}
		}

		/// <summary>
		/// Preparing each dependency may recurse through its own dependencies; a cycle raises the
		/// error through the guard in Prepare.
		/// </summary>
		internal bool ShouldReCreate()
		{
			if (NewObject != null)
			{
				foreach (Element element in NewObject.GetAllDependencies())
				{
					Synchronizer synchronizer = DatabaseBuilder.GetCorrespondingBuilder(element);
					SynchronizerAction action = synchronizer.Prepare();
					if (!(synchronizer is SchemaSynchronizer) && action != SynchronizerAction.None)
						return true;
				}
			}
			return false;
		}

		internal override void BuildScripts()
		{
			switch (Action)
			{
				case SynchronizerAction.Create:
					// System objects get no create or drop script, but Alter runs even for them.
					if (!NewObject.IsSystem)
						BuildCreateScript();
					break;
				case SynchronizerAction.Drop:
					if (!OldObject.IsSystem)
						BuildDropScript();
					break;
				case SynchronizerAction.Alter:
					BuildAlterScript();
					break;
				case SynchronizerAction.ReCreate:
					if (!NewObject.IsSystem)
					{
						BuildCreateScript();
						BuildDropScript();
					}
					break;
			}
		}
	}
}
