using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// Описывает права доступа к одному объекту. 
	/// </summary>
	/// <category>Прочие объекты MS SQL</category>
	public sealed class Permission
	{
		#region Конструкторы

		/// <summary>
		/// Создает новый экземпляр класса
		/// </summary>
		public Permission() : this(null)
		{
		}

		/// <summary>
		/// Создает новый экземпляр класса
		/// </summary>
		/// <param name="securable">Ссылка на объект базы данных</param>
		public Permission(ISecurable securable)
		{
			// A null securable is allowed; the parameterless constructor relies on this.
			this.securable = securable;
		}

		#endregion

		#region Переменные

		private ISecurable securable;
		private GrantCollection permissionList = new GrantCollection();

		#endregion

		#region Свойства

		/// <summary>
		/// Ссылка на объект базы данных 
		/// </summary>
		[XSerializable(ReferencePersistMode.Reference)]
		public ISecurable Securable
		{
			get { return securable; }
			set { this.securable = value; }
		}

		/// <summary>
		/// Получает коллекцию прав доступа объекту
		/// </summary>
		[XSerializable]
		public GrantCollection PermissionList
		{
			// No setter: the grant list is created once and is only filled in place.
			get { return this.permissionList; }
		}

		#endregion
	}
}
