using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using Briraria.Delo.Common;
using Briraria.Delo.Model;

namespace Briraria.Delo96.Api.Entities.Helpers
{
	/// <summary>
	/// Помощник сущности файлы в папке "Черновики и проекты"
	/// </summary>
	public class REF_UFOLDER_Helper : TypedHelper<REF_UFOLDER_Entity>
	{
		/// <summary>
		/// Обращение к объекту-пользователю
		/// </summary>
		public USER_CL_Entity User { get; set; }

		/// <summary>
		/// Обращение к объекту-папке
		/// </summary>
		public UFOLDER_Entity UFolder { get; set; }

		/// <summary>
		/// Список ссылок, вложенных в папку
		/// </summary>
		public List<REF_UFOLDER_Entity> REF_UFOLDER_List
		{
			get
			{
				// The list is loaded once from the folder's links; later Insert and Delete calls
				// change this cached copy, not the storage.
				if (_REF_UFOLDER_List == null)
				{
					var query = new Query<REF_UFOLDER_Entity>(LoadMode.JustFill);
					query.SetCriterion(ruf => ruf.ISN_REF_UFOLDER, UFolder.ISN_REF_UFOLDER);
					_REF_UFOLDER_List = EntityHelper.Search(query);
				}
				return _REF_UFOLDER_List;
			}
		}
		private List<REF_UFOLDER_Entity> _REF_UFOLDER_List;

		/// <summary>
		/// Хранит информацию об изменениях в составе ссылок папок
		/// </summary>
		public Changes Changes = new Changes();

		/// <summary>
		/// Добавляет ссылку на документ
		/// </summary>
		/// <param name="isn_ref_doc"><see cref="DOC_RC_Entity.ISN_DOC"/></param>
		/// <param name="kind_doc"><see cref="DOC_RC_Entity.KIND_DOC"/></param>
		public void Insert(long isn_ref_doc, int kind_doc)
		{
			// A reference to a project or resolution that does not exist is skipped. Kinds below 4
			// are checked as document cards.
			if (kind_doc == (int)KIND_DOC.PROJECT && new PRJ_RC_Ref(isn_ref_doc).Entity == null ||
				kind_doc == (int)KIND_DOC.RESOLUTION && new RESOLUTION_Ref(isn_ref_doc).Entity == null ||
				kind_doc < 4 && new DOC_RC_Ref(isn_ref_doc).Entity == null)
				return;
			REF_UFOLDER_Entity ruf = EntityUpdateHelper.CreateEmpty<REF_UFOLDER_Entity>();
			ruf.ISN_REF_UFOLDER = UFolder.ISN_REF_UFOLDER;
			ruf.ISN_REF_DOC = isn_ref_doc;
			ruf.KIND_DOC = (KIND_DOC)kind_doc;
			// The new link goes into the cached list as well, so a later Append sees it and does
			// not add a duplicate.
			REF_UFOLDER_List.Add(ruf);
			Changes.Put(ruf);
		}

		/// <summary>
		/// Добавляет ссылку на документ
		/// </summary>
		/// <param name="isn_ref_doc"><see cref="DOC_RC_Entity.ISN_DOC"/></param>
		/// <param name="kind_doc"><see cref="DOC_RC_Entity.KIND_DOC"/></param>
		public void Append(long isn_ref_doc, int kind_doc)
		{
			// Append adds at most one link per document identifier; Insert itself does not check
			// for duplicates.
			if (REF_UFOLDER_List.FirstOrDefault(ruf => ruf.ISN_REF_DOC == isn_ref_doc) != null)
				return;
			Insert(isn_ref_doc, kind_doc);
		}

		/// <summary>
		/// Удаляет ссылку на документ
		/// </summary>
		/// <param name="isn_ref_doc"><see cref="DOC_RC_Entity.ISN_DOC"/></param>
		public void Subtract(long isn_ref_doc)
		{
			// Deleted links stay in the cached list marked ToDelete; they leave storage only when
			// Changes is saved.
			REF_UFOLDER_List.Where(ruf => ruf.ISN_REF_DOC == isn_ref_doc).ToList().ForEach(Delete);
		}

