using GarteTo.DataModel.MsSql.Synchronizers;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
    /// <summary>
    /// Объект, представляющий синоним к таблице или представлению
    /// </summary>
    /// <example>
    /// <code lang="CS">
    /// Synonym synonym = new Synonym();
    /// synonym.BaseObjectName = "Companies";
    /// database.Synonyms.Add( "Comp", synonym );
    /// </code>
    /// </example>
    [Synchronizer(typeof(SynonymSynchronizer))]
    public sealed class Synonym : SchemaObject
    {
        // for designer

        /// <summary>
        /// Создание синонима
        /// </summary>
        public Synonym()
            : this(string.Empty)
        {
        }

        #region Private Fields

        /// <summary>
        /// Starts empty so a designer-created synonym never holds a null base name until one is
        /// assigned.
        /// </summary>
        private string baseObjectName = string.Empty;

        #endregion

        // for smart code

        /// <summary>
        /// Создание синонима
        /// </summary>
        /// <param name="name">Имя</param>
        public Synonym( string name )
        {
            // Only the name is set; the base object is assigned separately through BaseObjectName,
            // as the example shows.
            Name = name;
        }

        /// <summary>
        /// Имя объекта, на который указывает синоним
        /// </summary>
        [XSerializable]
        public string BaseObjectName
        {
            get
            {
                return baseObjectName;
            }
            // Any string is accepted as given, including null or a name that does not exist in the
            // database.
            set
            {
                baseObjectName = value;
            }
        }
    }
}
