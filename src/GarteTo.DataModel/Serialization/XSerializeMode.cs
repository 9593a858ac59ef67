/*
 * Chooses whether a value is written as an XML element or as an attribute.
 */
namespace GarteTo.DataModel.Serialization
{
    [ExcludeDocumentation]
    //--------------------------------
    public enum XSerializeMode
    {
        #region Enum Elements
        Element,

        //--------------------------------
        Attribute
        #endregion
    }
}
