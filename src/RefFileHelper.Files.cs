using System.IO;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;

namespace Briraria.Delo96.Api
{
	public static partial class RefFileHelper
	{
		// Режимы доступа к файлу (REF_FILE.ACCESS_MODE) РК проекта
		/// <summary> Общий (фигуранты РКПД) </summary>
		public const int ACCESS_MODE_COMMON = REF_FILE_Entity.ACCESS_MODE_КартотечныйИлиПростой;
		/// <summary> Фигуранты и выбранные ДЛ </summary>
		public const int ACCESS_MODE_SELECTED_USERS = REF_FILE_Entity.ACCESS_MODE_ФигурантыИСписокДЛ;
		/// <summary> Только выбранные ДЛ </summary>
		public const int ACCESS_MODE_SELECTED_DUS = REF_FILE_Entity.ACCESS_MODE_СписокДЛ;
		/// <summary> Строгий: фигуранты и выбранные ДЛ (без автоматического предоставления доступа) </summary>
		public const int ACCESS_MODE_SELECTED_USERS_WITHOUT_AUTOGRANT = REF_FILE_Entity.ACCESS_MODE_Строгий_ФигурантыИСписокДЛ;
		/// <summary> Строгий: только выбранные ДЛ (без автоматического предоставления доступа) </summary>
		public const int ACCESS_MODE_SELECTED_DUS_WITHOUT_AUTOGRANT = REF_FILE_Entity.ACCESS_MODE_Строгий_СписокДЛ;

		/// <summary>
		/// Записывает содержимое потока в хранилище уже сохранённой записи файла.
		/// </summary>
		/// <param name="fileRef">Запись файла</param>
		/// <param name="input">Содержимое (поток остаётся открытым)</param>
		public static void LoadFile(REF_FILE_Ref fileRef, Stream input)
		{
			REF_FILE_Entity rf = EntityHelper.Load<REF_FILE_Entity>(fileRef);
			if (rf == null)
				throw AppTrace.Err("Не найден файл с ISN_REF_FILE = {0}.", fileRef.ISN_REF_FILE);

			rf.SetContents(input);
			WriteContents(rf);
		}
	}
}
