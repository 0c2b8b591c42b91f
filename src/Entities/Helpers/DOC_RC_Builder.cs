/*
 * Builds a new registration card for a document group and pre-fills it from a linked card, a
 * project card, or both, as the RegParams request object directs. Create is the entry point. It
 * creates the card through DOC_RC_Helper with temporary ISNs and calls FillFromLinked and/or
 * FillFromPrj. It then applies delivery, security-level and default rules, adds a default file and
 * reserves or computes the number. Both fill methods go through private Append_* wrappers that add
 * a child row via the helper and copy selected fields onto it. AutoRegFromPrj wraps Create in a
 * database transaction, checks signer and dossier rights, saves, writes a protocol record and
 * returns the fixed card ISN or a refusal code.
 */
using Briraria.Delo;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Security;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Briraria.Delo96.Api.Entities.Helpers;

/// <summary>
/// Класс, предназначенный для создания блоков РК на основе шаблонов (ПКГД, РКПД).
/// </summary>
public static class DOC_RC_Builder
{
    /// <summary>
    /// Length of the copy template used by FillFromLinked, one character per copy option, indexes 0
    /// to 18. A shorter template is padded with '0' up to this length, so reading any index up to
    /// 18 stays in range.
    /// </summary>
    private const int COPY_SHABLON_LENGTH = 19;

    /// <summary>
    /// Request object passed to Create and the fill methods. Several of its members are read as
    /// tri-state nullable flags: a comparison such as autoreg == 1 is false for null, and autoreg
    /// != 1 is true for null. FillFromLinked and FillFromPrj write back into it: withDeleted,
    /// prj_copyparms, prj_execparms and NumReplaces may be changed during a call.
    /// </summary>
    public class RegParams
    {

        /// <summary>
        /// Вид документа, по которому планируется регистрация карточки
        /// </summary>
        public string DUE_DOCGROUP { get; set; }

        /// <summary>
        /// Дата подготовки карточки
        /// </summary>
        public DateTime DOC_DATE { get; set; }


        /// <summary>
        /// ISN способа доставки в предыдущей карточке
        /// </summary>
        public long? prev_isn_delivery { get; set; }


        /// <summary>
        /// Гриф ограничения доступа в предыдущей карточкке
        /// </summary>
        public long? prev_secur { get; set; }

        /// <summary>
        /// Переменные документальной нумерации
        /// </summary>
        public Dictionary<string, string> NumReplaces { get; set; }



        /// <summary>
        /// Тип связки создаваемой карточки с исходной
        /// </summary>
        public long? linktype { get; set; }

        /// <summary>
        /// Исходная карточка, с которой связывается создаваемая
        /// </summary>
        public long? isn_linkdoc { get; set; }

        /// <summary>
        /// Тип исходной карточки
        /// если НПД, то находим/создаем главный проект ответа к ней.
        /// </summary>
        public int? linkingdoc_kind { get; set; }

        /// <summary>
        /// Шаблон копирования
        /// </summary>
        public string Copy_shablon { get; set; }

        /// <summary>
        /// Брать ли удаленные данные из исходной РК
        /// </summary>
        public int? takeDeleted { get; set; }

        /// <summary>
        /// Создавать ли связь
        /// </summary>
        public bool? NoLink { get; set; }

        /// <summary>
        /// Транспарантность создаваемой связи
        /// </summary>
        public int? transparent { get; set; }

        /// <summary>
        /// transparent_pare
        /// </summary>
        public int? transparent_pare { get; set; }

        /// <summary>
        /// Брать ли удаленные данные из исходной РК (IS_DELETED = 1 тож)
        /// </summary>
        public int? withDeleted { get; set; }




        #region добавление из проекта (Только через WS по-умолчанию доступно)

        /// <summary>
        /// 0 - нормальная регистрация, 1 - регистрация из проекта
        /// </summary>
        public long? regfromprj { get; set; }

        /// <summary>
        /// Добавление из проекта непосредственно в регистрацию (Только через WS_Helper по-умолчанию доступно)
        /// </summary>
        public long? isn_prj { get; set; }

        /// <summary>
        /// Параметры добавления из проекта для регистрации в карточку с копированием-переносом информации из проекта
        /// (Только через WS по-умолчанию доступно)
        /// </summary>
        public string prj_copyparms { get; set; }

        /// <summary>
        /// Параметры добавления исполнителя из проекта для регистрации в карточку с копированием-переносом информации из проекта
        /// (Только через WS по-умолчанию доступно)
        /// </summary>
        public string prj_execparms { get; set; }

        /// <summary>
        /// Регистрировать ли автоматически, если возможно
        /// </summary>
        public int? autoreg { get; set; }

        /// <summary>
        /// Идентификатор поручения для формирования поручения в процессе регистрации
        /// </summary>
        public long? res_id { get; set; }

        /// <summary>
        /// Дополнительные параметры
        /// </summary>
        public Dictionary<string, Object> extparms { get; set; }

        #endregion
    }

    /// <summary>
    /// Returns the built card without saving it. The steps run in a fixed order: link filling, then
    /// the date override, then project filling, then rules, files and numbering. A later step can
    /// overwrite what an earlier one set, for example the card date or the free number.
    /// </summary>
    public static DOC_RC_Entity Create(RequestContextBase context, RegParams regParams)
    {
        // UseTempIsn makes the new card and its child rows use temporary ISNs. AutoRegFromPrj
        // later maps the card's temporary ISN to the real one through the change set's SequenceMap
        // after saving.
        DOC_RC_Helper hlp = new DOC_RC_Helper(context, null) { UseTempIsn = true };
        // The helper creates the card for the requested document group. Its DOCGROUP_Ref entity
        // supplies the group rules (REG_DATE_PROTECTED, DocRules, SHABLON, IS_COPYCOUNT) used by
        // every later step.
        var doc = hlp.Create(new DOCGROUP_CL_Ref(regParams.DUE_DOCGROUP));
        var dg = doc.DOCGROUP_Ref.Entity;

        // Если Документ создаётся для конретной даты то заполним ДатуРегистрации = указанной дате
        doc.DOC_DATE = regParams.DOC_DATE;

        // Если документ был связан с существующим, то произведем заполнение
        if (regParams.isn_linkdoc > 0)
        {
            // Runs only for a positive isn_linkdoc; a null isn_linkdoc makes the lifted comparison
            // false, so no link filling happens.
            FillFromLinked(context, hlp, dg, regParams);
        }

        // Runs after FillFromLinked, so for such a group today's date (time cut to midnight)
        // replaces both the requested DOC_DATE and any date copied from the linked card by
        // template position 11.
        if (dg.REG_DATE_PROTECTED == 1)
        {
            var now = DateTime.Now;
            var ndate = new DateTime(now.Year, now.Month, now.Day);
            doc.DOC_DATE = ndate;
        }

        // Если РК была зарегистрирована из проекта документа
        if (regParams.regfromprj == 1 && regParams.isn_prj != null)
        {
            // A "force" token anywhere in prj_copyparms keeps the masks exactly as passed. They
            // are neither replaced from nor saved to the user profile.
            if (!(regParams.prj_copyparms ?? "").Contains("force"))
            {
                // For automatic registration, or when the user has turned the project-to-card
                // dialog off, the masks stored in the user profile replace whatever the request
                // carried.
                if (regParams.autoreg == 1 || UserContext.Current.USER_CL.Parms.ShowPrj2RcDialog == false)
                {
                    // Пользователю не надо показывать окно, либо автоматическая регистрация: все возможные поля подставляются разом из параметров пользователя
                    regParams.prj_copyparms = hlp.User.Parms.Prj2RcCopyRequisits;
                    regParams.prj_execparms = hlp.User.Parms.Prj2RcExecutorRole;
                }
                else
                {
                    // Otherwise the masks the user chose are written back to the user profile in a
                    // separate change set, so the next registration starts from them. The user
                    // entity is reloaded for edit first, and this save happens before FillFromPrj
                    // runs.
                    Changes ch = new Changes();
                    var user = EntityHelper.Reload(UserContext.Current.USER_CL, LoadOptions.ForEdit);
                    ch.Put(user);
                    user.Parms.Prj2RcCopyRequisits = regParams.prj_copyparms;
                    user.Parms.Prj2RcExecutorRole = regParams.prj_execparms;
                    ch.Save();
                }
            }
            // Called after the date override, so a DOC_DATE taken from the project is not
            // involved. The project's own fields overwrite anything FillFromLinked set earlier for
            // the same members.
            FillFromPrj(context, hlp, dg, regParams);
        }

        // ISN способа доставки в предыдущей карточке
        if (regParams.prev_isn_delivery != null)
        {
            // Both rule calls receive the values recorded from the previous card. They run before
            // ApplyDefaultRules, which therefore sees the card with these values already applied.
            hlp.ApplyDeliveryRule(Convert.ToInt64(regParams.prev_isn_delivery));
        }

        // Гриф ограничения доступа в предыдущей карточкке
        if (regParams.prev_secur != null)
        {
            hlp.ApplySecurlevelRule(Convert.ToInt64(regParams.prev_secur));
        }

        // Установка значений, используя шаблоны из WF
        hlp.ApplyDefaultRules();

        // 3. Файлы, переносимые из проекта.
        // Если РКПД создавалась в режиме "с файлом" и на экран управления выведении ровно один файл то в этой карте создать файл "как в проекте на его дату регистраци "

        if (doc.REF_FILE_List.Count == 0)
        {
            // A default file is added only when no file came from the linked card or the project.
            // Every file in the helper's card file list is then made visible, marked to take an
            // electronic signature and enabled for sending.
            CopyFiles.AppendDefaultFile(context, dg.DUE, UserContext.Current.USER_CL, hlp);
            // в перечиленных стадиях HIDE_FLAG  = 0 APPLY_EDS = 1 
            // SEND_ENABLED = 1
            hlp.DocRc.REF_FILE_List.ForEach(rf =>
            {
                rf.IS_HIDDEN = 0;
                rf.APPLY_EDS = 1;
                rf.SEND_ENABLED = 1;
            });
        }

        // Numbering is skipped for automatic registration. AutoRegFromPrj instead hands
        // NumReplaces to a DOC_RC_TRule that fills the number when the card is saved.
        if (regParams.autoreg != 1)
        {
            Numcreation nc = new Numcreation(doc);
            // isnNumBase stays -1 unless the group numbers by organisation. In that case
            // "GetLinkedOrgFromCard" is called with the current card and its isn_org_dep output
            // becomes the numbering base.
            if (nc.UseOrderNum())
            {
                long isnNumBase = -1;

                if (nc.UseOrgNum())
                {
                    CmdArguments args = new CmdArguments(
                        "due_dep", context.ViewContext().CURRENT_CARD,
                        "isn_org_dep", null);

                    WorkContext.Current.Head.Execute("GetLinkedOrgFromCard", args);
                    isnNumBase = Convert.ToInt64(args["isn_org_dep"]);
                }

                // Reserve_Num is called with operation "N" for the group and the year of the card
                // date, with aOrderNum starting at 0. Its aOrderNum output becomes the card's
                // ORDER_NUM, and the numbering base is sent to the client as "IsnNumBase" on the
                // card reference.
                CmdArguments param = new CmdArguments(
                    "aOper", "N",
                    "aDueDocgroup", hlp.DocRc.DUE_DOCGROUP,
                    "aYear", hlp.DocRc.DOC_DATE.Year,
                    "card_id", context.ViewContext().CURRENT_CARD,
                    "aOrderNum", 0,
                    "aFreeNum", "",
                    "aSessionId", context.ISL_SID.ToString(),
                    "aisn_num_base", isnNumBase);

                // A missing session id does not stop the reservation. It only writes a warning
                // with the group, year, base and stack trace.
                if (!context.ISL_SID.HasValue)
                {
                    AppTrace.Warn($"Reserve_Num вызывается без сессии {hlp.DocRc.DUE_DOCGROUP} {hlp.DocRc.DOC_DATE.Year} {isnNumBase}  {WorkContext.Current.ISL_SID} {Environment.StackTrace}");
                }

                WorkContext.Current.Head.Execute("Reserve_Num", param);
                hlp.DocRc.ORDER_NUM = Convert.ToInt32(param["aOrderNum"]);
                context.MoreJSON(hlp.DocRc.Ref, "IsnNumBase", isnNumBase);
            }

            // A free number already set, for example one copied from the project when the group
            // has COPY_NUMBER_FLAG, is kept. Otherwise it is computed with the NumReplaces
            // substitutions such as "{N}".
            if (string.IsNullOrEmpty(doc.FREE_NUM))
            {
                doc.FREE_NUM = new Numcreation(doc, regParams.NumReplaces).CalcFreeNum();
            }
        }

        return doc;
    }

