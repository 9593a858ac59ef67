namespace GarteTo.DataModel.Serialization
{
    [ExcludeDocumentation]
    //--------------------------------
    public enum ReferencePersistMode
    {
        #region Enum Elements
        Entity,

        //--------------------------------
        Reference
        #endregion
    }
}
