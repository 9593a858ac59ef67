using System.Collections.ObjectModel;

namespace GarteTo.DataModel.MsSql
{
    /// <summary>
    /// Коллекция RuleDefaultObject
    /// </summary>
    /// <remarks>
    /// Класс представляет строго типизированную коллекцию RuleDefaultObject.
    /// </remarks>
    public sealed class RuleDefaultObjectCollection : Collection<RuleDefaultObject>
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        internal RuleDefaultObjectCollection()
        {
        }

        /// <summary>
        /// Доступ к объекту по его имени
        /// </summary>
        /// <param name="name">Имя объекта</param>
        /// <value>Объект RuleDefaultObject</value>
        /// <returns>Объект RuleDefaultObject или null, если объекта с именем name не существует в коллекции</returns>
        public RuleDefaultObject this[ string name ]
        {
            get
            {
                // Linear search matching the item's Obj by FullName; the first match is returned,
                // so duplicates after it are unreachable by name.
                foreach ( RuleDefaultObject o in Items )
                {
                    // Obj must be an Element; any other value gives null and this throws.
                    if ( ( o.Obj as Element ).FullName == name )
                    {
                        return o;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Отпределяет, совпадают ли коллекции
        /// </summary>
        /// <param name="collection">Сравниваемая коллекция</param>
        /// <returns>true - коллекции совпадают</returns>
        public bool IsEqualsTo( RuleDefaultObjectCollection collection )
        {
            // Collections are equal when every name in each side is found in the other; order and
            // counts are ignored, so duplicates of one name do not make them differ.
            foreach ( RuleDefaultObject rdo in Items )
            {
                // A null collection argument throws here unless this collection is empty.
                if ( collection[ ( rdo.Obj as Element ).FullName ] == null )
                {
                    return false;
                }
            }
            foreach ( RuleDefaultObject rdo in collection )
            {
                if ( this[ ( rdo.Obj as Element ).FullName ] == null )
                {
                    return false;
                }
            }
            return true;
        }

    }
}
