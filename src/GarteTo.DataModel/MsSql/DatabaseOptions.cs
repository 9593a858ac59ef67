/*
 * Holds a flat set of database-level settings as independent read/write properties, each marked
 * XSerializable so the whole object can be persisted. Nothing validates or cross-checks settings,
 * so any combination can be stored, such as AutoUpdateStatisticAsync set true while
 * AutoUpdateStatistic is false.
 */
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	public class DatabaseOptions
	{
		/// <summary>
		/// Only these four fields get explicit initial values: both statistics flags start true,
		/// page verification starts at Checksum and parameterization at Simple. Every other field
		/// starts false or, for the enum, at its zero value. Editing these initializers changes
		/// what a freshly constructed options object reports and serializes.
		/// </summary>
		private bool autoCreateStatistic = true;
		private bool autoUpdateStatistic = true;
		private PageVerify pageVerify = PageVerify.Checksum;
		private Parameterization parametrization = Parameterization.Simple;
		private bool ansiNullDefault;
		private bool ansiNullsEnabled;
		private bool ansiPaddingEnabled;
		private bool ansiWarningsEnabled;
		private bool arithmeticAbortEnabled;
		private bool autoClose;
		private bool autoShrink;
		private bool autoUpdateStatisticAsync;
		private bool closeCursorsOnCommitEnables;
		private bool concatenateNullYieldsNull;
		private bool databaseOwnershipChaining;
		/// <summary>
		/// Not initialized, so a new instance holds the DefaultCursor value numerically equal to 0.
		/// </summary>
		private DefaultCursor defaultCursor;
		private bool numericRoundAbortEnabled;
		private bool quotedIdentifiersEnabled;
		private bool recursiveTriggersEnabled;
		private bool trustworthy;

		[XSerializable]
		public bool AnsiNullDefault
		{
			get { return ansiNullDefault; }
			set { ansiNullDefault = value; }
		}

		[XSerializable]
		public bool AnsiNullsEnabled
		{
			get { return ansiNullsEnabled; }
			set { ansiNullsEnabled = value; }
		}

		[XSerializable]
		public bool AnsiPaddingEnabled
		{
			get { return ansiPaddingEnabled; }
			set { ansiPaddingEnabled = value; }
		}

		[XSerializable]
		public bool AnsiWarningsEnabled
		{
			get { return ansiWarningsEnabled; }
			set { ansiWarningsEnabled = value; }
		}

		[XSerializable]
		public bool ArithmeticAbortEnabled
		{
			get { return arithmeticAbortEnabled; }
			set { arithmeticAbortEnabled = value; }
		}

		[XSerializable]
		public bool AutoClose
		{
			get { return autoClose; }
			set { autoClose = value; }
		}

		[XSerializable]
		public bool AutoCreateStatistic
		{
			get { return autoCreateStatistic; }
			set { autoCreateStatistic = value; }
		}

		[XSerializable]
		public bool AutoShrink
		{
			get { return autoShrink; }
			set { autoShrink = value; }
		}

		[XSerializable]
		public bool AutoUpdateStatistic
		{
			get { return autoUpdateStatistic; }
			set { autoUpdateStatistic = value; }
		}

		[XSerializable]
		public bool AutoUpdateStatisticAsync
		{
			get { return autoUpdateStatisticAsync; }
			set { autoUpdateStatisticAsync = value; }
		}

		[XSerializable]
		public bool CloseCursorsOnCommitEnables
		{
			get { return closeCursorsOnCommitEnables; }
			set { closeCursorsOnCommitEnables = value; }
		}

		[XSerializable]
		public bool ConcatenateNullYieldsNull
		{
			get { return concatenateNullYieldsNull; }
			set { concatenateNullYieldsNull = value; }
		}

		[XSerializable]
		public bool DatabaseOwnershipChaining
		{
			get { return databaseOwnershipChaining; }
			set { databaseOwnershipChaining = value; }
		}

		[XSerializable]
		public DefaultCursor DefaultCursor
		{
			get { return defaultCursor; }
			set { defaultCursor = value; }
		}

		[XSerializable]
		public bool NumericRoundAbortEnabled
		{
			get { return numericRoundAbortEnabled; }
			set { numericRoundAbortEnabled = value; }
		}

		[XSerializable]
		public PageVerify PageVerify
		{
			get { return pageVerify; }
			set { pageVerify = value; }
		}

		/// <summary>
		/// The property is spelled Parametrization while its field and enum type use
		/// Parameterization; renaming it would break code that binds to the current public name.
		/// </summary>
		[XSerializable]
		public Parameterization Parametrization
		{
			get { return parametrization; }
			set { parametrization = value; }
		}

		[XSerializable]
		public bool QuotedIdentifiersEnabled
		{
			get { return quotedIdentifiersEnabled; }
			set { quotedIdentifiersEnabled = value; }
		}

		[XSerializable]
		public bool RecursiveTriggersEnabled
		{
			get { return recursiveTriggersEnabled; }
			set { recursiveTriggersEnabled = value; }
		}

		[XSerializable]
		public bool Trustworthy
		{
			get { return trustworthy; }
			set { trustworthy = value; }
		}
	}
}
