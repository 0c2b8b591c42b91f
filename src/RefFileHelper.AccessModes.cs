using Briraria.Delo96.Api.Entities;

namespace Briraria.Delo96.Api
{
	public static partial class RefFileHelper
	{
		/// <summary>Доступ выбранным ДЛ вместе с фигурантами (Фигуранты и список ДЛ)</summary>
		public const int ACCESS_MODE_SELECTED_DUS = REF_FILE_Entity.ACCESS_MODE_ФигурантыИСписокДЛ;
		/// <summary>Доступ только выбранным ДЛ (Список ДЛ)</summary>
		public const int ACCESS_MODE_SELECTED_DUS_WITHOUT_AUTOGRANT = REF_FILE_Entity.ACCESS_MODE_СписокДЛ;
		/// <summary>Строгий доступ выбранным пользователям вместе с фигурантами</summary>
		public const int ACCESS_MODE_SELECTED_USERS = REF_FILE_Entity.ACCESS_MODE_Строгий_ФигурантыИСписокДЛ;
		/// <summary>Строгий доступ только выбранным пользователям</summary>
		public const int ACCESS_MODE_SELECTED_USERS_WITHOUT_AUTOGRANT = REF_FILE_Entity.ACCESS_MODE_Строгий_СписокДЛ;
	}
}
