using System.Collections.Generic;
using System.IO;
using System.Text;

using GarteTo.DataModel.MsSql.Synchronizers;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// Represents a CLR Assembly in the database.
	/// </summary>
	[Synchronizer(typeof(AssemblySynchronizer))]
    public sealed class Assembly : DatabaseObject, ISupportExtendedProperties, ISecurable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Assembly"/> class.
        /// </summary>
        public Assembly()
            : this(string.Empty)
        { }

        /// <summary>
        /// Created once here and exposed read-only, so the collection is never null and is never
        /// replaced.
        /// </summary>
        ExtendedPropertyCollection extendedProperties = new ExtendedPropertyCollection();

        /// <summary>
        /// Initializes a new instance of the <see cref="Assembly"/> class.
        /// </summary>
        /// <param name="name">The name of the assembly.</param>
        public Assembly(string name)
        {
            Name = name;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the owner of the assembly.
        /// </summary>
        /// <value>The owner of the assembly.</value>
        [XSerializable(ReferencePersistMode.Reference)]
        public Principal Owner
        {
            get { return this.owner; }
            set { this.owner = value; }
        }
        private Principal owner = null;

        /// <summary>
        /// Gets or sets the permission set of the assembly.
        /// </summary>
        /// <value>The permission set of the assembly.</value>
        [XSerializable]
        public PermissionSet PermissionSet
        {
            get { return this.permissionSet; }
            set { this.permissionSet = value; }
        }
        private PermissionSet permissionSet;

        /// <summary>
        /// Gets or sets the hex image of the assembly.
        /// </summary>
        /// <value>The hex image of the assembly.</value>
        [XSerializable]
        public string Content
        {
            get { return this.content; }
            set { this.content = value; }
        }
        private string content = null;


        /// <summary>
        /// Gets a <see cref="GarteTo.DataModel.MsSql.PermissionSet"/> object from specified string.
        /// </summary>
        /// <param name="permissionSet">The <see cref="GarteTo.DataModel.MsSql.PermissionSet"/> as string.</param>
        /// <returns><see cref="GarteTo.DataModel.MsSql.PermissionSet"/>.</returns>
        internal static PermissionSet GetPermissionSet(string permissionSet)
        {
            // The match is exact and case-sensitive against the catalog spelling, so "safe_access"
            // throws.
            switch (permissionSet)
            {
                case "SAFE_ACCESS":
                    return PermissionSet.Safe;

                case "EXTERNAL_ACCESS":
                    return PermissionSet.ExternalAccess;

                case "UNSAFE_ACCESS":
                    return PermissionSet.Unsafe;
            }

            // Any other text, including null, is rejected rather than mapped to a default
            // permission set.
            throw ExceptionBuilder.UnknownObjectExceptions.UnknownPermissionSet(permissionSet);
        }

        #endregion //Properties

        /// <summary>
        /// Determines whether the specified <see cref="Assembly"/> is equal to this instance.
        /// </summary>
        /// <param name="assembly">The <see cref="Assembly"/> to compare with current.</param>
        /// <returns>
        /// 	<c>true</c> if the specified <see cref="Assembly"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool IsEqualTo(Assembly assembly)
        {
            // Two missing owners are equal; one missing owner is a difference. Content is compared
            // as the exact hex string, so both sides must come from the same encoding (lowercase,
            // two digits per byte).
            return (this.Name == assembly.Name && this.Content == assembly.Content &&
                (this.Owner == null || assembly.Owner == null ? this.Owner == assembly.Owner : this.Owner.IsEqualsTo(assembly.Owner)) &&
                this.PermissionSet == assembly.PermissionSet);
        }

        /// <summary>
        /// Loads the specified assembly.
        /// </summary>
        /// <param name="path">The path to the assembly.</param>
        public void LoadContent(string path)
        {
            if (!File.Exists(path))
            {
                throw ExceptionBuilder.FileNotFound(path);
            }

            using (FileStream inputStream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                byte[] binArray = new byte[inputStream.Length];
                // Capacity is two characters per byte, matching the "x2" output below, so the
                // builder never grows.
                StringBuilder sb = new StringBuilder(binArray.Length * 2);

                // A single Read call is trusted to fill the whole buffer. A file of 2 GB or more
                // does not fit the int cast or the array size.
                inputStream.Read(binArray, 0, (int)inputStream.Length);

                foreach (byte item in binArray)
                {
                    // Each byte becomes two lowercase hex digits, with no prefix or separators.
                    // For example, the bytes 0x4D 0x5A become "4d5a", so the string is always
                    // twice the file length.
                    sb.Append(item.ToString("x2"));
                }
                this.Content = sb.ToString();
            }
        }

        internal override IEnumerable<Element> GetLogicDependencies()
        {
            // An assembly without an owner has no dependencies, so it can be ordered anywhere.
            if (this.Owner != null)
                yield return this.Owner;
        }

        /// <summary>
        /// Gets the collection of extended properties.
        /// </summary>
        /// <value>
        /// The collection of extended properties
        /// </value>
        [XSerializable]
        public ExtendedPropertyCollection ExtendedProperties
        {
            get { return this.extendedProperties; }
        }

    }
}
