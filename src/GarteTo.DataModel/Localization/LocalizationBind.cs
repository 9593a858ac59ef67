/*
 * An immutable record of one binding: the section and string name in the localization file, the
 * name of the bound property, and a default value. The binding editor stores the property's value
 * at the time of binding as that default. LocalizationBindConverter is attached as its type
 * converter.
 */
using System.ComponentModel;
using GarteTo.DataModel.Localization.Design;

namespace GarteTo.DataModel.Localization
{
	/// <summary>
	/// Binds a string property of a component to a string of the localization file.
	/// </summary>
	[ExcludeDocumentation]
	[TypeConverter(typeof(LocalizationBindConverter))]
	public class LocalizationBind
	{
		private string sectionName;
		private string stringName;
		private string properyName;
		private string defaultValue;

		public LocalizationBind(string sectionName, string stringName, string properyName, string defaultValue)
		{
			this.sectionName = sectionName;
			this.stringName = stringName;
			this.properyName = properyName;
			this.defaultValue = defaultValue;
		}

		public string SectionName
		{
			get { return sectionName; }
		}

		public string StringName
		{
			get { return stringName; }
		}

		public string ProperyName
		{
			get { return properyName; }
		}

		public string DefaultValue
		{
			get { return defaultValue; }
		}
	}
}
