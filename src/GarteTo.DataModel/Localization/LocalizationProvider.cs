using System.ComponentModel;

namespace GarteTo.DataModel.Localization
{
	/// <summary>
	/// A component that names the localization file its bindings use.
	/// </summary>
	[ExcludeDocumentation]
	public class LocalizationProvider : Component
	{
		private string localizationFile;

		[DefaultValue(null)]
		public string LocalizationFile
		{
			get { return localizationFile; }
			set { localizationFile = value; }
		}
	}
}
