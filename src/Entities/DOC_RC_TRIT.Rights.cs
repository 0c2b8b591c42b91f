/*
 * Checks, before a registration card document is saved, that the current user holds the rights for
 * each change the request makes to its child collections. These are attached files and their
 * electronic signatures, forwarding records, journal records, acquaintance marks, additional
 * attributes, rubrics and links. Each method walks one collection of Doc and branches on each
 * item's _State. Edited or deleted items are matched by their ISN key against the copy in DocOrig,
 * and HelperOrig is asked for the needed right. The first failed check throws the exception built
 * by LogicTrace.Err or AppTrace.Err, which stops the save. Six of the eight methods return at once
 * when the document itself is new or Trule.rc_save_mode is "registr".
 */
using System;
using System.Linq;
using Briraria.Delo;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities.Helpers;

namespace Briraria.Delo96.Api.Entities
{


    #region TRIT Class: DOC_RC_TRIT

    /// <summary>
    /// Trit класс для <see cref="DOC_RC_Entity"/> (аналог table handler в 7.2)
    /// </summary>
    /// 
    /// <remarks>
    /// Для вызова перед единицей работы вставить код:
    /// <code>
    /// using DOC_RC_TRIT trit = new DOC_RC_TRIT(ctx);
    /// <br/>
    /// trit.Execute();
    /// </code>
    /// </remarks>
    internal partial class DOC_RC_TRIT : Delo96ApiTRIT
    {
#pragma warning disable IDE0060
        /// <summary>
        /// Checks file rights in four steps for each file: the per-state check, the source check
        /// through RefFileHelper, and then the signature check. After all files, it checks whether
        /// the order of the files changed.
        /// </summary>
        private void Verify_REF_FILE_Rights()
        {
            // операции с файлами регистрируемых документов (п.1.5.2. ЧХ.РО.15832.ДЛ.Д.50.001.Д2.едз)
            // Нет необходимости в выполении системной логики пересоздания файлов и присоединения электронных подписей (п.6.5. ЧХ.РО.15832.ДЛ.Д.50.008.едз)
            if (Doc._State == EntityStateEnum.Added || Trule.rc_save_mode == "registr")
            {
                // Leaving here skips every file, signature and order check, not just the per-state
                // ones.
                return;
            }

            // This flag is reset for each edited file before use. It is assigned inside the
            // content condition only when the left part of that condition is true, so it stays
            // false when the content, name and size are unchanged.
            bool isModified;
            foreach (var refFile in Doc.REF_FILE_List)
            {
                switch (refFile._State)
                {
                    // для новых проверяем права на создание файлов
                    case EntityStateEnum.Added:
                        // A new file needs the add right for its own CATEGORY. No other property
                        // of a new file is checked here.
                        if (!HelperOrig.CanAddFile(refFile.CATEGORY))
                        {
                            throw LogicTrace.Err("Нет права \"Добавлять файлы\".");
                        }
                        break;

                    // для измененных
                    case EntityStateEnum.Edited:
                        // берем ссылку на файл из оригинальной сущности
                        REF_FILE_Ref origFileRef = (REF_FILE_Ref)refFile.Ref;
                        // The rights target (origFileRef) comes from the edited file's Ref. The
                        // values to compare against come from the DocOrig record with the same
                        // ISN_REF_FILE.
                        var origFile = DocOrig.REF_FILE_List.FirstOrDefault(e => e.ISN_REF_FILE == refFile.ISN_REF_FILE);

                        // Запись может отсутствовать в оригинальном документе, если этот файл был удален, а затем создан вновь с тем же ISN_REF_FILE
                        if (origFile != null)
                        {
                            // Without the lock-flag right, removing protection (original flag 1)
                            // always fails. Setting protection fails unless the same request adds
                            // at least one signature to this file, because the All check is true
                            // only when no signature entry is Added.
                            if (refFile.LOCK_FLAG != origFile.LOCK_FLAG && !HelperOrig.CanEditFileLockFlag(origFileRef))
                            {
                                if (origFile.LOCK_FLAG == 1)
                                {
                                    throw LogicTrace.Err("Недостаточно прав для снятия защиты файла от редактирования.");
                                }
                                if (refFile.REF_FILE_EDS_List.All(arfe => arfe._State != EntityStateEnum.Added))
                                {
                                    // тут 2 возможных ошибок - 1) у пользователя нет прав на редактирование; 2) не доступен закрытый ключ
                                    // не всегда можно отличить, так как зависит от последовательности расширений файла - тут выше или при первом проходе
                                    // поэтому сообщение об ошибке будет только о правах
                                    throw LogicTrace.Err("Недостаточно прав для установки защиты файла от редактирования.");
                                }
                            }

                            // Any change to DONTDEL_FLAG without the right fails. The branch only
                            // picks the message: removal when the original flag was 1, setting
                            // otherwise.
                            if (refFile.DONTDEL_FLAG != origFile.DONTDEL_FLAG && !HelperOrig.CanEditFileDontdelFlag(origFileRef))
                            {
                                if (origFile.DONTDEL_FLAG == 1)
                                {
                                    throw LogicTrace.Err("Недостаточно прав для снятия защиты файла от удаления.");
                                }
                                throw LogicTrace.Err("Недостаточно прав для установки защиты файла от удаления.");
                            }


                            // The check runs when SECURLEVEL or ACCESS_MODE differs or any
                            // access-list entry is not Original. The extra argument to
                            // CanEditFileSecurlevel needs both values set and is true in two
                            // cases. The first is encryption by name with ACL mode and a
                            // classifier name equal, ignoring case, to a fixed value. The second
                            // is decryption by name with the document's SECURLEVEL, every access
                            // entry Deleted (or none), and a mode matching the classifier's
                            // CONFIDENTIONAL flag.
                            if (!(refFile.SECURLEVEL == origFile.SECURLEVEL
                                && refFile.ACCESS_MODE == origFile.ACCESS_MODE
                                && !refFile.REF_FILE_ACCESS_List.Any(fa => fa._State != EntityStateEnum.Original))
                                && !HelperOrig.CanEditFileSecurlevel(origFileRef,
                                    refFile.SECURLEVEL.HasValue && refFile.ACCESS_MODE.HasValue &&
                                    (
                                        // шифрование
                                        (RefFileHelper.IsEncryptedByName(refFile, origFile) && refFile.ACCESS_MODE == (int)RefFileAccessModeEnum.ACL && refFile.SECURITY_CL_Ref.Entity.CLASSIF_NAME.ToLower() == "общий")

                                        // расшифрование
                                     || (RefFileHelper.IsDecryptedByName(refFile, origFile) && refFile.SECURLEVEL == Doc.SECURLEVEL &&
                                            !refFile.REF_FILE_ACCESS_List.Any(fa => fa._State != EntityStateEnum.Deleted) &&
                                            refFile.ACCESS_MODE == (refFile.SECURITY_CL_Ref.Entity.CONFIDENTIONAL == 1 ? (int)RefFileAccessModeEnum.Confidentional : (int)RefFileAccessModeEnum.ACL))
                                    )
                                ))
                            {
                                throw LogicTrace.Err("Недостаточно прав для изменения грифа или списка доступа файла.");
                            }
                            // The hidden, signing and sending flags are guarded by the same
                            // security-level right, but the call is made without the encryption
                            // argument.
                            if (!(refFile.IS_HIDDEN == origFile.IS_HIDDEN
                                && refFile.APPLY_EDS == origFile.APPLY_EDS
                                && refFile.SEND_ENABLED == origFile.SEND_ENABLED)
                                && !HelperOrig.CanEditFileSecurlevel(origFileRef))
                            {
                                throw LogicTrace.Err("Недостаточно прав для изменения флагов окраски файла.");
                            }

                            // данные файла проверяем только если они меняются, или если включено шифрование или из него отключается секретность
                            isModified = false;
                            // Content counts as changed when RefFileHelper reports dirty content
                            // or the NAME or FILESIZE differs. isModified tells CanEditFileContent
                            // whether this change is an encryption or decryption by name, and the
                            // helper's LastMessage becomes the error text.
                            if ((RefFileHelper.IsContentDirty(refFile) || refFile.NAME != origFile.NAME || refFile.FILESIZE != origFile.FILESIZE) &&
                                !HelperOrig.CanEditFileContent(origFileRef, isModified = (RefFileHelper.IsEncryptedByName(refFile, origFile) || RefFileHelper.IsDecryptedByName(refFile, origFile))))
                            {
                                throw LogicTrace.Err(HelperOrig.LastMessage);
                            }

                            // комментарий файла проверяем отдельно, если внутренний контент не менялся
                            if (refFile.DESCRIPTION != origFile.DESCRIPTION && !isModified && !HelperOrig.CanEditFileDescription(origFileRef))
                            {
                                // Reached only when the description changed, no encryption or
                                // decryption was flagged above, and the description right is
                                // missing.
                                throw LogicTrace.Err(HelperOrig.LastMessage);
                            }
                        }
                        // An edited file with no match in DocOrig passes the edit checks without
                        // any right being asked.
                        break;

                    // для удаляемых проверяем достаточность прав
                    case EntityStateEnum.Deleted:
                        // берем ссылку на файл из оригинальной сущности
                        origFileRef = (REF_FILE_Ref)refFile.Ref;
                        // Deletion first needs read access and then the delete right, so an
                        // unreadable file always gets the read message.
                        if (!HelperOrig.CanViewFile(origFileRef))
                        {
                            throw LogicTrace.Err("Файл не доступен пользователю на чтение.");
                        }
                        if (!HelperOrig.CanDeleteFile(origFileRef))
                        {
                            // The original record is looked up only to choose the message. If it
                            // had DONTDEL_FLAG 1, the error names the protection; otherwise the
                            // generic delete message is used.
                            origFile = DocOrig.REF_FILE_List.FirstOrDefault(e => e.ISN_REF_FILE == refFile.ISN_REF_FILE);
                            // Запись может отсутствовать в оригинальном документе, если этот файл был удален, а затем создан вновь с тем же ISN_REF_FILE
                            if (origFile is { DONTDEL_FLAG: 1 })
                            {
                                throw LogicTrace.Err("Недостаточно прав для снятия защиты файла от удаления.");
                            }
                            throw LogicTrace.Err("Нет права \"Удалять файлы\" или файл не доступен по грифу или по списку доступа.");
                        }
                        break;
                }

                // если у файла менялся источник или создавался новый источник -- проверить права на источник
                RefFileHelper.Verify_Source_REF_FILE_Rights(refFile, Context);

                // на ЭП достаточно проверить для новых и удаляемых
                if (refFile._State == EntityStateEnum.Edited || refFile._State == EntityStateEnum.Original)
                {
                    // Signatures are checked only for files that are Edited or Original.
                    // Signatures on files added or deleted in this request are not checked here.
                    foreach (var refFileEds in refFile.REF_FILE_EDS_List)
                    {
                        // A signature whose certificate equals SecurityHelper.ID_CERTIFICATE_SES
                        // can be added or revoked with only the view right on the file.
                        var isEdsSes = refFileEds.ID_CERTIFICATE == SecurityHelper.ID_CERTIFICATE_SES;
                        // Adding a signature needs the sign right, or else an SES signature
                        // together with view access to the file.
                        if (refFileEds._State == EntityStateEnum.Added && !HelperOrig.CanSignFile((REF_FILE_Ref)refFile.Ref) &&
                                    !(isEdsSes && HelperOrig.CanViewFile((REF_FILE_Ref)refFile.Ref)))
                        {
                            throw LogicTrace.Err("Недостаточно прав для создания ЭП файла.");
                        }

                        if (refFileEds._State == EntityStateEnum.Deleted)
                        {
                            // сначала права, потом ключ
                            if (!HelperOrig.CanSignFile((REF_FILE_Ref)refFile.Ref)
                                // возможность отзыва подписи из файла, на который у пользователя нет прав на подписание 
                                && !(isEdsSes && HelperOrig.CanViewFile((REF_FILE_Ref)refFile.Ref))
                                && (Context.SYS_PARAMS().SystemParms.EDS_DELETE_DENIED || !ContextUserRights.HasAdmin))
                            {
                                throw LogicTrace.Err("Недостаточно прав для удаления ЭП файла.");
                            }

                            // For a non-SES signature, the context parameter whose key is built
                            // from the signature ISN must read true. That key starts with a space
                            // as written.
                            if (!isEdsSes && !Context.GetParam<bool>($" REF_FILE_EDS-{refFileEds.ISN_REF_FILE_EDS}"))
                            {
                                throw LogicTrace.Err("Не удалось проверить закрытый ключ, с помощью которого ЭП была сделана.");
                            }
                        }
                    }
                }
            }

            // Изменение порядка файлов
            if (Doc.IsState(EntityStateEnum.Edited, EntityStateEnum.Original))
            {
                // Original files are sorted by ORDERNUM, with a null sorting last through
                // Int32.MaxValue, and those deleted in this request are dropped. For example,
                // originals A(1), B(2) and C(null) with B deleted give [A, C].
                var docOrigFilesIsn = HelperOrig.Entity.REF_FILE_List
                    .OrderBy(rf => rf.ORDERNUM.GetValueOrDefault(Int32.MaxValue)).Select(rf => rf.ISN_REF_FILE)
                    .Where(isn => !Doc.REF_FILE_List.Any(rf => rf.ISN_REF_FILE == isn && rf._State == EntityStateEnum.Deleted))
                    .ToList();
                // Current non-deleted files are sorted the same way. Continuing the example, A(2),
                // C(1) and a new D(3) give [C, A, D], so position 0 differs (A against C).
                var docFilesIsn = Doc.REF_FILE_List.OrderBy(rf => rf.ORDERNUM.GetValueOrDefault(Int32.MaxValue))
                    .Where(rf => rf._State != EntityStateEnum.Deleted)
                    .Select(rf => rf.ISN_REF_FILE).ToList();

                // Fewer current files than remaining originals means some original files are
                // missing from the request without being marked deleted. This is reported through
                // AppTrace, not as a rights error.
                if (docOrigFilesIsn.Count > docFilesIsn.Count)
                {
                    throw AppTrace.Err("Количество файлов изменяемой РК больше количества файлов присланных в запросе на изменение.");
                }

                // Only positions of the original list are compared, so new files appended at the
                // end do not count as a reorder. At the first mismatch the loop ends if CanEdit
                // passes and throws otherwise.
                for (int i = 0; i < docOrigFilesIsn.Count; i++)
                {
                    if (docOrigFilesIsn[i] != docFilesIsn[i])
                    {
                        if (HelperOrig.CanEdit())
                        {
                            break;
                        }
                        throw LogicTrace.Err("Нет права \"Редактирование РК\" для изменения порядка прикрепленных файлов РК.");
                    }
                }
            }
        }

