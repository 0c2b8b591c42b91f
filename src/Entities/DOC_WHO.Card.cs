using System.Collections.Generic;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	public partial class DOC_WHO_Entity
	{
		/// <summary>
		/// Сохранённое состояние записи "Кому" (из набора изменений сохранения, иначе из БД); null для новой записи.
		/// </summary>
		public DOC_WHO_Entity Original
		{
			get
			{
				if (_State == EntityStateEnum.New)
					return null;
				var changes = WorkContext.Current?.Changes;
				return changes != null ? changes.Original<DOC_WHO_Entity>(Ref) : EntityHelper.Load<DOC_WHO_Entity>(Ref);
			}
		}

		/// <summary>
		/// Документ в кабинете ДЛ "Кому".
		/// </summary>
		public DocWhoCard Card
		{
			get { return new DocWhoCard(this); }
		}
	}

	/// <summary>
	/// Документ в кабинете ДЛ записи "Кому": состояние удержания его элементов папок (DOC_FOLDER_ITEM.HOLD).
	/// </summary>
	public class DocWhoCard
	{
		private readonly DOC_WHO_Entity _who;

		public DocWhoCard(DOC_WHO_Entity who)
		{
			_who = who;
		}

		/// <summary>
		/// Hold удерживает документ в папках кабинета ДЛ, Normal снимает удержание.
		/// </summary>
		public CardStateEnum State
		{
			set
			{
				long? cabinet = _who.PERSON_Ref?.Entity?.ISN_CABINET;
				if (cabinet == null)
					return;
				WorkContext.Current.Head.NonQuery(
					"UPDATE DOC_FOLDER_ITEM SET HOLD = @hold WHERE ISN_DOC = @doc AND ISN_CABINET = @cab",
					new Dictionary<string, object> { ["hold"] = (int)value, ["doc"] = _who.ISN_DOC, ["cab"] = cabinet.Value });
			}
		}
	}
}
