using System;
using System.ComponentModel;

namespace GarteTo.DataModel.Licensing
{
    [ExcludeDocumentation]
    public class GarteToLicense : License
    {
        private System.Collections.Specialized.NameValueCollection license = null;
        private string licenseKey = string.Empty;
        
        #region Конструкторы
        
        public GarteToLicense( string licenseKey )
        {
            SetLicenseKey( licenseKey );
        }


        #endregion Конструкторы

        #region License members implemetation

        public override void Dispose()
        {
        }


        #endregion

        #region Private Methods

        private void SetLicenseKey( string licenseKey )
        {
            // The key is parsed once; every property below reads from this parsed name-value set.
            license = LicensingUtilities.ParseLicenseKey( licenseKey );
            this.licenseKey = licenseKey;
            SetRegKey();
        }

        private void SetRegKey()
        {
        }

        #endregion Private Methods

        #region Public Members

        /// <summary>
        /// Проверяет, установлена ли опция option
        /// </summary>
        /// <param name="option">проверяемая опция</param>
        /// <returns>true - если опция установлена, иначе false</returns>
        public bool CheckOption( string option )
        {
            // An option counts as set only when its value has non-whitespace text; a missing field
            // reads as empty and so is not set.
            string val = this[ option ];
            return val != null && val.Trim().Length > 0;
        }

        /// <summary>
        /// Возвращает регистрационный ключ, построенный на основе ключа лицензии
        /// </summary>
        public string RegKey
        {
            get
            {
                // Built from the registered name and this machine's hardware id joined by a
                // newline, so the result differs per machine.
                return LicensingUtilities.EncodeLicenseKey( RegisteredTo + "\n" + LicensingUtilities.HardwareID, false );
            }
        }

        /// <summary>
        /// Возвращает ключ лицензии
        /// </summary>
        public override string LicenseKey
        {
            get
            {
                return licenseKey;
            }
        }

        /// <summary>
        /// Возвращает название продукта
        /// </summary>
        public string ProductName
        {
            get
            {
                return this[ "Product" ];
            }
        }

        /// <summary>
        /// Возвращает тип лицензии, например TRIAL
        /// </summary>
        public string LicenseType
        {
            get
            {
                return this[ "LicenseType" ];
            }
        }

        /// <summary>
        /// Возвращает путь на страницу покупки продукта
        /// </summary>
        public string BuyURL
        {
            get
            {
                return this[ "BuyURL" ];
            }
        }

        /// <summary>
        /// Возвращает имя, на которое зарегистрирована копия
        /// </summary>
        public string RegisteredTo
        {
            get
            {
                return this[ "Name" ];
            }
        }

        /// <summary>
        /// Возвращает срок истечения срока действия ключа
        /// </summary>
        public DateTime ExpirationDate
        {
            get
            {
                DateTime expirationDate = DateTime.MinValue;
                try
                {
                    // Parsed with the invariant culture so the key's date reads the same under any
                    // user locale.
                    expirationDate = DateTime.Parse( this["ExpirationDate"],
                            System.Globalization.CultureInfo.InvariantCulture );
                }
                catch
                {
                }
                return expirationDate;
            }
        }

        /// <summary>
        /// Возвращает признак того, что версия сборки превышает срок действия ключа
        /// </summary>
        public bool IsExpire( Type type )
        {
            DateTime expirationDate = ExpirationDate;
            // An assembly without AssemblyDateAttribute is always treated as expired; otherwise it
            // is expired when its date is later than the expiration date.
            object customAttribute = Attribute.GetCustomAttribute( type.Assembly, typeof( AssemblyDateAttribute ) );
            return customAttribute == null || ( (AssemblyDateAttribute)customAttribute ).Date > expirationDate;
        }

        /// <summary>
        /// Возвращает признак того, пробная ли это версия
        /// </summary>
        public bool IsTrial
        {
            get
            {
                // Comparison is exact and case-sensitive; "trial" does not match.
                return LicenseType == "TRIAL";
            }
        }

        /// <summary>
        /// Возвращает признак того, Express ли это версия
        /// </summary>
        public bool IsExpressVersion
        {
            get
            {
                return LicenseType == "EXPRESS";
            }
        }

        /// <summary>
        /// Содержит пары имя-значение содержимое ключа лицензии
        /// </summary>
        public System.Collections.Specialized.NameValueCollection License
        {
            get
            {
                return license;
            }
        }

        /// <summary>
        /// Индексатор, позволяющий покопаться в содержимом ключа лицензии
        /// </summary>
        /// <param name="name">имя поля</param>
        /// <returns>значение поля или string.Empty, если поле с таким именем не найдено</returns>
        public string this[ string name ]
        {
            get
            {
                // Throws if the key parsed to null; a missing field returns an empty string, never
                // null.
                string val = license[ name ];
                if ( val != null )
                {
                    return val;
                }
                return string.Empty;
            }
        }

        #endregion Public Members
    }

    [ExcludeDocumentation]
    public abstract class LicenseHolder
    {
        public abstract string LicenseAgreement
        {
            get;
        }

        public abstract string ProductName
        {
            get;
        }

        public abstract string BuyLink
        {
            get;
        }
    }
}
