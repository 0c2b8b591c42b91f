using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// The <see cref="BrirariaEntity"/> methods processor.
	/// </summary>
	/// <seealso cref="Briraria.Delo.Common.Core.BaseEntity" />
	internal class UFOLDER_ACCESS_TRIT : Delo96ApiTRIT
	{
		#region -----------------------------  Конструкторы  --------------------------------
		/// <summary>
		/// Инициализирует новый экземпляр класса.
		/// </summary>
		/// <param name="entity">Экземпляр объекта, записи базы данных, сформированный по словарю данных.</param>
		/// <param name="original">Сохраняемый объект, состояние которого на момент загрузки из БД</param>
		public UFOLDER_ACCESS_TRIT(UFOLDER_ACCESS_Entity entity, UFOLDER_ACCESS_Entity original)
			: base(entity, original) { }
		#endregion Конструкторы
	}
}
