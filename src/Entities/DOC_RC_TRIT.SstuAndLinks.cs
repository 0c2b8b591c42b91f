/*
 * Fills and refreshes SSTU requisites on rubric extension values while a registration card is
 * saved, and validates the card's access-card, link and correspondent child lists. AdjustSstuAr
 * works on Doc and, for already stored cards, compares each rubric value with its match in
 * DocOrig; RubricArNames decides which requisites can be touched at all. The validators walk Doc's
 * child lists, default KIND_DOC, check keys and kinds, and renumber ORDERNUM before and after
 * their checks. Validate_REF_LINK calls ResetLoadLinkOptionsGuard before its loop and
 * LoadLinkOptionsGuard before each load that uses _loadLinkOptions. Validation failures are raised
 * as errors from AppTrace or LogicTrace.
 */
using System;
using System.Linq;
using Briraria.Delo.Abstractions;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities.Helpers;

namespace Briraria.Delo96.Api.Entities;

internal partial class DOC_RC_TRIT : Delo96ApiTRIT
{
    #region Methods

    /// <summary>
    /// Функция, где вынесена логика работы с реквизитами рубрик ССТУ
    /// </summary>
    private void AdjustSstuAr()
    {
        #region Входящие и внутренние РК/РКПД - добавление данных ССТУ

        // Only incoming (INP) and internal (LET) cards get defaults here, and only rubrics in
        // state New are touched, whatever the card's own state is.
        if (Doc.KIND_DOC == KIND_DOC.INP || Doc.KIND_DOC == KIND_DOC.LET)
        {
            // Если заполнены реквизиты ССТУ
            if (SstuHelper.SstuNeededArNames.All(RubricArNames.Contains))
            {
                // Перебираем новые рубрики "Вопросы ССТУ"
                foreach (REF_RUBRIC_Entity rub in Doc.REF_RUBRIC_List.Where(wrub => wrub.IsState(EntityStateEnum.New)))
                {
                    // Every step of the reference chain is null-conditional, so a missing
                    // classifier entry or NOTE makes the comparison false instead of throwing; the
                    // NOTE is upper-cased before the substring test.
                    if (rub.RUBRIC_Ref?.Entity?.NOTE?.ToUpper().Contains("ВОПРОС ССТУ") == true)
                    {
                        // Получаем AR_RUBRIC_VALUE
                        AR_RUBRIC_VALUE_Entity arRubric = rub.AR_RUBRIC_VALUE_List.FirstOrDefault();
                        // Задаем значение по умолчанию
                        if (arRubric != null)
                        {
                            // The IsDirty check keeps a value the user set during this save, even
                            // an explicit null, from being replaced by the default 1.
                            if (!arRubric.IsDirty("BRIRARIA_SSTU_ITEM") && arRubric["BRIRARIA_SSTU_ITEM"] == null)
                            {
                                // This default also decides the later need-report step, which runs
                                // only when BRIRARIA_SSTU_ITEM equals 1.
                                arRubric.SetVal("BRIRARIA_SSTU_ITEM", 1);
                            }
                            // Значение 'Находится на рассмотрении'
                            if (String.IsNullOrEmpty(arRubric["BRIRARIA_SSTU_STATUS"] as string))
                            {
                                // Unlike the other defaults this has no IsDirty check, so a status
                                // cleared to null or empty is filled again.
                                arRubric.SetVal("BRIRARIA_SSTU_STATUS", "Находится на рассмотрении");
                            }
                            // Для новых РК - по умолчанию ставим 1-Да
                            // Условие !arRubric.IsDirty("BRIRARIA_SSTU_NEED_REPORT") исключает перетирание данных, задаваемых пользователем
                            if (RubricArNames.Contains("BRIRARIA_SSTU_NEED_REPORT") && !arRubric.IsDirty("BRIRARIA_SSTU_NEED_REPORT") && arRubric["BRIRARIA_SSTU_NEED_REPORT"] == null)
                            {
                                arRubric.SetVal("BRIRARIA_SSTU_NEED_REPORT", 1);
                            }
                            // Определяем организацию ССТУ
                            if (RubricArNames.Contains("BRIRARIA_SSTU_ORGANIZ") &&
                                !arRubric.IsDirty("BRIRARIA_SSTU_ORGANIZ") && 
                                String.IsNullOrEmpty(arRubric["BRIRARIA_SSTU_ORGANIZ"] as string)
                            )
                            {
                                // Organization sources are tried in order: the context user's
                                // department, then the executor department marked #ФПСО in a
                                // resolution, then the card's registration department; the first
                                // non-null result wins.
                                ORGANIZ_CL_Entity linkedOrg = null;
                                if (!String.IsNullOrEmpty(ContextUser.DUE_DEP))
                                {
                                    // If DUE_DEP is set but has no linked organization, linkedOrg
                                    // stays null and the resolution search below still runs.
                                    linkedOrg = ClassifHelper.GetLinkedOrganizForDep(ContextUser.DUE_DEP);
                                }

                                // определяем организацию пользователя
                                if (linkedOrg == null || String.IsNullOrEmpty(ContextUser.DUE_DEP))
                                {
                                    // 1ый способ: получаем организацию из резолюции автора с пометкой #ФПСО
                                    RESOLUTION_Entity res = TIL.OfType<RESOLUTION_TRIT>().Select(t=>t.Res).FirstOrDefault(r => r.AUTHOR_Ref?.Entity is { } author && author.NOTE?.Contains("#ФПСО") == true);

                                    // если ответа не было - пробуем подгрузить резолюцию из БД
                                    if (res == null && Doc._State != EntityStateEnum.New)
                                    {
                                        // A New card has no stored resolutions, so the database is
                                        // queried only for saved cards; this runs only when no
                                        // matching resolution is held in TIL.
                                        Query<RESOLUTION_Entity> rq = new Query<RESOLUTION_Entity>();
                                        rq.SetCriterion(e => e.ISN_REF_DOC, Doc.ISN_DOC);
                                        // в авторе резолюции найти отметку #ФПСО
                                        rq.SA.AppendCriterion("AUTHOR.NOTE", "%#ФПСО%");

                                        // Several matching resolutions are possible; the one with
                                        // the latest INS_DATE is used.
                                        res = EntityHelper.Search<RESOLUTION_Entity>(rq).OrderByDescending(e => e.INS_DATE).FirstOrDefault();
                                    }

                                    // Executors are ordered by ORDER_EXEC ascending and the first
                                    // whose department NOTE contains #ФПСО is taken; for executors
                                    // with ORDER_EXEC 1 (unmarked) and 2 (marked), the one with 2
                                    // is used.
                                    if (res != null)
                                    {
                                        // поиск подразделения с пометкой #ФПСО в первом элементе списка исполнителей
                                        // по ПОРЯДКУ ВЫПОЛНЕНИЯ упорядоченном по возрастанию
                                        DEPARTMENT_Entity dep = res.REPLY_List.OrderBy(e => e.ORDER_EXEC)
                                            .Select(r => r.PERSON_Ref?.Entity)
                                            .FirstOrDefault(e => e != null && e.NOTE?.Contains("#ФПСО") == true);

                                        if (dep != null)
                                        {
                                            linkedOrg = ClassifHelper.GetLinkedOrganizForDep(dep.DUE);
                                        }
                                    }
                                }

                                // 3ый способ: организацию получаем через подразделение регистрации документа
                                if (linkedOrg == null)
                                {
                                    // Last fallback, reached whenever both earlier sources
                                    // produced no organization.
                                    linkedOrg = ClassifHelper.GetLinkedOrganizForDep(Doc.DUE_CARD_REG);
                                }

                                // When no organization is found, BRIRARIA_SSTU_ORGANIZ stays empty
                                // and the save goes on without error.
                                if (linkedOrg != null)
                                {
                                    // обогащаем
                                    arRubric.SetVal("BRIRARIA_SSTU_ORGANIZ", linkedOrg.CLASSIF_NAME);
                                }
                            }
                        }
                    } // if; рубрика "Вопросы ССТУ"
                } //foreach; цикл по рубрикам
            }
        }

        #endregion

        #region Входящие и внутренние РК/РКПД - актуализация организации ССТУ исполнителя при сохранении документа

        // This region runs only for cards already stored (Normal or Modified), because it compares
        // rubric values with DocOrig.
        if (Doc.IsState(EntityStateEnum.Normal, EntityStateEnum.Modified))
        {
            if (Doc.KIND_DOC == KIND_DOC.INP || Doc.KIND_DOC == KIND_DOC.LET)
            {
                // BRIRARIA_SSTU_LINK is handled only when BRIRARIA_SSTU_ORGANIZ is also present,
                // so a rubric with the link requisite alone adjusts nothing here.
                bool currentAdjustOrganiz = RubricArNames.Contains("BRIRARIA_SSTU_ORGANIZ");
                bool currentAdjustSstuLink = currentAdjustOrganiz && RubricArNames.Contains("BRIRARIA_SSTU_LINK");
                // Need-report adjustment needs the full set of SSTU requisites on the rubric,
                // while link adjustment needs both BRIRARIA_SSTU_ORGANIZ and BRIRARIA_SSTU_LINK;
                // each flag gates its own helper below.
                bool currentAdjustSstuNeedReport = SstuHelper.SstuNeededArNames.All(RubricArNames.Contains);
                if (currentAdjustSstuLink || currentAdjustSstuNeedReport || currentAdjustOrganiz)
                {
                    // New rubrics are skipped here; they were handled by the region above.
                    foreach (REF_RUBRIC_Entity rub in Doc.REF_RUBRIC_List.Where(wrub => wrub.IsState(EntityStateEnum.Normal, EntityStateEnum.Modified)))
                    {
                        AR_RUBRIC_VALUE_Entity arRubric = rub.AR_RUBRIC_VALUE_List.FirstOrDefault();
                        // Only rubric values changed in this save are adjusted; unchanged values
                        // keep what was stored.
                        if (arRubric != null && arRubric.IsState(EntityStateEnum.Modified))
                        {
                            // The original is matched by ISN_REF_RUBRIC; it is null when DocOrig
                            // lacks that rubric or it has no value row, and null is passed on to
                            // the helpers as is.
                            var arRubricOrig = DocOrig.REF_RUBRIC_List.FirstOrDefault(r => r.ISN_REF_RUBRIC == rub.ISN_REF_RUBRIC)?.AR_RUBRIC_VALUE_List.FirstOrDefault();
                            // The helpers run in this order (link, organization, need report) on
                            // the same arRubric, so each sees the changes made by the one before.
                            if (currentAdjustSstuLink)
                            {
                                // Обрабатываем реквизит BRIRARIA_SSTU_LINK
                                SstuHelper.AdjustSstuLink(arRubric, arRubricOrig);
                            }
                            if (currentAdjustOrganiz)
                            {
                                // Обрабатываем реквизит BRIRARIA_SSTU_ORGANIZ
                                SstuHelper.AdjustSstuRequisites(arRubric, arRubricOrig);
                            }
                            // The cast to Int32? makes a null BRIRARIA_SSTU_ITEM compare as false,
                            // so the need-report helper is skipped for it.
                            if (currentAdjustSstuNeedReport)
                            {
                                // Обнуляем BRIRARIA_SSTU_NEED_REPORT только если BRIRARIA_SSTU_ITEM == 1
                                if ((Int32?)arRubric["BRIRARIA_SSTU_ITEM"] == 1)
                                    SstuHelper.AdjustSstuNeedReport(arRubric, arRubricOrig);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Исходящие РК/РКПД - актуализация организации ССТУ исполнителя при сохранении документа

        // For outgoing cards only an empty organization on a modified rubric value is filled;
        // unlike the incoming path, the registration department is the only source.
        if (Doc.IsState(EntityStateEnum.Normal, EntityStateEnum.Modified))
        {
            if (Doc.KIND_DOC == KIND_DOC.OUT && RubricArNames.Contains("BRIRARIA_SSTU_ORGANIZ"))
            {
                foreach (REF_RUBRIC_Entity rub in Doc.REF_RUBRIC_List.Where(wrub => wrub.IsState(EntityStateEnum.Normal, EntityStateEnum.Modified)))
                {
                    // Получаем AR_RUBRIC_VALUE
                    AR_RUBRIC_VALUE_Entity arRubric = rub.AR_RUBRIC_VALUE_List.FirstOrDefault();
                    // Корректируем значение BRIRARIA_SSTU_ORGANIZ
                    if (arRubric != null && arRubric.IsState(EntityStateEnum.Modified) && String.IsNullOrEmpty(arRubric["BRIRARIA_SSTU_ORGANIZ"] as string))
                    {
                        // When that department has no linked organization, the requisite stays
                        // empty and no error is raised.
                        ORGANIZ_CL_Entity linkedOrg = ClassifHelper.GetLinkedOrganizForDep(Doc.DUE_CARD_REG);
                        if (linkedOrg != null)
                        {
                            // обогащаем
                            arRubric.SetVal("BRIRARIA_SSTU_ORGANIZ", linkedOrg.CLASSIF_NAME);
                        }
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Each access-card row must belong to Doc, point to a department flagged as a card index and
    /// carry a KIND_DOC valid for it; all rows are checked, whatever their state.
    /// </summary>
    private void Validate_REF_ACCESS_CARD()
    {
        foreach (REF_ACCESS_CARD_Entity ac in Doc.REF_ACCESS_CARD_List)
        {
            ValidateChildKeys(Doc, ac, "Принадлежность РК к картотеке", null, "ISN_REF_DOC");

            // A department with CARD_FLAG 0 is rejected, because the field must name a card index
            // rather than an ordinary department.
            if (ac.DEPARTMENT_Ref.Entity.CARD_FLAG == 0)
                throw AppTrace.Err("Значение поля \"Картотека\" в реквизите \"Принадлежность РК к картотеке\" должно указывать на картотеку.");

            // The last argument is true only when a modified card's KIND_DOC differs from
            // DocOrig's.
            EntityTRIT.SetDefaultVal(ac, "KIND_DOC", Doc.KIND_DOC, Doc._State == EntityStateEnum.Modified && Doc.KIND_DOC != DocOrig.KIND_DOC);

            ValidateChildKindDoc(ac, "KIND_DOC", "Принадлежность РК к картотеке");
        }
    }

    /// <summary>
    /// Checks new and modified links for keys, link type, target and duplicates, fills LINKED_NUM
    /// from the loaded target, and renumbers ORDERNUM around the loop.
    /// </summary>
    private void Validate_REF_LINK()
    {
        EntityTRIT.AdjustOrdernumNull(Doc.REF_LINK_List, nameof(REF_LINK_Entity.ORDERNUM));

        // Reset once per call, before any link is loaded in the loop below.
        ResetLoadLinkOptionsGuard();
        // Only New and Modified links are validated, but unchanged links still count in the
        // duplicate check further down.
        foreach (REF_LINK_Entity rl in Doc.REF_LINK_List.Where(p => p.IsState(EntityStateEnum.New, EntityStateEnum.Modified)))
        {
            EntityTRIT.SetDefaultVal(rl, "KIND_DOC", Doc.KIND_DOC, Doc._State == EntityStateEnum.Modified && Doc.KIND_DOC != DocOrig.KIND_DOC);

            ValidateChildKindDoc(rl, "KIND_DOC", "Связки");

            ValidateChildKeys(Doc, rl, "Связки", "ISN_REF_LINK", "ISN_REF_DOC");

            EntityTRIT.ValidateValueRequired(rl.ISN_CLLINK, "Тип связки", "Связки", 0);

            // The target ISN must be present and exist for the KIND_LINKED_DOC given, which is
            // limited to INP, LET, OUT and PRJ.
            EntityTRIT.ValidateValueRequiredAndExistsByKind(rl.ISN_LINKED_DOC, "ISN связанного документа", "Связки", true, false, rl.KIND_LINKED_DOC,
                KIND_DOC.INP, KIND_DOC.LET, KIND_DOC.OUT, KIND_DOC.PRJ);

            var lref = rl.LINKED_Ref;
            // A link without LINKED_Ref is a hanging link; it needs only a free-text LINKED_NUM.
            if (lref is not null)
            {
                // Linking the card to itself is refused before any load.
                if (lref.SameAs(Entity))
                    throw LogicTrace.Err("Нельзя связывать РК с самой собой");

                LoadLinkOptionsGuard();
                var rk = string.Empty;
                
                // A DOC_RC_Ref loads a card and a PRJ_RC_Ref loads a project card; any other
                // reference type throws, so rk is always set past this switch.
                switch (lref)
                {
                    case DOC_RC_Ref drf:
                        var doc = EntityHelper.Load<DOC_RC_Entity>(drf, _loadLinkOptions);
                        if (doc == null)
                        {
                            // The Data entries tell callers which kind of entity and which ISN
                            // could not be loaded.
                            var ex = LogicTrace.Err("Не найдена связываемая РК/РКПД.");
                            ex.Data.Add("ErrorKind", "InvalidEntityRef");
                            ex.Data.Add("EntityName", "DOC_RC");
                            ex.Data.Add("ISN_DOC", rl.ISN_LINKED_DOC.ToString());
                            throw ex;
                        }
                        rk = DOC_RC_Helper.GetLinkDescription(doc.FREE_NUM, doc.DOC_DATE, doc.DOCGROUP_Ref);
                        break;
                    case PRJ_RC_Ref prf:
                        var prj = EntityHelper.Load<PRJ_RC_Entity>(prf, _loadLinkOptions);
                        if (prj == null)
                        {
                            var ex = LogicTrace.Err("Не найдена связываемая РК/РКПД.");
                            ex.Data.Add("ErrorKind", "InvalidEntityRef");
                            ex.Data.Add("EntityName", "PRJ_RC");
                            ex.Data.Add("ISN_PRJ", rl.ISN_LINKED_DOC.ToString());
                            throw ex;
                        }
                        rk = DOC_RC_Helper.GetLinkDescription(prj.FREE_NUM, prj.PRJ_DATE, prj.DOCGROUP_Ref);
                        break;
                    default:
                        throw AppTrace.Err("Не известный тип связываемого объекта. {0}", lref.GetType());
                }

                // A new link gets its number from the description built from the target's number,
                // date and group only when the user left LINKED_NUM empty and untouched.
                if (rl._State == EntityStateEnum.New && string.IsNullOrEmpty(rl.LINKED_NUM) && !rl.IsDirty(nameof(REF_LINK_Entity.LINKED_NUM)))
                    rl.LINKED_NUM = rk;
            }
            else
                EntityTRIT.ValidateValueRequired(rl.LINKED_NUM, "№ связанного документа", "Связки", 0);

            // A URL is allowed only on a hanging link, one with no KIND_LINKED_DOC.
            if (!string.IsNullOrEmpty(rl.URL_STR))
            {
                if (rl.KIND_LINKED_DOC is not null)
                    throw AppTrace.Err("Адрес можно заполнить только для висячей связки");
            }

            // Two live links to the same target with the same ISN_CLLINK are refused; for example
            // two links to ISN 100 of kind INP with link type 5 fail even if one of them is
            // unchanged. Hanging links skip this check.
            if (rl.KIND_LINKED_DOC is not null && Doc.REF_LINK_List.Any(arl => arl != rl && arl._State != EntityStateEnum.Deleted &&
                    arl.ISN_LINKED_DOC == rl.ISN_LINKED_DOC && arl.KIND_LINKED_DOC == rl.KIND_LINKED_DOC && arl.ISN_CLLINK == rl.ISN_CLLINK))
                throw LogicTrace.Err("Нельзя связывать объекты одним типом связки несколько раз.");
        }

        EntityTRIT.AdjustOrdernum1(Doc.REF_LINK_List, nameof(REF_LINK_Entity.ORDERNUM));
    }

    /// <summary>
    /// Checks incoming-card correspondents (CORRESP_KIND 1) and accompanying documents
    /// (CORRESP_KIND 2): kind values, organization, signer contact and at most one e-mail sender,
    /// renumbering ORDERNUM per kind.
    /// </summary>
    private void Validate_REF_CORRESP()
    {
        // This check covers every row, deleted ones included, and runs before any other check, so
        // one bad kind stops the whole validation.
        if (
            Doc.REF_CORRESP_List.Any(rc => rc["CORRESP_KIND"] == null || (rc.CORRESP_KIND != 1 && rc.CORRESP_KIND != 2))
        )
            throw AppTrace.Err("Значение поля REF_CORRESP.CORRESP_KIND должно быть равно 1 или 2.");

        // Correspondents are allowed only on INP cards and passed with true; accompanying
        // documents on INP or LET cards and passed with false.
        ValidateChildRequiredAndExistsByKind(Doc.REF_CORRESP_List.Where(rc => rc._State != EntityStateEnum.Deleted && rc.CORRESP_KIND == 1),
            "Корреспонденты", true, 
            KIND_DOC.INP);

        ValidateChildRequiredAndExistsByKind(Doc.REF_CORRESP_List.Where(rc => rc._State != EntityStateEnum.Deleted && rc.CORRESP_KIND == 2),
            "Сопроводительные документы", false,
            KIND_DOC.INP, KIND_DOC.LET);

        // Сортируем реквизиты
        EntityTRIT.AdjustOrdernumNull(Doc.REF_CORRESP_List.Where(rc => rc.CORRESP_KIND == 1), nameof(REF_CORRESP_Entity.ORDERNUM));
        EntityTRIT.AdjustOrdernumNull(Doc.REF_CORRESP_List.Where(rc => rc.CORRESP_KIND == 2), nameof(REF_CORRESP_Entity.ORDERNUM));

        // Shared across the loop so a second row with SENDER_FLAG 1 can be detected.
        bool senderExists = false;
        foreach (REF_CORRESP_Entity corr in Doc.REF_CORRESP_List.Where(rc => rc.IsState(EntityStateEnum.New, EntityStateEnum.Modified)))
        {
            string rubric = corr.CORRESP_KIND == 1 ? "Корреспонденты" : "Сопроводительные документы";

            ValidateChildKeys(Doc, corr, rubric, "ISN_REF_CORRESP", "ISN_DOC_INP");

            EntityTRIT.SetDefaultVal(corr, "KIND_DOC", Doc.KIND_DOC, Doc._State == EntityStateEnum.Modified && Doc.KIND_DOC != DocOrig.KIND_DOC);

            ValidateChildKindDoc(corr, "KIND_DOC", rubric);

            EntityTRIT.ValidateValueRequired(corr.DUE_ORGANIZ, "Корреспондент", rubric);

            var org = corr.ORGANIZ_Ref.Entity;
            // The special organization "-1" is allowed only for accompanying documents, and skips
            // the group check below.
            if (corr.DUE_ORGANIZ == "-1")
            {
                if (corr.CORRESP_KIND != 2)
                    throw AppTrace.Err("Значение поля \"Корреспондент\" в реквизите \"Корреспонденты\" не может указывать на специальную запись \"Нет организации\".");
            }
            else if (org.IS_NODE == 0)
                throw AppTrace.Err("Значение поля \"Корреспондент\" в реквизите \"{0}\" не может указывать" +
                    " на \"Группу организаций\".", rubric);

            // ISN_CONTACT defaults to the organization's special contact for a new row that has
            // none set, and for any row where it is 0.
            if ((corr._State == EntityStateEnum.New && corr[nameof(REF_CORRESP_Entity.ISN_CONTACT)] == null)
              || corr.ISN_CONTACT == 0)
                corr.ISN_CONTACT = org.SpecContact.ISN_CONTACT;

            EntityTRIT.ValidateValueRequired(corr[nameof(REF_CORRESP_Entity.ISN_CONTACT)], "Подписал (представитель организации)", rubric, 0);

            // The contact must be one of the organization's own contacts, whether defaulted above
            // or given by the user.
            if (!org.CONTACT_List.Any(c => c.ISN_CONTACT == corr.ISN_CONTACT))
                throw AppTrace.Err("Значение поля \"Подписал (представитель организации)\" в реквизите" +
                    " \"{0}\" должно указывать на представителя организации указанной в поле \"Корреспондент\".", rubric);

            // SENDER_FLAG defaults to 0, and only 0 or 1 passes the enum check.
            EntityTRIT.SetDefaultVal(corr, "SENDER_FLAG", 0, false);

            EntityTRIT.ValidateValueRequired(corr.SENDER_FLAG, "Признак отправителя электронного сообщения", rubric);
            EntityTRIT.ValidateValueEnum(corr.SENDER_FLAG, "Признак отправителя электронного сообщения", rubric, 0, 1);

            // Only New and Modified rows reach this check; two such rows with flag 1 make the
            // second one throw.
            if (corr.SENDER_FLAG == 1)
            {
                if (senderExists)
                    throw AppTrace.Err("В РК может быть назначен только один отправитель электронного" +
                        " сообщения.");
                senderExists = true;
            }
        }

        // Сбрасываем порядковый номер для новых записей, так чтобы вновь они добавялись в конец перечня
        EntityTRIT.AdjustOrdernum1(Doc.REF_CORRESP_List.Where(rc => rc.CORRESP_KIND == 1), nameof(REF_CORRESP_Entity.ORDERNUM));
        // Renumbering is done per kind, so the correspondents and the accompanying documents each
        // keep a separate ORDERNUM sequence.
        EntityTRIT.AdjustOrdernum1(Doc.REF_CORRESP_List.Where(rc => rc.CORRESP_KIND == 2), nameof(REF_CORRESP_Entity.ORDERNUM));
    }

    #endregion Методы
}
