using System;
using System.Globalization;

namespace GarteTo.DataModel.Licensing
{
	/// <summary>
	/// The build date of an assembly, checked against a licence's expiration date.
	/// </summary>
	[ExcludeDocumentation]
	[AttributeUsage(AttributeTargets.Assembly)]
	public sealed class AssemblyDateAttribute : Attribute
	{
		private readonly DateTime date;

		/// <param name="date">The date in invariant form, e.g. 2009-05-31.</param>
		public AssemblyDateAttribute(string date)
		{
			this.date = DateTime.Parse(date, CultureInfo.InvariantCulture);
		}

		public DateTime Date
		{
			get { return date; }
		}
	}
}
