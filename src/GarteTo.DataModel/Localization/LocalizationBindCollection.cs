using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using GarteTo.DataModel.Localization.Design;

namespace GarteTo.DataModel.Localization
{
    /// <summary>
    /// Коллекция привязок к локализации
    /// </summary>
    [Editor(typeof(LocalizationBindingCollectionEditor), typeof(UITypeEditor))]
    [TypeConverter(typeof(LocalizationBindCollectionConverter))]
    [ExcludeDocumentation]
    public class LocalizationBindCollection : CollectionBase
    {
        /// <summary>
        /// Owning provider. The editor reads its localization file.
        /// </summary>
        private LocalizationProvider provider;
        /// <summary>
        /// Создает новую коллекцию привязок на основе другой коллекции
        /// </summary>
        /// <param name="provider">Родитель коллекции</param>
        /// <param name="items">Коллекция привязю</param>
        public LocalizationBindCollection(LocalizationProvider provider, IList items)
            : this(provider)
        {
            // Each item goes through Add, so a duplicate property name in items throws
            // ArgumentException partway through and leaves the earlier items added.
            foreach (LocalizationBind item in items)
            {
                this.Add(item);
            }
        }
        /// <summary>
        /// Создает новую пустую коллекцию
        /// </summary>
        /// <param name="provider">Родитель коллекции</param>
        public LocalizationBindCollection(LocalizationProvider provider)
        {
            this.provider = provider;
        }
        /// <summary>
        /// Провайдер локализации
        /// </summary>
        public LocalizationProvider Provider
        {
            get { return provider; }
        }
        private void CheckUniquePropertyName(LocalizationBind localizationBind)
        {
            CheckUniquePropertyName(localizationBind, null);
        }
        /// <summary>
        /// exclude lets a slot be replaced by an item with the same property name without that
        /// counting as a duplicate.
        /// </summary>
        private void CheckUniquePropertyName(LocalizationBind localizationBind, LocalizationBind exclude)
        {
            LocalizationBind bind = this.GetBindByPropertyName(localizationBind.ProperyName);
            // Reference comparison: the existing bind must be the excluded instance itself.
            if (bind != null && bind != exclude)
            {
                throw new ArgumentException(
                    "Collection must contain LocalizationBind object with unique name",
                    "localizationBind");
            }
        }
        /// <summary>
        /// Добавляет в коллекцию новый элемент 
        /// </summary>
        /// <param name="value">Привязка</param>
        /// <returns>Созданные привязки</returns>
        public LocalizationBind Add(LocalizationBind value)
        {
            CheckUniquePropertyName(value);
            this.List.Add(value);
            return value;
        }
        /// <summary>
        /// Добавляет в коллекцию несколько элементов
        /// </summary>
        /// <param name="values">Привязки</param>
        public void AddRange(LocalizationBind[] values)
        {
            // Stops at the first duplicate. Binds added before it stay in the collection.
            foreach (LocalizationBind bind in values)
            {
                this.Add(bind);
            }
        }
        /// <summary>
        /// Удаляет из коллекции указанный элемент
        /// </summary>
        /// <param name="value">Привязка</param>
        public void Remove(LocalizationBind value)
        {
            // Removing an item that is not present does nothing.
            if (this.Contains(value))
                this.List.Remove(value);
        }
        /// <summary>
        /// Вставляет в коллекцию новый элемент
        /// </summary>
        /// <param name="index">Вставляемая позиция</param>
        /// <param name="value">Вставляемый элемент</param>
        public void Insert(int index, LocalizationBind value)
        {
            // Uniqueness is checked before insertion. The index is validated by the underlying
            // list.
            CheckUniquePropertyName(value);
            this.List.Insert(index, value);
        }
        /// <summary>
        /// Определяет, содержит ли коллекция указанный элемент
        /// </summary>
        /// <param name="value">Привязка для поиска</param>
        /// <returns>Если привязки присутствует в коллекции, возвращает true</returns>
        public bool Contains(LocalizationBind value)
        {
            return this.List.Contains(value);
        }
        /// <summary>
        /// Возвращает позицию указанного элемента коллекции
        /// </summary>
        /// <param name="value">Привязка для поиска</param>
        /// <returns>Если элемента нет в коллекции, возвращает -1</returns>
        public int IndexOf(LocalizationBind value)
        {
            return this.List.IndexOf(value);
        }
        /// <summary>
        /// Возвращает или задает элемент коллекции по его позиции
        /// </summary>
        public LocalizationBind this[int index]
        {
            get { return this.List[index] as LocalizationBind; }
            set 
            {
                // The current item at this index is excluded, so reassigning a bind with the same
                // property name is allowed.
                CheckUniquePropertyName(value, this[index]);
                this.List[index] = value; 
            }
        }
        /// <summary>
        /// Возвращает привязку по имени свойства
        /// </summary>
        /// <param name="propertyName">Имя свойства</param>
        /// <returns>Если привязка не найдена, возвращает null</returns>
        public LocalizationBind GetBindByPropertyName(string propertyName)
        {
            // Linear search. The first match is returned, and at most one exists while every
            // change goes through the checked methods.
            foreach (LocalizationBind bind in this)
            {
                if (bind.ProperyName == propertyName)
                {
                    return bind;
                }
            }
            return null;
        }
    }
}
