/*
 * Base of every model element: a name, a system flag, declared dependencies and a dependence
 * number. SortByDependence numbers elements depth first, so each element gets a higher number than
 * everything it depends on, and inSort marks the walk in progress to catch cycles.
 * GetAllDependencies merges the schema of schema objects, the DependOn entries and subclass
 * logical dependencies, and subclasses supply sub-elements and sync options.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	public abstract class Element
	{
		private bool isSystem;
		private bool inSort;
		private string name = string.Empty;
		private DependencyCollection dependOn = new DependencyCollection();
		/// <summary>
		/// -1 means not yet numbered; a sort assigns numbers from 1 upward.
		/// </summary>
		private int dependenceOrder = -1;

		internal Element()
		{
		}

		internal abstract DatabaseSyncOptions Options
		{
			get;
		}

		[XSerializable]
		[Category("Data definition")]
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public virtual string FullName
		{
			get
			{
				return Name;
			}
		}

		[XSerializable]
		public DependencyCollection DependOn
		{
			get
			{
				return dependOn;
			}
		}

		internal int DependenceOrder
		{
			get
			{
				return dependenceOrder;
			}
		}

		[XSerializable]
		public bool IsSystem
		{
			get
			{
				return isSystem;
			}
			set
			{
				isSystem = value;
			}
		}

		/// <summary>
		/// Post-order walk: with A depending on B and number starting at 0, B gets 1 and A gets 2.
		/// The counter is shared by reference, so later roots continue the count. An already
		/// numbered element returns at once; meeting one still marked inSort means a dependency
		/// cycle.
		/// </summary>
		internal void SortByDependence(ref int number)
		{
			if (dependenceOrder != -1)
				return;
			if (inSort)
				throw ExceptionBuilder.RecurrentReference();
			inSort = true;
			foreach (Element element in GetAllDependencies())
			{
				// Skipping itself lets an element list itself as a dependency without raising the
				// cycle error.
				if (element != this)
					element.SortByDependence(ref number);
			}
			number = number + 1;
			dependenceOrder = number;
			inSort = false;
		}

		public override string ToString()
		{
			return name;
		}

		/// <summary>
		/// The base match is by name alone; it is used to pair a new object with its old version.
		/// </summary>
		public virtual bool RelatesTo(Element element)
		{
			return Name == element.Name;
		}

		/// <summary>
		/// Must run before a fresh sort, since SortByDependence skips any element already numbered;
		/// it also clears the mark that a sort stopped by a cycle left.
		/// </summary>
		internal void ResetDependenceOrder()
		{
			dependenceOrder = -1;
			inSort = false;
			foreach (Element element in GetSubElements())
				element.ResetDependenceOrder();
		}

		internal virtual IEnumerable<Element> GetSubElements()
		{
			yield break;
		}

		/// <summary>
		/// Schema first, then declared, then logical dependencies; repeats are not removed.
		/// </summary>
		internal IEnumerable<Element> GetAllDependencies()
		{
			if (this is ISchemaObject)
				yield return ((ISchemaObject)this).Schema;
			foreach (Dependency dependency in DependOn)
				yield return dependency.Element;
			foreach (Element element in GetLogicDependencies())
				yield return element;
		}

		internal virtual IEnumerable<Element> GetLogicDependencies()
		{
			yield break;
		}
	}
}
