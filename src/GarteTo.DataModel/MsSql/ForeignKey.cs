using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

using GarteTo.DataModel;
using GarteTo.DataModel.MsSql.Synchronizers;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// This class represents a table foreign key.
	/// </summary>
	[Synchronizer(typeof(ForeignKeySynchronizer))]
	public sealed class ForeignKey : Constraint
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ForeignKey"/> class.
		/// </summary>
		public ForeignKey() : this(string.Empty, null, null)
		{}

        /// <summary>
        /// Column collections are created once and exposed without setters, so they are never null.
        /// Columns and ForeignColumns are expected to pair up by position.
        /// </summary>
        private ColumnRefCollection columns = new ColumnRefCollection();
        private ColumnRefCollection foreignColumns = new ColumnRefCollection();

		/// <summary>
		/// Initializes a new instance of the <see cref="ForeignKey"/> class.
		/// </summary>
		/// <param name="name">Key name. It can be empty string, then key will be unnamed.</param>
		/// <param name="table">Table to which this key belongs.</param>
		/// <param name="foreignTable">Table which this key refers to.</param>
		public ForeignKey(string name, Table table, Table foreignTable) : base(name, table)
		{
			this.foreignTable = foreignTable;
		}

		#region Properties

		/// <summary>
		/// Gets columns which are parts of this foreign key constraint.
		/// </summary>
		/// <value><see cref="ColumnRefCollection"/></value>
		[Category("Data definition")]
		[XSerializable]
		public ColumnRefCollection Columns
		{
			get {return this.columns;}
		}

		/// <summary>
		/// Gets or sets the foreign table.
		/// </summary>
		/// <value>The foreign table.</value>
		[XSerializable(ReferencePersistMode.Reference)]
		[Category("Data definition")]
		public Table ForeignTable
		{
			get {return this.foreignTable;}
			set {this.foreignTable = value;}
		}

		/// <summary>Gets columns of the foreign table which have relation to this constraint.</summary>
		/// <value><see cref="ColumnRefCollection"/></value>
		[Category("Data definition")]
		[XSerializable]
		public ColumnRefCollection ForeignColumns
		{
			get {return this.foreignColumns;}
		}

		/// <summary>Determines action performed on the foreign table
		/// when the update operation is performed.</summary>
		/// <value>Action.</value>
		[DefaultValue(DataModel.MsSql.ForeignKeyAction.NoAction)]
        [XSerializable]
        [Category("Constraint options")]
		public ForeignKeyAction UpdateAction
		{
			get { return this.updateAction; }
			set { this.updateAction = value; }
		}

		/// <summary>Determines action performed the foreign table
		/// when the delete operation is performed.</summary>
		/// <value>Action.</value>
		[XSerializable]
        [Category("Constraint options")]
        [DefaultValue(DataModel.MsSql.ForeignKeyAction.NoAction)]
        public ForeignKeyAction DeleteAction
		{
			get { return this.deleteAction; }
			set { this.deleteAction = value; }
		}

		#endregion //Properties

        /// <summary>
        /// Dependencies decide script order: this key is emitted only after its own table and
        /// columns and the referenced table and columns exist.
        /// </summary>
        internal override IEnumerable<Element> GetLogicDependencies()
        {
            yield return Table;

            foreach (ColumnRef cref in Columns)
                yield return cref.Column;

            // ForeignTable is yielded even when it is null, for example after the parameterless
            // constructor, so consumers must tolerate a null dependency.
            yield return ForeignTable;

            foreach (ColumnRef cref in ForeignColumns)
                yield return cref.Column;

            // скрипт должен выполняться после скрипта таблицы, на которую мы ссылаемся (причина: FindForeignKey, см SupressSchemaBinding)
            foreach (KeyConstraint keyRef in Database.Objects.GetElements<KeyConstraint>())
            {
                // Every key constraint on the referenced table is a dependency, not just the one
                // that matches ForeignColumns. This way the unique or primary key the reference
                // relies on is scripted first.
                if (keyRef.Table != ForeignTable) continue;

                yield return keyRef;
            }
        }

        private Table foreignTable;
        private ForeignKeyAction updateAction;
        private ForeignKeyAction deleteAction;
    }
}
