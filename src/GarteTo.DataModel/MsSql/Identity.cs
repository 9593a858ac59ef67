using System;
using System.Xml.Serialization;

using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
    /// <summary>
    /// Определяет идентификатор автонумерации для текущей таблицы
    /// </summary>
    public sealed class Identity
    {
        /// <summary>
        /// Both default to 1, so new Identity().ToString() gives "IDENTITY(1,1)".
        /// </summary>
        private long seed;
        private long increment;

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public Identity()
            : this(1, 1)
        { }

        /// <summary>
        /// Инициализирует экземпляр класса
        /// </summary>
        /// <param name="seed">Начальный номер инкремента идентификатора</param>
        /// <param name="increment">Величина каждого приращения</param>
        public Identity(long seed, long increment)
        {
            this.seed = seed;
            this.increment = increment;
        }

        /// <summary>
        /// Получает или устанавливает номер, который присваивается первой строке, загружаемой в таблицу
        /// </summary>
        [XSerializable]
        public long Seed
        {
            get { return seed; }
            set { seed = value; }
        }

        /// <summary>
        /// Получает или устанавливает приращение, которое добавляется к идентификатору (атрибут) предыдущей строки, загружаемой в таблицу
        /// </summary>
        [XSerializable]
        public long Increment
        {
            get { return increment; }
            set { increment = value; }
        }

        /// <summary>
        /// Возвращает SQL-код определения автонумерации
        /// </summary>
        public override string ToString()
        {
            // Values are printed as stored, with no range check; for example Identity(1000, 10)
            // gives "IDENTITY(1000,10)".
            return String.Format("IDENTITY({0},{1})", Seed, Increment);
        }


        internal bool IsEqualTo(Identity obj)
        {
            // A null argument is never equal; otherwise only Seed and Increment are compared.
            if (obj == null)
                return false;
            return Seed == obj.Seed && Increment == obj.Increment;
        }
    }
}
