/*
 * Exercises the licensing helpers: parsing a key text into named fields, checking run-time and
 * design-time signatures, encoding byte blocks to text and back, reading license fields, and
 * checking registration keys against this computer's hardware ID. Tests that may open a warning
 * dialog run their call through ClosingDialogs. It closes each dialog from the Idle event and
 * reports its caption, so an unexpected dialog shows up as a failed assertion rather than a hung
 * test.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GarteTo.DataModel.Licensing;
using Xunit;

[assembly: AssemblyDate("2009-06-01")]

namespace GarteTo.DataModel.Tests
{
	/// <summary>
	/// Tests in the same xUnit collection run one after another, so the Idle handlers here and in
	/// the other dialog tests never run at the same time.
	/// </summary>
	[Collection("Dialogs")]
	public class LicensingTests
	{
		/// <summary>
		/// The spaces around the first '=' and the mixed \r\n and \n line ends check that names and
		/// values are trimmed and that both line ends split rows.
		/// </summary>
		private const string Key = "Name = Bob\r\nProduct=Schema Tool\nLicenseType=FULL\nExpirationDate=2010-01-31\nSupport=yes\n";

		/// <summary>Runs the call and closes each dialog it opens, returning their captions.</summary>
		private static List<string> ClosingDialogs(Action call)
		{
			List<string> shown = new List<string>();
			// A modal dialog runs its own message loop, which raises Idle once it is waiting; the
			// handler then closes the first visible warning form it finds.
			EventHandler close = (sender, e) =>
			{
				foreach (Form form in Application.OpenForms)
					if (form is WarningForm && form.Visible)
					{
						shown.Add(form.Text);
						form.Close();
						// Closing the form removes it from Application.OpenForms, so the loop
						// stops here rather than keep enumerating a changed collection.
						break;
					}
			};
			Application.Idle += close;
			try
			{
				call();
			}
			finally
			{
				// Removed in finally so the handler cannot close dialogs of later tests, even when
				// the call throws.
				Application.Idle -= close;
			}
			return shown;
		}

		[Fact]
		public void LicenceKeyIsReadAndItsRegistrationChecked()
		{
			GarteToLicense license = new GarteToLicense(Key);
			Assert.Equal("Bob", license.RegisteredTo);
			Assert.Equal("Schema Tool", license.ProductName);
			Assert.False(license.IsTrial);
			// The key carries no signature row, so the run-time check fails.
			Assert.False(LicensingUtilities.CheckRunTimeLicenseKey(Key));
			// The registration key decodes to the registered name and this computer's hardware ID,
			// separated by a newline.
			Assert.Equal("Bob\n" + LicensingUtilities.HardwareID, LicensingUtilities.DecodeLicenseKey(license.RegKey));

			Assert.Empty(ClosingDialogs(() => LicensingUtilities.CheckRegKey(license, "Bob\n" + LicensingUtilities.HardwareID)));
			// A registration key naming another computer raises exactly one warning, captioned
			// with the product name.
			Assert.Equal(new[] { "Schema Tool" }, ClosingDialogs(() => LicensingUtilities.CheckRegKey(license, "Bob\nOTHER-PC")));
		}

		[Fact]
		public void ParseLicenseKeyRejectsARowWithoutName()
		{
			Assert.Equal("yes", LicensingUtilities.ParseLicenseKey(Key)["Support"]);
			// A row without '=' and a row with an empty name both throw.
			Assert.Throws<ArgumentException>(() => LicensingUtilities.ParseLicenseKey("Name=Bob\nno value here"));
			Assert.Throws<ArgumentException>(() => LicensingUtilities.ParseLicenseKey("=Bob"));
		}

		[Fact]
		public void SignaturesThatAreMissingOrNotMadeForTheTextFail()
		{
			// A 128-byte signature that was not made for this text; both signature checks must
			// reject it.
			string forged = LicensingUtilities.Encode(new byte[128], false);
			Assert.False(LicensingUtilities.CheckDesignTimeLicenseKey(Key));
			Assert.False(LicensingUtilities.CheckRunTimeLicenseKey(Key + "RunTimeSignature=" + forged));
			Assert.False(LicensingUtilities.CheckDesignTimeLicenseKey(Key + "DesignTimeSignature=" + forged));
			// The run-time text drops both signature rows and rewrites each row as name=value
			// followed by \r\n; the design-time text keeps the run-time signature as its last row.
			Assert.Equal("Name=Bob\r\nProduct=Schema Tool\r\nLicenseType=FULL\r\nExpirationDate=2010-01-31\r\nSupport=yes\r\n",
				LicensingUtilities.GetRunTimeLicenseText(LicensingUtilities.ParseLicenseKey(Key + "RunTimeSignature=" + forged + "\nDesignTimeSignature=AA")));
			Assert.EndsWith("RunTimeSignature=" + forged + "\r\n",
				LicensingUtilities.GetDesignTimeLicenseText(LicensingUtilities.ParseLicenseKey(Key + "RunTimeSignature=" + forged + "\nDesignTimeSignature=AA")));
		}

		[Fact]
		public void KeyBlocksEncodeAndDecode()
		{
			byte[] bytes = { 0, 35, 36, 255 };
			string text = LicensingUtilities.Encode(bytes, false);
			// The exact text is pinned so any change to the encoding fails here, and decoding must
			// give back the same four bytes.
			Assert.Equal("AAA9BAHD", text);
			Assert.Equal(bytes, LicensingUtilities.Decode(text));
			// With the second argument true, long output is broken into lines.
			Assert.Contains("\r\n", LicensingUtilities.Encode(new byte[40], true));

			string block = LicensingUtilities.EncodeLicenseKey(Key, true);
			Assert.StartsWith("{", block);
			// The block is found inside surrounding text and decoded back to the exact key.
			Assert.Equal(Key, LicensingUtilities.DecodeLicenseKey("Licence:\r\n" + block + "\r\n-- end"));
		}

		[Fact]
		public void LicenceFieldsTellTrialExpressAndExpiry()
		{
			GarteToLicense full = new GarteToLicense(Key);
			Assert.Equal(new DateTime(2010, 1, 31), full.ExpirationDate);
			// Expiry is judged against the type passed in: the same license counts as expired for
			// the license class but not for this test class.
			Assert.False(full.IsExpire(typeof(LicensingTests)));
			Assert.True(full.IsExpire(typeof(GarteToLicense)));
			Assert.True(full.CheckOption("Support"));
			Assert.False(full.CheckOption("Source"));
			// An absent option reads as an empty string and fails CheckOption, while a value of
			// yes passes.
			Assert.Equal(string.Empty, full["Source"]);

			GarteToLicense old = new GarteToLicense("Name=Ann\nLicenseType=EXPRESS\nExpirationDate=2009-05-31");
			Assert.True(old.IsExpressVersion);
			Assert.True(old.IsExpire(typeof(LicensingTests)));
			GarteToLicense trial = new GarteToLicense("Name=Ann\nLicenseType=TRIAL\nExpirationDate=never");
			Assert.True(trial.IsTrial);
			// An expiration value that is not a date reads as DateTime.MinValue.
			Assert.Equal(DateTime.MinValue, trial.ExpirationDate);
			// A trial license raises no warning even with a registration key for another computer.
			Assert.Empty(ClosingDialogs(() => LicensingUtilities.CheckRegKey(trial, "Ann\nOTHER-PC")));
		}

		[Fact]
		public void RegistrationKeysBelongToTheirComputer()
		{
			GarteToLicense license = new GarteToLicense(Key);
			// Per these expectations, a registration key fails only when its name matches the
			// license but its hardware ID is not this computer's, and a null license fails.
			Assert.True(LicensingUtilities.ValidRegKey(license, "Someone else\nOTHER-PC"));
			Assert.False(LicensingUtilities.ValidRegKey(license, "Bob\nOTHER-PC"));
			Assert.False(LicensingUtilities.ValidRegKey(null, "Bob\n" + LicensingUtilities.HardwareID));

			RegKey regKey = new RegKey { RegisterName = "Bob", HardwareID = "OTHER-PC" };
			// A new RegKey starts as a trial and is valid for any name.
			Assert.True(regKey.IsValid("Bob"));
			regKey.IsTrial = false;
			// Once it is no trial, a matching name with another computer's ID fails, while another
			// name, or this computer's ID, passes.
			Assert.False(regKey.IsValid("Bob"));
			Assert.True(regKey.IsValid("Ann"));
			regKey.HardwareID = LicensingUtilities.HardwareID;
			Assert.True(regKey.IsValid("Bob"));
		}
	}
}
