using System;
using System.ComponentModel;

namespace GarteTo.DataModel.Localization
{

    /// <summary>
    /// DescriptionAttribute с поддержкой локалиации
    /// </summary>
    [ExcludeDocumentation]
    [AttributeUsage( AttributeTargets.Property )]
    public class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Section and string names form the lookup key in the current language dictionary.
        /// </summary>
        private string sectionName;
        private string stringName;

        /// <summary>
        /// Конструктор атрибута описания
        /// </summary>
        /// <param name="sectionName">Имя секции</param>
        /// <param name="stringName">Имя строки</param>
        /// <param name="defaultValue">Значение по умолчанию</param>
        public LocalizableDescriptionAttribute( string sectionName, string stringName, string defaultValue )
            : base( defaultValue )
        {
            this.sectionName = sectionName;
            this.stringName = stringName;
        }

        /// <summary>
        /// Секция словаря
        /// </summary>
        public string SectionName
        {
            get
            {
                return sectionName;
            }
        }

        /// <summary>
        /// Строка словаря
        /// </summary>
        public string StringName
        {
            get
            {
                return stringName;
            }
        }

        /// <summary>
        /// Значение по умолчанию, по которому в словаре не нашлась строка
        /// </summary>
        public string DefaultValue
        {
            get
            {
                return DescriptionValue;
            }
        }


        /// <summary>
        /// Возвращает описание для текущего языка
        /// </summary>
        public override string Description
        {
            get
            {
                // Resolved on every read, so switching the current language changes descriptions
                // without recreating the attribute.
                return ( GarteTo.DataModel.Localization.Language.CurrentLanguage.GetString( SectionName, StringName, DefaultValue ) );
            }
        }
    }
}
