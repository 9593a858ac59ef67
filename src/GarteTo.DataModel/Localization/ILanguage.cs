/*
 * Returns localized strings looked up by section and name, with a default value to fall back on.
 * The second overload also takes format arguments.
 */
namespace GarteTo.DataModel.Localization
{
    [ExcludeDocumentation]
    //--------------------------------
    public interface ILanguage
    {
        #region ILanguage Interface

        //--------------------------------
        string GetString(string sectionName, string stringName, string defaultValue);

        //--------------------------------
        string GetString(string sectionName, string stringName, string defaultValue, params object[] prms);
        #endregion
    }
}
