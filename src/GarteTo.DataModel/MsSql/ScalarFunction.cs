using System;
using System.Collections.Generic;

namespace GarteTo.DataModel.MsSql
{
	using Serialization;
	using Synchronizers;
	/// <summary>
	/// Класс, описывающий скалярную 
	/// пользовательскую функцию MS SQL
	/// </summary>
	/// <remarks>
	/// <para>Реализация интерфейса <see cref="ISchemaObject"/>.</para>
	/// </remarks>
	/// <category>Объекты базы данных MS SQL</category>
	[Synchronizer(typeof(ScalarFunctionSynchronizer))]
	public sealed class ScalarFunction : TextFunction
	{
		#region Конструкторы

		/// <summary>
		/// Создает новый экземпляр класса
		/// </summary>
		public ScalarFunction() : this(String.Empty, String.Empty)
		{
		}

		/// <summary>
		/// Создает новый экземпляр класса
		/// </summary>
		/// <param name="name">Имя функции</param>
		/// <param name="text">Текст (определение) функции</param>
		public ScalarFunction(string name, string text) : base(name, text)
		{
		}

		#endregion

		#region Переменные

		private DataType returnValueType;
		/// <summary>
		/// Defaults to CALLED ON NULL INPUT, matching the server's default for functions.
		/// </summary>
		private NullInputOption nullInputOption = GarteTo.DataModel.MsSql.NullInputOption.CalledOnNullInput;

		#endregion

		#region Свойства

		/// <summary>
		/// Задает или возвращает тип возвращаемого значения
		/// </summary>
		[XSerializable]
		public DataType ReturnValueType
		{
			get { return this.returnValueType; }
			set { this.returnValueType = value; }
		}

		/// <summary>
		/// Получает или задает режим обработки NULL-аргументов
		/// </summary>
		[XSerializable]
		public NullInputOption NullInputOption
		{
			get { return this.nullInputOption; }
			set { this.nullInputOption = value; }
		}

		#endregion

		#region Переопределенные методы

		/// <summary>
		/// Dependencies come from the return type first, then from the parameters, so these objects
		/// are scripted before the function.
		/// </summary>
		internal override IEnumerable<Element> GetLogicDependencies()
		{
			// User and CLR user types point back to the type definitions they use.
			if (this.ReturnValueType is DataType.UserType)
				yield return (this.ReturnValueType as DataType.UserType).TypeReference;

			if (this.ReturnValueType is DataType.UserCLRType)
				yield return (this.ReturnValueType as DataType.UserCLRType).TypeReference;

			// An untyped xml return has no schema collection and adds no dependency.
			if (this.ReturnValueType is DataType.Xml)
			{
				DataType.Xml xml = this.ReturnValueType as DataType.Xml;
				if (xml.XmlSchemaCollection != null)
					yield return xml.XmlSchemaCollection;
			}

			foreach (Element element in this.GetLogicalDependensFromParameters())
				yield return element;
		}

		#endregion
	}
}
