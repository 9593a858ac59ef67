using GarteTo.DataModel.MsSql.Synchronizers;
using System.Windows.Forms.Design;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
    /// <summary>
    /// Первичный ключ
    /// </summary>
    /// <example>
    /// <code lang="CS">
    /// PrimaryKey pr = new PrimaryKey( "PK_Group", table );
    /// </code>
    /// </example>
    [Synchronizer(typeof(PrimaryKeySynchronizer))]
    public sealed class PrimaryKey : KeyConstraint
    {
        // for designer

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public PrimaryKey()
            : this(string.Empty, null)
        {
        }

        // for smart code

        /// <summary>
        /// Создание первичного ключа
        /// </summary>
        /// <param name="name">Имя</param>
        /// <param name="table">Таблица, которой принадлежит ключ</param>
        public PrimaryKey(string name, Table table)
            : base(name, table)
        {
        }
    }
}
