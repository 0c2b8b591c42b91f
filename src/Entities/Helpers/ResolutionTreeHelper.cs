using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Common;


namespace Briraria.Delo96.Api.Entities.Helpers
{
	public class ResolutionTreeHelper
	{
		private readonly DOC_RC_Helper DocHelper;

		private Dictionary<long, RESOLUTION_Entity> _resolutionList;
		/// <summary>
		/// Per resolution, its number string and the set of its children numbered so far; the set
		/// size gives the next child's number.
		/// </summary>
		private Dictionary<long, KeyValuePair<string, HashSet<long>>> _resNums; 


		// Доступ к поручению: 0 - нет доступа; 1 - полный; 2 - промежуточный
		private Dictionary<long, int> _granted = new Dictionary<long, int>();


		internal ResolutionTreeHelper(DOC_RC_Helper docHelper)
		{
			DocHelper = docHelper;
		}


		/// <summary>
		/// Возвращает список поручений по документу с предзагруженными полями для построения дерева поручений
		/// </summary>
		Dictionary<long, RESOLUTION_Entity> ResolutionList
		{
			get
			{
				if (_resolutionList == null)
				{
					// Критерии поиска
					SearchArguments args = new SearchArguments();

					// All resolutions of the current document are loaded at once and kept by
					// identifier for building the tree.
					args.Criteria["ISN_REF_DOC"] = DocHelper.DocRc.ISN_DOC.ToString();

					args.UseBindParams = true;

					IEnumerable<RESOLUTION_Entity> list = EntityHelper.Load<RESOLUTION_Entity>(EntityHelper.SearchRef<RESOLUTION_Ref>(args).OfType<EntityBaseRef>());
					_resolutionList = new Dictionary<long, RESOLUTION_Entity>(list.Count());

					foreach (RESOLUTION_Entity res in list)
					{
						_resolutionList.Add(res.ISN_RESOLUTION, res);
					}
				}

				return _resolutionList;
			}
		}

		/// <summary>
		/// Определяет, будет ли показано поручение с пользователю
		/// </summary>
		void CalcGrantedAndInterim()
		{
			foreach (RESOLUTION_Entity res in ResolutionList.Values)
			{
				_granted[res.ISN_RESOLUTION] = new RESOLUTION_Helper(DocHelper) { Res = res }.CanView() ? 1 : 0;
			}

			// Deepest resolutions come first because their sort keys are longest and sort last, so
			// an interim mark moves upward through several levels of hidden ancestors.
			foreach (RESOLUTION_Entity res in ResolutionList.Values.Where(r => r.ISN_PARENT_RESOLUTION.HasValue).OrderByDescending(res => WeightDue(res)))
			{
				// The parent may be missing from the loaded list; such children do not change any
				// access mark.
				if (!_granted.ContainsKey(res.ISN_PARENT_RESOLUTION.Value))
					continue;

				// Only a parent with no access is raised to interim; a parent with full access
				// keeps 1.
				if (_granted[res.ISN_PARENT_RESOLUTION.Value] == 0 && _granted[res.ISN_RESOLUTION] != 0)
					_granted[res.ISN_PARENT_RESOLUTION.Value] = 2;
			}
		}

		/// <summary>
		/// Проверяет выполнение критериев фильтрации поручения
		/// </summary>
		/// <param name="res">Поручение</param>
		/// <param name="kind">Вид объекта</param>
		/// <param name="filter">Фильтр</param>
		/// <param name="parent">Родительское поручение</param>
		/// <returns>Поручение удовлетворяет всем критериям</returns>
		bool FilterResolution(RESOLUTION_Entity res, ResolutionKind kind, ResolutionFilter filter, RESOLUTION_Ref parent)
		{
			if ((kind & ResolutionKind.Project) != ResolutionKind.Project && res.IsResProject)
				return false;
			if ((kind & ResolutionKind.Item) != ResolutionKind.Item && res.IsItem)
				return false;
			if ((kind & ResolutionKind.Resolution) != ResolutionKind.Resolution && res.IsResolution)
				return false;

			if ((filter & ResolutionFilter.GrantedAndInterim) == ResolutionFilter.GrantedAndInterim)
			{
				// Under GrantedAndInterim, both full and interim resolutions pass; OnlyGranted
				// alone admits only full access.
				if (_granted[res.ISN_RESOLUTION] == 0)
					return false;
			}
			else if ((filter & ResolutionFilter.OnlyGranted) == ResolutionFilter.OnlyGranted && _granted[res.ISN_RESOLUTION] != 1)
				return false;

			// A top-level resolution has no parent, which is compared as 0 in the one-level check.
			long isn_parent = parent == null ? 0 : parent.ISN_RESOLUTION;

			if ((filter & ResolutionFilter.OneLevel) == ResolutionFilter.OneLevel && res.ISN_PARENT_RESOLUTION.GetValueOrDefault() != isn_parent)
				return false;

			if ((filter & ResolutionFilter.ByCard) == ResolutionFilter.ByCard
				&& res.RESOLUTION_CARD_List.FirstOrDefault(c => c.DUE == DocHelper.ViewContext.CURRENT_CARD) == null)
				return false;

			// Without OneLevel a parent filter keeps the whole subtree under the parent, not only
			// its direct children.
			if ((filter & ResolutionFilter.OneLevel) != ResolutionFilter.OneLevel
				&& parent != null && !IsDescendant(res, ResolutionList[parent.ISN_RESOLUTION]))
				return false;

			return true;
		}



