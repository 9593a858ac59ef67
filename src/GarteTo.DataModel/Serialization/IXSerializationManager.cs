/*
 * Provides an XSerializer for a type, optionally for a given property. It maps objects to integer
 * IDs in both directions through RegisterObjectID, GetObjectByID and GetObjectID.
 * AddPendingReference pairs an object and a property with an ID, and GetProperties returns a
 * Hashtable for a target.
 */
using System;
using System.Collections;

namespace GarteTo.DataModel.Serialization
{
    [ExcludeDocumentation]
    //--------------------------------
    public interface IXSerializationManager
    {
        #region IXSerializationManager Interface

        //--------------------------------
        XSerializer GetSerializer(Type type, MetaProperty property);

        //--------------------------------
        XSerializer GetSerializer(Type type);

        //--------------------------------
        void AddPendingReference(object obj, MetaProperty descriptor, int id);

        //--------------------------------
        void RegisterObjectID(object obj, int id);

        //--------------------------------
        object GetObjectByID(int id);

        //--------------------------------
        int GetObjectID(object obj);

        //--------------------------------
        Hashtable GetProperties(object target);
        #endregion
    }
}
