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

    /// <summary>
    /// Enumerates database destinies.
    /// </summary>
    public enum DestinyEnum
    {
        /// <summary>
        /// Database is made for allow remote users to access to data. Security is of high privilege.
        /// </summary>
        Low = 0,
        /// <summary>
        /// In addition to a local database, it has a couple of remote users having access to database.
        /// </summary>
        Medium = 1,
        /// <summary>
        /// The database is made for local access only. There are two users: dbo and nobody more.
        /// </summary>
        High = 2
    }

    /// <summary>
    /// Enumerates possible SQL versions.
    /// </summary>
    public enum SqlVersionEnum
    {
        /// <summary>
        /// No SQL version defined.
        /// </summary>
        Invalid = 0,

        /// <summary>
        /// Sql Server 2005.
        /// </summary>
        Sql2005 = 9,

        /// <summary>
        /// Sql Server 2008.
        /// </summary>
        Sql2008 = 10
    }

    /// <summary>
    /// Enumerates spatial tessellation schemas for Sql Server 2008.
    /// </summary>
    public enum TessellationSchema
    {
        /// <summary>
        /// Flat Earth (Euclidean/Planar) geometric data. Using a better reference coordinate system for this data, such as SRID 2163 (US National Atlas Equal Area) or SRID 102003 (USA Contiguous Albers), might allow more accurate index filtering.
        /// </summary>
        Geometry = 0,

        /// <summary>
        /// Round Earth (Elliptical Arc/Ellipsoidal) geographic data. SQL Server 2008 provides full support for data in geography columns for WKT, WKB, and GML. The following methods are not supported when the SurfaceType is geography: STDistance(), STIntersects(), STUnion(),STIntersection(), and STDifference().
        /// </summary>
        Geopraphy = 1
    }
}