		/// <summary>
		/// Пересечет ссылки на документы с указанными,
		/// удаляя те, что отсутствуют в указанных
		/// </summary>
		/// <param name="isns_doc">Перечень идентификаторов, <see cref="DOC_RC_Entity.ISN_DOC"/>,
		/// которые требуется сохранить во вложенных в папку ссылках</param>
		public void Intersect(long[] isns_doc)
		{
			// An empty array deletes every link in the folder.
			REF_UFOLDER_List.Where(ruf => !isns_doc.Contains(ruf.ISN_REF_DOC)).ToList().ForEach(Delete);
		}

		/// <summary>
		/// Очищает папку, удаляя все вложенные в нее ссылки
		/// </summary>
		public void Clear()
		{
			REF_UFOLDER_List.ForEach(Delete);
		}

		private void Delete<T>(T ruf) where T : REF_UFOLDER_Entity
		{
			// Marking the state instead of removing the entity lets the change set carry the
			// delete to storage.
			ruf._State = EntityStateEnum.ToDelete;
			Changes.Put(ruf);
		}

		/// <summary>
		/// Очищает папку от ссылок, которые становятся недоступными для папок-владельцев
		/// </summary>
		public void ClearNotAvailable()
		{
			SearchArguments sarg = new SearchArguments { { "isn_ref_ufolder", UFolder.ISN_REF_UFOLDER }, { "sort", 1 } };
			DataTable dt = new DataTable();
			string column;
			// The folder kind picks both the search command and the identifier column the query
			// returns as the document key.
			switch (UFolder.FOLDER_KIND)
			{
				case (Int32)UFOLDER_FOLDER_KIND.Doc:
					sarg.ListCmdID = "search_docs_big_skobki";
					column = "isn_doc";
					break;
				case (Int32)UFOLDER_FOLDER_KIND.Resolution:
					sarg.ListCmdID = "srch_resol_big_skobki";
					column = "isn_resolution";
					break;
				case (Int32)UFOLDER_FOLDER_KIND.Project:
					sarg.ListCmdID = "srch_prj_big_skobki";
					column = "isn_prj";
					break;
				default:
					throw AppTrace.Err("Неизвестный тип папки пользователя {0}", UFolder.FOLDER_KIND);
			}
			// The query sends the folder's linked document identifiers to the search, which keeps
			// only those the user can still access.
			sarg["sql"] = string.Format("select isn_ref_doc {0} from ref_ufolder where isn_ref_ufolder={1}", column, UFolder.ISN_REF_UFOLDER);
			WorkContext.Current.Head.Search(new TakeResult(new DataTableFillHelper(dt).TakeResult), sarg);
			// No rows means nothing in the folder is available any more, so every link is deleted.
			if (dt.Rows.Count == 0)
			{
				Clear();
				return;
			}
			// The key is set on the search result column "isn" so Rows.Find can look up each
			// link's document identifier.
			dt.PrimaryKey = new [] { dt.Columns["isn"] };
			REF_UFOLDER_List.Where(ruf => dt.Rows.Find(ruf.ISN_REF_DOC) == null).ToList().ForEach(Delete);
		}
        
		#region InnerHelper

        public override bool BeforeSave()
        {
            return true;
        }

        #endregion InnerHelper
		
		#region RelatedStructures

		public static IEntityHelper CreateHelper(REF_UFOLDER_Entity entity, RequestContextBase context)
		{
			REF_UFOLDER_Helper helper = new REF_UFOLDER_Helper();
			helper.Context = context;
			helper.Entity = entity;
			return helper;
		}
        
		public static bool AppendUserCanViewCritery(SearchArguments searchArguments, RequestContextBase requestContextBase)
		{
            return false;
		}
		#endregion RelatedStructures
	}
}
