using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Процедура обработки структуры и дополнительных действий с данными при сохранении
	/// объектов типа WF_LIBRARY
	/// </summary>
	class WF_LIBRARY_TRIT : EntityTRIT
	{
		/// <summary>
		/// Инициализация TRIT
		/// </summary>
		/// <param name="entity">Объект сохраняемых данных</param>
		/// <param name="original">Исходный объект данных</param>
		public WF_LIBRARY_TRIT(WF_LIBRARY_Entity entity, WF_LIBRARY_Entity original) : base(entity, original)
		{
		}
	}
}
