using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using GarteTo.DataModel.MsSql.Synchronizers;
namespace GarteTo.DataModel.MsSql {
    /// <summary>
    /// Represents Stored procedure object.
    /// </summary>
    [Synchronizer(typeof(StoredProcedureSynchronizer))]
    public sealed class StoredProcedure : TextFunction {
        /// <summary>
        /// Initializes a new instance of the <see cref="StoredProcedure"/> class.
        /// </summary>
        public StoredProcedure()
            : this(String.Empty, String.Empty) {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="StoredProcedure"/> class.
        /// </summary>
        /// <param name="name">Name of Stored procedure.</param>
        /// <param name="text">Text of Stored procedure</param>
        public StoredProcedure(string name, string text) : base(name, text) { }
        /// <summary>
        /// A procedure's logical dependencies come only from its parameters, such as their types;
        /// nothing is taken from the procedure text.
        /// </summary>
        internal override IEnumerable<Element> GetLogicDependencies() {
            foreach (Element obj in GetLogicalDependensFromParameters())
                yield return obj;
        }
    }
}
