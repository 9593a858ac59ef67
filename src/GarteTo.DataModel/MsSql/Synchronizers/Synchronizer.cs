/*
 * Pairs a new and an old version of one model element, decides what must change and collects the
 * SQL scripts for it. CreateSynchronizers builds one synchronizer for each new object, matched to
 * an old one by runtime type and RelatesTo, plus one for each unmatched old object. Subclasses set
 * State in CompareObjects and choose an Action in PrepareCore, and Prepare caches that Action.
 * Each script made through NewScript goes both into this synchronizer's list and into the root
 * DatabaseSynchronizer's list. Extended properties are diffed into add, update and drop calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace GarteTo.DataModel.MsSql.Synchronizers
{
	public abstract class Synchronizer
	{
		private DatabaseSynchronizer databaseBuilder;
		private Element newObject;
		private Element oldObject;
		private SynchronizerState state;
		private SynchronizerAction action;
		/// <summary>
		/// is_prepared means Action is cached; is_preparing marks a Prepare in progress, so
		/// re-entering it is treated as a cycle.
		/// </summary>
		private bool is_prepared;
		private bool is_preparing;
		private bool needSynchronizing = true;
		/// <summary>
		/// Holds only the scripts made by this synchronizer; the same objects are also added to
		/// DatabaseBuilder.Scripts.
		/// </summary>
		private List<Script> scripts = new List<Script>();

		internal abstract void CompareObjects();
		internal abstract void BuildScripts();
		internal abstract SynchronizerAction PrepareCore();
		protected abstract SynchronizerState GetStateAccordingAlterRealization();

		/// <summary>
		/// Either element may be null: a null new object means the element is being dropped, and a
		/// null old object means it is new.
		/// </summary>
		public virtual void Init(DatabaseSynchronizer databaseBuilder, Element newObject, Element oldObject)
		{
			this.databaseBuilder = databaseBuilder;
			this.newObject = newObject;
			this.oldObject = oldObject;
		}

		public DatabaseSynchronizer DatabaseBuilder
		{
			get
			{
				return databaseBuilder;
			}
		}

		public Element NewObject
		{
			get
			{
				return newObject;
			}
		}

		public Element OldObject
		{
			get
			{
				return oldObject;
			}
		}

		public SynchronizerState State
		{
			get
			{
				return state;
			}
			internal set
			{
				state = value;
			}
		}

		public SynchronizerAction Action
		{
			get
			{
				return action;
			}
		}

		public bool NeedSynchronizing
		{
			get
			{
				return needSynchronizing;
			}
			set
			{
				needSynchronizing = value;
			}
		}

		internal List<Script> Scripts
		{
			get
			{
				return scripts;
			}
		}

		public string ScriptsText
		{
			get
			{
				return GetScriptsText();
			}
		}

		/// <summary>
		/// Runs PrepareCore once and returns the cached Action after that. Calling it again while
		/// PrepareCore is still running throws the recurrent-reference error.
		/// </summary>
		internal SynchronizerAction Prepare()
		{
			if (is_prepared)
				return action;
			if (is_preparing)
				throw ExceptionBuilder.RecurrentReference();
			is_preparing = true;
			action = PrepareCore();
			is_prepared = true;
			is_preparing = false;
			return action;
		}

		/// <summary>
		/// Registers the script with the root builder and with this synchronizer. Every caller in
		/// this code passes an element's DependenceOrder as the index.
		/// </summary>
		internal Script NewScript(ScriptSection section, int index, bool reversedSort)
		{
			Script script = new Script(section, index, reversedSort);
			DatabaseBuilder.Scripts.Add(script);
			Scripts.Add(script);
			return script;
		}

		/// <summary>
		/// Create scripts use forward order, keyed by the element's dependence number.
		/// </summary>
		internal Script NewCreateScript(Element element)
		{
			return NewScript(ScriptSection.Create, element.DependenceOrder, false);
		}

		/// <summary>
		/// Drop scripts set the reversed flag, keyed by the element's dependence number.
		/// </summary>
		internal Script NewDropScript(Element element)
		{
			return NewScript(ScriptSection.Drop, element.DependenceOrder, true);
		}

		/// <summary>
		/// The synchronizer type comes from the element type's SynchronizerAttribute and must have
		/// a parameterless constructor for Activator.
		/// </summary>
		internal static Synchronizer CreateSynchronizer(Element obj)
		{
			return Activator.CreateInstance(SynchronizerAttribute.GetSynchronizerType(obj.GetType())) as Synchronizer;
		}

		/// <summary>
		/// First pass: each new object gets a synchronizer, paired with the first old object of the
		/// same runtime type that it RelatesTo. Second pass: old objects left unpaired get a
		/// synchronizer with a null new object. Example: new {A, B} and old {B, C} give A created,
		/// B paired and C alone. Dictionary.Add throws ArgumentException if two new objects pair
		/// with the same old object.
		/// </summary>
		internal static void CreateSynchronizers<T>(DatabaseSynchronizer rootBuilder, IList builders, IList<T> newObjects, IList<T> oldObjects, Dictionary<Element, Synchronizer> newBuilders, Dictionary<Element, Synchronizer> oldBuilders) where T : Element
		{
			if (newObjects != null)
			{
				foreach (T item in newObjects)
				{
					Element newObject = item;
					Element oldObject = FindOldObject<T>(oldObjects, newObject);
					Synchronizer synchronizer = CreateSynchronizer(newObject);
					synchronizer.Init(rootBuilder, newObject, oldObject);
					builders.Add(synchronizer);
					newBuilders.Add(newObject, synchronizer);
					if (oldObject != null)
						oldBuilders.Add(oldObject, synchronizer);
				}
			}
			if (oldObjects != null)
			{
				foreach (T item in oldObjects)
				{
					Element oldObject = item;
					if (!oldBuilders.ContainsKey(oldObject))
					{
						Synchronizer synchronizer = CreateSynchronizer(oldObject);
						synchronizer.Init(rootBuilder, null, oldObject);
						builders.Add(synchronizer);
						oldBuilders.Add(oldObject, synchronizer);
					}
				}
			}
		}

		internal static void CreateSynchronizers<T>(DatabaseSynchronizer rootBuilder, IList builders, IList<T> newObjects, IList<T> oldObjects) where T : Element
		{
			Dictionary<Element, Synchronizer> newBuilders = new Dictionary<Element, Synchronizer>();
			Dictionary<Element, Synchronizer> oldBuilders = new Dictionary<Element, Synchronizer>();
			CreateSynchronizers<T>(rootBuilder, builders, newObjects, oldObjects, newBuilders, oldBuilders);
		}

		/// <summary>
		/// A linear scan where the first match wins; a null list yields no match.
		/// </summary>
		private static Element FindOldObject<T>(IList<T> oldElements, Element obj) where T : Element
		{
			if (oldElements != null)
			{
				foreach (T item in oldElements)
				{
					Element oldElement = item;
					if (obj.GetType() == oldElement.GetType() && obj.RelatesTo(oldElement))
						return oldElement;
				}
			}
			return null;
		}

		/// <summary>
		/// Two null schemas count as equal and a single null as different; otherwise the schema
		/// names decide.
		/// </summary>
		internal bool CompareSchemas(SchemaObject obj1, SchemaObject obj2)
		{
			if (obj1.Schema == null && obj2.Schema == null)
				return true;
			if (obj1.Schema == null || obj2.Schema == null)
				return false;
			return obj1.Schema.Name == obj2.Schema.Name;
		}

		/// <summary>
		/// Order-sensitive: [a, b] and [b, a] differ.
		/// </summary>
		internal bool IsColumnsRefEquals(ColumnRefCollection columns1, ColumnRefCollection columns2)
		{
			if (columns1.Count != columns2.Count)
				return false;
			for (int i = 0; i < columns1.Count; i++)
			{
				if (columns1[i].Column.Name != columns2[i].Column.Name)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Each position's sort order must match as well as its column name.
		/// </summary>
		internal bool IsIndexColumnsEquals(IndexColumnCollection columns1, IndexColumnCollection columns2)
		{
			if (columns1.Count != columns2.Count)
				return false;
			for (int i = 0; i < columns1.Count; i++)
			{
				if (columns1[i].Column.Name != columns2[i].Column.Name || columns1[i].Order != columns2[i].Order)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Position by position, the names, the types under DataTypeEquals and the default values
		/// must all agree.
		/// </summary>
		internal bool IsParametersEquals(ParameterBaseCollection params1, ParameterBaseCollection params2)
		{
			if (params1.Count != params2.Count)
				return false;
			for (int i = 0; i < params1.Count; i++)
			{
				if (params1[i].Name != params2[i].Name
					|| !params1[i].Type.DataTypeEquals(params2[i].Type)
					|| ((InParameter)params1[i]).DefaultValue != ((InParameter)params2[i]).DefaultValue)
					return false;
			}
			return true;
		}

		/// <summary>
		/// With needSynchronize set, a dropped object drops its old properties unless it is an
		/// XmlIndex, and a new or re-created object adds all its new ones. Otherwise the two sets
		/// are diffed by name: old {A=1, B=2} against new {A=3, C=4} updates A, adds C and drops B.
		/// Without needSynchronize, a re-created object that exists on both sides re-adds its old
		/// properties with isNewObject false.
		/// </summary>
		internal virtual void SynchronizeExtendedProperties(bool needSynchronize)
		{
			if (!(NewObject is ISupportExtendedProperties) && !(OldObject is ISupportExtendedProperties))
				return;
			ISupportExtendedProperties newProperties = NewObject as ISupportExtendedProperties;
			ISupportExtendedProperties oldProperties = OldObject as ISupportExtendedProperties;
			if (needSynchronize)
			{
				if (NewObject == null)
				{
					if (!(OldObject is XmlIndex))
					{
						foreach (ExtendedProperty property in oldProperties.ExtendedProperties)
							DropExtendedProperty(property);
					}
				}
				else if (OldObject == null)
				{
					foreach (ExtendedProperty property in newProperties.ExtendedProperties)
						CreateExtendedProperty(property, true);
				}
				else if (State == SynchronizerState.ReCreated || Action == SynchronizerAction.ReCreate)
				{
					foreach (ExtendedProperty property in newProperties.ExtendedProperties)
						CreateExtendedProperty(property, true);
				}
				else
				{
					foreach (ExtendedProperty property in newProperties.ExtendedProperties)
					{
						// A null from the name lookup is taken as absent, so the property is
						// added.
						if (oldProperties.ExtendedProperties[property.Name] != null)
						{
							if (property.Value != oldProperties.ExtendedProperties[property.Name].Value)
								UpdateExtendedProperty(property);
						}
						else
						{
							CreateExtendedProperty(property, true);
						}
					}
					foreach (ExtendedProperty property in oldProperties.ExtendedProperties)
					{
						if (newProperties.ExtendedProperties[property.Name] == null)
							DropExtendedProperty(property);
					}
				}
			}
			else if (oldProperties != null && newProperties != null)
			{
				if (State == SynchronizerState.ReCreated || Action == SynchronizerAction.ReCreate)
				{
					foreach (ExtendedProperty property in oldProperties.ExtendedProperties)
						CreateExtendedProperty(property, false);
				}
			}
		}

		private void CreateExtendedProperty(ExtendedProperty property, bool isNewObject)
		{
			Script script = NewScript(ScriptSection.Create, property.DependenceOrder, false);
			script.Append("EXEC sys.sp_addextendedproperty ");
			script.Append("@name = N'");
			script.Append(property.Name.Replace("'", "''"));
			script.Append("', @value = N'");
			script.Append(property.Value.Replace("'", "''"));
			script.Append("', ");
			script.Append(GetExtendedPropertyDefinition(isNewObject));
		}

		/// <summary>
		/// A drop needs only the name and a level clause, built with isNewObject false.
		/// </summary>
		private void DropExtendedProperty(ExtendedProperty property)
		{
			Script script = NewScript(ScriptSection.Drop, property.DependenceOrder, true);
			script.Append("EXEC sys.sp_dropextendedproperty ");
			script.Append("@name = N'");
			script.Append(property.Name.Replace("'", "''"));
			script.Append("', ");
			script.Append(GetExtendedPropertyDefinition(false));
		}

		/// <summary>
		/// Same layout as an add, but calls sys.sp_updateextendedproperty.
		/// </summary>
		private void UpdateExtendedProperty(ExtendedProperty property)
		{
			Script script = NewScript(ScriptSection.Drop, property.DependenceOrder, true);
			script.Append("EXEC sys.sp_updateextendedproperty ");
			script.Append("@name = N'");
			script.Append(property.Name.Replace("'", "''"));
			script.Append("', @value = N'");
			script.Append(property.Value.Replace("'", "''"));
			script.Append("', ");
			script.Append(GetExtendedPropertyDefinition(true));
		}

		/// <summary>
		/// Drops every extended property of the old object when that object supports them.
		/// </summary>
		internal void DropAllExtendedProperties()
		{
			if (OldObject is ISupportExtendedProperties)
			{
				foreach (ExtendedProperty property in ((ISupportExtendedProperties)OldObject).ExtendedProperties)
					DropExtendedProperty(property);
			}
		}

		/// <summary>
		/// The base returns an empty string, which leaves the procedure call without level
		/// arguments; subclasses supply them.
		/// </summary>
		internal virtual string GetExtendedPropertyDefinition(bool isNewObject)
		{
			return string.Empty;
		}

		/// <summary>
		/// The extended-property levels of an object in a schema, quotes doubled.
		/// </summary>
		internal static string GetSchemaLevels(string schemaName, string objectType, string objectName)
		{
			// For schema dbo, type TABLE and name O'Hare this gives @level0type = N'SCHEMA',
			// @level0name = N'dbo', @level1type = N'TABLE', @level1name = N'O''Hare'.
			return "@level0type = N'SCHEMA', @level0name = N'" + schemaName.Replace("'", "''") +
				"', @level1type = N'" + objectType + "', @level1name = N'" + objectName.Replace("'", "''") + "'";
		}

		internal virtual string GetObjectTypeString()
		{
			return string.Empty;
		}

		/// <summary>
		/// Joins each script's text in creation order with a line break between, none before the
		/// first or after the last.
		/// </summary>
		protected virtual string GetScriptsText()
		{
			StringBuilder builder = new StringBuilder();
			foreach (Script script in Scripts)
			{
				if (builder.Length > 0)
					builder.AppendLine();
				builder.Append(script.GetText());
			}
			return builder.ToString();
		}
	}

	/// <summary>
	/// Typed views of the two elements; an element that does not fit T yields null rather than an
	/// exception.
	/// </summary>
	internal abstract class Synchronizer<T> : Synchronizer where T : Element
	{
		public new T NewObject
		{
			get
			{
				return base.NewObject as T;
			}
		}

		public new T OldObject
		{
			get
			{
				return base.OldObject as T;
			}
		}
	}
}
