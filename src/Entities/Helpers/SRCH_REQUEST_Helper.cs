using Briraria.Delo.Common;
using Briraria.Delo.Model;

namespace Briraria.Delo96.Api.Entities.Helpers
{
	/// <summary>
	/// Хэлпер операций над Запросом
	/// </summary>
	public class SRCH_REQUEST_Helper : HelperBase
	{
		#region Properties

		/// <summary>
		/// Запрос
		/// </summary>
		public SRCH_REQUEST_Entity SrchReq { get; set; }

		/// <summary>
		/// Must be assigned before any method that records changes runs; reading it unset throws
		/// rather than returning null.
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

		/// <summary>
		/// Must be assigned before Append_USER_REQUEST or UpdateUserRequestParams; reading it unset
		/// throws.
		/// </summary>
		private USER_CL_Entity _user;
		/// <summary>
		/// Пользователь с которым идет работа
		/// </summary>
		public USER_CL_Entity User
		{
			get => _user ?? throw AppTrace.Err($"Не задан пользователь в {nameof(SRCH_REQUEST_Helper)}.");
			set => _user = value;
		}

		/// <summary>
		/// ISN запроса и других создаваемых объектов получать через TemporaryISN
		/// </summary>
		public bool UseTempIsn { get; set; }

		#endregion
		#region Methods Private

		/// <summary>
		/// With UseTempIsn the sequence name is ignored and a temporary ISN is issued instead.
		/// </summary>
		private long CreateISN(string sequence)
		{
			return (UseTempIsn) ? Changes.CreateTempISN() : Changes.CreateISN(sequence);
		}

		#endregion
		#region Methods Searches

		/// <summary>
		/// Создает новый запрос
		/// </summary>
		public SRCH_REQUEST_Entity Create(string srch_kind_name)
		{
			// Replaces any request the helper held, so later Append calls attach to this new one.
			SrchReq = EntityUpdateHelper.CreateEmpty<SRCH_REQUEST_Entity>();
			SrchReq.ISN_REQUEST = CreateISN("SEQ_CLASSIF");
			SrchReq.SRCH_KIND_NAME = srch_kind_name;
			Changes.Put(SrchReq);

			return SrchReq;
		}

		/// <summary>
		/// Добавить значения в таблицу USER_REQUEST для запроса. 
		/// </summary>
		public USER_REQUEST_Entity Append_USER_REQUEST()
		{
			// The user is reloaded for edit only when Changes does not already hold it, so a
			// pending edited copy is not overwritten.
			if (Changes.GetMerged<USER_CL_Entity>(User.Ref) == null)
			{
				Changes.Put(User = EntityHelper.Reload(User, LoadOptions.ForEdit));
			}

			var ent = EntityUpdateHelper.AppendChild<USER_REQUEST_Entity>(User);
			ent.ISN_REQUEST = SrchReq.ISN_REQUEST;
			ent.ISN_USER = User.ISN_LCLASSIF;
			// WEIGHT comes from the user's existing USER_REQUEST rows, so the new link is ordered
			// after them.
			ent.WEIGHT = Briraria.Delo.Common.EntityUpdateHelper.GetOrdernum(User.USER_REQUEST_List, li => li.WEIGHT);

			return ent;
		}

		/// <summary>
		/// Add Critery
		/// </summary>
		public SRCH_REQ_DESC_Entity Append_SRCH_REQ_DESC(SRCH_REQ_DESC_Entity crit)
		{
			// Only the name, display value and value are copied from crit; the ISN, order and
			// layout are set here.
			var result = EntityUpdateHelper.AppendChild<SRCH_REQ_DESC_Entity>(SrchReq);
			result.ISN_REQUEST = SrchReq.ISN_REQUEST;
			// TAB_ORDER is computed from the request's criteria list, which may include rows
			// marked deleted.
			result.TAB_ORDER = EntityUpdateHelper.GetOrdernum(SrchReq.SRCH_REQ_DESC_List, li => li.TAB_ORDER);
			result.CRITERY_NAME = crit.CRITERY_NAME;
			result.DISP_VALUE = crit.DISP_VALUE;
			result.VALUE = crit.VALUE;

			// Every new criterion gets the same default layout of 1 for each position and size.
			SetReqDescDefaultParams(result);
			Changes.Put(SrchReq);

			return result;
		}

		/// <summary>
		/// Назначит пользователя к запросу
		/// </summary>
		public USER_REQUEST_Entity AppendUser(USER_CL_Ref clRef)
		{
			// A copy already held in Changes is preferred, so edits made earlier in this session
			// are kept.
			var userCl = Changes.GetMerged<USER_CL_Entity>(clRef) ?? EntityHelper.LoadForEdit<USER_CL_Entity>(clRef);
			Changes.Put(userCl);

			var result = EntityUpdateHelper.AppendChild<USER_REQUEST_Entity>(userCl);
			result.ISN_USER = userCl.ISN_LCLASSIF;
			result.ISN_REQUEST = SrchReq.ISN_REQUEST;
			result.WEIGHT = Briraria.Delo.Common.EntityUpdateHelper.GetOrdernum(userCl.USER_REQUEST_List, li => li.WEIGHT);

			return result;
		}

		/// <summary>
		/// Параметры критерия поиска по умолчанию
		/// </summary>
		public void SetReqDescDefaultParams(SRCH_REQ_DESC_Entity result)
		{
			result.RX_POS = 1;
			result.RY_POS = 1;
			result.LX_POS = 1;
			result.LY_POS = 1;
			result.R_HEIGHT = 1;
			result.L_HEIGHT = 1;
			result.L_WIDTH = 1;
		}

		/// <summary>
		/// Очистить критерии
		/// </summary>
		public void ClearCriteries()
		{
			// Each criterion is deleted through its parent request, and the request is then put
			// into Changes once.
			foreach (var item in SrchReq.SRCH_REQ_DESC_List.ToArray())
			{
				EntityUpdateHelper.DeleteChildren<EntityBaseRef>(SrchReq, item.Ref);
			}
			Changes.Put(SrchReq);
		}

		/// <summary>
		/// Удалить запрос
		/// </summary>
		public void Delete<T>(T r)
			where T : SRCH_REQUEST_Entity
		{
			// Only the state is marked; removal happens when Changes is applied.
			r._State = EntityStateEnum.Deleted;
			Changes.Put(r);
		}

		/// <summary>
		/// Update request parameter
		/// </summary>		
		public void UpdateUserRequestParams<T>(T r, string subParams) 
			where T : USER_REQUEST_Entity
		{
			r.PARAMS = subParams;
			// The link row is saved through its owning User, so r is expected to belong to User.
			Changes.Put(User);
		}

		#endregion
	}
}
