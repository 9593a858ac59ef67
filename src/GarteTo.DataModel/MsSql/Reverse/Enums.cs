/*
 * Fixed numeric codes for database item kinds, with unused numbers between some members, plus a
 * callback that reports progress as an action name and a percent.
 */
using System;

namespace GarteTo.DataModel.MsSql.Reverse
{
    //--------------------------------
    internal enum ItemClass
    {
        #region Enum Elements
        DataBase = 0,
        ObjectOrColumn = 1,
        Parameter = 2,
        Schema = 3,
        DatabasePrincipal = 4,
        Assembly = 5,
        Type = 6,
        Index = 7,
        XMLSchemaCollection = 10,
        Certificate = 25,
        AsymmetricKey = 26
        #endregion
    }

    internal delegate void ProgressCallback(string action, int percent);
}
