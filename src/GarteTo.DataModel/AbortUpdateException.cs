using System ;

namespace GarteTo.DataModel
{
	/// <summary>
	/// The class of exception for abort update.
	/// </summary>
    public class AbortUpdateException : Exception
    {
		/// <summary>
		/// Initializes a new instance of the <b><see cref="AbortUpdateException" /></b> class with default
		/// message.
		/// </summary>
        public AbortUpdateException() : this("Synchronization is aborted") { }

		/// <summary>
		/// Initializes a new instance of the <b><see cref="AbortUpdateException" /></b> class with the message.
		/// </summary>
		/// <param name="message">The detailed message.</param>
        public AbortUpdateException(string message) : this(message, null) {}

		/// <summary>
		/// Initializes a new instance of the <b><see cref="AbortUpdateException" /></b> class.
		/// </summary>
		/// <param name="message">Describes the reason of exceptional situation.</param>
		/// <param name="innerException">The inner exception.</param>
		public AbortUpdateException(string message, Exception innerException) : base (message, innerException){}
    }
}