    /// <summary>
    /// Copies data from the card named by isn_linkdoc into the helper's new card, position by
    /// position according to the copy template. A '1' at an index turns an option on and any other
    /// character leaves it off; for example "101" becomes "1010000000000000000", which copies only
    /// the annotation (0) and the security level (2). It also adds the link row and, for outgoing
    /// cards built from a resolution, fills resolution attributes.
    /// </summary>
    public static void FillFromLinked(RequestContextBase context, DOC_RC_Helper hlp, DOCGROUP_CL_Entity dg, RegParams regParams)
    {
        var doc = hlp.DocRc;
        // A null isn_linkdoc turns into ISN 0. The method throws when the card is not found or the
        // user cannot view it, before anything is copied or linked.
        var linkedRc = EntityHelper.Load(new DOC_RC_Ref(regParams.isn_linkdoc ?? 0));
        if ((object)linkedRc == null)
        {
            throw AppTrace.Err("РК, заданная как источник для регистрации связанной РК, не найдена в БД.");
        }

        if (!new DOC_RC_Helper(context, linkedRc).CanView())
        {
            throw AppTrace.Err("Нет права чтения РК, заданной как источник для регистрации связанной РК.");
        }

        string c = regParams.Copy_shablon ?? string.Empty;
        if (c.Length < COPY_SHABLON_LENGTH)
        {
            c += new string('0', COPY_SHABLON_LENGTH - c.Length);
        }

        if (regParams.NoLink != true)
        {
            // The link is added unless NoLink is exactly true, so a null NoLink still creates it.
            // Null linktype, transparent and transparent_pare become 0.
            var lk = hlp.Append_REF_LINK(new LINK_CL_Ref(regParams.linktype ?? 0), new DOC_RC_Ref(regParams.isn_linkdoc ?? 0));
            lk.TRANSPARENT = regParams.transparent ?? 0;
            lk.TRANSPARENT_PARE = regParams.transparent_pare ?? 0;
        }

        // withDeleted defaults to 1, meaning deleted classifier entries are copied. Each copy loop
        // below skips an item only when withDeleted is explicitly 0 and the referenced entry has
        // DELETED == 1.
        regParams.withDeleted = regParams.withDeleted ?? 1;
        // With the CB_FUNCTIONS option the specimen string is taken from the linked card, and the
        // card is electronic exactly when that string is empty. Without it, the electronic flag
        // comes from the group, and a non-electronic card gets the group's specimen rule, or "1"
        // when that rule is empty.
        if (context.SYS_PARAMS().IsOptionAvailable(SysParams.SYS_OPTION.CB_FUNCTIONS))
        {
            doc.SPECIMEN = linkedRc.SPECIMEN;
            doc.E_DOCUMENT = string.IsNullOrEmpty(doc.SPECIMEN) ? 1 : 0;
        }
        else
        {
            doc.E_DOCUMENT = dg.E_DOCUMENT;
            if (doc.E_DOCUMENT != 1)
            {
                doc.SPECIMEN = string.IsNullOrEmpty(dg.DocRules.SPECIMEN) ? "1" : dg.DocRules.SPECIMEN;
            }
        }

        // Position 12: CONSISTS comes either from the linked card or from the group rules, so this
        // field is always overwritten here.
        if (c[12] == '1')
        {
            doc.CONSISTS = linkedRc.CONSISTS;
        }
        else
        {
            doc.CONSISTS = dg.DocRules.CONSISTS;
        }

        if (c[0] == '1')
        {
            doc.ANNOTAT = linkedRc.ANNOTAT;
        }

        if (c[1] == '1')
        {
            foreach (var topic in linkedRc.REF_RUBRIC_List)
            {
                if (!(regParams.withDeleted == 0 && topic.RUBRIC_Ref.Entity.DELETED == 1))
                {
                    Append_REF_RUBRIC(hlp, topic);
                }
            }
        }

        if (c[2] == '1')
        {
            // Position 2: the linked card's security level is kept if its classifier entry is not
            // deleted or deleted data is allowed. Otherwise the first entry of UsedOrNonDeleted is
            // used. When that list is empty, the card's existing level stays.
            if (linkedRc.SECURITY_CL_Ref.Entity.DELETED == 0 || regParams.withDeleted == 1)
            {
                doc.SECURLEVEL = linkedRc.SECURLEVEL;
            }
            else
            {
                var nondeleted = ClassifHelper.UsedOrNonDeleted<SECURITY_CL_Entity>();
                if (nondeleted.Count > 0)
                {
                    doc.SECURLEVEL = nondeleted[0].ISN_LCLASSIF;
                }
            }
        }

        if (c[3] == '1')
        {
            foreach (var signer in linkedRc.DOC_SIGN_List)
            {
                if (!(regParams.withDeleted == 0 && signer.PERSON_Ref.Entity.DELETED == 1))
                {
                    Append_DOC_SIGN(hlp, signer);
                }
            }
        }

        if (c[4] == '1')
        {
            foreach (var executor in linkedRc.DOC_EXE_List)
            {
                if (!(regParams.withDeleted == 0 && executor.PERSON_Ref.Entity.DELETED == 1))
                {
                    Append_DOC_EXE(hlp, executor);
                }
            }
        }

        if (c[5] == '1')
        {
            foreach (var visir in linkedRc.REF_VISA_List)
            {
                if (!(regParams.withDeleted == 0 && visir.PERSON_Ref.Entity.DELETED == 1))
                {
                    Append_REF_VISA(hlp, visir);
                }
            }
        }

        // Внимание!!! Может не сработать, если и с нумеруемостью всё в порядке, но связанная РК имеет экзепляров больше чем 1
        // И тогда создаваемая РК не будет корректно пересчитывать нумеруемость. (Так это от копирования всех адресатов или нет зависит)
        if (c[6] == '1')
        {
            // Position 6 (addressees): a duplicator is built only when the two groups differ in
            // IS_COPYCOUNT, either specimen string fails to parse, or the parsed specimen lists
            // differ. For example "1" against "1,2" differ, so copy numbers are recalculated; with
            // equal specimens dups stays null and department addressees keep the source CONSISTS
            // and FLAG_ORIGINAL.
            DuplicateEnumerator? dups = null;
            List<int> specimen_parsed, linked_spec_parsed;
            if (dg.IS_COPYCOUNT != linkedRc.DOCGROUP_Ref.Entity.IS_COPYCOUNT
                || !DuplicateEnumerator.TryParseSpecimen(doc.SPECIMEN, out specimen_parsed)
                || !DuplicateEnumerator.TryParseSpecimen(linkedRc.SPECIMEN, out linked_spec_parsed)
                || !specimen_parsed.SequenceEqual(linked_spec_parsed)
               )
            {
                AppTrace.Verbose("РК имеют разную нумеруемость копий ('{0}' != '{1}') или разные номера экз. ('{2}' != '{3}'), инициализируем дубликатор, чтобы пересчитать поле CONSISTS",
                    dg.IS_COPYCOUNT, linkedRc.DOCGROUP_Ref.Entity.IS_COPYCOUNT, doc.SPECIMEN, linkedRc.SPECIMEN);
                dups = GetDuplicator(hlp, regParams);
            }

            // A source addressee is skipped when it refers to a deleted citizen, contact or
            // department and withDeleted is 0. Each kind is checked only when that reference is
            // set.
            foreach (var addr in linkedRc.REF_SEND_List)
            {
                if (addr.ISN_CITIZEN.HasValue && regParams.withDeleted == 0 && addr.CITIZEN_Ref.Entity.DELETED == 1)
                {
                    continue;
                }
                if (addr.ISN_CONTACT.HasValue && regParams.withDeleted == 0 && addr.CONTACT_Ref.Entity.DELETED == 1)
                {
                    continue;
                }
                if (addr.DUE_DEP != null && regParams.withDeleted == 0 && addr.DEP_Ref.Entity.DELETED == 1)
                {
                    continue;
                }

                Append_REF_SEND(hlp, addr, dups);
            }
        }

        if (c[7] == '1')
        {
            // Position 7 depends on the new card's kind. Incoming cards copy author
            // correspondents, letters copy citizens, and outgoing cards turn the linked card's
            // authors or citizens into addressees.
            switch (doc.KIND_DOC)
            {
                case KIND_DOC.INP:
                    // Position 18 decides whether the author's outgoing number and date are copied
                    // as well. Append_REF_CORRESP copies them for AUTHOR rows only when this flag
                    // is set.
                    bool openForEditing = c[18] == '1';
                    foreach (var corr in linkedRc.REF_CORRESP_List.Where(c => c.CORRESP_KIND == (int)CORRESP_KIND.AUTHOR))
                    {
                        if (!(regParams.withDeleted == 0 && corr.CONTACT_Ref.Entity.DELETED == 1))
                        {
                            Append_REF_CORRESP(hlp, corr, openForEditing);
                        }
                    }

                    // When at least one author was added, the first author's organisation and the
                    // card date give a plan date through GetDateFromOrganiz. PLAN_DATE changes
                    // only if that call returns a value.
                    if (doc.REF_CORRESP_List.Count(c => c.CORRESP_KIND == (int)CORRESP_KIND.AUTHOR) > 0)
                    {
                        var dt = ClassifHelper.GetDateFromOrganiz(
                            doc.REF_CORRESP_List.Where(c => c.CORRESP_KIND == (int)CORRESP_KIND.AUTHOR).FirstOrDefault().DUE_ORGANIZ,
                            doc.DOC_DATE);
                        if (dt != null)
                        {
                            doc.PLAN_DATE = dt;
                        }
                    }

                    break;
                case KIND_DOC.LET:
                    foreach (var corr in linkedRc.REF_LETTER_List)
                    {
                        if (!(regParams.withDeleted == 0 && corr.CITIZEN_Ref.Entity.DELETED == 1))
                        {
                            Append_REF_LETTER(hlp, corr);
                        }
                    }

                    break;
                case KIND_DOC.OUT:
                    // Only incoming or letter source cards produce addressees here; other linked
                    // kinds add nothing at this position.
                    if (linkedRc.KIND_DOC == KIND_DOC.INP)
                    {
                        foreach (var corr in linkedRc.REF_CORRESP_List.Where(c => c.CORRESP_KIND == (int)CORRESP_KIND.AUTHOR))
                        {
                            if (!(regParams.withDeleted == 0 && corr.CONTACT_Ref.Entity.DELETED == 1))
                            {
                                Append_REF_SEND(hlp, corr);
                            }
                        }
                    }

                    if (linkedRc.KIND_DOC == KIND_DOC.LET)
                    {
                        foreach (var corr in linkedRc.REF_LETTER_List)
                        {
                            if (!(regParams.withDeleted == 0 && corr.CITIZEN_Ref.Entity.DELETED == 1))
                            {
                                var RS_Entity = Append_REF_SEND(hlp, corr);

                                // For a citizen addressee, the e-mail is taken from the linked
                                // card's "BRIRARIA_IR_E_MAIL" additional attribute. This happens
                                // only when the linked group defines that attribute (name compared
                                // case-insensitively), the first attribute row has a non-blank
                                // value, and overrides the e-mail the helper set.
                                var descriptList = ClassifHelper.GetARDescriptList(linkedRc.DOCGROUP_Ref);

                                string api_name = "BRIRARIA_IR_E_MAIL";

                                if (descriptList.Count(x => x.API_NAME.Equals(api_name, StringComparison.OrdinalIgnoreCase)) > 0
                                    && linkedRc.AR_RC_VALUE_List.Count > 0)
                                {
                                    linkedRc.AR_RC_VALUE_List[0].TryGetValue(api_name, out Object? objectValue);
                                    if (!string.IsNullOrWhiteSpace((string?)objectValue))
                                        RS_Entity.E_ADDRESS = (string?)objectValue;
                                }
                            }

                        }
                    }

                    break;
            }
        }

        if (c[8] == '1')
        {
            foreach (var who in linkedRc.DOC_WHO_List)
            {
                if (!(regParams.withDeleted == 0 && who.PERSON_Ref.Entity.DELETED == 1))
                {
                    Append_DOC_WHO(hlp, who);
                }
            }
        }

        // Position 9 copies ORIGINAL_SENDER correspondents. For incoming and letter cards they
        // stay correspondents with their number and date. For outgoing cards, only rows with a
        // positive contact ISN become addressees.
        if (c[9] == '1')
        {
            switch (doc.KIND_DOC)
            {
                case KIND_DOC.INP:
                    foreach (var corr in linkedRc.REF_CORRESP_List.Where(c => c.CORRESP_KIND == (int)CORRESP_KIND.ORIGINAL_SENDER))
                    {
                        if (!(regParams.withDeleted == 0 && corr.CONTACT_Ref.Entity.DELETED == 1))
                        {
                            Append_REF_CORRESP(hlp, corr);
                        }
                    }

                    break;
                case KIND_DOC.LET:
                    foreach (var corr in linkedRc.REF_CORRESP_List.Where(c => c.CORRESP_KIND == (int)CORRESP_KIND.ORIGINAL_SENDER))
                    {
                        if (!(regParams.withDeleted == 0 && corr.CONTACT_Ref.Entity.DELETED == 1))
                        {
                            Append_REF_CORRESP(hlp, corr);
                        }
                    }

                    break;
                case KIND_DOC.OUT:
                    foreach (var corr in linkedRc.REF_CORRESP_List.Where(c => c.CORRESP_KIND == (int)CORRESP_KIND.ORIGINAL_SENDER && c.ISN_CONTACT > 0))
                    {
                        if (!(regParams.withDeleted == 0 && corr.CONTACT_Ref.Entity.DELETED == 1))
                        {
                            Append_REF_SEND(hlp, corr);
                        }
                    }

                    break;
            }
        }

        if (c[10] == '1')
        {
            // Position 10: a linked card with no delivery method, or with a deleted one while
            // withDeleted is 0, falls back to the first entry of UsedOrNonDeleted. If that list is
            // empty, the card's ISN_DELIVERY is left unchanged.
            var delivery = linkedRc.DELIVERY_Ref?.Entity;
            if (delivery != null && (delivery.DELETED == 0 || regParams.withDeleted == 1))
            {
                doc.ISN_DELIVERY = linkedRc.ISN_DELIVERY;
            }
            else
            {
                var nondeleted = ClassifHelper.UsedOrNonDeleted<DELIVERY_CL_Entity>();
                if (nondeleted.Count > 0)
                {
                    doc.ISN_DELIVERY = nondeleted[0].ISN_LCLASSIF;
                }
            }
        }

        if (c[11] == '1')
        {
            doc.DOC_DATE = linkedRc.DOC_DATE;
        }

        if (c[13] == '1')
        {
            // Position 13: file copying is handed to CopyFiles with the whole RegParams, so the
            // file copy reads its source from the parameters rather than from linkedRc.
            CopyFiles.CopyToDocRc(context, hlp, regParams);
        }

        if (c[14] == '1')
        {
            doc.NOTE = linkedRc.NOTE;
        }

        if (c[15] == '1')
        {
            foreach (var co in linkedRc.REF_SOISP_List)
            {
                if (!(regParams.withDeleted == 0 && co.CONTACT_Ref.Entity.DELETED == 1))
                {
                    Append_REF_SOISP(hlp, co);
                }
            }
        }

        // Position 16 copies only attributes defined for both groups with NO_COPY == 0. An empty
        // attribute row is added first when the card has none, and only non-null values from the
        // linked card's first row are set.
        if (c[16] == '1' && linkedRc.AR_RC_VALUE_List.Any())
        {
            var commonList = ClassifHelper.GetCommonArDescriptList(linkedRc.DOCGROUP_Ref, doc.DOCGROUP_Ref)
                .Where(wa => wa.NO_COPY == 0)
                .ToList();
            if (commonList.Any()
                && !doc.AR_RC_VALUE_List.Any())
            {
                doc.AR_RC_VALUE_List.Add(new AR_RC_VALUE_Entity());
            }

            commonList.ForEach(ar =>
            {
                var apiname = ar.API_NAME;
                linkedRc.AR_RC_VALUE_List[0].TryGetValue(apiname, out object? val);

                if (val != null)
                {
                    doc.AR_RC_VALUE_List[0].SetVal(apiname, val);
                }
            });
        }

        // Распространим атрибуты поручения на файлы исходящей на основании РПД.
        RESOLUTION_Entity res = null;
        // For an outgoing card with res_id, the resolution must exist and be viewable through the
        // linked card's helper, otherwise the method throws. When the resolution's first item is
        // found and the card has an attribute row, four BRIRARIA_ITEM_* attributes are set from
        // the item.
        if (doc.KIND_DOC == KIND_DOC.OUT && regParams.res_id != null)
        {
            var linkedRcHelper = new DOC_RC_Helper(context, linkedRc);
            res = new RESOLUTION_Ref((long)regParams.res_id).Entity;
            if (res == null)
            {
                throw AppTrace.Err("Поручение заданное как источник для регистрации связанной РКПД не найдена в БД.");
            }

            var resolutionHelper = linkedRcHelper.CreateResolutionHelper(res);
            if (!resolutionHelper.CanView())
            {
                throw AppTrace.Err("Нет права чтения поручения заданного как источник для регистрации связанной РКПД.");
            }

            RESOLUTION_Entity item = PRJ_RC_Helper.FindFirstItem(res);
            if (item != null && doc.AR_RC_VALUE_List.Count > 0)
            {
                // The principal is the person on the item's MAIN_FLAG reply. A surname is written
                // only for a person with no contact link; otherwise the attribute gets an empty
                // string.
                var person = item.REPLY_List.FirstOrDefault(x => x.MAIN_FLAG == 1)?.PERSON_Ref?.Entity;
                string personStr = "";
                if (person != null)
                {
                    if (person.ISN_CONTACT == null)
                    {
                        personStr = person.SURNAME;
                    }
                }

                doc.AR_RC_VALUE_List[0].SetVal("BRIRARIA_ITEM_NUMBER", item.ITEM_NUMBER);
                doc.AR_RC_VALUE_List[0].SetVal("BRIRARIA_ITEM_TEXT", item.RESOLUTION_TEXT);
                doc.AR_RC_VALUE_List[0].SetVal("BRIRARIA_ITEM_PRINCIPAL", personStr);
                doc.AR_RC_VALUE_List[0].SetVal("BRIRARIA_ITEM_CLAUSEID", PRJ_RC_Helper.GetClauseIdValue(item));
            }

        }
        // Position 17 copies journal records addressed from the current card. In both modes the
        // records are processed in SEND_DATE order, with ISN_JOURNAL breaking ties, so appended
        // rows and duplicator numbers follow the order of sending.
        if (c.Length > 17 && c[17] == '1')
        {
            // Для OUT: Отправитель = главных адресатов
            // Для LET: Отправитель = заявителей
            // Для INP & PKL создание вложенной РК если вход не исх , то его ГАДы.
            // Если вход исх и ЕЭДО выкл, то так же
            // Если вход исх и ЕЭДО вкл, то создание вложения с ГАД ГАДов
            if (!SysContext.Current.SYS_PARMS.IsOptionAvailable(SysParams.SYS_OPTION.CB_FUNCTIONS))
            {
                // C ЕЭДО для устранения запледнения с LastKey'ем в DuplicateHelpera
                foreach (var journal in linkedRc.JOURNAL_List
                    .OrderBy(j => j.SEND_DATE)
                    .ThenBy(j => j.ISN_JOURNAL))
                {
                    // Without CB_FUNCTIONS, only records whose REC_TYPE is at most Main are
                    // copied. They are copied as bare addressee entries, without the source
                    // numbering.
                    if (journal.REC_TYPE <= (int)DuplicateEnumerator.RecType.Main
                    && journal.DUE_CORRESP == context.ViewContext().CURRENT_CARD
                    && (regParams.withDeleted != 0 || journal.ADRESAT_Ref.Entity.DELETED != 1))
                    {
                        hlp.Append_JOURNAL(0, journal.ADRESAT_Ref, null);
                    }
                }
            }
            else
            {
                // Дубликацию для исх и входящих
                var dupHelper = hlp.GetDuplicator();
                // With CB_FUNCTIONS, a journal-mode duplicator supplies new copy numbers for the
                // case handled below where only the new group counts copies.
                dupHelper.Init(MarkMode.Journal);

                // Для исх и входящих
                foreach (var journal in linkedRc.JOURNAL_List
                        .OrderBy(j => j.SEND_DATE)
                        .ThenBy(j => j.ISN_JOURNAL))
                {
                    if (journal.REC_TYPE != (int)DuplicateEnumerator.RecType.DepRelation
                    && journal.DUE_CORRESP == context.ViewContext().CURRENT_CARD)
                    {
                        // Task records are skipped when the nomenclature is closed, is deleted
                        // while withDeleted is 0, or belongs to a department where the user lacks
                        // the W_DELO card right. Other records are skipped only for a deleted
                        // addressee while withDeleted is 0.
                        if (journal.REC_TYPE == (int)DuplicateEnumerator.RecType.Task)
                        {
                            if (journal.NOMENC_Ref.Entity.CLOSED == 1)
                            {
                                continue;
                            }
                            else if (regParams.withDeleted == 0 && journal.NOMENC_Ref.Entity.DELETED == 1)
                            {
                                continue;
                            }
                            else if (!context.User().Rights.HasCardRight(CardRight.W_DELO, journal.NOMENC_Ref.Entity.DEPARTMENT_Ref.Entity.DEPARTMENT_DUE))
                            {
                                continue;
                            }
                        }
                        else if (regParams.withDeleted == 0 && journal.ADRESAT_Ref.Entity.DELETED == 1)
                        {
                            continue;
                        }

                        // записываем запись и определяем номера
                        var appendedJournal = hlp.Append_JOURNAL(journal);
                        // Root records keep what Append_JOURNAL set. Every other record gets an
                        // original number, copy name and mark chosen below, plus the source
                        // OWNER_FLAG.
                        if (appendedJournal.REC_TYPE != (int)DuplicateEnumerator.RecType.Root)
                        {
                            // Source numbering is kept for electronic cards and for records marked
                            // Original or Sent. When the new group counts copies and the linked
                            // one does not, the next duplicator copy is used and the record is
                            // marked Copy. In the reverse case the number is cleared and the
                            // record is marked Referent. Any other combination keeps the source
                            // numbering.
                            if (doc.E_DOCUMENT == 1)
                            {
                                appendedJournal.ORIGINAL_NUM = journal.ORIGINAL_NUM;
                                appendedJournal.COPY_NAME = journal.COPY_NAME;
                                appendedJournal.ORIG_FLAG = journal.ORIG_FLAG;
                            }
                            else if (journal.ORIG_FLAG == (int)DuplicateEnumerator.Mark.Original ||
                                     journal.ORIG_FLAG == (int)DuplicateEnumerator.Mark.Sent)
                            {
                                appendedJournal.ORIGINAL_NUM = journal.ORIGINAL_NUM;
                                appendedJournal.COPY_NAME = journal.COPY_NAME;
                                appendedJournal.ORIG_FLAG = journal.ORIG_FLAG;
                            }
                            else if (dg.IS_COPYCOUNT == 1
                                     && linkedRc.DOCGROUP_Ref.Entity.IS_COPYCOUNT == 0)
                            {
                                var nextDup = dupHelper.GetNextCopy();
                                appendedJournal.ORIGINAL_NUM = nextDup.OriginalNum;
                                appendedJournal.COPY_NAME = nextDup.CopyName;
                                appendedJournal.ORIG_FLAG = (int)DuplicateEnumerator.Mark.Copy;
                            }
                            else if (dg.IS_COPYCOUNT == 0
                                     && linkedRc.DOCGROUP_Ref.Entity.IS_COPYCOUNT == 1)
                            {
                                appendedJournal.ORIGINAL_NUM = 0;
                                appendedJournal.COPY_NAME = null;
                                appendedJournal.ORIG_FLAG = (int)DuplicateEnumerator.Mark.Referent;
                            }
                            else
                            {
                                appendedJournal.ORIGINAL_NUM = journal.ORIGINAL_NUM;
                                appendedJournal.COPY_NAME = journal.COPY_NAME;
                                appendedJournal.ORIG_FLAG = journal.ORIG_FLAG;
                            }

                            appendedJournal.OWNER_FLAG = journal.OWNER_FLAG;
                        }     
                    }
                }
            }
        }
    }


