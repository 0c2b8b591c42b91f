using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo.Model;

namespace Briraria.Delo96.Api.Entities.Helpers
{
	/// <summary>
	/// Vias Helpers
	/// </summary>
	public class SRCH_VIEW_Helper : HelperBase
	{
		#region Properties

		/// <summary>
		/// Вид поиска
		/// </summary>
		public SRCH_VIEW_Entity View { get; set; }

		/// <summary>
		/// Must be assigned before Append_USER_VIEW; reading it unset throws.
		/// </summary>
		private USER_CL_Entity _user;
		/// <summary>
		/// Пользователь с которым идет работа
		/// </summary>
		public USER_CL_Entity User
		{
			get => _user ?? throw AppTrace.Err($"Не задан пользователь в {nameof(SRCH_VIEW_Helper)}.");
			set => _user = value;
		}

		/// <summary>
		/// Must be assigned before Create or any Append call; reading it unset throws.
		/// </summary>
		private Changes _changes;
		/// <summary>
		/// Объект для записи изменений
		/// </summary>
		public Changes Changes
		{
			get => _changes ?? throw AppTrace.Err("Не задан объект Changes.");
			set => _changes = value;
		}

		#endregion
		#region Methods

		/// <summary>
		/// Признак возможности сохранения представления для его отображения
		/// </summary>
		public bool CanEdit()
		{ 
			return true;
		}

		/// <summary>
		/// Признак возможности удаления представления (для SRCH_VIEW кнопка удаления не отображается)
		/// </summary>
		public bool CanDelete()
		{ 
			return false;
		}

		/// <summary>
		/// Cоздает новое представление с настройками по умолчанию
		/// </summary>
		public SRCH_VIEW_Entity Create(string srch_kind_name)
		{
			View = EntityUpdateHelper.CreateEmpty<SRCH_VIEW_Entity>();
			// The view ISN is always temporary here, unlike the request helper.
			View.ISN_VIEW = Changes.CreateTempISN();
			View.PERSONAL = 1;
			View.PROTECTED = 0;
			View.CUSTOMIZATION = 1;
			View.SRCH_KIND_NAME = srch_kind_name;
			Changes.Put(View);
			return View;
		}

		/// <summary>
		/// Добавление поля в представление
		/// </summary>
		public SRCH_VIEW_DESC_Entity Append_SRCH_VIEW_DESC(int rowNum, string blockId)
		{
			var result = EntityUpdateHelper.AppendChild<SRCH_VIEW_DESC_Entity>(View);
			result.ISN_VIEW = View.ISN_VIEW;
			result.ISN_VIEW_DESC = Changes.CreateTempISN();
			result.ROW_NUM = rowNum;
			// Order is counted only within the same row and skips rows marked deleted; for
			// example, two live fields in row 0 give the new field the next number after them.
			result.ORDERNUM = EntityUpdateHelper.GetOrdernum(View.SRCH_VIEW_DESC_List.Where(vd => vd.ROW_NUM == rowNum && vd._State != EntityStateEnum.Deleted), r => r.ORDERNUM);
			result.BLOCK_ID = blockId;

			// Row 0 holds the meta-columns, so only adding there renumbers COLUMN_NUM.
			if (rowNum == 0)
			{
				/// пересчитывать COLUMN_NUM имеет смысл только для мета-колонок
				AdjustColumnNum();
			}

			return result;
		}

		/// <summary>
		/// Пересчет нумерации мета-колонок
		/// </summary>
		public void AdjustColumnNum()
		{
			// Numbering starts at 1 in ORDERNUM order; rows marked deleted are left out.
			var srch_view_desc = View.SRCH_VIEW_DESC_List.Where(col => col.ROW_NUM == 0 && col._State != EntityStateEnum.Deleted).OrderBy(col => col.ORDERNUM);
			var i = 0;
			foreach (var item in srch_view_desc) item.COLUMN_NUM = ++i;
		}

		/// <summary>
		/// Добавить значения в таблицу USER_VIEW для запроса. 
		/// </summary>
		public USER_VIEW_Entity Append_USER_VIEW()
		{
			var result = EntityUpdateHelper.AppendChild<USER_VIEW_Entity>(User);
			result.ISN_VIEW = View.ISN_VIEW;
			result.ISN_USER = User.ISN_LCLASSIF;
			// WEIGHT places the new view link after the user's existing USER_VIEW rows.
			result.WEIGHT = Briraria.Delo.Common.EntityUpdateHelper.GetOrdernum(User.USER_VIEW_List, li => li.WEIGHT);

			return result;
		}

		#endregion
	}
}
