using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
	/// <summary>
	/// Compares a new database model with an old one and writes the ordered T-SQL script that
	/// turns the old database into the new one. Either model may be null.
	/// </summary>
	public sealed class DatabaseSynchronizer
	{
		private readonly Database newDatabase;
		private readonly Database oldDatabase;
		private readonly List<Synchronizer> synchronizers = new List<Synchronizer>();
		private readonly List<Script> scripts = new List<Script>();
		internal Dictionary<Element, Synchronizer> newBuilders = new Dictionary<Element, Synchronizer>();
		internal Dictionary<Element, Synchronizer> oldBuilders = new Dictionary<Element, Synchronizer>();

		/// <summary>
		/// Set by a schema whose old owner is dropped or re-created: the script then creates the
		/// temporary user that holds the schema meanwhile, and drops it at the end.
		/// </summary>
		internal bool TemporaryUserNeeded;

		/// <summary>
		/// Raised after the objects are compared and before scripts are built.
		/// </summary>
		public event EventHandler<DatabaseUpdatingEventArgs> DatabaseUpdating;

		/// <summary>
		/// Raised for each script, in the order the scripts run.
		/// </summary>
		public event EventHandler<ScriptExecuteEventArgs> ScriptExecute;

		public DatabaseSynchronizer(Database newDatabase, Database oldDatabase)
		{
			this.newDatabase = newDatabase;
			this.oldDatabase = oldDatabase;
		}

		public DatabaseSyncOptions Options
		{
			get { return newDatabase != null ? newDatabase.SyncOptions : new DatabaseSyncOptions(); }
		}

		public ReadOnlyCollection<Synchronizer> Synchronizers
		{
			get { return synchronizers.AsReadOnly(); }
		}

		internal List<Script> Scripts
		{
			get { return scripts; }
		}

		/// <summary>
		/// The list the synchronizers of sub-elements, such as columns, are added to.
		/// </summary>
		internal List<Synchronizer> SynchronizerList
		{
			get { return synchronizers; }
		}

		internal Synchronizer GetCorrespondingBuilder(Element element)
		{
			Synchronizer synchronizer;
			if (newBuilders.TryGetValue(element, out synchronizer) || oldBuilders.TryGetValue(element, out synchronizer))
				return synchronizer;
			return null;
		}

		/// <summary>
		/// Writes the script; returns an empty string when an AbortUpdateException ends the run.
		/// </summary>
		public string Synchronize()
		{
			synchronizers.Clear();
			scripts.Clear();
			newBuilders.Clear();
			oldBuilders.Clear();
			TemporaryUserNeeded = false;

			// One counter over the old model, then the new one, so new elements sort after old.
			int number = 0;
			foreach (Database database in new Database[] { oldDatabase, newDatabase })
			{
				List<Element> elements = GetElements(database);
				foreach (Element element in elements)
					element.ResetDependenceOrder();
				foreach (Element element in elements)
					element.SortByDependence(ref number);
			}

			Synchronizer.CreateSynchronizers<DatabaseObject>(this, synchronizers,
				newDatabase != null ? newDatabase.Objects : null,
				oldDatabase != null ? oldDatabase.Objects : null, newBuilders, oldBuilders);
			foreach (Synchronizer synchronizer in synchronizers)
				synchronizer.CompareObjects();
			foreach (Synchronizer synchronizer in synchronizers)
				synchronizer.Prepare();

			try
			{
				if (DatabaseUpdating != null)
					DatabaseUpdating(this, new DatabaseUpdatingEventArgs(this));
			}
			catch (AbortUpdateException)
			{
				return string.Empty;
			}

			foreach (Synchronizer synchronizer in synchronizers)
				if (synchronizer.NeedSynchronizing)
					synchronizer.BuildScripts();
			foreach (Synchronizer synchronizer in synchronizers)
				synchronizer.SynchronizeExtendedProperties(synchronizer.NeedSynchronizing);

			if (TemporaryUserNeeded)
			{
				scripts.Add(ScriptFactory.CreateTemporaryUser());
				scripts.Add(ScriptFactory.DropTemporaryUser());
			}
			if (Options.DisableDdlTriggers && newDatabase != null && scripts.Any(s => s.GetText().Length > 0))
			{
				scripts.Add(ScriptFactory.DisableAllDdlTriggers());
				foreach (DdlTrigger trigger in newDatabase.Objects.GetElements<DdlTrigger>())
					if (!trigger.IsDisabled)
						scripts.Add(ScriptFactory.EnableDdlTrigger(trigger.Name));
			}

			StringBuilder result = new StringBuilder();
			IEnumerable<Script> ordered = scripts.Where(s => s.GetText().Length > 0)
				.OrderBy(s => s.Section).ThenBy(s => s.ReversedSort ? -(long)s.Index : s.Index);
			foreach (Script script in ordered)
			{
				if (ScriptExecute != null)
					ScriptExecute(this, new ScriptExecuteEventArgs(script.GetText()));
				result.Append(script.GetText()).Append(Environment.NewLine).Append("GO").Append(Environment.NewLine);
			}
			return result.ToString();
		}

		private static List<Element> GetElements(Database database)
		{
			List<Element> elements = new List<Element>();
			if (database != null)
				foreach (DatabaseObject obj in database.Objects)
					AddElement(elements, obj);
			return elements;
		}

		private static void AddElement(List<Element> elements, Element element)
		{
			elements.Add(element);
			foreach (Element subElement in element.GetSubElements())
				AddElement(elements, subElement);
		}
	}
}