    /// <summary>
    /// Returns the helper's duplicator initialised with the user's RS_INNER_DEFAULT_ORIG mark kind.
    /// When the card has no specimen and that setting is 0, mark kind 4 is used instead.
    /// </summary>
    private static DuplicateEnumerator GetDuplicator(DOC_RC_Helper hlp, RegParams regParams)
    {
        var dups = hlp.GetDuplicator();
        var uparms = UserContext.Current.USER_CL.Parms;

        dups.Init((MarkKind)(string.IsNullOrEmpty(hlp.DocRc.SPECIMEN) && uparms.RS_INNER_DEFAULT_ORIG == 0 ? 4 : uparms.RS_INNER_DEFAULT_ORIG));

        return dups;
    }

    /// <summary>
    /// Copies the project named by isn_prj into the helper's card. Each section is switched on by a
    /// token found as a substring anywhere in prj_copyparms, for example "RUB", "SIGN", "SND" or
    /// "FILE". An empty mask copies none of these sections, but the electronic flag, specimen,
    /// nomenclature, document kind, numbering, CONSISTS fallback, project link and "{N}"
    /// substitution still apply.
    /// </summary>
    public static void FillFromPrj(RequestContextBase context, DOC_RC_Helper hlp, DOCGROUP_CL_Entity dg, RegParams regParams)
    {

        if (string.IsNullOrEmpty(regParams.prj_copyparms))
        {
            regParams.prj_copyparms = "";
            regParams.prj_execparms = "";
        }
        string copy_filter = regParams.prj_copyparms; // маска копирования реквизитов
        string exec_filter = regParams.prj_execparms; // маска копирования исполнителей (только если copy_filter содержит "PERSON_EXE")

        var doc = hlp.DocRc;
        // The project is loaded with LoadOptions.Reload. The method throws when it is missing, or
        // when regfromprj is 1 and the project's PRJ_STAGE is 9.
        var sourcePrj = EntityHelper.Load<PRJ_RC_Entity>(new PRJ_RC_Ref(regParams.isn_prj ?? 0), LoadOptions.Reload);
        if (sourcePrj == null)
        {
            throw LogicTrace.Err("РКПД, заданная как источник для регистрации связанной РК, не найдена в БД.");
        }

        if (regParams.regfromprj == 1
            && sourcePrj.PRJ_STAGE == 9)
        {
            throw new LogicException("Проект, из которого регистрируется РК, уже зарегистрирован");
        }


        // Переносим информацию о документе из проекта в карточку
        doc.E_DOCUMENT = sourcePrj.E_DOCUMENT;

        // копии пока не создаём
        if (doc.E_DOCUMENT != 1)
        {
            doc.SPECIMEN = string.IsNullOrEmpty(dg.DocRules.SPECIMEN) ? "1" : dg.DocRules.SPECIMEN;
        }


        // Переносим номенклатуры из проекта:
        doc.ISN_NOMENC = sourcePrj.ISN_NOMENKL;
        // ISN_DOCVID is overwritten only when the project holds a non-default value. Nomenclature,
        // on the other hand, is always taken over, even when the project has none.
        if (sourcePrj.ISN_DOCVID != default)
        {
            doc.ISN_DOCVID = sourcePrj.ISN_DOCVID;
        }

        // Проверка нужно переопределять порядковый номер
        if (string.IsNullOrEmpty(doc.FREE_NUM) && dg.COPY_NUMBER_FLAG == 1)
        {
            doc.FREE_NUM = sourcePrj.FREE_NUM;
            doc.ORDER_NUM = hlp.CalcOrderNum(sourcePrj.FREE_NUM);
        }

        if (copy_filter.Contains("CONSISTS"))
        {
            doc.CONSISTS = sourcePrj.CONSISTS;
        }
        // A CONSISTS still empty after the optional copy falls back to the group rules.
        if (string.IsNullOrEmpty(doc.CONSISTS))
        {
            doc.CONSISTS = dg.DocRules.CONSISTS;
        }

        if (copy_filter.Contains("ANNOTAT"))
        {
            doc.ANNOTAT = sourcePrj.ANNOTAT;
        }
        if (copy_filter.Contains("RUB"))
        {
            foreach (var topic in sourcePrj.PRJ_REF_RUBRIC_List)
            {
                Append_REF_RUBRIC(hlp, topic);
            }
        }
        if (copy_filter.Contains("SECURLEVEL"))
        {
            doc.SECURLEVEL = sourcePrj.SECURLEVEL;
        }
        if (copy_filter.Contains("SIGN"))
        {
            // Only signing-kind entries become signers, in WEIGHT order, and each carries its
            // REP_DATE as the sign date.
            var signs = sourcePrj.PRJ_VISA_SIGN_List.Where(vs => vs.KIND == (int)EnumReferences.KindPrjVisa.PODPISANIE)
                                                    .OrderBy(vs => vs.WEIGHT);
            foreach (var sign in signs)
            {
                var visor = EntityHelper.Load<DEPARTMENT_Entity>(sign.PERSON_Ref);
                Append_DOC_SIGN(hlp, sign);
            }

        }
        if (copy_filter.Contains("PERSON_EXE"))
        {
            // Если при автоматической регистрации нет искомых исполнителей, переключимся на копирование ВСЕХ исполнителей
            if (regParams.autoreg == 1
                && !sourcePrj.PRJ_EXEC_List.Any(e => NeedCopyPrjExec(e, exec_filter)))
            {
                exec_filter = "";
            }
            foreach (var exe in sourcePrj.PRJ_EXEC_List.Where(e => NeedCopyPrjExec(e, exec_filter)))
            {
                Append_DOC_EXE(hlp, exe);
            }
        }
        if (copy_filter.Contains("VISA"))
        {
            // Only approval-kind entries become visas, ordered by DUE_PERSON_PARENT and then
            // WEIGHT. Append_REF_VISA throws for any other kind.
            var visirs = sourcePrj.PRJ_VISA_SIGN_List.Where(vs => vs.KIND == (int)EnumReferences.KindPrjVisa.VISIROVANIE)
                                                     .OrderBy(vs => vs.DUE_PERSON_PARENT)
                                                     .ThenBy(vs => vs.WEIGHT);
            foreach (var visir in visirs)
            {
                Append_REF_VISA(hlp, visir);
            }
        }
        if (copy_filter.Contains("LINK"))
        {
            foreach (var link in sourcePrj.REF_LINK_List)
            {
                Append_REF_LINK(hlp, link);
            }
        }

        // Адресаты проекта.
        if (copy_filter.Contains("SND"))
        {
            // For project addressees a duplicator is always created, unlike FillFromLinked.
            // Department addressees therefore always get numbering from it.
            DuplicateEnumerator dups = GetDuplicator(hlp, regParams);

            foreach (var addr in sourcePrj.PRJ_REF_SEND_List)
            {
                Append_REF_SEND(hlp, addr, dups, regParams);
            }
        }

        // Перенос файлов
        if (copy_filter.Contains("FILE"))
        {
            CopyFiles.CopyToDocRc(context, hlp, regParams);
        }
        if (copy_filter.Contains("NOTE"))
        {
            doc.NOTE = sourcePrj.NOTE;
        }

        if (copy_filter.Contains("AR_VAL") && sourcePrj.AR_PRJ_VALUE_List.Any())
        {
            var commonList = ClassifHelper.GetCommonArDescriptList(sourcePrj.DOCGROUP_Ref, doc.DOCGROUP_Ref)
                .Where(wa => wa.NO_COPY == 0)
                .ToList();
            if (commonList.Any()
                && !doc.AR_RC_VALUE_List.Any())
            {
                doc.AR_RC_VALUE_List.Add(new AR_RC_VALUE_Entity());
            }

            commonList.ForEach(ar =>
            {
                var apiname = ar.API_NAME;
                sourcePrj.AR_PRJ_VALUE_List[0].TryGetValue(apiname, out object? val);

                if (val != null)
                {
                    doc.AR_RC_VALUE_List[0].SetVal(apiname, val);
                }
            });
        }

        // Определение связки (лучше бы всё-таки конфигурируемо делать, но пока так - без поддержки CL_FUNCTIONS)
        var linkQuery = new Query<LINK_CL_Entity>((LoadMode)1);
        // The link type is the first non-deleted LINK_CL entry with the DOC2PRJ type and
        // direction. When one is found, it links the new card to the source project.
        linkQuery.SetCriterion(l => l.LINK_TYPE, (int)LinkConst.TYPES.DOC2PRJ);
        linkQuery.SetCriterion(l => l.LINK_DIR, (int)LinkConst.DIRS.DOC2PRJ);
        linkQuery.SetCriterion(l => l.DELETED, 0);
        var lnk = EntityHelper.Search(linkQuery).FirstOrDefault();
        if (lnk!=null)
        {
            hlp.Append_REF_LINK(lnk.Ref as LINK_CL_Ref, sourcePrj.Ref);
        }
        else
        {
            AppTrace.Err("Не удалось найти тип связки для связывания регистрируемой РК и исходной РКПД.");
        }
        // When the group number template contains "{N}", NumReplaces is created if it is null. A
        // "{N}" already supplied, as AutoRegFromPrj does, is kept. Otherwise the free number of
        // the project's first dossier is used, provided the user can edit that dossier's card
        // list.
        if (dg.SHABLON.Contains("{N}"))
        {
            if ((regParams.NumReplaces ??= new Dictionary<string, string>()) is var numReplaces
                && !numReplaces.ContainsKey("{N}"))
            {
                var dos_prj = sourcePrj.DOS_PRJ_List.FirstOrDefault();
                var dossier = dos_prj?.DOSSIER_Ref?.Entity;

                if (dossier != null
                    && context.GetHelper<DOSSIER_Helper>(dossier).CanEditRc()
                )
                {
                    numReplaces["{N}"] = dossier.FREE_NUM;
                }
            }
        }
    }


