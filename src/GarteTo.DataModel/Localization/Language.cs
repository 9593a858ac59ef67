/*
 * Holds the localized strings of one language, read once from an XML file by the constructor and
 * looked up by section name and string name. A lookup falls back to the caller's default value
 * when the section or the string is missing. The static CurrentLanguage is created on first read
 * from a file path kept in the registry through RegistryAccessor, and setting it writes that path
 * back.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace GarteTo.DataModel.Localization
{
	/// <summary>
	/// The strings of one language, loaded from a localization file:
	/// &lt;localization&gt;&lt;section name="..."&gt;&lt;string name="..."&gt;text&lt;/string&gt;&lt;/section&gt;&lt;/localization&gt;
	/// </summary>
	[ExcludeDocumentation]
	public class Language : ILanguage
	{
		private const string currentLanguageKey = "CurrentLanguage";
		private static Language currentLanguage;
		private readonly string fileName;
		/// <summary>
		/// Outer key: section name. Inner key: string name, mapped to its text.
		/// </summary>
		private readonly Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>();

		/// <summary>
		/// A language with no strings.
		/// </summary>
		public Language()
		{
		}

		public Language(string fileName)
		{
			this.fileName = fileName;
			try
			{
				XmlDocument document = new XmlDocument();
				// Any error while loading or reading, including a wrong root element, is caught
				// below and wrapped in a LocalizationException that keeps the original as its
				// inner exception.
				document.Load(fileName);
				if (document.DocumentElement.Name != "localization")
					throw new XmlException("The root element must be localization.");
				foreach (XmlElement section in document.DocumentElement.SelectNodes("section"))
				{
					Dictionary<string, string> strings = new Dictionary<string, string>();
					foreach (XmlElement item in section.SelectNodes("string"))
						strings[item.GetAttribute("name")] = item.InnerText;
					sections[section.GetAttribute("name")] = strings;
				}
			}
			catch (Exception exception)
			{
				throw new LocalizationException("Cannot load localization file " + fileName + ".", exception);
			}
		}

		/// <summary>
		/// Null for a language with no file.
		/// </summary>
		public string FileName
		{
			get { return fileName; }
		}

		public ICollection<string> SectionNames
		{
			get { return sections.Keys; }
		}

		public ICollection<string> GetStringNames(string sectionName)
		{
			Dictionary<string, string> strings;
			// An unknown section gives an empty array rather than null, so callers can always
			// enumerate the result. A null section name makes TryGetValue throw.
			return sections.TryGetValue(sectionName, out strings) ? strings.Keys : (ICollection<string>)new string[0];
		}

		/// <summary>
		/// The language in use; the first read loads the file remembered in the registry, and
		/// setting it remembers its file.
		/// </summary>
		public static Language CurrentLanguage
		{
			get
			{
				if (currentLanguage == null)
				{
					string file = RegistryAccessor.GetValue(currentLanguageKey);
					// A missing or empty registry value gives a language with no strings, and with
					// it every GetString returns its default.
					currentLanguage = string.IsNullOrEmpty(file) ? new Language() : new Language(file);
				}
				return currentLanguage;
			}
			set
			{
				currentLanguage = value;
				// The value must not be null. A language without a file stores the empty string,
				// which the getter reads back as no file.
				RegistryAccessor.SetValue(currentLanguageKey, value.FileName ?? string.Empty);
			}
		}

		public string GetString(string sectionName, string stringName, string defaultValue)
		{
			Dictionary<string, string> strings;
			string value;
			if (sections.TryGetValue(sectionName, out strings) && strings.TryGetValue(stringName, out value))
				return value;
			return defaultValue;
		}

		public string GetString(string sectionName, string stringName, string defaultValue, params object[] prms)
		{
			// The default value is formatted too: with the string missing, a default of "{0} rows"
			// and argument 5 give "5 rows".
			return string.Format(GetString(sectionName, stringName, defaultValue), prms);
		}
	}
}