		/// <summary>
		/// Получает список поручений из кэша за исключением отфильтрованных
		/// </summary>
		/// <param name="resolutionKind">Фильтр типа объекта</param>
		/// <param name="filter">Фильтр</param>
		/// <param name="parentRef">Ссылка на родительское поручение объектов списка</param>
		/// <returns>Список поручений по документу</returns>		
		public IEnumerable<RESOLUTION_Entity> GetItems(ResolutionKind resolutionKind, ResolutionFilter filter, RESOLUTION_Ref parentRef = null)
		{
			// Access marks are recomputed when the cache does not cover every resolution, such as
			// on the first call or after the list changes.
			if ((filter & ResolutionFilter.OnlyGranted) == ResolutionFilter.OnlyGranted && _granted.Count != ResolutionList.Count)
			{
				CalcGrantedAndInterim();
			}

			return ResolutionList.Values.Where(res => FilterResolution(res, resolutionKind, filter, parentRef)).OrderBy(res => WeightDue(res));
		}

		/// <summary>
		/// Словарь соответствия идентификаторов поручений нумерации
		/// Ключ -1 содержит по нулевому ключу пустую строку, а по второму - перечень поручений первого уровня
		/// </summary>
		Dictionary<long, KeyValuePair<string, HashSet<long>>> ResNums
		{
			get =>
				_resNums ?? (_resNums = new Dictionary<long, KeyValuePair<string, HashSet<long>>> {
					{-1, new KeyValuePair<string, HashSet<long>>(string.Empty, new HashSet<long>())}
				});
		            
			set => _resNums = value;
		}

		/// <summary>
		/// Сбрасывает кеш списка поручений документа
		/// очистка кеша необходима перед вызовом GetNumberedItems, чтобы была перезагружена иерархия поручений
		/// </summary>
		public void AbandonNumberedItems()
		{
			if (_resolutionList != null) {
				foreach (var item in _resolutionList.Values) {
					EntityHelper.RegisterChanged(item.Ref);
				}
			}
			_resolutionList = null;
			// Numbers are dropped along with the list so they are rebuilt from the reloaded
			// hierarchy.
			ResNums = null;
		}
	        
		public IEnumerable<KeyValuePair<RESOLUTION_Entity, string>> GetNumberedItems(ResolutionKind resolutionKind, ResolutionFilter filter, RESOLUTION_Ref parentRef)
		{
			CalcGrantedAndInterim();
			// Every resolution of the document is numbered in tree order before filtering, so a
			// parent is numbered before its children, hidden resolutions still use up numbers and
			// visible ones keep stable numbers.
			var resolutions = GetItems(ResolutionKind.ProjectAndSent, ResolutionFilter.None, null).Select(r => r.Ref).ToArray();
			var reloadedResolutions = EntityHelper.Load<RESOLUTION_Entity>(resolutions, LoadOptions.Reload).ToArray();
			return reloadedResolutions.Select(res => new KeyValuePair<RESOLUTION_Entity, string> (res, GetResNumber(res)))
				.Where(res => FilterResolution(res.Key, resolutionKind, filter, parentRef))
				.Where(res => new RESOLUTION_Helper(DocHelper){Res = res.Key}.CanView());
		}
		