    /// <summary>
    /// Decides whether a project executor is copied. An empty mask accepts everyone. Otherwise
    /// every CAN_* token present in the mask requires the matching executor flag to equal 1, so the
    /// tokens combine with AND. For example, mask "CAN_MANAGE_SIGN CAN_WORK_WITH_FILES" rejects an
    /// executor with CAN_MANAGE_SIGN = 1 but CAN_WORK_WITH_FILES = 0.
    /// </summary>
    static bool NeedCopyPrjExec(PRJ_EXEC_Entity exec, string copy_filter)
    {
        if (string.IsNullOrEmpty(copy_filter))
        {
            return true;
        }

        if (copy_filter.Contains("CAN_MANAGE_APPROVAL") && exec.CAN_MANAGE_APPROVAL != 1)
        {
            return false;
        }

        if (copy_filter.Contains("CAN_MANAGE_ENDORSE") && exec.CAN_MANAGE_ENDORSE != 1)
        {
            return false;
        }

        if (copy_filter.Contains("CAN_MANAGE_SIGN") && exec.CAN_MANAGE_SIGN != 1)
        {
            return false;
        }

        if (copy_filter.Contains("CAN_WORK_WITH_PRJ") && exec.CAN_WORK_WITH_PRJ != 1)
        {
            return false;
        }

        if (copy_filter.Contains("CAN_MANAGE_EXEC") && exec.CAN_MANAGE_EXEC != 1)
        {
            return false;
        }

        if (copy_filter.Contains("CAN_WORK_WITH_FILES") && exec.CAN_WORK_WITH_FILES != 1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns false only under CB_FUNCTIONS, when the card's own security classifier is not
    /// confidential but at least one of its files has a confidential classifier. AutoRegFromPrj
    /// refuses to save in that case.
    /// </summary>
    static bool CheckSecurlevelWithFiles(DOC_RC_Entity doc)
    {
        if (!SysContext.Current.SYS_PARMS.IsOptionAvailable(SysParams.SYS_OPTION.CB_FUNCTIONS))
        {
            return true;
        }

        if (doc.SECURITY_CL_Ref.Entity.CONFIDENTIONAL == 1)
        {
            return true;
        }

        return !doc.REF_FILE_List.Exists(f => f.SECURITY_CL_Ref.Entity.CONFIDENTIONAL == 1);
    }

    /// <summary>
    /// Обертка над Create для автоматической регистрации по проекту документа функцией СВ
    /// </summary>
    /// <param name="isnPrj"></param>
    /// <returns>ISN созданной РК либо код отказа</returns>
    public static long AutoRegFromPrj(RequestContextBase context, long isnPrj)
    {
        // Returns -1 when the project is not found. It returns 0, without starting a transaction,
        // when the project is not current or its PRJ_STAGE is not 5, 7 or 8.
        var prj = EntityHelper.LoadForEdit(new PRJ_RC_Ref(isnPrj));
        if (prj == null)
        {
            return -1;
        }

        if (prj.CURRENT_FLAG != 1)  // На всякий случай авторег только для актуальных проектов (черновиком так точно)
        {
            return 0;
        }

        if (prj.PRJ_STAGE != 5
            && prj.PRJ_STAGE != 7
            && prj.PRJ_STAGE != 8)
        {
            return 0;
        }

        // Automatic registration always uses today's date, the project's group and autoreg = 1.
        // Create therefore takes the masks from the user profile unless they contain "force", and
        // skips order-number reservation.
        var regParams = new RegParams
        {
            DUE_DOCGROUP = prj.DUE_DOCGROUP,
            DOC_DATE = DateTime.Today,
            regfromprj = 1,
            isn_prj = prj.ISN_PRJ,
            autoreg = 1
        };

        DOCGROUP_CL_Entity dg = prj.DOCGROUP_Ref.Entity;
        DOSSIER_Entity dossier = null;
        DOSSIER_Helper dhelper = null;

        // A "{N}" template needs the project's first dossier, loaded for edit. The dossier's free
        // number is passed as "{N}" only when the user can edit its card list. The dossier and
        // helper are kept for the rights check and dossier link made before saving.
        if (dg != null && dg.SHABLON.Contains("{N}"))
        {
            var dos_prj = prj.DOS_PRJ_List.FirstOrDefault();
            if (dos_prj != null)
            {
                dossier = EntityHelper.LoadForEdit(dos_prj.DOSSIER_Ref);
            }

            if (dossier != null)
            {
                dhelper = new DOSSIER_Helper(context, dossier);
            }

            if (dhelper != null && dhelper.CanEditRc())
            {
                regParams.NumReplaces = new Dictionary<string, string>(1);
                regParams.NumReplaces["{N}"] = dossier.FREE_NUM;
            }
        }

        // Creating, saving, linking to the dossier and the "D" protocol record all share this one
        // transaction. The catch blocks roll it back on failure.
        WorkContext.Current.Head.BeginDbTran();
        try
        {
            var doc = Create(context, regParams);
            // This check runs on the built but unsaved card, so any files added by Create are
            // included.
            if (!CheckSecurlevelWithFiles(doc))
            {
                throw LogicTrace.Err("Невозможно сохранить без ограничительного грифа РК, имеющую ДСП-файлы.");
            }

            // Rights checks are turned off while the card, project and rules are saved. The
            // previous setting is kept in vrs so the signer check can still depend on it, and the
            // finally block restores it.
            var vrs = context.VerifyRights;
            try
            {
                context.VerifyRights = false;

                // The endorsing signer is the signing-kind entry with SIGN_TYPE 1 and the latest
                // REP_DATE. Its absence is fatal when rights are verified or when there is no
                // current card, because the current card is filled from it below.
                var endorsingSign = prj.PRJ_VISA_SIGN_List
                    .Where(vs => vs.KIND == (int)EnumReferences.KindPrjVisa.PODPISANIE && vs.SIGN_TYPE.GetValueOrDefault() == 1)
                    .OrderByDescending(vs => vs.REP_DATE)
                    .FirstOrDefault();

                if (endorsingSign == null && (vrs || string.IsNullOrEmpty(context.ViewContext().CURRENT_CARD)))
                {
                    throw new LogicException("Для выполнения автоматической регистрации РК из РКПД в проекте должен быть подписывающий.");
                }

                if (vrs)
                {
                    // The user must be able to sign for the endorsing signer. Failing that, the
                    // call is allowed only when SelfVisaSign is off and the user can manage
                    // approval. Otherwise the registration is refused.
                    var prjSecurity = new PRJ_RC_Security(prj, context.User());
                    if (!prjSecurity.UserHasSignProject(endorsingSign.PERSON_Ref))
                    {
                        if (context.SYS_PARAMS().SystemParms.SelfVisaSign || !prjSecurity.CanManageApproval())
                        {
                            throw LogicTrace.Err("Для выполнения автоматической регистрации РК из РКПД пользователь должен иметь " +
                                                 "право подписывать РКПД за последнего подписывающего.");
                        }
                    }
                }

                // With no current card, the card and cabinet context are set to the endorsing
                // signer's department and cabinet 0. The throw above guarantees a signer in this
                // case.
                if (string.IsNullOrEmpty(context.ViewContext().CURRENT_CARD))
                {
                    context.ViewContext().CURRENT_CARD = endorsingSign.PERSON_Ref.Entity.DEPARTMENT_DUE;
                    context.ViewContext().CURRENT_CAB = 0;
                }

                var hlp = new DOC_RC_Helper(context, doc);

                context.Changes.Put(doc);
                context.Changes.Put(prj);


                // Пользователь, выполнивший сохранение, запишется в DocRC.RC_USER_Ref автоматом.
                context.Changes.Put(new PRJ_RC_TRule
                {
                    ObjectRef = prj.Ref,
                    isn_doc_reg = doc.ISN_DOC
                });

                // Добавляем правило на DOC_RC для заполнения фактического номера
                if (regParams.NumReplaces != null)
                {
                    // The replacements are flattened into alternating key and value strings. For
                    // example {"{N}": "15"} becomes ["{N}", "15"], which the card rule uses to
                    // fill the actual number on save.
                    List<string> numReplaces = new List<string>();

                    foreach (var nr in regParams.NumReplaces)
                    {
                        numReplaces.Add(nr.Key);
                        numReplaces.Add(nr.Value);
                    }

                    context.Changes.Put(new DOC_RC_TRule
                    {
                        ObjectRef = doc.Ref,
                        NumReplaces = numReplaces.ToArray()
                    });
                }

                if (dossier != null)
                {
                    // A dossier loaded earlier must be editable by the user, otherwise the method
                    // throws and the catch rolls back. The card is then added to the dossier's
                    // document list, and the dossier joins the change set.
                    if (dhelper == null || !dhelper.CanEditRc())
                    {
                        throw LogicTrace.Err("Для выполнения автоматической регистрации РК из РКПД в досье пользователь должен иметь " +
                                     "право редактирования состава данного досье.");
                    }

                    // Вложение карточки в досье
                    var dlink = EntityUpdateHelper.CreateEmpty<DOS_DOC_Entity>();
                    dlink.ISN_DOSSIER = dossier.ISN_DOSSIER;
                    dlink.ISN_DOC = doc.ISN_DOC;

                    dossier.DOS_DOC_List.Add(dlink);

                    context.Changes.Put(dossier);
                }
                else if (dg.SHABLON.Contains("{N}"))
                {
                    throw LogicTrace.Err("Для выполнения автоматической регистрации РК из РКПД с шаблоном номера, включающем номер досье, РКПД должно быть в досье.");
                }

                // Факт сохранения
                context.Changes.Save();

                // Пишем след в Регистраторе учета Регистраций
                WorkContext.Current.Head.Execute("WRITE_PROT", new CmdArguments(
                    "aTable_Id", "D",
                    "aOper_Id", "I",
                    "aSuboper_Id", "I",
                    "aOper_Describe", "AUT",
                    "aRef_Isn", doc.ISN_DOC,
                    "aOper_Comment", null)); // null - указание на вложенность транзакции

                WorkContext.Current.Head.Commit();

                // The temporary ISN of the card is mapped through the change set's SequenceMap to
                // the ISN fixed on save. That fixed ISN is the result returned to the caller.
                return context.Changes.SequenceMap.GetFixed(doc.ISN_DOC);
            }
            finally
            {
                context.VerifyRights = vrs;
            }
        }
        catch (LogicException ex)
        {
            // Only LogicException leads to a 0 result. The transaction is rolled back and the
            // refusal is recorded as a "P" protocol entry on the project, with the exception
            // message as the comment.
            WorkContext.Current.Head.Rollback();
            AppTrace.Warn("Регистрация не удалась, без объяснения причин пользователю. Ошибка:\r\n{0}", ex);

            // Пишем след в Регистраторе учета Регистраций
            try
            {
                // The protocol write gets its own transaction when none is open and is committed
                // afterwards. If the write itself fails, that transaction is rolled back and the
                // exception propagates instead of returning 0.
                if (!WorkContext.Current.Head.InDbTran)
                {
                    WorkContext.Current.Head.BeginDbTran();
                }

                WorkContext.Current.Head.Execute("WRITE_PROT", new CmdArguments(
                    "aTable_Id", "P",
                    "aOper_Id", "I",
                    "aSuboper_Id", "I",
                    "aOper_Describe", "AUT",
                    "aRef_Isn", prj.ISN_PRJ,
                    "aOper_Comment", ex.Message));
            }
            catch (Exception)
            {
                WorkContext.Current.Head.Rollback();
                throw;
            }

            if (WorkContext.Current.Head.InDbTran)
            {
                WorkContext.Current.Head.Commit();
            }

            return 0;
        }
        catch
        {
            // Any other exception rolls back and is rethrown unchanged.
            WorkContext.Current.Head.Rollback();
            throw;
        }
    }

    private static void Append_DOC_SIGN(DOC_RC_Helper Helper, DOC_SIGN_Entity ds)
    {
        DOC_SIGN_Entity sg = Helper.Append_DOC_SIGN(ds.PERSON_Ref);
    }

    private static void Append_REF_VISA(DOC_RC_Helper Helper, REF_VISA_Entity visa)
    {
        REF_VISA_Entity rv = Helper.Append_REF_VISA(visa.PERSON_Ref);
        rv.VISA_DATE = visa.VISA_DATE;
        rv.NOTE = visa.NOTE;
    }

    /// <summary>
    /// Adds a correspondent with the same contact and kind. Outgoing number and date are copied for
    /// ORIGINAL_SENDER rows always, and for AUTHOR rows only when isFullCopy is true. The
    /// signatory, phone, annotation, document name, contents and note are copied in every case.
    /// </summary>
    private static void Append_REF_CORRESP(DOC_RC_Helper Helper, REF_CORRESP_Entity corr, bool isFullCopy = false)
    {
        REF_CORRESP_Entity rc = Helper.Append_REF_CORRESP(corr.CONTACT_Ref, corr.CORRESP_KIND);
        if (((corr.CORRESP_KIND == (int)CORRESP_KIND.AUTHOR) & isFullCopy)
            || (corr.CORRESP_KIND == (int)CORRESP_KIND.ORIGINAL_SENDER))
        {
            rc.CORRESP_NUM = corr.CORRESP_NUM;
            rc.CORRESP_DATE = corr.CORRESP_DATE;
        }

        rc.CORRESP_SIGN = corr.CORRESP_SIGN;
        rc.TEL_NUM = corr.TEL_NUM;
        rc.ANNOTAT = corr.ANNOTAT;
        rc.DOC_NAME = corr.DOC_NAME;
        rc.CONSISTS = corr.CONSISTS;
        rc.NOTE = corr.NOTE;
    }

    private static void Append_REF_LETTER(DOC_RC_Helper Helper, REF_LETTER_Entity corr)
    {
        REF_LETTER_Entity rlet = Helper.Append_REF_LETTER(corr.CITIZEN_Ref);
        rlet.NEEDANSWER = corr.NEEDANSWER;
        rlet.TEL_NUM = corr.TEL_NUM;
    }
    private static void Append_DOC_WHO(DOC_RC_Helper Helper, DOC_WHO_Entity who)
    {
        Helper.Append_DOC_WHO(who.PERSON_Ref);
    }

    private static void Append_DOC_EXE(DOC_RC_Helper Helper, DOC_EXE_Entity exec)
    {
        Helper.Append_DOC_EXE(exec.PERSON_Ref);
    }

    private static void Append_DOC_EXE(DOC_RC_Helper Helper, PRJ_EXEC_Entity exec)
    {
        Helper.Append_DOC_EXE(exec.PERSON_Ref);
    }

    private static void Append_REF_RUBRIC(DOC_RC_Helper Helper, REF_RUBRIC_Entity rub)
    {
        Helper.Append_REF_RUBRIC(rub.RUBRIC_Ref);
    }

    /// <summary>
    /// Adds one addressee for each reference set on the source: citizen, contact or department. If
    /// more than one is set, newRs ends up as the row added last, and only that row receives the
    /// user defaults from Apply_RS_Params.
    /// </summary>
    private static void Append_REF_SEND(DOC_RC_Helper Helper, REF_SEND_Entity rs, DuplicateEnumerator? duplicator)
    {
        REF_SEND_Entity newRs = null;
        CONTACT_Entity toContact;
        if (rs.ISN_CITIZEN.HasValue)
        {
            newRs = Helper.Append_REF_SEND(rs.CITIZEN_Ref);
            // For a citizen, the source e-mail and address are kept when present. Otherwise the
            // values the helper filled in for the new row remain.
            newRs.E_ADDRESS = !string.IsNullOrEmpty(rs.E_ADDRESS) ? rs.E_ADDRESS : newRs.E_ADDRESS;
            newRs.ISN_ADDRESS = rs.ISN_ADDRESS.HasValue ? rs.ISN_ADDRESS : newRs.ISN_ADDRESS;
        }

        if (rs.ISN_CONTACT.HasValue)
        {
            newRs = Helper.Append_REF_SEND(rs.CONTACT_Ref);
            toContact = rs.CONTACT_Ref.Entity;

            // The source SEND_PERSON is copied when the contact is itself the organisation or is
            // the source contact. If it is still empty, it falls back to the contact's surname,
            // then duty, then department, then an empty string.
            if ((toContact.ISN_CONTACT == toContact.ISN_ORGANIZ) || (toContact.ISN_CONTACT == rs.ISN_CONTACT))
            {
                newRs.SEND_PERSON = rs.SEND_PERSON;
            }

            if (string.IsNullOrEmpty(newRs.SEND_PERSON))
            {
                newRs.SEND_PERSON = !string.IsNullOrWhiteSpace(toContact.SURNAME) ? toContact.SURNAME :
                                    !string.IsNullOrWhiteSpace(toContact.DUTY) ? toContact.DUTY :
                                    !string.IsNullOrWhiteSpace(toContact.DEPARTMENT) ? toContact.DEPARTMENT : string.Empty;
            }
        }

        if (rs.DUE_DEP != null)
        {
            newRs = Helper.Append_REF_SEND(rs.DEP_Ref, duplicator);
        }

        // Without a duplicator, a department addressee keeps the source CONSISTS and
        // FLAG_ORIGINAL. With one, these come from the duplicator through the helper.
        if (rs.DUE_DEP != null && duplicator == null)
        {
            newRs.CONSISTS = rs.CONSISTS;
            newRs.FLAG_ORIGINAL = rs.FLAG_ORIGINAL;
        }

        Apply_RS_Params(newRs, Helper);
        AppTrace.Verbose("Скопирован адресат: {0} из {1}", new TraceEntity(newRs), new TraceEntity(rs));
    }

    private static void Append_REF_SEND(DOC_RC_Helper Helper, REF_CORRESP_Entity corr)
    {
        REF_SEND_Entity rs = null;
        rs = Helper.Append_REF_SEND(corr.CONTACT_Ref);
        // The author's signatory becomes the addressee's SEND_PERSON, cut to
        // SEND_PERSON_MAX_LENGTH characters when longer.
        rs.SEND_PERSON = corr.CORRESP_SIGN != null && corr.CORRESP_SIGN.Length > DOC_RC_Helper.SEND_PERSON_MAX_LENGTH ? corr.CORRESP_SIGN.Substring(0, DOC_RC_Helper.SEND_PERSON_MAX_LENGTH) : corr.CORRESP_SIGN;
        Apply_RS_Params(rs, Helper);
    }

    /// <summary>
    /// Returns the added addressee so the caller can still set its e-mail after the user defaults
    /// are applied.
    /// </summary>
    private static REF_SEND_Entity Append_REF_SEND(DOC_RC_Helper Helper, REF_LETTER_Entity corr)
    {
        REF_SEND_Entity rs = null;
        rs = Helper.Append_REF_SEND(corr.CITIZEN_Ref);
        Apply_RS_Params(rs, Helper);

        return rs;
    }

    /// <summary>
    /// Sets sending details from the user's parameters. An external addressee (no department) gets
    /// the default delivery if that entry is not deleted, the current time cut to the minute if
    /// configured, and the default sending type. An internal one gets SP_INNER. If configured and
    /// the card allows marking as sent, it also gets a send date, and a Referent or empty mark
    /// becomes Sent.
    /// </summary>
    private static void Apply_RS_Params(REF_SEND_Entity newRs, DOC_RC_Helper Helper)
    {
        var uparms = Helper.Context.User().Parms;

        if (newRs.DUE_DEP == null)
        {
            if (uparms.RS_OUTER_DEFAULT_DELIVERY.HasValue)
            {
                var delivery = new DELIVERY_CL_Ref(uparms.RS_OUTER_DEFAULT_DELIVERY.Value).Entity;
                if (delivery.DELETED == 0)
                {
                    newRs.ISN_DELIVERY = delivery.ISN_LCLASSIF;
                }
            }

            if (uparms.RS_OUTER_FILL_SEND_DATE)
            {
                newRs.SEND_DATE = DbDateTime.TruncateToMin(DbDateTime.Now);
            }

            newRs.SENDING_TYPE = uparms.RS_OUTER_DEFAULT_SENDING_TYPE;
        }
        else
        {
            newRs.SENDING_TYPE = (int)EnumReferences.SendingType.SP_INNER;
            if (uparms.RS_INNER_FILL_SEND_DATE && Helper.CanMarkSend())
            {
                newRs.SEND_DATE = DbDateTime.TruncateToMin(DbDateTime.Now);

                if (newRs.FLAG_ORIGINAL == (int)DuplicateEnumerator.Mark.Referent
                    || newRs.FLAG_ORIGINAL == null)
                {
                    newRs.FLAG_ORIGINAL = (int)DuplicateEnumerator.Mark.Sent;
                }
            }
        }
    }

    private static void Append_REF_SOISP(DOC_RC_Helper Helper, REF_SOISP_Entity rs)
    {
        REF_SOISP_Entity rp = Helper.Append_REF_SOISP(rs.CONTACT_Ref);
        rp.SOISP_DATE = rs.SOISP_DATE;
        rp.SOISP_NUM = rs.SOISP_NUM;
        rp.SOISP_PERSON = rs.SOISP_PERSON;
    }

    private static void Append_REF_RUBRIC(DOC_RC_Helper Helper, PRJ_REF_RUBRIC_Entity rub)
    {
        Helper.Append_REF_RUBRIC(rub.RUBRIC_Ref);
    }

    private static void Append_DOC_SIGN(DOC_RC_Helper Helper, PRJ_VISA_SIGN_Entity sign)
    {
        DOC_SIGN_Entity ds = Helper.Append_DOC_SIGN(sign.PERSON_Ref);
        ds.SIGN_DATE = sign.REP_DATE;
    }

    /// <summary>
    /// Turns an approval-kind project entry into a visa and throws for any other kind. Date and
    /// note are set only for answered entries, meaning REP_DATE is set.
    /// </summary>
    private static void Append_REF_VISA(DOC_RC_Helper Helper, PRJ_VISA_SIGN_Entity visa)
    {
        if (visa.KIND != (int)EnumReferences.KindPrjVisa.VISIROVANIE)
        {
            throw new Exception("Добавляемые в список виз элемент не является визирующим проекта");
        }

        REF_VISA_Entity rv = Helper.Append_REF_VISA(visa.PERSON_Ref);
        if (visa.REP_DATE.HasValue)
        {
            rv.VISA_DATE = visa.REP_DATE;
            var visaType = visa.VISA_TYPE_Ref?.Entity;
            // The note is the visa type name, plus the reply text in brackets and "#В" with
            // SYS_NOTE. Example: type "A", text "ok", SYS_NOTE 3 give "A (ok) #В3". String
            // concatenation gives a non-null note even without a visa type, and the note is cut to
            // 2000 characters.
            rv.NOTE = (visaType?.CLASSIF_NAME) + (!string.IsNullOrEmpty(visa.REP_TEXT) ? " (" + visa.REP_TEXT + ")" : "");
            if (visa.SYS_NOTE.HasValue)
            {
                string str = $"#В{visa.SYS_NOTE.ToString()}";
                if (string.IsNullOrEmpty(rv.NOTE))
                {
                    rv.NOTE = str;
                }
                else
                {
                    rv.NOTE += " " + str;
                }
            }
            if (rv.NOTE.Length > 2000)
            {
                rv.NOTE = rv.NOTE.Substring(0, 2000);
            }
        }
    }

    /// <summary>
    /// Adds a project addressee using the same one-row-per-reference pattern. Sending type, send
    /// date and the Sent mark are then set from the project row and the user's parameters instead
    /// of Apply_RS_Params.
    /// </summary>
    private static void Append_REF_SEND(DOC_RC_Helper Helper, PRJ_REF_SEND_Entity rs, DuplicateEnumerator? duplicator, RegParams regParams)
    {
        REF_SEND_Entity newRs = null;
        if (rs.ISN_CITIZEN.HasValue)
        {
            newRs = Helper.Append_REF_SEND(rs);
            // A citizen takes the address and e-mail from the project row. Where these are
            // missing, the first entry of the citizen's address and e-mail lists is used.
            newRs.ISN_ADDRESS = rs.ISN_ADDRESS;
            if (!newRs.ISN_ADDRESS.HasValue && newRs.CITIZEN_Ref.Entity.ADDRESS_List.Count() != 0)
            {
                newRs.ISN_ADDRESS = newRs.CITIZEN_Ref.Entity.ADDRESS_List[0].ISN_ADDRESS;
            }
            newRs.E_ADDRESS = rs.E_ADDRESS;
            if (string.IsNullOrEmpty(newRs.E_ADDRESS) && newRs.CITIZEN_Ref.Entity.CITIZEN_EMAIL_List.Count() != 0)
            {
                newRs.E_ADDRESS = newRs.CITIZEN_Ref.Entity.CITIZEN_EMAIL_List[0].EMAIL;
            }
        }

        if (rs.ISN_CONTACT.HasValue)
        {
            newRs = Helper.Append_REF_SEND(rs);
            var toContact = rs.CONTACT_Ref.Entity;
            if (toContact.ISN_CONTACT == toContact.ISN_ORGANIZ)
            {
                newRs.SEND_PERSON = rs.SEND_PERSON;
            }
        }

        if (rs.DUE_DEP != null)
        {
            newRs = Helper.Append_REF_SEND(rs.DEP_Ref, duplicator);
        }

        // Internal addressees always get SP_INNER. External ones keep the project's sending type
        // only when it is SP_NOT or SP_ELEC; any other value is replaced by the user's default
        // external type.
        if (newRs.DUE_DEP != null)
        {
            newRs.SENDING_TYPE = (int)EnumReferences.SendingType.SP_INNER;
        }
        else
        {
            newRs.SENDING_TYPE = rs.SENDING_TYPE;
            if (newRs.SENDING_TYPE != (int)EnumReferences.SendingType.SP_NOT
                && newRs.SENDING_TYPE != (int)EnumReferences.SendingType.SP_ELEC)
            {
                newRs.SENDING_TYPE = Helper.Context.User().Parms.RS_OUTER_DEFAULT_SENDING_TYPE;
            }

        }

        // An internal addressee gets the current time cut to the minute when the user fills inner
        // send dates and either the card allows marking as sent or CB_FUNCTIONS is on. Only
        // automatic registration turns a Referent or empty mark into Sent.
        if (newRs.DUE_DEP != null
            && Helper.Context.User().Parms.RS_INNER_FILL_SEND_DATE
            && (Helper.CanMarkSend() || Helper.Context.SYS_PARAMS().IsOptionAvailable(SysParams.SYS_OPTION.CB_FUNCTIONS)))
        {
            newRs.SEND_DATE = DbDateTime.TruncateToMin(DbDateTime.Now);
            // Если автоматическая регистрация по проекту, то внутренний адресат становится сразу считается отправленным (если получакель не аннотация), 
            // поле RS автоматом очищать это значит плодить записи в дубликаторе, обновлять журнал
            // В версии СВ не проходит при отсутствии RS.FLAG_ORIGINAL
            if (regParams.autoreg == 1)
            {
                // это поле не участвует в правилах (изменится статус - нужно проверить правила), поэтому задаем явно
                if (newRs.FLAG_ORIGINAL == (int)DuplicateEnumerator.Mark.Referent
                    || newRs.FLAG_ORIGINAL == null)
                {
                    newRs.FLAG_ORIGINAL = (int)DuplicateEnumerator.Mark.Sent;
                }
            }
        }
        // SEND_PERSON and NOTE are taken from the project row for every addressee kind, replacing
        // any value set above.
        newRs.SEND_PERSON = rs.SEND_PERSON;
        newRs.NOTE = rs.NOTE;

    }

    /// <summary>
    /// Adds an external project signer as a co-executor with the answer date. It throws for entries
    /// that are not signing-kind and for signers whose department entry has no contact.
    /// </summary>
    private static void Append_REF_SOISP(DOC_RC_Helper Helper, PRJ_VISA_SIGN_Entity vs)
    {
        if (vs.KIND != (int)EnumReferences.KindPrjVisa.PODPISANIE)
        {
            throw AppTrace.Err("Нельзя добавить в соисполнители визирующего проекта.");
        }

        var dep = EntityHelper.Load<DEPARTMENT_Entity>(vs.PERSON_Ref);
        if (dep.ISN_CONTACT == null)
        {
            throw AppTrace.Err("В соисполнители можно добавить только внешних подписывающих проекта.");
        }

        REF_SOISP_Entity rp = Helper.Append_REF_SOISP(dep.CONTACT_Ref);
        rp.SOISP_DATE = vs.REP_DATE;
    }

    /// <summary>
    /// Copies a project link onto the card with the same link type and target, plus its number, URL
    /// and both transparency flags.
    /// </summary>
    private static void Append_REF_LINK(DOC_RC_Helper Helper, REF_LINK_Entity link)
    {

        REF_LINK_Entity rl = Helper.Append_REF_LINK(link.CLLINK_Ref, link.LINKED_Ref);
        rl.LINKED_NUM = link.LINKED_NUM;
        rl.URL_STR = link.URL_STR;
        rl.TRANSPARENT = link.TRANSPARENT;
        rl.TRANSPARENT_PARE = link.TRANSPARENT_PARE;
    }

}
