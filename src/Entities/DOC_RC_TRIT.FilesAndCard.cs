/*
 * Validates and normalizes a document registration card and its attached files before they are
 * saved, comparing the working entity Doc with its pre-request copy DocOrig. Validate_REF_FILE
 * first carries description changes over to companion ".delom" files. It then walks every file,
 * filling defaults, checking required and enumerated fields, stamping lock information and
 * enforcing security-level and access-list rules. After the loop it checks that the card's
 * resolutions with restricted files are also modified in the same request. Validate_DOC_RC checks
 * the card's header fields against its document group DocGroup, and ValidateChildKindDoc keeps
 * each child's card kind equal to the card's own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities.Helpers;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Обработка сущности "Документ РК" (DOC_RC)
    /// </summary>
    internal partial class DOC_RC_TRIT : Delo96ApiTRIT
    {
        // Проверки Реквизита "Файлы"
        private void Validate_REF_FILE()
        {
            // ORDERNUM is adjusted before the description sync, because that sync compares
            // ORDERNUM values to find the first file with a given description.
            AdjustOrdernumNull(Doc.REF_FILE_List, "ORDERNUM");

            // Синхронизация описания ДСП-комплекта с описанием исходного файла
            if ((Doc.IsState(EntityStateEnum.Inserted, EntityStateEnum.Deleted)) == false)
            {
                // Runs only for a card that is neither being inserted nor deleted, and only for
                // modified files whose DESCRIPTION changed to a non-blank value.
                foreach (var rf in Doc.REF_FILE_List.Where(r => r._State == EntityStateEnum.Modified && r.IsDirty("DESCRIPTION") && !string.IsNullOrWhiteSpace(r.DESCRIPTION)))
                {
                    // The original file is found by reference identity (SameAs), not by key.
                    var rfOrig = DocOrig.REF_FILE_List.FirstOrDefault(r => r.Ref.SameAs(rf)); // Сущность файла ДО обработки

                    // The original must have a name that does not end in ".delom" (any case), and
                    // no other original file may share its description (case-insensitive) with a
                    // smaller ORDERNUM, so only the first file with that description drives the
                    // companion.
                    if (!string.IsNullOrWhiteSpace(rfOrig.NAME) && rfOrig.NAME.EndsWith(".delom", StringComparison.OrdinalIgnoreCase) == false &&
                        !DocOrig.REF_FILE_List.Any(r => (rfOrig.DESCRIPTION.Equals(r.DESCRIPTION, StringComparison.OrdinalIgnoreCase) && (rfOrig.ORDERNUM > r.ORDERNUM))))
                    {
                        // The companion's description must equal "Комплект." plus at most the
                        // first 246 characters of the original description, compared ordinally. A
                        // 300-character description matches "Комплект." plus 246 characters, and a
                        // 10-character one matches "Комплект." plus all 10.
                        var delomOrig = DocOrig.REF_FILE_List.FirstOrDefault(r => r.NAME.EndsWith(".delom", StringComparison.OrdinalIgnoreCase) && r.DESCRIPTION.Equals($"Комплект.{rfOrig.DESCRIPTION.Substring(0, Math.Min(rfOrig.DESCRIPTION.Length, 246))}", StringComparison.Ordinal));

                        if (delomOrig != null)
                        {
                            // The companion is looked up again in the current list and skipped if
                            // it is being deleted, so a companion removed in this request is not
                            // rewritten.
                            var rfu = Doc.REF_FILE_List.FirstOrDefault(r => (r.IsState(EntityStateEnum.Deleted) == false) && r.Ref.SameAs(delomOrig));

                            if (rfu != null)
                            {
                                // Описание файла изменено - пересчитываем описание связанного ДСП-комплекта
                                rfu.DESCRIPTION = $"Комплект.{rf.DESCRIPTION.Substring(0, Math.Min(rf.DESCRIPTION.Length, 246))}";
                            }
                        }
                    }
                }
            }

            // The restricted-file rule applies when CBFunctions is on and the card's own level has
            // CONFIDENTIONAL other than 1. The check is additionally forced for every file, and
            // for resolutions at the end, when the modified card's SECURLEVEL differs from
            // DocOrig.
            var isCBRuleApplicable = CBFunctions && Securlevel.CONFIDENTIONAL != 1;
            var isCBCheckNeeded = isCBRuleApplicable &&
                                          Doc.IsState(EntityStateEnum.Modified) &&
                                          IsFieldModified(Doc, DocOrig, "SECURLEVEL");

            foreach (var rf in Doc.REF_FILE_List)
            {
                // When a modified card changes kind, the new KIND_DOC is forced onto each file, so
                // the kind check below passes instead of failing on the old kind.
                if ((Doc._State == EntityStateEnum.Modified) && (Doc.KIND_DOC != DocOrig.KIND_DOC))
                    SetDefaultVal(rf, "KIND_DOC", Doc.KIND_DOC, true);

                // Otherwise the kind is checked without a default being set, so a missing kind on
                // an existing file fails instead of being silently filled in.
                ValidateChildKindDoc(rf, "KIND_DOC", "Файлы");
            
                // Ties the file to the card through ISN_REF_FILE and ISN_REF_DOC; deleted files
                // still pass through this check and the kind check.
                ValidateChildKeys(Doc, rf, "Файлы", "ISN_REF_FILE", "ISN_REF_DOC");

                // Deleted files skip all further rules, including access-list and signature
                // checks.
                if (rf.IsState(EntityStateEnum.Deleted) == false)
                {
                    // An original exists only for modified files, matched by ISN_REF_FILE;
                    // inserted files get null.
                    var rfOrig = (rf._State != EntityStateEnum.Modified) ? null : DocOrig?.REF_FILE_List.FirstOrDefault(e => e.ISN_REF_FILE == rf.ISN_REF_FILE); // Сущность файла ДО обработки

                    // Shared file rules run for every non-deleted file before the insert/modify
                    // rules below.
                    RefFileHelper.Validate_REF_FILE_Common(rf, rfOrig);

                    // Сущность грифа доступа. Установливается в данном цикле.
                    SECURITY_CL_Entity securlevel = null;

                    // Правила ведения данных для новых сущностей файлов и вложенных сущностей
                    if (rf.IsState(EntityStateEnum.Inserted, EntityStateEnum.Modified))
                    {
                        ValidateValueRequired(rf["NAME"], "Название файла", "Файлы");

                        // A name without a dot gets one appended, e.g. "report" becomes "report.".
                        // This applies only on insert or rename, so stored names are left alone.
                        if (rf._State == EntityStateEnum.Inserted || IsFieldModified(rf, "NAME"))
                        {
                            if (rf.NAME.Contains('.') == false) rf.NAME += ".";
                        }

                        ValidateValueRequired(rf["DESCRIPTION"], "Описание", "Файлы");

                        // Any non-empty CATEGORY, even whitespace, is rejected.
                        if (!string.IsNullOrEmpty(rf.CATEGORY)) throw AppTrace.Err("Не допустимое значение поля \"Категория\" в реквизите \"Файлы\".");

                        // A new file with SECURLEVEL null or 0 inherits the card's level, and the
                        // card's already loaded level entity is reused instead of being looked up.
                        var isSecurlevelAdded = rf.IsState(EntityStateEnum.Inserted) && rf.SECURLEVEL.GetValueOrDefault() == 0;
                        if (isSecurlevelAdded)
                        {
                            rf.SECURLEVEL = Doc.SECURLEVEL;
                            securlevel = Securlevel;
                        }
                        ValidateValueRequired(rf["SECURLEVEL"], "Гриф доступа", "Файлы", 0);

                        // ACCESS_MODE is derived when the level was just inherited (overwriting
                        // any given mode) or a new file has no mode. A level with CONFIDENTIONAL 1
                        // gives EXT, any other gives PUBLIC.
                        if (isSecurlevelAdded || (rf.IsState(EntityStateEnum.Inserted) && rf.ACCESS_MODE.GetValueOrDefault() == 0))
                        {
                            if (securlevel == null && rf.SECURLEVEL != null)
                            {
                                securlevel = new SECURITY_CL_Ref(rf.SECURLEVEL.Value).Entity;
                            }

                            rf.ACCESS_MODE = ((securlevel is { CONFIDENTIONAL: 1 }) ? (int)AccessModeValue.BRIRARIA_ACCESS_MODE_EXT : (int)AccessModeValue.BRIRARIA_ACCESS_MODE_PUBLIC);
                        }
                        ValidateValueRequired(rf["ACCESS_MODE"], "Доступ", "Файлы", 0);

                        // When SECURLEVEL or ACCESS_MODE changed, a level with CONFIDENTIONAL 1
                        // limits the mode to EXT or EXT_PRIVATE.
                        if (IsFieldModified(rf, rfOrig, "SECURLEVEL", "ACCESS_MODE"))
                        {
                            if (securlevel == null && rf.SECURLEVEL != null)
                            {
                                securlevel = new SECURITY_CL_Ref(rf.SECURLEVEL.Value).Entity;
                            }

                            if (securlevel != null && securlevel.CONFIDENTIONAL == 1)
                            {
                                ValidateValueEnum(rf["ACCESS_MODE"], "Доступ", "Файлы", (int)AccessModeValue.BRIRARIA_ACCESS_MODE_EXT, (int)AccessModeValue.BRIRARIA_ACCESS_MODE_EXT_PRIVATE);
                            }
                        }

                        ValidateValueRequired(rf["LOCK_FLAG"], "Запрещено редактировать", "Файлы");
                        ValidateValueEnum(rf.LOCK_FLAG, "Запрещено редактировать", "Файлы", 0, 1);

                        // Clearing the lock always clears who and when. Setting it stamps the
                        // current user and database time only when LOCK_FLAG changed, so re-saving
                        // a locked file keeps the original stamp.
                        if (rf.LOCK_FLAG == 0)
                        {
                            // Очистка полей кто и время запрета редактирования
                            rf.SetVal("ISN_USER_LOCK", null);
                            rf.LOCK_DATE = null;
                        }
                        else if (IsFieldModified(rf, rfOrig, "LOCK_FLAG")) 
                        {
                            // Заполнение полей кто и время запрета редактирования на основании среды выполнения
                            rf.SetVal("ISN_USER_LOCK", ContextUser.ISN_LCLASSIF);
                            rf.LOCK_DATE = DbDateTime.Now;
                        }

                        ValidateValueRequired(rf["DONTDEL_FLAG"], "Запрещено удалять", "Файлы");
                        ValidateValueEnum(rf.DONTDEL_FLAG, "Запрещено удалять", "Файлы", 0, 1);

                        // Same pattern as the lock: clearing always removes the user, and setting
                        // records the current user only when DONTDEL_FLAG changed.
                        if (rf.DONTDEL_FLAG == 0)
                        {
                            // Очистка поля кто запретил удаление
                            rf.SetVal("ISN_USER_DONTDEL", null);
                        }
                        else if (IsFieldModified(rf, rfOrig, "DONTDEL_FLAG")) 
                        {
                            // Заполнение поля кто запретил удаление на основании среды выполнения
                            rf.SetVal("ISN_USER_DONTDEL", ContextUser.ISN_LCLASSIF);
                        }

                        // Defaults are applied before the required checks so a new file sent
                        // without these flags still passes: IS_HIDDEN 0, APPLY_EDS 1, SEND_ENABLED
                        // 1.
                        if (rf.IsState(EntityStateEnum.Inserted))
                        {
                            if (rf.IS_HIDDEN == null) rf.IS_HIDDEN = 0;
                            if (rf.APPLY_EDS == null) rf.APPLY_EDS = 1;
                            if (rf.SEND_ENABLED == null) rf.SEND_ENABLED = 1;
                        }

                        ValidateValueRequired(rf["IS_HIDDEN"], "Скрытый", "Файлы");
                        ValidateValueRequired(rf["APPLY_EDS"], "Применять ЭП", "Файлы");
                        ValidateValueRequired(rf["SEND_ENABLED"], "Рассылать", "Файлы");
                        ValidateValueEnum(rf.IS_HIDDEN, "Скрытый", "Файлы", 0, 1);
                        ValidateValueEnum(rf.APPLY_EDS, "Применять ЭП", "Файлы", 0, 1);
                        ValidateValueEnum(rf.SEND_ENABLED, "Рассылать", "Файлы", 0, 1);
                    } // IF (rf.IsState(EntityStateEnum.Inserted, EntityStateEnum.Modified))

                    // Правило для ДСП (начало)
                    if (isCBRuleApplicable)
                    {
                        // Срабатывает, если у РК изменился гриф, либо файл добавляется или изменяется
                        if (isCBCheckNeeded || rf.IsState(EntityStateEnum.Inserted, EntityStateEnum.Modified))
                        {
                            // For files that were not inserted or modified, securlevel is still
                            // null here and is loaded from the file's own SECURLEVEL.
                            if (securlevel == null && rf.SECURLEVEL != null)
                            {
                                securlevel = new SECURITY_CL_Ref(rf.SECURLEVEL.Value).Entity;
                            }

                            // A file whose level has CONFIDENTIONAL 1 cannot sit on a card whose
                            // own level does not, so the whole save fails on the first such file.
                            if (securlevel != null && securlevel.CONFIDENTIONAL == 1)
                            {
                                throw LogicTrace.Err("Невозможно выполнить операцию сохранения (записи), поскольку РК без ограничительного грифа, не может иметь ДСП-файлы.");
                            }

                        }
                    }
                    // Правило для ДСП (окончание)

                    // ЭП к Файлу
                    foreach (var rfe in rf.REF_FILE_EDS_List)
                    {
                        // Signature entries are keyed to their file through ISN_REF_FILE.
                        ValidateChildKeys(rf, rfe, "ЭП Файла", "ISN_REF_FILE_EDS", "ISN_REF_FILE");
                    }
                    
                    // Список доступа к файлу
                    if (rf.ACCESS_MODE == (int)AccessModeValue.BRIRARIA_ACCESS_MODE_PUBLIC)
                    {
                        // При общем доступе список доступа к файлу не ведется
                        DeleteChildren(rf, rf.REF_FILE_ACCESS_List.Select(rfa => rfa.Ref));
                    }
                    // Called on the base directly because the kind passed is the file's
                    // ACCESS_MODE, not the card's KIND_DOC that the private overload below
                    // supplies. The list is required for EXT_PRIVATE and TO_UNITS, and the four
                    // listed modes are the ones it is checked against.
                    base.ValidateChildRequiredAndExistsByKind(rf.REF_FILE_ACCESS_List, "Список доступа к файлу", (rf.ACCESS_MODE == (int)AccessModeValue.BRIRARIA_ACCESS_MODE_EXT_PRIVATE) || (rf.ACCESS_MODE == (int)AccessModeValue.BRIRARIA_ACCESS_MODE_TO_UNITS), rf.ACCESS_MODE, (int)AccessModeValue.BRIRARIA_ACCESS_MODE_TO_UNITS_PRIVATE, (int)AccessModeValue.BRIRARIA_ACCESS_MODE_TO_UNITS, (int)AccessModeValue.BRIRARIA_ACCESS_MODE_EXT, (int)AccessModeValue.BRIRARIA_ACCESS_MODE_EXT_PRIVATE);

                    foreach (var rfa in rf.REF_FILE_ACCESS_List)
                    {
                        ValidateChildKeys(rf, rfa, "Список доступа к файлу", "ISN_REF_FILE_ACCESS", "ISN_REF_FILE");

                        if (rfa.IsState(EntityStateEnum.Inserted, EntityStateEnum.Modified))
                        {
                            // New or changed access entries need a department or official
                            // (DUE_DEP).
                            ValidateValueRequired(rfa.DUE_DEP, "Подразделение или ДЛ", "Список доступа к файлу");
                        }
                    }
                }

            } // FOREACH (var rf in Doc.REF_FILE_List)
        
            // ORDERNUM is adjusted again after the loop, once files have been validated and
            // defaulted.
            AdjustOrdernum1(Doc.REF_FILE_List, "ORDERNUM");

            // Проверка резолюций выполняется, если с РК снят ограничительный гриф
            if (isCBCheckNeeded)
            {
                // Резолюции документа, к которым приложены ДСП-файлы, должны быть изменены в текущем запросе
                Query<RESOLUTION_Entity> резолюцияQ = new Query<RESOLUTION_Entity>(LoadMode.EntityData);
                // Selects this card's resolutions (ISN_REF_DOC equal to the card's ISN_DOC) that
                // have a restricted file attached.
                резолюцияQ.SetCriterion(e => e.ISN_REF_DOC, Doc.ISN_DOC);
                // Резолюции, имеющие ДСП-файлы
                резолюцияQ.SA.AppendCriterion("Resolution.ExistsFileWithConfidentional", "1"); 

                foreach (var resRef in EntityHelper.Search(резолюцияQ).Select(e => e.Ref))
                {
                    // Each such resolution must be among ResolutionsInTIL in state Modified in
                    // this request, otherwise lowering the card's level is refused.
                    if (!ResolutionsInTIL.Any(e => (e._State == EntityStateEnum.Modified) && resRef.SameAs(e)))
                    {
                        throw LogicTrace.Err("Невозможно выполнить операцию сохранения (записи), поскольку РК без ограничительного грифа, не может иметь ДСП-файлы.");
                    }
                }
            }
        } // Validate_REF_FILE
        
        
        // Проверки Реквизита "Основные сведения"
        private void Validate_DOC_RC()
        {
            // The card itself is checked with no parent, keyed by ISN_DOC.
            ValidateChildKeys<DOC_RC_Entity>(null, Doc, "Основные сведения РК", "ISN_DOC", null);          
                
            // Группа документов: заполнено
            ValidateValueRequired(Doc.DUE_DOCGROUP, "Группа документов");
            
            // Картотека регистрации: заполнено
            ValidateValueRequired(Doc.DUE_CARD_REG, "Картотека регистрации");
            
            // Картотека регистрации должна указывать на картотеку
            if (Doc.CARD_REG_Ref.Entity.CARD_FLAG == 0) 
            {
                // A registration index whose CARD_FLAG is 0 is rejected.
                throw AppTrace.Err("Значение поля \"Картотека регистрации\" должно указывать на картотеку.");
            }

            // Вид РК
            if (Doc.IsDirty("KIND_DOC") == false)
            {
                // Without an explicit KIND_DOC the kind comes from the group's RC_TYPE, and any
                // explicit kind must match it, so the card always ends up with the group's kind.
                Doc.KIND_DOC = (KIND_DOC)DocGroup.RC_TYPE.Value; // Устанавливаем 
            }
            ValidateValueRequired(Doc["KIND_DOC"], "Вид РК");
            // Проверка вида РК относительно вида ГД
            if (Doc.KIND_DOC != ((KIND_DOC)DocGroup.RC_TYPE.Value))
            {
                throw AppTrace.Err("Значение поля \"Вид РК\" не соответствует виду группы документов.");
            }
            
            //Проверки набора Модель доступа
            ValidateValueRequired(Doc.SECURLEVEL, "Доступ", null, 0);
            
            // Модель доступа
            if ((Doc._State == EntityStateEnum.Inserted) && (Doc.IsDirty("ACCESS_MODE") == false))
            {
                // A new card without an explicit ACCESS_MODE takes the group's.
                Doc.ACCESS_MODE = DocGroup.ACCESS_MODE;
            }
            ValidateValueEnum(Doc["ACCESS_MODE"], "Модель доступа", null, 
                (int)DOC_AccessMode.BRIRARIA_ACCESS_MODE_PUBLIC,
                (int)DOC_AccessMode.BRIRARIA_ACCESS_MODE_ONLY_USER);

            // With a fixed group mode, only a changed mode that differs from the group's fails, so
            // an unchanged differing value is accepted.
            if ((DocGroup.ACCESS_MODE_FIXED == (int)AccessModeFixedValue.BRIRARIA_ACCESS_MODE_FIXED) &&
                (IsFieldModified(Doc, DocOrig, "ACCESS_MODE")) &&
                (Doc.ACCESS_MODE != DocGroup.ACCESS_MODE))
            {
                throw AppTrace.Err("Значение поля \"Модель доступа\" не соответствует значению заданному на группе документов.");
            }

            // Дата документа
            ValidateValueRequired(Doc["DOC_DATE"], "Дата документа");
            ValidateDateHasNoTimeInfo(Doc.DOC_DATE, "Дата документа");

            // Проверка Экз.№
            var errors = new List<string>();
            // ValidateSpecimen may collect several messages, but only the first is reported.
            if (Helper.ValidateSpecimen(errors) == false)
            {
                throw LogicTrace.Err(errors[0]);
            }

            // Доставка
            ValidateValueRequiredAndExistsByKind(Doc.ISN_DELIVERY, "Доставка", null, true, true, Doc.KIND_DOC, KIND_DOC.INP, KIND_DOC.LET);

            // Поле Коллективное по умолчанию для письма - нет.
            if ((Doc._State == EntityStateEnum.Inserted) && (Doc.ISCOLLECTIVE == null) && (DocGroup.RC_TYPE.Value == 2))
            {
                // The default is set before the by-kind check, which lists LET as the only kind
                // for ISCOLLECTIVE.
                Doc.ISCOLLECTIVE = 0;
            }
            ValidateValueRequiredAndExistsByKind(Doc.ISCOLLECTIVE, "Коллективное", null, true, true, Doc.KIND_DOC, KIND_DOC.LET);
            ValidateValueEnum(Doc.ISCOLLECTIVE, "Коллективное", null, (int)C_YES_NO.C_YES_NO_NO, (int)C_YES_NO.C_YES_NO_YES);

            //  Почтовый номер
            ValidateValueRequiredAndExistsByKind(Doc.TEL_NUM, "Почтовый номер", null, false, true, Doc.KIND_DOC, KIND_DOC.INP, KIND_DOC.LET);

            // Поле Анонимное по умолчанию для письма - нет.
            if ((Doc._State == EntityStateEnum.Inserted) && (Doc.ANONIM == null) && (DocGroup.RC_TYPE.Value == 2))
            {
                // Same default rule as ISCOLLECTIVE, applied before the LET-only check.
                Doc.ANONIM = 0;
            }
            ValidateValueRequiredAndExistsByKind(Doc.ANONIM, "Анонимное", null, true, true, Doc.KIND_DOC, KIND_DOC.LET);
            ValidateValueEnum(Doc.ANONIM, "Анонимное", null, (int)C_YES_NO.C_YES_NO_NO, (int)C_YES_NO.C_YES_NO_YES);

            // Плановая дата
            ValidateDateHasNoTimeInfo(Doc.PLAN_DATE, "Плановая дата");
            // Фактическая дата
            ValidateDateHasNoTimeInfo(Doc.FACT_DATE, "Фактическая дата");

            // контрольность
            if (Doc.CONTROL_STATE == 0) Doc.CONTROL_STATE = null;

            // A CONTROL_STATE of 0 is turned into null just above, so 0 never reaches this check.
            ValidateValueEnum(Doc.CONTROL_STATE, "Контрольность", null, (int)C_CONTROL_TYPE.C_CONTROL_LIGHT, (int)C_CONTROL_TYPE.C_CONTROL_HARD);

            // A group whose IS_NODE is 0 is rejected.
            if (DocGroup.IS_NODE == 0)
            {
                throw AppTrace.Err("Значение поля \"Группа документов\" не может указывать на вершину в справочнике.");
            }

            // A missing E_DOCUMENT becomes 0 before its 0/1 check, and the SPECIMEN rule below is
            // tied to E_DOCUMENT being 0.
            if (Doc.E_DOCUMENT == null) Doc.E_DOCUMENT = 0;

            ValidateValueEnum(Doc.E_DOCUMENT, "Признак электронного документа", null, 0, 1);

            ValidateValueRequiredAndExistsByKind(Doc.SPECIMEN, "Экз.№", null, false, true, Doc.E_DOCUMENT, 0);

            // ISN_DOCVID defaults to 0 with the forcing flag off, before the required check.
            SetDefaultVal(Doc, "ISN_DOCVID", 0, false);
            ValidateValueRequired(Doc["ISN_DOCVID"], "Вид документа");

            // Дата получения не может больше даты документа
            if (Doc.RECEIPT_DATE.HasValue && (Doc.DOC_DATE < Doc.RECEIPT_DATE.Value.Date))
            {
                // Receipt is compared by date only: with a document date of the 10th, a receipt at
                // 15:00 on the 10th passes, while one on the 11th fails.
                throw AppTrace.Err("Дата получения не может больше даты документа.");
            }
        } // Validate_DOC_RC
        
        
        /// <summary>
        /// Supplies the card's KIND_DOC as the kind, so children are required or allowed according
        /// to the card kind.
        /// </summary>
        private void ValidateChildRequiredAndExistsByKind<TChild>(IEnumerable<TChild> children, string childName, bool isRequired, params object[] allowedKinds) where TChild : EntityBase
        {
            base.ValidateChildRequiredAndExistsByKind(children, childName, isRequired, Doc.KIND_DOC, allowedKinds);
        }

        private void ValidateChildKindDoc(EntityBase child, string kindFieldName, string childName)
        {
            // The kind is read as int? first, and otherwise the raw value is cast to KIND_DOC?.
            var childKind = (child[kindFieldName] as int?) is {} childKindInt
                ? (KIND_DOC?)childKindInt
                : null;

            var cardKind = childKind ?? (KIND_DOC?)child[kindFieldName];

            if (cardKind == null)
            {
                // A missing kind is filled from the card for inserted children and for
                // AR_RC_VALUE_Entity rows whose REAL_ISN_RC is null or 0 as int or long. Any other
                // child with no kind fails.
                if (child._State == EntityStateEnum.Inserted || 
                    ((child is AR_RC_VALUE_Entity) && (child["REAL_ISN_RC"] == null || (0.Equals(child["REAL_ISN_RC"]) || 0L.Equals(child["REAL_ISN_RC"])))))
                {
                    child.SetVal(kindFieldName, Doc.KIND_DOC);
                    return;
                }
                throw AppTrace.Err($"Не заполнено поле \"Вид РК\" в реквизите \"{childName}\".");
            }

            // A present kind must equal the card's. Modified files pass here after a card kind
            // change because Validate_REF_FILE reset their kind just before.
            if (cardKind != Doc.KIND_DOC)
            {
                throw AppTrace.Err($"Не допустимое значение поля \"Вид РК\" в реквизите \"{childName}\".");
            }
        }
    }
}
