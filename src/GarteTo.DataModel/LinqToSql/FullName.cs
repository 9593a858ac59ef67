using GarteTo.DataModel.LinqToSql;
using System;
using System.Linq;
using System.Windows.Forms;

namespace GarteTo.DataModel.LinqToSql
{
    /// <summary>
    /// описывает полное имя объекта.
    /// </summary>
    public struct FullName
    {
        /// <summary>
        /// a default-constructed struct leaves both names null, not empty.
        /// </summary>
        private string schemaName;

        /// <summary>
        /// именя схемы БД. Может иметь значение <see cref="string.Empty"/>.
        /// </summary>
        public string SchemaName
        {
            get { return schemaName; }
        }

        private string objectName;

        /// <summary>
        /// имя объекта БД.
        /// </summary>
        public string ObjectName
        {
            get { return objectName; }
        }
        /// <summary>
        /// инициализирует новый экземпляр структуры.
        /// </summary>
        public FullName(string name)
        {
            // a null name throws here, since Contains is called on it.
            if (name.Contains("."))
            {
                // splits at the first dot only, so "[dbo].[Orders]" gives "dbo" and "Orders",
                // while "a.b.c" gives "a" and "b.c"; trim removes spaces and brackets at the ends
                // only.
                this.schemaName = name.Substring(0, name.IndexOf(".")).Trim(' ', '[', ']');
                this.objectName = name.Substring(name.IndexOf(".") + 1).Trim(' ', '[', ']');
            }
            else
            {
                this.schemaName = string.Empty;
                this.objectName = name.Trim(' ', '[', ']');
            }
        }
    }
}
