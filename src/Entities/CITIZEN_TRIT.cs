/*
 * Runs the save lifecycle for a citizen record and its child lists: statuses, addresses, a single
 * additional-attributes row and tags. BeforeSave fills WEIGHT, sets defaults and validates
 * children before and after the base step. It also blocks deleting addresses that send records
 * still use, and copies the ORDERNUM 1 address onto the citizen's own address fields. Save settles
 * the additional-attributes row's state, calls the base save, then writes a protocol entry for
 * every changed tag through the WRITE_PROT command. VerifyRights can return early when an
 * edit-mode rule matches an existing send package or send record; otherwise it checks admin,
 * dictionary, add and edit rights. Cit and CitOrig are typed views of the base Entity and
 * Original.
 */
using System;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities.Helpers;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Класс для обработки операций жизненного цикла объекта CITIZEN_Entity
    /// </summary>
    public class CITIZEN_TRIT : ClassifTRIT<CITIZEN_Entity>
    {
        /// <summary>
        /// Конструктор экземпляра трансформации.
        /// </summary>
        /// <param name="entity">коллекция измененных атрибутов</param>
        /// <param name="original">коллекция атрибутов, в оригинальном состоянии</param>
        public CITIZEN_TRIT(CITIZEN_Entity entity, CITIZEN_Entity original) : base(entity, original)
        {
        }

        /// <summary>
        /// Коллекция атрибутов классификатора
        /// </summary>
        public CITIZEN_Entity Cit {
            // Casts the base Entity each time it is read; every member below reads and writes
            // current values through this view.
            get { return (CITIZEN_Entity)Entity; }
        }

        /// <summary>
        /// Коллекция оригинальных атрибутов классификатора
        /// </summary>
        public CITIZEN_Entity CitOrig {
            // Casts the base Original; VerifyRights compares against it, for example to find
            // e-mail entries that were removed.
            get { return (CITIZEN_Entity)Original; }
        }

        /// <summary>
        /// Проверка на корректность реквизита PROTECTED.
        /// </summary>
        protected override void Validate_PROTECTED()
        {
            // Passes 0 and 1 as the accepted values, the same pattern the address check uses with
            // 109.
            EntityTRIT.ValidateValueEnum(Cit["PROTECTED"], "Признак защиты от удаления", null, 0, 1);
        }

        /// <summary>
        /// Проверка на заполнение реквизита CLASSIF_NAME.
        /// </summary>
        protected override void Validate_CLASSIF_NAME()
        {
        }

        /// <summary>
        /// Проверка на уникальность реквизита CLASSIF_NAME.
        /// </summary>
        protected override void CheckUnique_CLASSIF_NAME()
        {
        }

        /// <summary>
        /// Выполнение неполного сохранения состояния объекта в базу.
        /// </summary>
        public override void BeforeSave()
        {
            /* ищем запись о допреквизитах */
            AR_CITIZEN_VALUE_Entity arCitValue;
            // A modified citizen with WEIGHT null or 0 takes its own ISN as weight, e.g.
            // ISN_CITIZEN 5021 gives WEIGHT 5021; this runs before the base step so that step
            // already sees the filled value.
            if (Cit.IsState(EntityStateEnum.Modified)
			    && (Cit.WEIGHT == null || Cit.WEIGHT == 0))
            {
                Cit.WEIGHT = Cit.ISN_CITIZEN;
                // Writing the same value into the original keeps both copies equal for this field.
                CitOrig.WEIGHT = Cit.ISN_CITIZEN;
            }
            // Runs after the weight fill and before any child-list processing below.
            base.BeforeSave();

            /* Устанавливаем значение по умолчанию для поля MAIL_FORMAT */
            EntityTRIT.SetDefaultVal(Cit, "MAIL_FORMAT", 4);

            // Each status must carry keys consistent with the parent citizen and a non-empty
            // DUE_STATUS; the first failure throws and stops the save.
            foreach (CITIZEN_STATUS_Entity st in Cit.CITIZEN_STATUS_List)
            {
                ValidateChildKeys(Cit, st, "Статусы граждан", "ISN_CIT_STAT", "ISN_CITIZEN");
                EntityTRIT.ValidateValueRequired(st.DUE_STATUS, "Внутренний код DUE статуса", "Статусы граждан");
            }

            /* Испправляем NULL на (1) */
            EntityTRIT.AdjustOrdernumNull(Cit.ADDRESS_List, "ORDERNUM");

            // An address with no KIND_OWNER gets 109, which is then the only value accepted, and
            // its ISN_OWNER key is checked against the citizen.
            foreach (var a in Cit.ADDRESS_List)
            {
                EntityTRIT.SetDefaultVal(a, "KIND_OWNER", 109);
                EntityTRIT.ValidateValueRequired(a.KIND_OWNER, "Тип родительского объекта адоресата", "Адреса");
                EntityTRIT.ValidateValueEnum(a.KIND_OWNER, "Тип родительского объекта адоресата", "Адреса", 109);
                ValidateChildKeys(Cit, a, "Адреса", "ISN_ADDRESS", "ISN_OWNER");
            }

            // Runs after the per-address loop and before the ORDERNUM 1 lookup below, so that
            // lookup sees the adjusted numbering.
            EntityTRIT.AdjustOrdernum1(Cit.ADDRESS_List, "ORDERNUM");

            // Joins the ISNs of deleted addresses with "|", e.g. deleted addresses 10 and 12 give
            // "10|12"; with none deleted the string is empty and no query is made.
            string adrisns = string.Join("|", Cit.ADDRESS_List.Where(e => e._State == EntityStateEnum.Deleted).Select(e => e.ISN_ADDRESS));
                
            // Недопустимо удалять адреса, usage которых имеет значение в РК Адресаты.
            if (!string.IsNullOrEmpty(adrisns))
            {
                // Searches send records by those address ISNs; a single hit throws, so the whole
                // save fails rather than just skipping the delete.
                Query<REF_SEND_Entity> reqsquery = new Query<REF_SEND_Entity>();
                reqsquery.SA.AppendCriterion("ISN_ADDRESS", adrisns);
                EntityHelper.Search(reqsquery);
                if (reqsquery.SA.TotalRecords > 0)
                {
                    throw LogicTrace.Err("Один или более удаляемых адресов использованы в реквизите РК \"Адресаты\". Удаление невозможно.");
                }
            }

            // The first live address with ORDERNUM 1 is copied onto the citizen only if it was
            // inserted or modified. ZIPCODE is cut to 6 characters, so "1234567" becomes "123456",
            // and the address text is cut to 255 characters.
            ADDRESS_Entity addr = Cit.ADDRESS_List.FirstOrDefault(a => a._State != EntityStateEnum.Deleted && a.ORDERNUM == 1);
            if (addr != null && addr._State != EntityStateEnum.Unmodified)
            {
                Cit.ZIPCODE = addr.ZIPCODE != null && addr.ZIPCODE.Length > 6 ? addr.ZIPCODE.Substring(0, 6) : addr.ZIPCODE;
                Cit.CITIZEN_ADDR = addr.ADDRES != null && addr.ADDRES.Length > 255 ? addr.ADDRES.Substring(0, 255) : addr.ADDRES;
                Cit.CITIZEN_CITY = addr.SETTLEMENT;
                Cit.DUE_REGION = addr.DUE_REGION;
            }
            else if(addr == null && Cit.ADDRESS_List.Any(a => a._State == EntityStateEnum.Deleted && a.ORDERNUM == 1))
            {
                // When the only ORDERNUM 1 address is being deleted, the fields copied from it are
                // cleared instead of left stale.
                Cit.ZIPCODE = null;
                Cit.CITIZEN_ADDR = null;
                Cit.CITIZEN_CITY = null;
                Cit.DUE_REGION = null;
            }

            // The additional-attributes list may hold zero or one row; two or more throws.
            if (Cit.AR_CITIZEN_VALUE_List.Count > 1)
            {
                throw AppTrace.Err("Раздел дополнительных реквизитов организации не может иметь больше одной записи.");
            }
            arCitValue = Cit.AR_CITIZEN_VALUE_List.FirstOrDefault();
            if (arCitValue != null)
            {
                if (arCitValue._State == EntityStateEnum.Modified)
                {
                    // A modified row without REAL_ISN_CITIZEN (null or 0) is switched to Inserted,
                    // so it is treated as a new row.
                    if (arCitValue["REAL_ISN_CITIZEN"] == null || arCitValue.REAL_ISN_CITIZEN == 0)
                    {
                        arCitValue._State = EntityStateEnum.Inserted;
                    }
                }
                /* Валидация таблицы доп. реквизитов */
                ValidateChildKeys(Cit, arCitValue, "Дополнительные реквизиты организации", null, "ISN_CITIZEN");
                // Checked after key validation; deleting this row is always refused.
                if (arCitValue._State == EntityStateEnum.Deleted)
                {
                    throw AppTrace.Err("Удаление записи с данными дополнительных реквизитов организации не допустимо.");
                }
            }
        }

        /// <summary>
        /// Ключ классификатора для аудита.
        /// </summary>
        public override String OrderKey 
        {
            // Audit key is "C" plus the citizen ISN, e.g. 5021 gives "C5021".
            get { return "C" + Cit.ISN_CITIZEN.ToString(); }
        }

        /// <summary>
        /// Сохранить состояние объекта в базе данных.
        /// </summary>
        public override void Save()
        {
            // Repeats the Modified-to-Inserted switch from BeforeSave, because the row's state is
            // read again here.
            AR_CITIZEN_VALUE_Entity arCitValue = Cit.AR_CITIZEN_VALUE_List.FirstOrDefault();
            if (arCitValue != null)
            {
                if (arCitValue._State == EntityStateEnum.Modified)
                {
                    if (arCitValue["REAL_ISN_CITIZEN"] == null || arCitValue.REAL_ISN_CITIZEN == 0)
                    {
                        arCitValue._State = EntityStateEnum.Inserted;
                    }
                }
                // An inserted row whose dirty fields are only REAL_ISN_CITIZEN and ISN_CITIZEN, or
                // none at all, is set to Unmodified so no row without real data is written.
                if (arCitValue._State == EntityStateEnum.Inserted && !arCitValue._DirtyFields.Any(fld => fld != "REAL_ISN_CITIZEN" && fld != "ISN_CITIZEN"))
                {
                    arCitValue._State = EntityStateEnum.Unmodified;
                }
            }

            // Base save runs first; tag changes are logged only afterwards, and only when the
            // citizen itself is not deleted.
            base.Save();

            if (Cit._State != EntityStateEnum.Deleted)
            {
                /* Записываем в лог */
                foreach (CLASSIF_ITEM_TAG_Entity tag in Cit.CLASSIF_ITEM_TAG_List
                    .Where(e => e._State != EntityStateEnum.Unmodified))
                {
                    // One WRITE_PROT call per changed tag: Inserted gives "I", Modified gives "U",
                    // any other changed state gives "D".
                    IHead head = WorkContext.Current.Head;
                    CmdArguments args = new CmdArguments
                        {
                            { "aTable_Id", "C"},
                            { "aOper_Id", "U" },
                            { "aSuboper_Id", tag._State == EntityStateEnum.Inserted ? "I" : (tag._State == EntityStateEnum.Modified ? "U" : "D") },
                            { "aOper_Describe", "TAG" },
                            { "aRef_Isn", Cit.ISN_CITIZEN },
                            { "aOper_Comment", null }
                        };
                    head.Execute("WRITE_PROT", args);
                }
            }
        }

        /// <summary>
        /// Проверка прав пользователя для операции трансформации.
        /// </summary>
        /// <exception cref="LogicException">если недостаточно прав для выполнения текущей операции трансформации</exception>
        protected override void VerifyRights()
        {
            // Edit-mode rules are taken from TIL; without any, the full rights checks below always
            // run.
            var rr = TIL.OfType<REE_Edit_Mode_TRule>();
            if (rr.FirstOrDefault() != null)
            {
                // Because && binds tighter than ||, this reads as: unchanged, or modified only in
                // E_MAIL and ISN_ADDR_CATEGORY.
                if (Entity._State == EntityStateEnum.Unmodified || 
                    Entity._State == EntityStateEnum.Modified && !IsModifiedExceptFields(Entity, Original, new[] { "E_MAIL", "ISN_ADDR_CATEGORY"}))
                {
                    // The shortcut also requires that no child is changed, except addresses that
                    // are inserted or modified; a deleted address or any other changed child
                    // disables it.
                    if (Entity.Children(true).FirstOrDefault(ch => ch._State != EntityStateEnum.Unmodified && 
                        (!(ch is ADDRESS_Entity) || ch._State == EntityStateEnum.Deleted)) == null)
                    {
                        foreach (REE_Edit_Mode_TRule rule in rr)
                        {
                            // A rule with ISN_REESTR > 0 matches a send package in that register
                            // for this citizen. Otherwise ISN_REF_SEND > 0 matches that send
                            // record. A rule with neither set is skipped, and any match returns
                            // without further rights checks.
                            if (rule.ISN_REESTR > 0)
                            {
                                var req = new Query<SEND_PACKAGE_Entity>();
                                req.SetCriterion(s => s.ISN_REESTR, rule.ISN_REESTR);
                                req.SetCriterion(s => s.ISN_CITIZEN, Cit.ISN_CITIZEN);
                                EntityHelper.Search(req);
                                if (req.SA.TotalRecords > 0)
                                {
                                    return;
                                }
                            }
                            else if (rule.ISN_REF_SEND > 0)
                            {
                                var req = new Query<REF_SEND_Entity>();
                                req.SetCriterion(s => s.ISN_REF_SEND, rule.ISN_REF_SEND);
                                req.SetCriterion(s => s.ISN_CITIZEN, Cit.ISN_CITIZEN);
                                EntityHelper.Search(req);
                                if (req.SA.TotalRecords > 0)
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            // Flag '1' on EditCitizen sets citEdit and flag '2' sets citAll; the two are exclusive
            // for one user.
            USER_CL_Entity user = Context.User();
            USER_Rights_Helper userRights = user.Rights;
            /* Проверка прав администратора и редактора справочника*/
            Boolean admin = userRights.HasAdmin, citizens = userRights.HasTechRight(TechRight.Citizens);
            /* Проверка прав добавления граждан */
            Boolean citAdd = userRights.HasDeloRight(AbsoluteRight.AddCitizen);
            /* Проверка прав редактирования граждан */
            Boolean citEdit = userRights.GetDeloRightFlag(AbsoluteRight.EditCitizen) == '1',
                citAll = userRights.GetDeloRightFlag(AbsoluteRight.EditCitizen) == '2';
            /* Проверка прав Удаления/Изменения Удаленных записей */
            if(Cit.IsState(EntityStateEnum.Deleted) || 
                Cit.IsState(EntityStateEnum.Modified) && IsFieldModified(Cit, "DELETED"))
            {
                // Deleting, or changing DELETED, needs both admin and the citizens dictionary
                // right; admin is checked first, so its message wins when both are missing.
                if (!admin)
                {
                    throw LogicTrace.Err("Нет права \"Системный технолог\".");
                }
                if(!citizens)
                {
                    throw LogicTrace.Err("Нет права редактирования справочника \"Граждане\".");
                }
            }
            else if (Cit.IsState(EntityStateEnum.Inserted) && !(admin && citizens) && !citAdd)
            {
                // Insert passes with the add right alone, or with admin together with the
                // dictionary right.
                throw LogicTrace.Err("Для выполнения запрошенной операции необходимо право \"Добавление граждан\" или \"Системный технолог\" с правом редактирования справочника \"Граждане\".");
            }
            /* Проверка прав Редактирования */
            if (!Cit.IsState(EntityStateEnum.Inserted, EntityStateEnum.Deleted) && HasChanges)
            {
                // A user with the add right but no edit right may still edit a record that they
                // both created and last updated.
                if (!(admin && citizens) && !citEdit && citAdd && 
                    Cit.INS_WHO == user.ISN_LCLASSIF && Cit.UPD_WHO == user.ISN_LCLASSIF)
                {
                    citEdit = true;
                }
                // With neither edit flag and no admin plus dictionary right, any change is
                // refused.
                if (!(admin && citizens) && !citEdit && !citAll)
                {
                    throw LogicTrace.Err("Для выполнения запрошенной операции необходимо право \"Редактирование граждан\" или \"Системный технолог\" с правом редактирования справочника \"Граждане\".");
                }
                // With only flag '2', the checks below run; any one of them throws mes.
                if (!(admin && citizens) && !citEdit && citAll)
                {
                    String mes = "Для выполнения запрошенной операции необходимо право \"Редактирование граждан\" \"Всех реквизитов\" или \"Системный технолог\" с правом редактирования справочника \"Граждане\".";
                
                    /* Проверка реквизитов, которые можно изменять только с привилегии citAll */

                    /* E_MAIL */
                    CitOrgTRITHelper.TestNotEmptyChanging(Cit, CitOrig, mes, new[] { "E_MAIL" });
                    // A non-empty original e-mail may change only if every old ';'-separated entry
                    // is still present: old "a@x;b@x" to "a@x;b@x;c@x" passes, "a@x" fails. The
                    // match is exact, so extra spaces count as a different entry.
                    if (!string.IsNullOrEmpty(CitOrig?.E_MAIL) && IsFieldModified(Cit, "E_MAIL"))
                    {
                        if (string.IsNullOrEmpty(Cit.E_MAIL))
                        {
                            throw LogicTrace.Err(mes);
                        }
                        else
                        {
                            string[] mailEntries = Cit.E_MAIL.Split(';');
                            foreach (string oldMail in CitOrig.E_MAIL.Split(';'))
                            {
                                if (!mailEntries.Contains(oldMail))
                                {
                                    throw LogicTrace.Err(mes);
                                }
                            }
                        }
                    }

                    /* STATUSES */
                    foreach (CITIZEN_STATUS_Entity entity in Cit.CITIZEN_STATUS_List)
                    {
                        // Each status is paired with its original by Ref.SameAs; a new status
                        // finds none and gets null as the original.
                        CitOrgTRITHelper.TestNotEmptyChanging(entity, ClassifOrig.CITIZEN_STATUS_List.FirstOrDefault(orig => orig.Ref.SameAs(entity)), mes, null);
                    }

                    /* ADDRESSES */
                    foreach (ADDRESS_Entity entity in Cit.ADDRESS_List)
                    {
                        // Addresses are paired the same way, with ORDERNUM passed as the field
                        // list to the helper.
                        CitOrgTRITHelper.TestNotEmptyChanging(entity, ClassifOrig.ADDRESS_List.FirstOrDefault(orig => orig.Ref.SameAs(entity)), mes, new[] { "ORDERNUM" });
                    }

                    /* AR_CITIZEN_VALUE */
                    CitOrgTRITHelper.TestNotEmptyChanging(Cit.AR_CITIZEN_VALUE_List.FirstOrDefault(), CitOrig.AR_CITIZEN_VALUE_List.FirstOrDefault(), mes, null);

                    /* TAG */
                    if (Classif.CLASSIF_ITEM_TAG_List.Any(e => e.IsState(EntityStateEnum.Modified, EntityStateEnum.Deleted)))
                    {
                        // Modified or deleted tags are refused here, while newly inserted tags
                        // pass.
                        throw LogicTrace.Err(mes);
                    }
                }

            }
        }
    }
}
