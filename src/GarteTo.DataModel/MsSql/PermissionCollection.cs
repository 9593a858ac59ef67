using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GarteTo.DataModel.MsSql
{
    /// <summary>
    /// Коллекция разрешений подключенному пользователю
    /// </summary>
    public sealed class PermissionCollection : Collection<Permission>
    {
        /// <summary>
        /// Internal constructor: only code in this assembly creates the collection.
        /// </summary>
        internal PermissionCollection() { }

        /// <summary>
        /// Возвращает список разрешений для указанного обьекта базы данных
        /// </summary>
        /// <param name="securableFullName">Полное имя обьекта, для которого ищется список разрешений</param>
        public GrantCollection this[string securableFullName]
        {
            get
            {
                // Linear search by FullName. Returns the first match, or null (not an empty list)
                // when the object has no permissions.
                foreach (Permission permission in Items)
                    if (permission.Securable.FullName == securableFullName)
                        return permission.PermissionList;
                return null;
            }
        }

        /// <summary>
        /// Список обьектов базы данных, для которых сформированы разрешения
        /// </summary>
        public IEnumerable<ISecurable> Securables
        {
            get
            {
                // Lazy: Items is walked on every enumeration. Adding or removing permissions while
                // enumerating throws InvalidOperationException.
                foreach (Permission permission in Items)
                    yield return permission.Securable;
            }
        }

        /// <summary>
        /// Определяет, есть ли в коллекции разрешения для указанного обьекта
        /// </summary>
        /// <param name="securableFullName">Полное имя обьекта для проверки</param>
        /// <returns>true, если обьект найден, в противном случае - false</returns>
        public bool Contains(string securableFullName)
        {
            foreach (ISecurable securable in Securables)
                if (securable.FullName == securableFullName)
                    return true;
            return false;
        }


        /// <summary>
        /// Добавляет разрешение для указанного обьекта
        /// </summary>
        /// <param name="securable">Обьект базы данных, для которого нужно дать разрешения</param>
        /// <param name="grantAction">Тип разрешения</param>
        /// <param name="grantMode">Режим разрешения</param>
        public void AddPermission(ISecurable securable, GrantAction grantAction, GrantMode grantMode)
        {
            // Checked before anything changes, so a rejected call leaves the collection as it was.
            if (grantAction == GrantAction.None || grantMode == GrantMode.None)
                throw ExceptionBuilder.GrantActionOrGrantModeEqualsNone();

            // Keeps at most one Permission per FullName. The entry is created on the first grant
            // and reused for later grants.
            if (!Contains(securable.FullName))
                Items.Add(new Permission(securable));

            GetPermission(securable).PermissionList.Add(new Grant(grantAction, grantMode));
        }

        /// <summary>
        /// Отзывает разрешение для указанного обьекта
        /// </summary>
        /// <param name="securable">Обьект, для которого будет отозвано разрешение</param>
        /// <param name="permissionType">Тип разрешения</param>
        public void RevokePermission(ISecurable securable, GrantAction permissionType)
        {
            // Revoking for an object with no permissions does nothing.
            if (Contains(securable.FullName))
                GetPermission(securable).PermissionList.Remove(permissionType);
        }

        /// <summary>
        /// Возвращает разрешение связанное с указанным обьектом 
        /// </summary>
        /// <param name="securable">Обьект базы данных, разрешения которого нужно получить</param>
        private Permission GetPermission(ISecurable securable)
        {
            foreach (Permission permission in Items)
                if (permission.Securable.FullName == securable.FullName)
                    return permission;
            return null;
        }
    }
}
