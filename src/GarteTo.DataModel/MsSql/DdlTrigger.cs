/*
 * Models a DDL trigger as a name, its text and a disabled flag, plus an extended-property
 * collection created with the object. That collection has no setter, so callers fill it rather
 * than replace it. RelatesTo pairs triggers by name only.
 */
using System.ComponentModel;
using GarteTo.DataModel.MsSql.Synchronizers;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	[Synchronizer(typeof(DdlTriggerSynchronizer))]
	public sealed class DdlTrigger : DatabaseObject, ISupportExtendedProperties
	{
		public DdlTrigger()
		{
		}

		public DdlTrigger(string name)
		{
			Name = name;
		}

		private bool isDisabled = false;
		private string text = string.Empty;
		private ExtendedPropertyCollection extendedProperties = new ExtendedPropertyCollection();

		[DefaultValue("")]
		[Category("Data definition")]
		[XSerializable]
		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		[DefaultValue(false)]
		[XSerializable]
		public bool IsDisabled
		{
			get { return isDisabled; }
			set { isDisabled = value; }
		}

		#region Overrides и реализация интерфейсов

		public override bool RelatesTo(Element element)
		{
			DdlTrigger ddlTrigger = element as DdlTrigger;
			if (ddlTrigger == null)
				return false;

			// Ordinal, case-sensitive comparison: triggers whose names differ only in letter case
			// are unrelated, and Text and IsDisabled play no part.
			return Name == ddlTrigger.Name;
		}

		#endregion

		#region ISupportExtendedProperties Members

		[XSerializable]
		public ExtendedPropertyCollection ExtendedProperties
		{
			get { return extendedProperties; }
		}

		#endregion
	}

}
