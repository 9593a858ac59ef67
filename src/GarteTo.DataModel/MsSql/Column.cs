/*
 * Abstract column of a SQL Server table that records whether it accepts nulls and which table
 * holds it. Subclasses decide type equality, which column synchronizers use to tell an altered
 * column from an unchanged one.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;

using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql 
{
    public abstract class Column : ColumnBase
    {
        #region Declaration

        private bool allowNulls = true;
        private Table table;

        #endregion Declaration

        #region Properties

        public Table Table
        {
            get {return table;}
            
            // Only code in this assembly can attach the column to a table.
            internal set {table = value;}
        }
        
        [Category("Data definition")]
        [DefaultValue(true)]
        [XSerializable]
        public bool AllowNulls
        {
            get {return allowNulls;}
            set {allowNulls = value;}
        }

        #endregion

        #region Methods

        public abstract bool TypeEquals(Column other);

        public override string ToString()
        {
            return this.Name;
        }

        #endregion

    }

}
