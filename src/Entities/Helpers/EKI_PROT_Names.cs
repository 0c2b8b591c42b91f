using Briraria.Delo.Common;
using Briraria.Platform.Identity;
using Briraria.Delo96.Api.Entities.Helpers;


namespace Briraria.Delo96.Api.Entities.Helpers
{
	/// <summary>
	/// Типы записи в исторические таблицы работы с EKI
	/// </summary>
	///<seealso cref="EkiProtHelper.Insert"/>
	///<seealso cref="LogEkiProtHelper"/>
	public static class EKI_PROT_Names
	{
		/// <summary>
		/// 9 14 343 Значение: 2 Обмен классификаторами (Обмен классификаторами) ISN_EXCH_SESSION
		/// </summary>
		public const int СессияОбмена = 2;
		/// <summary>
		/// 9 14 350 Значение: 2 Редактирование полей ДЛ (Редактирование полей ДЛ) ISN_OUT_PROT
		/// </summary>
		public const int РедактированиПолейДЛ = 2;
	}
}
