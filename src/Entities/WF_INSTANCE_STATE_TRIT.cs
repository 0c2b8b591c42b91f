using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Процедура обработки структуры и дополнительных действий с данными при сохранении
	/// объектов типа WF_INSTANCE_STATE
	/// </summary>
	class WF_INSTANCE_STATE_TRIT : EntityTRIT
	{
		/// <summary>
		/// Инициализация TRIT
		/// </summary>
		/// <param name="entity">Объект сохраняемых данных</param>
		/// <param name="original">Исходный объект данных</param>
		public WF_INSTANCE_STATE_TRIT(WF_INSTANCE_STATE_Entity entity, WF_INSTANCE_STATE_Entity original) : base(entity, original)
		{
		}
	}
}
