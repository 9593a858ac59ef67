/*
 * Checks RSA-signed license keys and converts key text to and from a compact character form. A key
 * is plain text made of name=value rows. ParseLicenseKey turns it into a collection.
 * GetRunTimeLicenseText and GetDesignTimeLicenseText rebuild the signed text from that collection
 * without the signature rows, and CheckSign hashes that text with SHA1 and verifies the decoded
 * signature against one of the two embedded public keys. Encode and Decode map each byte to two
 * characters of a 36-character alphabet, while EncodeLicenseKey and DecodeLicenseKey wrap UTF-16
 * text of a key in braces. One RSA provider is created on first use, shared by all checks and
 * guarded by a lock, and CheckRegKey shows a warning dialog when ValidRegKey rejects a non-trial
 * license.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.Resources;

namespace GarteTo.DataModel.Licensing
{
    /// <summary>
    /// Every member is static. The two signature field names below decide which rows are left out
    /// of the text that each signature covers.
    /// </summary>
    [ExcludeDocumentation]
    //--------------------------------
    public class LicensingUtilities
    {
        #region Private Static Fields

        //--------------------------------
        private static string GarteToRunTimePublicKey = "<RSAKeyValue><Modulus>mlSYsW9zP25U/pgr0o98pesNDlX13hPwR1iwlX/hJGHgkGy9C2NtDoEKLZ3c+Ie6rYhD4wHzV81YFjzkntv0S+pkDIyTakoWZ2S45TG8OHKF9zZgMpNiWUT9KWGU1dmPTbI/x932YgqvfKCFzxo6N8vS7GHp2jUoS/DOmIKS7lE=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        //--------------------------------
        private static string GarteToDesignTimePublicKey = "<RSAKeyValue><Modulus>2lsccUCy5lRS3FlnjdVIorg5j2tDxsKJGlkxYK3BNC6Y3jdEOI/hz66smBi3wo4eQAdKn1+6hqUZpte/rwLIMyVsWso1PFxVAhSYgkvsl56oIFwHrm46Rr/coa3sppoxk/Xga6CKVWFYqfkHCVfZrO268dcnFunc+ZYrVpKaPzk=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        //--------------------------------
        private static RSACryptoServiceProvider cryptoServiceProvider = null;

        //--------------------------------
        private static readonly object lockObject = new object();
        #endregion

        #region Public Static Fields
        //--------------------------------
        public static string DesignTimeSignatureName = "DesignTimeSignature";

        //--------------------------------
        public static string RunTimeSignatureName = "RunTimeSignature";

        //--------------------------------
        private static string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        #endregion

        #region Public Static Methods

        //--------------------------------
        public static System.Collections.Specialized.NameValueCollection ParseLicenseKey(string licenseKey)
        {
            //--------------------------------
            NameValueCollection license = new NameValueCollection();
            // Appending "\n" and removing "\r" makes CRLF and LF input split the same way. The
            // empty row left by the trailing newline is skipped by the length check, so
            // "A=1\r\nB=2" gives the rows "A=1", "B=2" and "". Any non-empty row whose first '='
            // is missing or at position 0, such as "abc", "=x" or a row of spaces, throws a format
            // exception.
            string normalized = (licenseKey + "\n").Replace("\r", "");
            //--------------------------------
            string[] rows = normalized.Split('\n');
            //--------------------------------
            for (int i = 0; i < rows.Length; i++)
                //--------------------------------
            if (rows[i].Length > 0)
            {
                //--------------------------------
                int index = rows[i].IndexOf("=");
                //--------------------------------
                if (index > 0)
                {
                    //--------------------------------
                    string name = rows[i].Substring(0, index).Trim();
                    // Only the first '=' splits the row, so a value may itself contain '='. For
                    // example, "Sig = AB=C" gives the name "Sig" and the value "AB=C". A name that
                    // appears twice keeps its last value, because the indexer replaces it.
                    string value = rows[i].Substring(index + 1).Trim();
                    //--------------------------------
                    license[name] = value;
                }
                else
                    //--------------------------------
                    throw ExceptionBuilder.ArgumentExceptions.ArgumentHasInvalidFormat("licenseKey");
            }
            //--------------------------------		
            return license;
        }

        //--------------------------------
        public static string GetRunTimeLicenseText(NameValueCollection license)
        {
            //--------------------------------
            NameValueCollection l = new NameValueCollection();
            //--------------------------------
            foreach (string name in license.Keys)
            {
                //--------------------------------
                if (name != DesignTimeSignatureName
                    && name != RunTimeSignatureName)
                    //--------------------------------
                    l.Add(name, license[name]);
            }
            //--------------------------------
            StringBuilder licenseText = new StringBuilder();
            //--------------------------------
            foreach (string name in l.Keys)
            {
                //--------------------------------
                licenseText.Append(name);
                // Rows are rebuilt as trimmed name=value with CRLF after each, including the last,
                // in the collection's key order. A signature therefore only matches text that was
                // laid out the same way. For example, the rows "A = 1", "RunTimeSignature=XY" and
                // "B=2" give "A=1\r\nB=2\r\n".
                licenseText.Append("=");
                licenseText.Append(l[name] + "\r\n");
            }
            //--------------------------------		
            return licenseText.ToString();
        }

        //--------------------------------
        public static string GetDesignTimeLicenseText(NameValueCollection license)
        {
            //--------------------------------
            NameValueCollection l = new NameValueCollection();
            //--------------------------------
            foreach (string name in license.Keys)
            {
                //--------------------------------
                if (name != DesignTimeSignatureName)
                    //--------------------------------
                    l.Add(name, license[name]);
            }
            //--------------------------------
            StringBuilder licenseText = new StringBuilder();
            //--------------------------------
            foreach (string name in l.Keys)
            {
                //--------------------------------
                licenseText.Append(name);
                // The layout is the same as the run-time text, but the RunTimeSignature row is
                // kept here. The design-time signature therefore also covers the run-time
                // signature value.
                licenseText.Append("=");
                licenseText.Append(l[name] + "\r\n");
            }
            //--------------------------------		
            return licenseText.ToString();
        }

        //--------------------------------
        public static byte[] Decode(string text)
        {
            //--------------------------------
            if (text == null)
                //--------------------------------
                text = "";
            //--------------------------------
            byte[] bytes = new byte[text.Length / 2];
            //--------------------------------
            for (int i = 0; i < bytes.Length * 2; i += 2)
            {
                //--------------------------------
                int a1 = alphabet.IndexOf(text[i]);
                // Each pair of characters is a two-digit base-36 number whose high digit comes
                // first. For example, "B3" gives 1*36+29 = 65. A trailing odd character is
                // ignored, and null gives an empty array. After the loop, an odd byte count is cut
                // by one, so DecodeLicenseKey always passes whole two-byte UTF-16 units to
                // GetString.
                int a2 = alphabet.IndexOf(text[i + 1]);
                //--------------------------------
                bytes[i / 2] = (byte)(a1 * alphabet.Length + a2);
            }
            //--------------------------------
            if (bytes.Length % 2 > 0)
            {
                //--------------------------------
                byte[] result = new byte[bytes.Length - 1];
                //--------------------------------
                for (int i = 0; i < bytes.Length - 1; i++)
                    result[i] = bytes[i];
                //--------------------------------
                return result;
            }
            //--------------------------------
            return bytes;
        }

        //--------------------------------
        public static string DecodeLicenseKey(string text)
        {
            //--------------------------------
            StringBuilder sb = new StringBuilder();
            //--------------------------------
            bool start = false;
            //--------------------------------
            for (int i = 0; i < text.Length; i++)
            {
                //--------------------------------
                if (!start && text[i] == '{')
                    start = true;
                else if (text[i] == '}')
                    break;
                //--------------------------------
                if (start && alphabet.IndexOf(text[i]) != -1)
                    //--------------------------------
                    sb.Append(text[i]);
            }
            //--------------------------------
            return Encoding.Unicode.GetString(Decode(sb.ToString()));
        }

        //--------------------------------
        public static string Encode(byte[] bytes, bool split)
        {
            //--------------------------------
            StringBuilder sb = new StringBuilder();
            //--------------------------------
            if (bytes != null)
            {
                //--------------------------------
                for (int i = 0; i < bytes.Length; i++)
                {
                    //--------------------------------
                    if (split && i % 32 == 0 && i > 0)
                        //--------------------------------
                        sb.Append("\r\n");
                    //--------------------------------
                    sb.Append(alphabet[bytes[i] / alphabet.Length]);
                    // Each byte becomes its quotient and remainder by 36, so 255 becomes 7 and 3,
                    // which is "HD". The first character never goes past 'H'. With split set, a
                    // CRLF comes after every 32 bytes (64 characters). DecodeLicenseKey drops that
                    // CRLF because it keeps only alphabet characters between the braces.
                    sb.Append(alphabet[bytes[i] % alphabet.Length]);
                }
            }
            //--------------------------------		
            return sb.ToString();
        }

        //--------------------------------
        public static string EncodeLicenseKey(string licenseKey, bool split)
        {
            //--------------------------------		
            return "{" + Encode(System.Text.Encoding.Unicode.GetBytes(licenseKey), split) + "}";
        }

        //--------------------------------
        private static RSACryptoServiceProvider CreateCryptoServiceProvider()
        {
            //--------------------------------
            RSACryptoServiceProvider provider = null;
            //--------------------------------
            try
            {
                // The key this provider creates for itself is not what gets checked, because
                // CheckSign imports a public key with FromXmlString before each verification. If
                // the default store throws CryptographicException, the code retries with a named
                // container in the machine key store and provider type 1.
                provider = new RSACryptoServiceProvider(1024);
            }
            //--------------------------------
            catch (CryptographicException)
            {
                //--------------------------------
                CspParameters parameters = new CspParameters(1);
                //--------------------------------
                parameters.KeyContainerName = "GarteToContainer";
                //--------------------------------
                parameters.Flags = CspProviderFlags.UseMachineKeyStore;
                //--------------------------------
                provider = new RSACryptoServiceProvider(1024, parameters);
            }
            //--------------------------------
            return provider;
        }

        //--------------------------------
        public static bool CheckSign(string licenseText, string signText, string publicKey)
        {
            //--------------------------------
            byte[] sign = Decode(signText);
            //--------------------------------
            byte[] hashValue = Encoding.Unicode.GetBytes(licenseText);
            //--------------------------------
            SHA1 sha = new SHA1CryptoServiceProvider();
            //--------------------------------
            byte[] dataHash = sha.ComputeHash(hashValue);

            //--------------------------------
            RSAPKCS1SignatureDeformatter deformatter;
            // The result is computed inside the lock, so importing the public key and verifying
            // happen as one step. Without the lock, a run-time check and a design-time check on
            // other threads could swap the shared provider's key between those two calls. Hashing
            // needs no shared state, so it is done before the lock.
            bool result;
            //--------------------------------
            lock (lockObject)
            {
                //--------------------------------
                if (cryptoServiceProvider == null)
                {
                    // The provider is created once, on the first check, and reused by every later
                    // call whichever public key that call passes.
                    cryptoServiceProvider = CreateCryptoServiceProvider();
                }
                //--------------------------------
                cryptoServiceProvider.FromXmlString(publicKey);
                //--------------------------------
                deformatter = new RSAPKCS1SignatureDeformatter(cryptoServiceProvider);
                //--------------------------------
                deformatter.SetHashAlgorithm("SHA1");
                //--------------------------------
                // A missing signature fails here; Mono's verifier throws on an empty one.
                result = sign.Length > 0 && deformatter.VerifySignature(dataHash, sign);
            }

            //--------------------------------
            return result;
        }

        //--------------------------------
        public static bool CheckRunTimeLicenseKey(string licenseKey)
        {
            //--------------------------------
            NameValueCollection license = ParseLicenseKey(licenseKey);
            //--------------------------------
            return CheckSign(GetRunTimeLicenseText(license), 
                license[RunTimeSignatureName], GarteToRunTimePublicKey);
        }

        //--------------------------------
        public static bool CheckDesignTimeLicenseKey(string licenseKey)
        {
            //--------------------------------
            NameValueCollection license = ParseLicenseKey(licenseKey);
            //--------------------------------
            return CheckSign(GetDesignTimeLicenseText(license),
                license[DesignTimeSignatureName] ?? "", GarteToDesignTimePublicKey);
        }

        //--------------------------------
        public static bool ValidRegKey(GarteToLicense license, string regKey)
        {
            //--------------------------------
            string[] arr = regKey.Split('\n');
            //--------------------------------
            return license != null && (arr[0] != license.RegisteredTo || arr[1] == HardwareID);
        }

        //--------------------------------
        public static GarteToLicense CheckRegKey(GarteToLicense license, string newRegKey)
        {
            //--------------------------------
            if (!ValidRegKey(license, newRegKey) && license != null &&
                !license.IsTrial)
            {
                //--------------------------------
                using (WarningForm form = new WarningForm(license != null ? license.ProductName : ""))
                {
                    // ShowDialog is modal, so CheckRegKey blocks until the user closes the
                    // warning. The same license object is returned whether or not the dialog was
                    // shown.
                    form.ShowDialog();
                }
            }
            //--------------------------------
            return license;
        }

        //--------------------------------
        public static string HardwareID
        {
            //--------------------------------
            get
            {
                // ValidRegKey compares this value with the second newline-separated row of a
                // registration key. Renaming the machine changes the value.
                return Environment.MachineName;
            }
        }
        #endregion
    }
}
