using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GarteTo.DataModel;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// Represents collection of <see cref="Database"/>'s objects
	/// </summary>
	public sealed class DatabaseObjectCollection : Collection<DatabaseObject>
	{
		#region Constructors

		/// <summary>
		/// Every object added to the collection gets this database as its owner.
		/// </summary>
		internal DatabaseObjectCollection(Database parent)
		{
			this.parent = parent;
		}

		#endregion

		#region Variables

		private Database parent;

		#endregion

		#region Properties

		/// <summary>
		/// Получает компонент, к которому принадлежит коллекция
		/// </summary>
		public Database Parent { get { return parent; } }

		#endregion

		#region Methods

		#region Public methods

		/// <summary>
		/// Filters lazily by runtime type; modifying the collection during enumeration throws.
		/// </summary>
		public IEnumerable<T> GetElements<T>() where T : DatabaseObject
		{
			foreach (DatabaseObject element in this)
				if (element is T)
					yield return element as T;
		}

		/// <summary>
		/// Использует переданное имя для поиска объекта
		/// </summary>
		/// <typeparam name="T">
		/// Тип объекта базы данных
		/// </typeparam>
		/// <param name="name">
		/// Имя объекта
		/// </param>
		/// <returns>
		/// Если объект не найден возвращается <b>null</b>. 
		/// Иначе возвращает найденный элемент.
		/// </returns>
		public T GetElement<T>(string name) where T : DatabaseObject
		{
			// Returns the first match by exact, case-sensitive name; later duplicates are never
			// reached.
			foreach (T element in this.GetElements<T>())
				if (element.Name == name)
					return element;

			return null;
		}

		/// <summary>
		/// Возвращает объект базы данных по его имени
		/// </summary>
		/// <param name="name">
		/// Имя объекта
		/// </param>
		/// <returns>
		/// Если объект не найден возвращается <b>null</b>. 
		/// Иначае возвращает найденный элемент.
		/// </returns>
		public DatabaseObject this[string name]
		{
			// Searches across every object type and schema, so same-named objects in different
			// schemas return whichever comes first.
			get
			{
				foreach (DatabaseObject element in this)
					if (name == element.Name)
						return element;

				return null;
			}
		}

		/// <summary>
		/// Возвращает объект базы данных по его имени и схемы
		/// </summary>
		/// <param name="schemaName">
		/// Имя схемы
		/// </param>
		/// <param name="objectName">
		/// Имя объекта
		/// </param>
		/// <typeparam name="T">
		/// Тип объекта
		/// </typeparam>
		/// <returns>
		/// Если объект не найден возвращается <b>null</b>. 
		/// Иначае возвращает найденный элемент.
		/// </returns>
		public T GetObject<T>(string schemaName, string objectName) where T : SchemaObject
		{
			foreach (T element in this.GetElements<T>())
			{
				// A null or empty schema name matches the object name in any schema, returning the
				// first such object.
				if (String.IsNullOrEmpty(schemaName) && element.Name == objectName)
					return element;

				// Objects without a schema are skipped when a schema name is given.
				if (element.Schema != null && element.Schema.Name == schemaName && element.Name == objectName)
					return element;
			}

			return null;
		}

		#endregion

		#region Internal methods

		internal IEnumerable<ISchemaObject> GetISchemaObjects()
		{
			foreach (DatabaseObject element in this)
			{
				ISchemaObject schemaObj = element as ISchemaObject;
				if (schemaObj != null)
					yield return schemaObj;
			}
		}

		internal ISchemaObject GetISchemaObject(string schemaName, string objectName)
		{
			foreach (DatabaseObject element in this)
			{
				ISchemaObject schemaObj = element as ISchemaObject;
				// Objects without a schema are skipped, and unlike GetObject an empty schema name
				// does not act as a wildcard.
				if (schemaObj != null && schemaObj.Schema != null && schemaObj.Schema.Name == schemaName && schemaObj.Name == objectName)
					return schemaObj;
			}

			return null;
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Вставляет элемент по указанному индексу.
		/// </summary>
		/// <param name="index">
		/// Индекс элемента
		/// </param>
		/// <param name="item">
		/// Объект вставляемый в коллекцию
		/// </param>
		protected override void InsertItem(int index, DatabaseObject item)
		{
			// The owner is set only after the base insert succeeds, so a failed insert leaves the
			// item untouched.
			base.InsertItem(index, item);
			item.Database = this.parent;
		}

		/// <summary>
		/// Метод освобождает ресурсы, занимаемые элементом по индексу
		/// </summary>
		/// <param name="index">
		/// Индекс удаляемого элемента
		/// </param>
		protected override void RemoveItem(int index)
		{
			// The owner is cleared before removal because the item can no longer be reached by
			// index afterwards.
			this[index].Database = null;
			base.RemoveItem(index);
		}

		/// <summary>
		/// The replaced object loses this database as its owner and the new one gets it.
		/// </summary>
		protected override void SetItem(int index, DatabaseObject item)
		{
			this[index].Database = null;
			base.SetItem(index, item);
			item.Database = this.parent;
		}

		/// <summary>
		/// Every removed object loses this database as its owner.
		/// </summary>
		protected override void ClearItems()
		{
			foreach (DatabaseObject item in this)
				item.Database = null;
			base.ClearItems();
		}

		#endregion

		#endregion
	}
}