		string GetResNumber(RESOLUTION_Entity res)
		{
			if (res == null)
				return string.Empty;

			// A resolution whose parent has no number yet is counted at the top level under key
			// -1.
			long isnParent = (res.ISN_PARENT_RESOLUTION.HasValue && ResNums.ContainsKey(res.ISN_PARENT_RESOLUTION.Value)) ? res.ISN_PARENT_RESOLUTION.Value : -1;

			// Adding to a HashSet twice does nothing, so asking for the same resolution again does
			// not move the count.
			ResNums[isnParent].Value.Add(res.ISN_RESOLUTION);

			if (!ResNums.ContainsKey(res.ISN_RESOLUTION))
			{
				// The parent's number is built recursively. Example: the third child of "2"
				// becomes "2.3".
				string parentNum = isnParent == -1 ? string.Empty : GetResNumber(res.PARENT_RESOLUTION_Ref.Entity);
				ResNums.Add(res.ISN_RESOLUTION, new KeyValuePair<string, HashSet<long>>(string.Format(String.IsNullOrEmpty(parentNum) ? "{1}" : "{0}.{1}", parentNum, ResNums[isnParent].Value.Count), new HashSet<long>()));
			}

			return ResNums[res.ISN_RESOLUTION].Key;
		}

		public RESOLUTION_Entity GetResolution(RESOLUTION_Ref resRef)
		{
			if (resRef == null)
				return null;

			ResolutionList.TryGetValue(resRef.ISN_RESOLUTION, out RESOLUTION_Entity result);

			return result;
		}

		/// <summary>
		/// Формирует строку для сортировки
		/// </summary>
		/// <param name="res">Поручение</param>
		/// <returns>Ключ сортировки</returns>
		string WeightDue(RESOLUTION_Entity res)
		{
			if (res == null)
				return string.Empty;

			string parentWeight = res.ISN_PARENT_RESOLUTION.HasValue ? WeightDue(GetResolution(res.PARENT_RESOLUTION_Ref)) : string.Empty;

			// Each level adds its weight padded to ten digits, so string order matches tree order.
			// Example: weights 2 then 15 give "0000000002" + "0000000015".
			return parentWeight + res.WEIGHT.GetValueOrDefault().ToString().PadLeft(10, '0');
		}

		/// <summary>
		/// Определяет, является ли поручение дочерним по отношению к другому
		/// </summary>
		/// <param name="res">Дочернее поручение</param>
		/// <param name="parent">Родительское поручение</param>
		/// <returns>Дочернее</returns>
		public bool IsDescendant(RESOLUTION_Entity res, RESOLUTION_Entity parent)
		{
			if (res.ISN_RESOLUTION == parent.ISN_RESOLUTION)
				return false;
			if (!res.ISN_PARENT_RESOLUTION.HasValue)
				return false;
			if (res.ISN_PARENT_RESOLUTION == parent.ISN_RESOLUTION)
				return true;

			// The chain of parents is walked upward until the given resolution or the top level.
			RESOLUTION_Entity current = GetResolution(res.PARENT_RESOLUTION_Ref);
			while (current != null && current.ISN_PARENT_RESOLUTION.HasValue)
			{
				if (current.ISN_PARENT_RESOLUTION == parent.ISN_RESOLUTION)
					return true;
				current = GetResolution(current.PARENT_RESOLUTION_Ref);
			}
			return false;
		}

		public void DeleteResolution(RESOLUTION_Entity resolution, bool withChildren)
		{
			IHead head = WorkContext.Current.Head;
			DOC_RC_Entity doc = resolution.DOC_Ref.Entity;
			RESOLUTION_Helper hResolution = new RESOLUTION_Helper(DocHelper) { Res = resolution };
			// The rights check runs before the transaction, so a refusal leaves the database
			// untouched.
			if (!hResolution.CanDelete())
				throw new LogicException(hResolution.LastMessage);

			head.BeginDbTran();
			try
			{
				CmdArguments args = new CmdArguments
				{
					{ "an_isn_resolution", resolution.ISN_RESOLUTION },
					{ "a_delete_cascade", withChildren ? 1 : 0 }
				};

				head.Execute("Del_Resolution", args);

				head.Commit();
			}
			catch
			{
				// Any failure rolls back the transaction and rethrows the original exception.
				head.Rollback();
				throw;
			}
		}
	}
}
