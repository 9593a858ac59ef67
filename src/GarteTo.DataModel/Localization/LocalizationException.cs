/*
 * Localization exception whose only constructor takes a message and an inner exception.
 */
using System;

namespace GarteTo.DataModel.Localization
{
	[ExcludeDocumentation]
	public class LocalizationException : Exception
	{
		public LocalizationException(string message, Exception innerExeption) : base(message, innerExeption) { }
	}
}
