/*
 * Manages a temporary registration card and the file records attached to it. Create builds the
 * card with a temporary ISN and registers it in Changes. The Append_ and AddChild methods hang
 * file, signature and access records under it, and each signature or access record is tied to a
 * file already in REF_FILE_List. The view and edit checks all lead back to CanView, which compares
 * the card's creator with the context user, and their answers are registered under per-check keys.
 * Before saving, files of another kind are handed over to their owners, and the card is marked for
 * removal when its remaining files are all marked Remove.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Briraria.Delo.Common;
using Briraria.Delo.Model;
using Briraria.Delo96.Api.Update;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Briraria.Delo96.Api.Entities.Helpers
{
    public partial class TEMP_RC_Helper : TypedHelper<TEMP_RC_Entity>, IFileHelper
    {
        #region Конструкторы

        public TEMP_RC_Helper()
        { }
        /// <summary>
        /// A call with only a context picks this overload rather than the next one, so Entity stays
        /// null until Create or an assignment sets it.
        /// </summary>
        public TEMP_RC_Helper(RequestContextBase context)
            : base(context)
        { }
        public TEMP_RC_Helper(RequestContextBase context, TEMP_RC_Entity entity = null)
            : base(context, entity)
        { }
        #endregion

        /// <summary>
        /// Создает новую локальную запись TEMP_RC.
        /// Для этой записи задается ISN_TEMP_RC и она кладется в Changes.
        /// </summary>
        /// <returns></returns>
        public TEMP_RC_Entity Create()
        {
            // The card's ISN always comes from CreateTempISN, whatever UseTempIsn says, and Put
            // registers the new card in Changes.
            Entity = EntityUpdateHelper.CreateEmpty<TEMP_RC_Entity>();
            Entity.ISN_TEMP_RC = Changes.CreateTempISN();
            Changes.Put(Entity);
            return Entity;
        }

        #region IFileHelper Members

        /// <summary>
        /// The record is added to REF_FILE_List before anything else, so the ORDERNUM lookup below
        /// already sees it among its category. An ISN of 0 is replaced from SEQ_REF_FILE, or with a
        /// temporary ISN when UseTempIsn is set; an existing NAME or ORDERNUM is kept.
        /// </summary>
        public REF_FILE_Entity AddChild(REF_FILE_Entity result)
        {
            Entity.REF_FILE_List.Add(result);
            if (result.ISN_REF_FILE == 0)
            {
                result.ISN_REF_FILE = CreateISN("SEQ_REF_FILE");
            }
            // ISN_REF_DOC links the file to the card. KIND_DOC 701 is the value BeforeSave keeps
            // on the card, and files with any other KIND_DOC are moved to their owners there.
            result.ISN_REF_DOC = Entity.ISN_TEMP_RC;
            if (string.IsNullOrEmpty(result.NAME))
            {
                // An empty NAME is built from the extension of DESCRIPTION: a DESCRIPTION of
                // "act.pdf" puts ".pdf" into the format.
                result.NAME = string.Format("-?irf?{0}", Path.GetExtension(result.DESCRIPTION));
            }
            result.SetVal("KIND_DOC", 701);
            // The contents start as an empty stream.
            RefFileHelper.SetContents(result, new MemoryStream());
            if (!result.ORDERNUM.HasValue)
            {
                // The number is computed only among files of the same CATEGORY, so each category
                // keeps its own sequence.
                result.ORDERNUM = EntityUpdateHelper.GetOrdernum(this.Entity.REF_FILE_List.Where(r => r.CATEGORY == result.CATEGORY), r => r.ORDERNUM);
            }
            return result;
        }
        /// <summary>
        /// Builds a blank file record with the given category and the bare file name, with any
        /// directory part dropped, as DESCRIPTION, then completes it through AddChild.
        /// </summary>
        public REF_FILE_Entity Append_REF_FILE(string fileNameWithExtension, string category)
        {
            var result = EntityUpdateHelper.CreateEmpty<REF_FILE_Entity>();
            result.CATEGORY = category;
            result.DESCRIPTION = Path.GetFileName(fileNameWithExtension);
            return AddChild(result);
        }
        /// <summary>
        /// The signature record is appended as a child of the file record matched by SameAs, not as
        /// a child of the card.
        /// </summary>
        public REF_FILE_EDS_Entity Append_REF_FILE_EDS(REF_FILE_Ref fileRef)
        {
            REF_FILE_Entity fileEntity = Entity.REF_FILE_List.FirstOrDefault(rf => fileRef.SameAs(rf));
            if (fileEntity == null)
            {
                throw AppTrace.Err("Не найдена запись о прикрепленном файле.");
            }
            // A missing file record raises an error, so fileEntity is set from here on.
            REF_FILE_EDS_Entity result = EntityUpdateHelper.AppendChild<REF_FILE_EDS_Entity>(fileEntity);
            result.ISN_REF_FILE = fileRef.ISN_REF_FILE;
            // The ISN comes from SEQ_REF_FILE_EDS, or is temporary when UseTempIsn is set.
            result.ISN_REF_FILE_EDS = CreateISN("SEQ_REF_FILE_EDS");
            result.ID_CERTIFICATE = "-1";
            return result;
        }
        /// <summary>
        /// Uses the same file lookup as Append_REF_FILE_EDS. The access record names the department
        /// by its DUE and takes its ISN from SEQ_REF_FILE_ACCESS.
        /// </summary>
        public REF_FILE_ACCESS_Entity Append_REF_FILE_ACCESS(REF_FILE_Ref fileRef, DEPARTMENT_Ref clRef)
        {
            REF_FILE_Entity fileEntity = Entity.REF_FILE_List.FirstOrDefault(rf => fileRef.SameAs(rf));
            if (fileEntity == null)
            {
                throw AppTrace.Err("Не найдена запись о прикрепленном файле.");
            }
            REF_FILE_ACCESS_Entity result = EntityUpdateHelper.AppendChild<REF_FILE_ACCESS_Entity>(fileEntity);
            result.ISN_REF_FILE = fileRef.ISN_REF_FILE;
            result.DUE_DEP = clRef.DUE;
            result.ISN_REF_FILE_ACCESS = CreateISN("SEQ_REF_FILE_ACCESS");
            return result;
        }
        #endregion

        /// <summary>
        /// Может ли текущий пользователь просматривать Temp регистрационную карту. Храним один раз полученный ответ для последующего использования.
        /// Можно просматривать, если текущий пользователь был её создателем (INS_WHO совпадает с пользователем контекста)
        /// </summary>
        /// <returns></returns>
        public override bool CanView()
        {
            bool ans;
            // An answer already registered under "CanView" is returned without checking Entity
            // again.
            if (Known("CanView", out ans))
            {
                return ans;
            }
            if (Entity == null)
            {
                throw AppTrace.Err("Не задана TEMP_RC для проверки права просмотра.");
            }
            // Only the creator may view the card: INS_WHO must equal ISN_LCLASSIF of the context
            // user.
            ans = Entity.INS_WHO == Context.User().ISN_LCLASSIF;
            return RegisterAnswer("CanView", ans);
        }

		/// <summary>
		/// Any category is accepted, including null.
		/// </summary>
		public bool CanAddFile(string category)
		{
			return true;
		}

        /// <summary>
        /// Editing the content needs nothing beyond the right to view the file.
        /// </summary>
        public bool CanEditFileContent(REF_FILE_Ref fileRef)
        {
            return CanViewFile(fileRef);
        }

        /// <summary>
        /// Editing the description is allowed exactly when viewing the file is.
        /// </summary>
        public bool CanEditFileDescription(REF_FILE_Ref fileRef)
        {
            return CanViewFile(fileRef);
        }

        public bool CanViewFile(REF_FILE_Ref fileRef)
        {
            bool ans;
            // The key includes the file ISN, so ISN 42 gives "CanViewFile42" and each file has its
            // own answer. A file without an answer falls back on CanView for the whole card.
            string key = string.Concat("CanViewFile", fileRef.ISN_REF_FILE);

            if (!Known(key, out ans))
                ans = CanView();

            // Even an answer found by Known goes through WarnIfNot and is registered again under
            // the same key.
            return RegisterAnswer(key, WarnIfNot(ans, "Недостаточно прав для просмотра файла"));
        }

        public bool CanCheckSignFile(REF_FILE_Ref fileRef)
        {
            bool ans;

            string key = string.Concat("CanCheckSignFile", fileRef.ISN_REF_FILE);

            if (!Known(key, out ans))
            {
                // A check without a stored answer requires CURRENT_CARD in the view context,
                // although the result below does not read it.
                if (string.IsNullOrEmpty(ViewContext.CURRENT_CARD))
                    throw LogicTrace.Err("Не задан контекст текущей картотеки.");

                // First throws if the file is not in REF_FILE_List. The check then needs the view
                // right, at least one signature (EDS_CNT > 0) and the user's HasVerifEds right.
                REF_FILE_Entity fileRec = Entity.REF_FILE_List.First(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);

                ans = CanViewFile(fileRef)
                        && fileRec.EDS_CNT > 0
                        && User.Rights.HasVerifEds;
            }

            return RegisterAnswer(key, WarnIfNot(ans, "Недостаточно прав для проверки подписи файла {0}"));
        }

        /// <summary>
        /// Files marked Remove are always left out, and a null or empty categories array means no
        /// category filter. With visibleOnly, each remaining file also passes through CanViewFile,
        /// which runs lazily while the sequence is enumerated.
        /// </summary>
        public IEnumerable<REF_FILE_Entity> GetFiles(bool visibleOnly, params string[] categories)
        {
            var result = Entity.REF_FILE_List
                .Where(f => f._State != EntityStateEnum.Remove);
            if (categories != null && categories.Length > 0)
                result = result.Where(f => categories.Contains(f.CATEGORY));
            if (!visibleOnly)
                return result;

            return result.Where(f => CanViewFile(f.Ref));
        }

        public void ApplyDefaultRefFileRules(REF_FILE_Entity rf)
        {
            // Each flag becomes 1 when the matching user parameter is on, and 0 otherwise.
            rf.DONTDEL_FLAG = User.Parms.FileDontDel ? 1 : 0;
            rf.LOCK_FLAG = User.Parms.FileLock ? 1 : 0;
        }

        public override bool BeforeSave()
        {
            // файлы, не относящиеся к TEMP_RC, переносятся к их владельцу.
            foreach (var file in this.Entity.REF_FILE_List.Where(rf => (int)rf["KIND_DOC"] != 701).ToList())
            {
                // ToList above takes a snapshot because files are removed from REF_FILE_List
                // inside the loop. Each foreign file is opened on its owner through StartEdit and
                // added to the owner's REF_FILE_List. It is then converted by FromTEMP_RC and
                // detached from the card.
                var self = Changes.StartEdit<EntityBase>(file.OwnerRef, owner => true);
                ((List<REF_FILE_Entity>)(self["REF_FILE_List"])).Add(file);

                RefFileHelper.FromTEMP_RC(file, true);

                Entity.REF_FILE_List.Remove(file);
            }

            // An empty list leaves the card's state untouched.
            if (Entity.REF_FILE_List.Count > 0)
            {
                // если все файлы удаляются, то удаляем и контейнер (TEMP_RC)
                if (this.Entity.REF_FILE_List.All(tf => tf._State == EntityStateEnum.Remove))
                    Entity._State = EntityStateEnum.Remove;
            }

            // Every path returns true.
            return true;
        }
        #region Утилиты для статических методов

        /// <summary>
        /// Sets Context and Entity through an initializer on a helper built with the parameterless
        /// constructor.
        /// </summary>
        public static IEntityHelper CreateHelper(TEMP_RC_Entity entity, RequestContextBase context)
        {
            return new TEMP_RC_Helper() { Context = context, Entity = entity };
        }

        public static bool AppendUserCanViewCritery(SearchArguments searchArguments, RequestContextBase requestContextBase)
        {
            // Здесь ограничения на просмотр TEMP_RC не нужны
            return true;
        }
        #endregion
    }
}
