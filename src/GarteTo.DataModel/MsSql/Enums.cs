using System;

namespace GarteTo.DataModel.MsSql
{
    //--------------------------------
    public enum Parameterization
    {
        #region Enum Elements
        Forced,
        Simple
        #endregion
    }

    //--------------------------------
    public enum PageVerify
    {
        #region Enum Elements
        TornPageDetection,

        //--------------------------------
        Checksum,

        //--------------------------------
        None
        #endregion
    }

    //--------------------------------
    public enum ExecuteAsClause
    {
        #region Enum Elements
        Caller,

        //--------------------------------
        Self,

        //--------------------------------
        Owner
        #endregion
    }

    //--------------------------------
    public enum PermissionSet
    {
        #region Enum Elements
        Safe,

        //--------------------------------
        ExternalAccess,

        //--------------------------------
        Unsafe
        #endregion
    }

    //--------------------------------
    public enum DefaultCursor
    {
        #region Enum Elements
        Global,

        //--------------------------------
        Local
        #endregion
    }

    //--------------------------------
    public enum XmlIndexType
    {
        #region Enum Elements
        Value,

        //--------------------------------
        Path,

        //--------------------------------
        Property
        #endregion
    }

    //--------------------------------
    public enum IndexColumnOrder
    {
        #region Enum Elements
        Ascending = 0,

        //--------------------------------
        Descending = 1
        #endregion
    }

    //--------------------------------
    public enum UserType
    {
        #region Enum Elements
        SQLUser,

        //--------------------------------
        WindowsUser,

        //--------------------------------
        CertificateUser,

        //--------------------------------
        AsymetricKeyUser
        #endregion
    }

    //--------------------------------
    public enum ForeignKeyAction
    {
        #region Enum Elements
        NoAction,

        //--------------------------------
        CascadeDelete,

        //--------------------------------
        SetNull,

        //--------------------------------
        SetDefault
        #endregion
    }

    //--------------------------------
    public enum NullInputOption
    {
        #region Enum Elements
        ReturnsNullOnNullInput = 0,

        //--------------------------------
        CalledOnNullInput = 1
        #endregion
    }

    //--------------------------------
    public enum RoleType
    {
        #region Enum Elements
        DatabaseRole,

        //--------------------------------
        ApplicationRole
        #endregion
    }

    //--------------------------------
    public enum GrantMode
    {
        #region Enum Elements
        None,

        //--------------------------------
        Deny,

        //--------------------------------
        Grant,

        //--------------------------------
        GrantWithGrantOption
        #endregion
    }

    //--------------------------------
    internal enum ConvertAction
    {
        #region Enum Elements
        Implicit,

        //--------------------------------
        Explicit,

        //--------------------------------
        NotAllowed,

        //--------------------------------
        ExplicitCast,

        //--------------------------------
        None
        #endregion
    }

    public interface ISchemaObject
    {
        #region ISchemaObject Interface

        //--------------------------------
        string Name { get; }

        //--------------------------------
        Schema Schema { get; }
        #endregion
    }

    //--------------------------------
    public interface ISecurable
    {
        #region ISecurable Interface

        //--------------------------------
        string FullName { get; }
        #endregion
    }

    interface ISupportExtendedProperties
    {
        #region ISupportExtendedProperties Interface

        //--------------------------------
        ExtendedPropertyCollection ExtendedProperties { get; }
        #endregion
    }
}
