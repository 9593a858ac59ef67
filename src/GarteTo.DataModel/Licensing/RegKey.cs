/*
 * Holds a registration record of a registered name, a hardware identifier and a trial flag as
 * plain settable properties, and checks it against the current machine's ID from
 * LicensingUtilities.HardwareID.
 */
namespace GarteTo.DataModel.Licensing
{
    [ExcludeDocumentation]
    public class RegKey
    {
        private string registerName = string.Empty;
        private string hardwareID = string.Empty;
        /// <summary>
        /// Starts as true, so a freshly created instance passes IsValid before any field is set,
        /// whatever name or hardware ID it is given.
        /// </summary>
        private bool isTrial = true;

        /// <summary>
        /// Регистрационное имя
        /// </summary>
        public string RegisterName
        {
            get
            {
                return registerName;
            }
            set
            {
                registerName = value;
            }
        }

        /// <summary>
        /// Идентификатор компьютера
        /// </summary>
        public string HardwareID
        {
            get
            {
                return hardwareID;
            }
            set
            {
                hardwareID = value;
            }
        }

        /// <summary>
        /// Признак того, Trial полная версия или нет
        /// </summary>
        public bool IsTrial
        {
            get
            {
                return isTrial;
            }
            set
            {
                isTrial = value;
            }
        }

        public bool IsValid( string registerName )
        {
            return isTrial || ( registerName != this.registerName || LicensingUtilities.HardwareID == hardwareID );
        }
    }
}
