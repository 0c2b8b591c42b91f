/*
 * Runs the permission checks and validators for a document card before it is saved, comparing the
 * edited Doc with its original (DocOrig, HelperOrig) and throwing LogicTrace errors when the
 * context user lacks a right. Link checks load each linked project or document and require read
 * access before a link's transparency flag is raised. Send checks decide which addressee rows
 * count as a new or changed send mark and then test centralized or decentralized sending rights.
 * Other checks cover register number, control state, access mode and general edits. The link pass
 * shares _loadedLinkCount and _loadLinkOptions, and RefSendHole caches its result in _refSendHole.
 */
using Briraria.Delo;
using Briraria.Delo.Common;
using Briraria.Delo.Model;
using Briraria.Delo96.Api.Entities.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Briraria.Delo96.Api.Security;

namespace Briraria.Delo96.Api.Entities
{
    partial class DOC_RC_TRIT : Delo96ApiTRIT
    {
        #region Защита
        /// <summary>
        /// Only links in the Added or Modified state can fail here, and only when TRANSPARENT or
        /// TRANSPARENT_PARE is raised from exactly 0. Deleted links and links without
        /// KIND_LINKED_DOC are never checked.
        /// </summary>
        void Verify_REF_LINK_TRANSPARENT_Rights()
        {
            List<REF_LINK_Entity> origLinks = new List<REF_LINK_Entity>();
            // For a new card, the links of the project in TIL whose rule's isn_doc_reg equals this
            // ISN_DOC are collected, so links carried over from that project count as already
            // existing.
            if (Doc._State == EntityStateEnum.Added)
            {
                PRJ_RC_TRIT prj = TIL.OfType<PRJ_RC_TRIT>().FirstOrDefault(p =>
                    GetRule<PRJ_RC_TRule>(p.Entity).isn_doc_reg == Doc.ISN_DOC);

                if (prj != null)
                {
                    origLinks.AddRange(((PRJ_RC_Entity)prj.Original).REF_LINK_List);
                }
            }

            // Resets the load counter so the 100-load threshold in LoadLinkOptionsGuard counts
            // only the loads made by this pass.
            ResetLoadLinkOptionsGuard();
            foreach (REF_LINK_Entity lnk in Doc.REF_LINK_List)
            {
                if (!lnk.KIND_LINKED_DOC.HasValue)
                    continue;

                // A new link with neither flag equal to 1 makes nothing transparent, so no access
                // is needed.
                if (lnk._State == EntityStateEnum.Added &&
                    (lnk.TRANSPARENT != 1 &&
                    lnk.TRANSPARENT_PARE != 1))
                        continue;

                if (lnk._State == EntityStateEnum.Added)
                {
                    // A carried-over project link is matched by kind, linked ISN and ISN_CLLINK
                    // together.
                    REF_LINK_Entity origLnk = origLinks.FirstOrDefault(pl => pl.KIND_LINKED_DOC == lnk.KIND_LINKED_DOC &&
                        pl.ISN_LINKED_DOC == lnk.ISN_LINKED_DOC && pl.ISN_CLLINK == lnk.ISN_CLLINK);
                    if (origLnk != null)
                    {
                        // The check is skipped unless a flag goes from 0 to 1. Example: original
                        // TRANSPARENT 1 and new 1, original TRANSPARENT_PARE 0 and new 1: the
                        // outer test is true and the inner test false, so access is checked.
                        if (origLnk.TRANSPARENT != 0 || lnk.TRANSPARENT != 1)
                        {
                            if (origLnk.TRANSPARENT_PARE != 0 || lnk.TRANSPARENT_PARE != 1)
                                continue;
                        }
                    }

                    // An added link with no matching project link reaches here whenever either
                    // flag is 1, and it passes null, so the docgroup path in IsLinkedAccessible is
                    // not used.
                    if (!IsLinkedAccessible(lnk, null))
                        throw LogicTrace.Err("Нет доступа на чтение к связанному объекту для добавления \"прозрачной\" связки с этим объектом.");
                }
                else if (lnk._State == EntityStateEnum.Modified)
                {
                    // A modified link with no original row of the same ISN_REF_LINK is not
                    // checked.
                    REF_LINK_Entity pl = DocOrig.REF_LINK_List.FirstOrDefault(e => e.ISN_REF_LINK == lnk.ISN_REF_LINK);
                    if (pl != null)
                    {
                        // The check is skipped when each flag is unchanged or was not 0. Example:
                        // original TRANSPARENT 0, new 1: the outer test is false, so access is
                        // checked.
                        if (pl.TRANSPARENT == lnk.TRANSPARENT || pl.TRANSPARENT != 0)
                        {
                            if (pl.TRANSPARENT_PARE == lnk.TRANSPARENT_PARE || pl.TRANSPARENT_PARE != 0)
                                continue;
                        }

                        // Passing the original row lets IsLinkedAccessible accept docgroup access
                        // when the original link already had TRANSPARENT 1.
                        if (!IsLinkedAccessible(lnk, pl))
                            throw LogicTrace.Err("Нет доступа на чтение к связанному объекту для изменения признака \"прозрачности\" связки с этим объектом.");
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the link has no reference or the target cannot be loaded, so only
        /// targets that actually load can refuse. Projects are judged by PRJ_RC_Security.CanRead.
        /// Documents are judged by SecurityHelper.CanView, or by docgroup access when the original
        /// link was transparent. Every call counts toward the load guard.
        /// </summary>
        bool IsLinkedAccessible(REF_LINK_Entity lnk, REF_LINK_Entity lnkOrig)
        {
            LoadLinkOptionsGuard();

            if (lnk.KIND_LINKED_DOC == KIND_DOC.PRJ)
            {
                PRJ_RC_Ref refPrj = lnk.LINKED_PRJ_Ref;
                if (refPrj == null)
                    return true;

                PRJ_RC_Entity prj = EntityHelper.Load<PRJ_RC_Entity>(refPrj, _loadLinkOptions);
                if (prj == null)
                    return true;

                return new PRJ_RC_Security(prj, ContextUser).CanRead();
            }

            DOC_RC_Ref refDoc = lnk.LINKED_DOC_Ref;
            if (refDoc == null)
                return true;

            DOC_RC_Entity doc = EntityHelper.Load<DOC_RC_Entity>(refDoc, _loadLinkOptions);
            if (doc == null)
                return true;

            // This shortcut applies only on the modification path, because the added-link path
            // passes null.
            if (lnkOrig != null && lnkOrig.TRANSPARENT == 1 &&
                SecurityHelper.HasDocgroupSecurAccess(ContextUser, doc))
                return true;

            return SecurityHelper.CanView(null, ContextUser, doc);
        }

        /// <summary>
        /// Must run before a pass of IsLinkedAccessible calls, which share this counter and these
        /// options.
        /// </summary>
        private void ResetLoadLinkOptionsGuard()
        {
            _loadedLinkCount = 0;
            _loadLinkOptions = new LoadOptions();
        }
        /// <summary>
        /// From the 101st load of a pass onward, every call creates new options with NonCachable
        /// set. Loads 1 through 100 use the options created by the reset.
        /// </summary>
        private void LoadLinkOptionsGuard()
        {
            _loadedLinkCount++;
            if (_loadedLinkCount > 100)
                _loadLinkOptions = new LoadOptions() { NonCachable = true };
        }


        /// <summary>
        /// Tests one send row in three cases. SENDING_TYPE 1, or 0/null with no DUE_DEP, is
        /// centralized: it needs SendRegistry, and a row not yet in a registry (ISN_REESTR below 1)
        /// also needs the unlimited right or the right for DUE_SENDING_DEP. Type 3, or 0/null with
        /// DUE_DEP, accepts either right. Any other type needs helper.HasSendRight. The helper is
        /// passed in so that original rows are judged with HelperOrig.
        /// </summary>
        void Verify_REF_SEND_Mark_Rights_Once(REF_SEND_Entity snd, DOC_RC_Helper helper)
        {
            if (snd.SENDING_TYPE == 1 || (snd.SENDING_TYPE.GetValueOrDefault() == 0 && string.IsNullOrEmpty(snd.DUE_DEP)))
            {
                if (!ContextUserRights.HasDeloRight(AbsoluteRight.SendRegistry))
                    throw LogicTrace.Err("Нет права \"Централизованная отправка документов\".");
                // An empty DUE_SENDING_DEP fails this test unless the user has the unlimited
                // right.
                if (snd.ISN_REESTR < 1 &&
                    !ContextUserRights.HasSendRegistryUnlimit() &&
                    (string.IsNullOrEmpty(snd.DUE_SENDING_DEP) || !ContextUserRights.HasSendRegistryFor(snd.DUE_SENDING_DEP)))
                    throw LogicTrace.Err("У Вас недостаточно прав для выполнения операции \"Отметка (отмена) отправки\" некоторым адресатам РК.");
            }
            else if (snd.SENDING_TYPE == 3 || snd.SENDING_TYPE.GetValueOrDefault() == 0 && !string.IsNullOrEmpty(snd.DUE_DEP))
            {
                if (!ContextUserRights.HasDeloRight(AbsoluteRight.SendRegistry) && !helper.HasSendRight())
                    throw LogicTrace.Err("Нет ни права \"Централизованная отправка документов\", ни права \"" + (CBFunctions ?
                        "Отправка документов в департаменте" : "Децентрализованная отправка документов") + "\".");
            }
            else
            {
                if (!helper.HasSendRight())
                {
                    var rightStr = CBFunctions ? "Отправка документов в департаменте" : "Децентрализованная отправка документов";
                    throw LogicTrace.Err("Нет права \"{0}\".", rightStr);
                }
            }
        }

        /// <summary>
        /// Decides, for each changed send row, whether it sets or alters a send mark and so must
        /// pass Verify_REF_SEND_Mark_Rights_Once. On a new card, the rule lists of organizations
        /// and departments name addressees that are exempt.
        /// </summary>
        void Verify_REF_SEND_Mark_Rights()
        {
            ICollection<CONTACT_Ref> sendOutn = null;
            if (Doc.IsState(EntityStateEnum.Added) && DocGroup.DocRules.SEND_OUTER_MARKSEND)
            {
                if (DocGroup.DocRules.SEND_ISN_LIST_ORGANIZ != null)
                    sendOutn = ClassifHelper.GetClassifRefsFromUserList<CONTACT_Ref>(new USER_LISTS_Ref(DocGroup.DocRules.SEND_ISN_LIST_ORGANIZ.Value), true, false, true);
            }
            ICollection<DEPARTMENT_Ref> sendIntn = null;
            if (Doc.IsState(EntityStateEnum.Added) && DocGroup.DocRules.SEND_MARKSEND)
            {
                if (DocGroup.DocRules.SEND_ISN_LIST_DEP != null)
                    sendIntn = ClassifHelper.GetClassifRefsFromUserList<DEPARTMENT_Ref>(new USER_LISTS_Ref(DocGroup.DocRules.SEND_ISN_LIST_DEP.Value), true, true, true);
            }

            foreach (REF_SEND_Entity snd in Doc.REF_SEND_List)
            {
                if (snd.IsState(EntityStateEnum.RsUnchanged))
                    continue;

                bool newSend = false;
                if (snd.IsState(EntityStateEnum.Added))
                {
                    // A new row counts only if it already carries a send date.
                    newSend = snd.SEND_DATE != null;
                }
                else
                {
                    REF_SEND_Entity sndOrig = DocOrig.REF_SEND_List.FirstOrDefault(e => e.ISN_REF_SEND == snd.ISN_REF_SEND);

                    if (sndOrig != null)
                    {
                        if (!(snd.IsState(EntityStateEnum.Deleted) ||
                            (sndOrig.SEND_DATE != snd.SEND_DATE || sndOrig.SENDING_TYPE.GetValueOrDefault() != snd.SENDING_TYPE.GetValueOrDefault())))
                                // Ни удаление, ни отметка отправки. Остальное валидируют общие триты ссылочных объектов.
                                continue;

                        // An existing mark is checked against the original row and HelperOrig even
                        // when the row is being deleted, so removing or changing a mark needs the
                        // same rights as setting it.
                        if (sndOrig.SEND_DATE != null)
                            Verify_REF_SEND_Mark_Rights_Once(sndOrig, HelperOrig);
                    }

                    // A deleted row is never treated as a new send, only its original mark is
                    // checked.
                    newSend = snd.IsState(EntityStateEnum.Modified) && snd.SEND_DATE != null &&
                        (sndOrig == null || sndOrig.SEND_DATE != snd.SEND_DATE || sndOrig.SENDING_TYPE.GetValueOrDefault() != snd.SENDING_TYPE.GetValueOrDefault());
                }

                // Any addressee combination other than pure Inner is exempt in reestr mode,
                // including Outer|Inner.
                if (newSend && GetAddressee(snd) != Addressee.Inner && Trule.rc_save_mode == "reestr")
                {
                    // Обычнаая отправка фоном делается
                    newSend = false;
                }

                // An outer addressee is exempt only if it is in the list, its delivery equals
                // SEND_ISN_DELIVERY when that is set, and, with CBFunctions, its SENDING_TYPE
                // equals SEND_CB_SENDING_TYPE when that is set. Example: contact listed and
                // delivery matching, but rule type 2 with row type 1 makes newSend true again.
                if (newSend && sendOutn != null && GetAddressee(snd) == Addressee.Outer)
                {
                    // Проверим по типу адресата
                    newSend = !sendOutn.Contains(!string.IsNullOrEmpty(snd.SEND_PERSON) ? (CONTACT_Ref)snd.CONTACT_Ref :
                        new CONTACT_Ref(snd.ORGANIZ_Ref.Entity.ISN_NODE));

                    if (!newSend)
                    {
                        // Проверим по типу доставки
                        if (DocGroup.DocRules.SEND_ISN_DELIVERY.HasValue)
                            newSend = !(snd.ISN_DELIVERY == DocGroup.DocRules.SEND_ISN_DELIVERY.Value);
                    }

                    if (!newSend && CBFunctions)
                    {
                        // Проверим по типу карточки справочника ЧБ
                        if (DocGroup.DocRules.SEND_CB_SENDING_TYPE.HasValue)
                            newSend = !(snd.SENDING_TYPE == DocGroup.DocRules.SEND_CB_SENDING_TYPE.Value);
                    }
                }

                if (newSend && sendIntn != null && GetAddressee(snd) == Addressee.Inner)
                {
                    // Проверим по типу адресата
                    newSend = !sendIntn.Contains(snd.DEP_Ref);
                }

                if (newSend)
                    Verify_REF_SEND_Mark_Rights_Once(snd, Helper);
            }
        }

        /// <summary>
        /// For an existing card outside "registr" mode, changing FREE_NUM or ORDER_NUM requires
        /// HasEditFreeNum.
        /// </summary>
        void Verify_FREE_NUM_Rights()
        {
            if (Doc._State == EntityStateEnum.Added || Trule.rc_save_mode == "registr")
                return;

            if (Entity._State == EntityStateEnum.Modified &&
                (HelperOrig.Entity.FREE_NUM != Doc.FREE_NUM || HelperOrig.Entity.ORDER_NUM != Doc.ORDER_NUM))
            {
                if (!ContextUserRights.HasEditFreeNum)
                    throw LogicTrace.Err("Нет права \"Редактирование рег.данных РК\".");
            }
        }

        /// <summary>
        /// Unlike the neighbouring checks, this one also runs for "registr" mode.
        /// </summary>
        void Verify_CONTROL_STATE_Rights()
        {
            if (Entity._State == EntityStateEnum.Modified && HelperOrig.Entity.CONTROL_STATE != Doc.CONTROL_STATE)
            {
                bool cs = ContextUserRights.HasDeloRight(AbsoluteRight.OnControl);

                if (!cs)
                    throw LogicTrace.Err("Нет права \"Постановка на контроль\".");
            }
        }

        /// <summary>
        /// Applies only with CBFunctions, to an ACCESS_MODE change on an existing card outside
        /// "registr" mode.
        /// </summary>
        void Verify_ACCESS_MODE_Rights()
        {
            if (Doc._State == EntityStateEnum.Added || Trule.rc_save_mode == "registr")
                return;

            if (Entity._State == EntityStateEnum.Modified && CBFunctions &&
                IsFieldModified(Doc, DocOrig, new[] { "ACCESS_MODE" }))
            {
                // Setting ACCESS_MODE to 1 on a card with a nonzero SECURLEVEL whose Securlevel is
                // marked CONFIDENTIONAL needs no extra right.
                if (Doc["ACCESS_MODE"] is int && Doc.ACCESS_MODE == 1 && Doc.SECURLEVEL != 0 && Securlevel != null &&
                    Securlevel.CONFIDENTIONAL == 1)
                {
                    return;
                }

                if (!ContextUserRights.HasEditFreeNum)
                    throw LogicTrace.Err("Нет права \"Редактирование рег.данных РК\".");
            }
        }
        #endregion


        #region Внутренняя кухня
        /// <summary>
        /// Built once per instance from sent resolutions (SEND_DATE set) in ResolutionsInTIL: reply
        /// rows whose DUE does not start with "0." give their PERSON_Ref, deduplicated by the ref
        /// comparer and mapped to department entities. The stored value is a deferred LINQ query,
        /// so each enumeration walks it again.
        /// </summary>
        IEnumerable<DEPARTMENT_Entity> RefSendHole
        {
            get
            {
                if (_refSendHole == null)
                {
                    IEnumerable<DEPARTMENT_Ref> depsAssignedResol = null;
                    EntityHelper.EntityRefEqualityComparer<DEPARTMENT_Ref> comparer = new EntityHelper.EntityRefEqualityComparer<DEPARTMENT_Ref>();

                    foreach (RESOLUTION_Entity rs in ResolutionsInTIL)
                    {
                        if (rs.SEND_DATE != null)
                        {
                            var depsResol = rs.REPLY_List.Where(e => e.DUE != null && !e.DUE.StartsWith("0.")).Select(e => e.PERSON_Ref);
                            depsAssignedResol = depsAssignedResol == null ? depsResol.Distinct(comparer) : depsAssignedResol.Union(depsResol, comparer);
                        }
                    }

                    _refSendHole = depsAssignedResol != null ? depsAssignedResol.Select(refa => refa.Entity) :
                        new List<DEPARTMENT_Entity>();
                }

                return _refSendHole;
            }
        }

        /// <summary>
        /// Requires HelperOrig.CanEdit when the card or its child lists change in ways not covered
        /// by narrower checks. New cards, "registr" mode and reestr mode without changes are
        /// skipped.
        /// </summary>
        void Verify_OtherChanges()
        {
            if (Doc._State == EntityStateEnum.Added || Trule.rc_save_mode == "registr")
                return;
            if (!HasChanges && Trule.rc_save_mode == "reestr")
                return;

            var docModified = Doc._State == EntityStateEnum.Modified;
            if (docModified)
            {
                // In agreement or repeat view modes the user may view, edits limited to CONSISTS,
                // CITO, NOTE, NOTHARDCOPY and ISN_DELIVERY do not count as card edits.
                if (Helper.ViewContext.VCmode != null)
                {
                    var isAD = SecurityHelper.vcMode_Acord_CanView(ContextUser, Doc, Helper.ViewContext.VCmode);
                    if (isAD || SecurityHelper.vcMode_Repeat_InMode(ContextUser, Doc, Helper.ViewContext.VCmode))
                    {
                        if (!IsModifiedExceptFields(Doc, DocOrig, new[] { "CONSISTS", "CITO", "NOTE", "NOTHARDCOPY", "ISN_DELIVERY" }))
                            docModified = false;
                    }
                }
            }

            var modified = docModified ||
                Doc.DOC_EXE_List.Any(ent => ent._State != EntityStateEnum.RsUnchanged) ||
                Doc.DOC_SIGN_List.Any(ent => ent._State != EntityStateEnum.RsUnchanged) ||
                Doc.DOC_WHO_List.Any(ent => ent._State != EntityStateEnum.RsUnchanged) ||
                Doc.REF_CORRESP_List.Any(ent => ent._State != EntityStateEnum.RsUnchanged) ||
                Doc.REF_LETTER_List.Any(ent => ent._State != EntityStateEnum.RsUnchanged) ||
                Doc.REF_SOISP_List.Any(ent => ent._State != EntityStateEnum.RsUnchanged) ||
                Doc.REF_VISA_List.Any(ent => ent._State != EntityStateEnum.RsUnchanged);

            if (!modified)
            {
                // True only for a VCmode starting with "snd." that vcMode_Snd_CanView accepts for
                // this user.
                var isCertVcMode = Helper.ViewContext.VCmode != null && Helper.ViewContext.VCmode.StartsWith("snd.") &&
                    SecurityHelper.vcMode_Snd_CanView(ContextUser, Doc, Helper.ViewContext.VCmode);

                foreach (REF_SEND_Entity rs in Doc.REF_SEND_List)
                {
                    if (rs._State != EntityStateEnum.RsUnchanged)
                    {
                        REF_SEND_Entity snd = DocOrig?.REF_SEND_List.FirstOrDefault(e => e.ISN_REF_SEND == rs.ISN_REF_SEND);

                        // Deleted send rows skip all exemptions and always count as an edit.
                        if (rs._State != EntityStateEnum.Deleted)
                        {
                            if (rs._State == EntityStateEnum.Modified && isCertVcMode &&
                                IsModifiedExceptFields(rs, snd, new[] { "DUE_SENDING_DEP", "ISN_CONTACT" }))
                                continue;

                            // Outside reestr mode, a row changing only SEND_DATE, ISN_REESTR or
                            // ISN_DELIVERY is exempt, unless ISN_REESTR or ISN_DELIVERY changed
                            // without SEND_DATE changing.
                            if (rs._State == EntityStateEnum.Modified && !isCertVcMode &&
                                Trule.rc_save_mode != "reestr" && //в центральной отправке меняется ISN_DELIVERY
                                (!IsFieldModified(rs, snd, new[] { "ISN_REESTR", "ISN_DELIVERY" }) || IsFieldModified(rs, snd, new[] { "SEND_DATE" })) &&
                                !IsModifiedExceptFields(rs, snd, new[] { "SEND_DATE", "ISN_REESTR", "ISN_DELIVERY" }))
                                continue;

                            // In reestr mode ISN_ADDRESS may change as well, with no condition on
                            // SEND_DATE.
                            if (rs._State == EntityStateEnum.Modified && !isCertVcMode &&
                                Trule.rc_save_mode == "reestr" &&
                                !IsModifiedExceptFields(rs, snd, new[] { "SEND_DATE", "ISN_REESTR", "ISN_DELIVERY", "ISN_ADDRESS" }))
                                continue;

                            // A new row without a send date, or with a contact, is exempt when its
                            // ISN_CONTACT matches a department from a sent resolution in
                            // RefSendHole.
                            if (rs._State == EntityStateEnum.Added)
                            {
                                if ((rs.SEND_DATE == null || rs.ISN_CONTACT != null) &&
                                    RefSendHole.Any(e => e.ISN_CONTACT == rs.ISN_CONTACT))
                                    continue;
                            }
                            else if (rs._State != EntityStateEnum.Modified)
                                continue;
                        }

                        modified = true;
                        break;
                    }
                }
            }

            if (modified)
            {
                // The "snd.0" view mode, compared case-insensitively, waives the edit right
                // entirely.
                if (Helper.ViewContext.VCmode != null && Helper.ViewContext.VCmode.Equals("snd.0", StringComparison.OrdinalIgnoreCase))
                    return;

                // The right is checked on the original card, not on the edited one.
                if (!HelperOrig.CanEdit())
                    throw LogicTrace.Err("Нет права \"Редактирование РК\".");
            }
        }

        /// <summary>
        /// An empty number is always rejected. Uniqueness is checked only for a new card or when
        /// FREE_NUM or DUE_DOCGROUP changed, and only if the doc group or an enabled SkipNc sets
        /// TEST_UNIQ_FLAG to 1.
        /// </summary>
        private void Validate_FREE_NUM()
        {
            if (string.IsNullOrEmpty(Doc.FREE_NUM))
                throw LogicTrace.Err("Не указан номер документа");

            //контроль уникальности
            if (Entity.IsState(EntityStateEnum.Added) || IsFieldModified(Doc, DocOrig, new[] { "FREE_NUM", "DUE_DOCGROUP" }))
            {
                if (DocGroup.TEST_UNIQ_FLAG == 1 || (SkipNc.Enable && SkipNc.TEST_UNIQ_FLAG == 1))
                {
                    if (!Helper.IsFreeNumUnique())
                        throw LogicTrace.Err(Helper.LastMessage);
                }
            }
        }

        /// <summary>
        /// Order numbers are adjusted by AdjustOrdernumNull before the per-row key and DUE_PERSON
        /// checks, and by AdjustOrdernum1 after them.
        /// </summary>
        private void Validate_REF_VISA()
        {
            AdjustOrdernumNull(Doc.REF_VISA_List, "ORDERNUM");

            foreach (var sc in Doc.REF_VISA_List)
            {
                ValidateChildKeys(Doc, sc, "Визы", "ISN_REF_VISA", new[] { "ISN_DOC_OUT" });
                ValidateValueRequired(sc.DUE_PERSON, "Код DUE ДЛ", "Визы");
            }

            AdjustOrdernum1(Doc.REF_VISA_List, "ORDERNUM");
        }

        private void Validate_REF_SOISP()
        {
            AdjustOrdernumNull(Doc.REF_SOISP_List, "ORDERNUM");

            foreach (var sc in Doc.REF_SOISP_List)
            {
                ValidateChildKeys(Doc, sc, "Соисполнители", "ISN_REF_SOISP", new[] { "ISN_DOC_OUT" });
                ValidateValueRequired(sc.DUE_ORGANIZ, "DUE организации", "Соисполнители");

                // The co-executor's contact must belong to the same organization DUE as
                // DUE_ORGANIZ. This mismatch is raised through AppTrace, not LogicTrace.
                if (sc.CONTACT_Ref.Entity.DUE != sc.DUE_ORGANIZ)
                    throw AppTrace.Err("В реквизите \"Соисполнители\" поле ISN_CONTACT не соответствует полю DUE_ORGANIZ.");
            }

            AdjustOrdernum1(Doc.REF_SOISP_List, "ORDERNUM");
        }
        #endregion

        #region Адресат
        /// <summary>
        /// Flags combine, so one row can be several kinds at once. Example: DUE_ORGANIZ and DUE_DEP
        /// both set give Outer|Inner, which fails the equality tests against Inner or Outer used by
        /// the send checks. A row with none of these fields set is None.
        /// </summary>
        private Addressee GetAddressee(REF_SEND_Entity snd)
        {
            Addressee tmp = Addressee.None;

            if (snd.ISN_CITIZEN != null)
                tmp |= Addressee.Citizen;
            if (!string.IsNullOrEmpty(snd.DUE_ORGANIZ) || snd.ISN_CONTACT != null)
                tmp |= Addressee.Outer;
            if (!string.IsNullOrEmpty(snd.DUE_DEP))
                tmp |= Addressee.Inner;

            return tmp;
        }
        #endregion
    }
}
