/*
 * Pairs a ParameterBase with an integer order and a descending flag, in a mutable holder whose
 * properties read and write the three fields directly.
 */
namespace GarteTo.DataModel.MsSql
{
    public class ParameterOrderRef
    {
        private ParameterBase parameter;
        private int order;
        private bool isDescending;

        /// <summary>
        /// Leaves parameter null, order zero and isDescending false until the properties are set.
        /// </summary>
        public ParameterOrderRef()
        { }

        /// <summary>
        /// Chains to the three-argument constructor with isDescending false.
        /// </summary>
        public ParameterOrderRef(ParameterBase parameter, int order)
            : this(parameter, order, false)
        { }

        public ParameterOrderRef(ParameterBase parameter, int order, bool isDescending)
        {
            this.parameter = parameter;
            this.order = order;
            this.isDescending = isDescending;
        }

        public ParameterBase Parameter
        {
            get { return parameter; }
            set { parameter = value; }
        }

        public int Order
        {
            get { return order; }
            set { order = value; }
        }

        public bool IsDescending
        {
            get { return isDescending; }
            set { isDescending = value; }
        }
    }
}
