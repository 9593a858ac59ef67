/*
 * Carries a request for a function definition: the raiser fills SchemaName and FunctionName, a
 * handler is expected to set Function, and the raiser reads Function back after the event returns.
 */
namespace GarteTo.DataModel
{
    using GarteTo.DataModel.MsSql;
    using System;

    public class FunctionRequareEventArgs : EventArgs
    {
        private FunctionBase function;
        private string functionName;
        private string schemaName;

        public FunctionRequareEventArgs(string schemaName, string functionName)
        {
            this.schemaName = schemaName;
            this.functionName = functionName;
        }

        /// <summary>
        /// Stays null unless a handler assigns it; LinqDatabaseBuilder treats a null value here as
        /// a failure and throws.
        /// </summary>
        public FunctionBase Function
        {
            get
            {
                return this.function;
            }
            set
            {
                this.function = value;
            }
        }

        public string FunctionName
        {
            get
            {
                return this.functionName;
            }
            set
            {
                this.functionName = value;
            }
        }

        public string SchemaName
        {
            get { return this.schemaName; }
            set { this.schemaName = value; }
        }
    }
}