        /// <summary>
        /// Checks forwarding records. Added records need the forward right and deleted records need
        /// the delete right on the original record. Edited and Original records are not checked.
        /// </summary>
        private void Verify_FORWARD_Rights()
        {
            foreach (var fwd in Doc.FORWARD_List)
            {
                switch (fwd._State)
                {
                    case EntityStateEnum.Added:
                        // если это новый документ или действие производится с верификацией контроля (пункт 6.7 б) "сохранение поручения на регистрацию")
                        // то право проверяем по текущей картотеке пользователя
                        bool canCarmaForward = false;
                        // For a new document, for the "registr" save mode, or when the user may
                        // edit the register, the right is read from the user's current card in the
                        // view context. Otherwise HelperOrig.CanForward decides.
                        if (Doc._State == EntityStateEnum.Added || Trule.rc_save_mode == "registr" || HelperOrig.CanEditRegister())
                        {
                            canCarmaForward = ContextUserRights.HasCardRight(CardRight.FORWARDRC, Context.ViewContext().CURRENT_CARD);
                        }
                        else
                        {
                            canCarmaForward = HelperOrig.CanForward();
                        }
                        if (!canCarmaForward)
                        {
                            throw LogicTrace.Err("Нет права \"Пересылка РК\".");
                        }
                        break;
                    case EntityStateEnum.Deleted:
                        // A deleted record with no match in DocOrig is accepted without a check.
                        var origFwd = DocOrig.FORWARD_List.FirstOrDefault(e => e.ISN_FORWARD == fwd.ISN_FORWARD);
                        // Запись может отсутствовать в оригинальном документе
                        if (origFwd != null)
                        {
                            if (!HelperOrig.CanDeleteForward(origFwd))
                            {
                                throw LogicTrace.Err("Нет права \"Системный технолог\" для удаления записи о пересылке созданной другим пользователем.");
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Checks journal records of the DateStore type only. Records of every other type are
        /// ignored by this method.
        /// </summary>
        private void Verify_JOURNAL_Rights()
        {
            // Не требуется проверка прав изменения записей ЖПД при открытии на просмотр с флагом "не переоткрывать документ" (п.6.6. ЧХ.РО.15832.ДЛ.Д.50.008.едз)
            if (Doc._State == EntityStateEnum.Added || Trule.rc_save_mode == "registr")
            {
                return;
            }

            foreach (var jou in Doc.JOURNAL_List.Where(j => j.REC_TYPE == (int)JournalRecordTypeEnum.DateStore))
            {
                switch (jou._State)
                {
                    case EntityStateEnum.Added:
                        // Any new DateStore record needs the re-marking right.
                        if (!HelperOrig.CanJournal())
                        {
                            throw LogicTrace.Err("Нет права \"Переотметка документа\".");
                        }
                        break;

                    case EntityStateEnum.Edited:
                    case EntityStateEnum.Deleted:
                        {
                            var origJou = DocOrig.JOURNAL_List.FirstOrDefault(e => e.ISN_JOURNAL == jou.ISN_JOURNAL);
                            // запись может отсутствовать в оригинальном документе
                            if (origJou != null)
                            {
                                // When print_reestr2journal is on and only REESTR_NUM and
                                // REESTR_DATE differ, no right is needed. Otherwise the user needs
                                // the re-marking right and the original record's DUE_CORRESP must
                                // equal the current card. A record with no original is skipped.
                                if (!Trule.print_reestr2journal || IsModifiedExceptFields(jou, origJou, nameof(JOURNAL_Entity.REESTR_NUM), nameof(JOURNAL_Entity.REESTR_DATE)))
                                {
                                    if (!HelperOrig.CanJournal())
                                    {
                                        throw LogicTrace.Err("Нет права \"Переотметка документа\".");
                                    }
                                    if (origJou.DUE_CORRESP != Context.ViewContext().CURRENT_CARD)
                                    {
                                        throw LogicTrace.Err("Запрещено редактировать записи ЖПД не из своей картотеки.");
                                    }
                                }
                            }

                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Checks Dispatch and Destruction journal records that are not Original. It first checks
        /// that their references resolve, then checks the general right, then checks the card right
        /// for the old and the new target.
        /// </summary>
        private void Verify_JOURNAL_W_DELO_Rights()
        {
            long? docGroupLclassifTemplateIsn = null;

            // For a new document, the nomenclature ISN from the group rules is kept as a template.
            // One matching new Dispatch record can then pass without the right.
            if (Doc._State == EntityStateEnum.Added)
            {
                // поскольку при создании нового документа будет в списании по данным документа и для записей появится ISN_HD_ENTITY
                // то, чтобы не изменилось поле ISN_LCLASSIF проверяемого документа, имеет смысл проверять по шаблонному классификатору группы
                // который там точно будет при создании
                docGroupLclassifTemplateIsn = DocGroup.DocRules.JOURNAL_ISN_NOMENC;
            }

            foreach (var journalRecordW in Doc.JOURNAL_List.Where(j => (j.REC_TYPE == (int)JournalRecordTypeEnum.Dispatch
                                                                        || j.REC_TYPE == (int)JournalRecordTypeEnum.Destruction) && j._State != EntityStateEnum.Original))
            {
                var nomenclRef = journalRecordW.NOMENC_Ref;
                // A Dispatch record must reference a nomenclature entity, and a Destruction record
                // must reference an addressee entity. A broken reference is reported through
                // AppTrace before any rights are checked.
                if (journalRecordW.REC_TYPE == (int)JournalRecordTypeEnum.Dispatch && nomenclRef == null)
                {
                    throw AppTrace.Err("Отсутствует ссылка на номенклатуру в записи ЖПД о списании в дело.");
                }
                var nomenclEntity = nomenclRef?.Entity;
                if (journalRecordW.REC_TYPE == (int)JournalRecordTypeEnum.Dispatch && nomenclEntity == null)
                {
                    throw AppTrace.Err("Отсутствует запись номенклатуры на которую указывает запись ЖПД о списании в дело.");
                }
                var adresatEntity = journalRecordW.ADRESAT_Ref?.Entity;
                if (journalRecordW.REC_TYPE == (int)JournalRecordTypeEnum.Destruction && adresatEntity == null)
                {
                    throw AppTrace.Err("Отсутствует запись адресата на которую указывает запись журнала уничтожения документа.");
                }

                // The matching record skips every check that follows. The template is cleared
                // after its first use, so later Dispatch records are checked in full.
                if (journalRecordW._State == EntityStateEnum.Added && journalRecordW.REC_TYPE == (int)JournalRecordTypeEnum.Dispatch
                    && nomenclEntity.ISN_LCLASSIF == docGroupLclassifTemplateIsn)
                {
                    // по данным документа нельзя выставить право "Списание в дело и уничтожение документов", если этого нет у пользователя
                    docGroupLclassifTemplateIsn = null;
                    continue;
                }

                // The general right is checked before any card-specific right.
                if (!HelperOrig.CanJournalWDelo())
                {
                    throw LogicTrace.Err("Нет права \"Списание в дело и уничтожение документов\".");
                }

                // для новых записей нет оригинала
                var origJouRecord = journalRecordW._State != EntityStateEnum.Added
                    ? DocOrig?.JOURNAL_List.FirstOrDefault(e => e.ISN_JOURNAL == journalRecordW.ISN_JOURNAL)
                    : null;

                if (journalRecordW.REC_TYPE == (int)JournalRecordTypeEnum.Dispatch)
                {
                    var origNomenclEntity = origJouRecord?.NOMENC_Ref?.Entity;
                    var origCardEntity = origNomenclEntity?.DEPARTMENT_Ref?.Entity;
                    // For Dispatch, the card is the department of the record's nomenclature. When
                    // an original record and its card exist, the user needs W_DELO on that old
                    // card, whatever else changed.
                    if (origJouRecord != null && origCardEntity != null && !ContextUserRights.HasCardRight(CardRight.W_DELO, origCardEntity.DEPARTMENT_DUE))
                    {
                        throw LogicTrace.Err("Нет права \"Списание в дело и уничтожение документов\" для картотеки \"{0}\".", origCardEntity.CARD_NAME);
                    }

                    // или запись новая, или редактируем и поменялся номенклатурный классификатор
                    if (origNomenclEntity == null
                        || journalRecordW._State == EntityStateEnum.Edited && IsFieldModified(journalRecordW, origJouRecord, nameof(JOURNAL_Entity.ISN_NOMENC)))
                    {
                        // The new nomenclature's card is checked when no original nomenclature is
                        // found, or when an edit changed ISN_NOMENC. If the card cannot be
                        // resolved, the check is skipped.
                        var cardEntity = nomenclEntity.DEPARTMENT_Ref.Entity;
                        if (cardEntity != null && !ContextUserRights.HasCardRight(CardRight.W_DELO, cardEntity.DEPARTMENT_DUE))
                        {
                            throw LogicTrace.Err("Нет права \"Списание в дело и уничтожение документов\" для картотеки \"{0}\".", cardEntity.CARD_NAME);
                        }
                    }
                }
                else if (journalRecordW.REC_TYPE == (int)JournalRecordTypeEnum.Destruction)
                {
                    // For Destruction, the card is the addressee's card. The same old-card then
                    // new-card rule applies, with DUE_ADRESAT as the changed field and the card's
                    // DUE as the right key.
                    var origCardEntity = origJouRecord?.ADRESAT_Ref?.Entity?.CARD_Ref?.Entity;
                    if (origJouRecord != null && origCardEntity != null && !ContextUserRights.HasCardRight(CardRight.W_DELO, origCardEntity.DEPARTMENT_DUE))
                    {
                        throw LogicTrace.Err("Нет права \"Списание в дело и уничтожение документов\" для картотеки \"{0}\".", origCardEntity.CARD_NAME);
                    }

                    // или запись новая, или редактируем и поменялся адресат
                    if (origCardEntity == null
                        || journalRecordW._State == EntityStateEnum.Edited && IsFieldModified(journalRecordW, origJouRecord, nameof(JOURNAL_Entity.DUE_ADRESAT)))
                    {
                        var cardEntity = adresatEntity.CARD_Ref?.Entity;
                        if (cardEntity != null && !ContextUserRights.HasCardRight(CardRight.W_DELO, cardEntity.DUE))
                        {
                            throw LogicTrace.Err("Нет права \"Списание в дело и уничтожение документов\" для картотеки \"{0}\".", cardEntity.CARD_NAME);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any non-Original acquaintance mark needs the acquaintance right, except a new mark whose
        /// DUE_ADRESAT is the user's own department DUE_DEP.
        /// </summary>
        private void Verify_ACQUAINTANCE_Rights()
        {
            // Не требуется проверка прав изменения отметки ознакомления при открытии на просмотр с флагом "не переоткрывать документ" (п.6.6. ЧХ.РО.15832.ДЛ.Д.50.008.едз)
            if (Doc._State == EntityStateEnum.Added || Trule.rc_save_mode == "registr")
            {
                return;
            }

            foreach (var acquaintanceRecord in Doc.ACQUAINTANCE_List)
            {
                if (acquaintanceRecord._State != EntityStateEnum.Original
                // новая отметка об ознакомлении своего подразделения пользователя не требует права
                && !(acquaintanceRecord._State == EntityStateEnum.Added && acquaintanceRecord.DUE_ADRESAT != null && acquaintanceRecord.DUE_ADRESAT == ContextUser.DUE_DEP)
                && !HelperOrig.CanAcquaintance())
                {
                    throw LogicTrace.Err("Нет права \"Отметка ознакомления\".");
                }
            }
        }

        private void Verify_AR_RC_VALUE_Rights()
        {
            // Не требуется проверка прав изменения доп. реквизитов при открытии на просмотр с флагом "не переоткрывать документ" (п.6.6. ЧХ.РО.15832.ДЛ.Д.50.008.едз)
            if (Doc._State == EntityStateEnum.Added || Trule.rc_save_mode == "registr")
            {
                return;
            }

            // SingleOrDefault throws InvalidOperationException when the list holds more than one
            // entry. This step therefore treats additional attributes as at most one record.
            var arRcValueEntry = Doc.AR_RC_VALUE_List.SingleOrDefault();
            if (arRcValueEntry != null && arRcValueEntry._State != EntityStateEnum.Original && !HelperOrig.CanEdit_AR_RC_VALUE())
            {
                throw LogicTrace.Err("Нет права \"Редактирование доп. реквизитов\".");
            }
        }

        /// <summary>
        /// A rubric, or any of its attribute values, that is not Original needs the rubric right.
        /// Values are checked even when their rubric itself is unchanged.
        /// </summary>
        private void Verify_REF_RUBRIC_Rights()
        {
            // Не требуется проверка прав изменения рубрик при открытии на просмотр с флагом "не переоткрывать документ" (п.6.6. ЧХ.РО.15832.ДЛ.Д.50.008.едз)
            if (Doc._State == EntityStateEnum.Added || Trule.rc_save_mode == "registr")
            {
                return;
            }

            foreach (var refRubric in Doc.REF_RUBRIC_List)
            {
                if (refRubric._State != EntityStateEnum.Original && !HelperOrig.CanEdit_REF_RUBRIC())
                {
                    throw LogicTrace.Err("Нет права \"Редактирование рубрик\".");
                }
                foreach (var arRubricValue in refRubric.AR_RUBRIC_VALUE_List)
                {
                    if (arRubricValue._State != EntityStateEnum.Original && !HelperOrig.CanEdit_REF_RUBRIC())
                    {
                        throw LogicTrace.Err("Нет права \"Редактирование рубрик\".");
                    }
                }
            }
        }

        /// <summary>
        /// Any link that is not Original needs the link-editing right. Added, edited and deleted
        /// links are treated the same.
        /// </summary>
        private void Verify_REF_LINK_Rights()
        {
            // Не требуется проверка прав изменения связок при открытии на просмотр с флагом "не переоткрывать документ" (п.6.6. ЧХ.РО.15832.ДЛ.Д.50.008.едз)
            if (Doc._State == EntityStateEnum.Added || Trule.rc_save_mode == "registr")
            {
                return;
            }

            foreach (var refLink in Doc.REF_LINK_List)
            {
                if (refLink._State != EntityStateEnum.Original && !HelperOrig.CanEdit_REF_LINK())
                {
                    throw LogicTrace.Err("Нет права \"Редактирование связок\".");
                }
            }
        }

#pragma warning restore IDE0060

    }
    #endregion TRIT Class: DOC_RC_TRIT
}
