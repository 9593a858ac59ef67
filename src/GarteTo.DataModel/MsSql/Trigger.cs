/*
 * Models a database trigger as a DatabaseObject attached to a table, holding its definition text
 * and extended properties. The Synchronizer attribute ties it to TriggerSynchronizer, and
 * XSerializable marks the persisted properties, with the table persisted in Reference mode. Its
 * schema is taken from its table, and the table is its only logic dependency.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using GarteTo.DataModel.Serialization;
using GarteTo.DataModel.MsSql.Synchronizers;

namespace GarteTo.DataModel.MsSql
{
	[Synchronizer(typeof(TriggerSynchronizer))]
	public sealed class Trigger : DatabaseObject, ISchemaObject, ISupportExtendedProperties 
	{
		private TableBase table;
		private string text = string.Empty;
		private ExtendedPropertyCollection extendedProperties = new ExtendedPropertyCollection();

		public Trigger() : this(String.Empty, null) {}

		public Trigger(string name, Table table) 
		{
			Name = name;
			this.table = table;
		}
		
		[XSerializable(ReferencePersistMode.Reference)]
		public TableBase Table 
		{
			get { return table; }
			set { table = value; }
		}

		[XSerializable, DefaultValue(""), Category("Data definition")]
		public string Text 
		{
			get { return text; }
			set { text = value; }
		}

		public Schema Schema 
		{
			get { return Table.Schema; }
		}

		public override bool RelatesTo(Element element) {
			Trigger relatedTrigger = element as Trigger;
			
			if(null == relatedTrigger) {
				return false;
			}

			// Two triggers relate when their names match exactly and their tables relate, so a
			// same-named trigger on an unrelated table does not.
			return Name == relatedTrigger.Name && Table.RelatesTo(relatedTrigger.Table);
		}

		internal override IEnumerable<Element> GetLogicDependencies() { 
			yield return Table;
		}
		
		[XSerializable]
		public ExtendedPropertyCollection ExtendedProperties 
		{
			get { return extendedProperties; }
		}
	}
}
