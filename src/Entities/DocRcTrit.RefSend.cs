/*
 * Validates and normalises three child lists of a document before saving: addressees (REF_SEND),
 * citizen letters (REF_LETTER) and rubrics (REF_RUBRIC). Each method first passes its list to
 * AdjustOrdernumNull and then checks rows against the snapshot in DocOrig. It fills in defaults on
 * the rows, throws an AppTrace or LogicTrace error at the first violation, and passes the list to
 * AdjustOrdernum1 only when every check has passed. The addressee check sorts each row as a
 * citizen, outer or inner addressee and derives the registry code, organization, contact, sending
 * type and creating department. It freezes rows that are linked to an external dispatch registry
 * or were sent via СЭВ, and checks the specimen numbers it collects against Doc.SPECIMEN. The
 * methods share state through Doc, DocOrig, DocGroup, Trule and CBFunctions.
 */
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities.Helpers;
using System.Diagnostics.CodeAnalysis;

namespace Briraria.Delo96.Api.Entities;

/// <summary>
/// Счетные методы, а также триггерные функции и процедуры для сущности документа РК (до перехода на базовую).
/// </summary>
internal partial class DOC_RC_TRIT
{
    #region REF_SEND

    /// <summary>
    /// Works in three passes: added and modified rows, then the collected specimen numbers, then
    /// deleted rows; the first failed check throws and stops the whole pass.
    /// </summary>
    private void Validate_REF_SEND()
    {
        EntityTRIT.AdjustOrdernumNull(Doc.REF_SEND_List, "ORDERNUM");

        // Collects the specimen numbers from the first part of "Состав" for inner rows whose send
        // date is new or changed; they are checked against Doc.SPECIMEN after the loop.
        var refSendOrdernumList = new List<int?>();

        foreach (var rs in Doc.REF_SEND_List.Where(s => s.IsState(EntityStateEnum.ADDED, EntityStateEnum.MODIFIED)))
        {
            ValidateChildKeys(Doc, rs, "Адресаты", "ISN_REF_SEND", "ISN_REF_DOC");

            // Вид документа в записи берётся из документа; при изменении вида документа значение перезаписывается.
            EntityTRIT.SetDefaultVal(rs, "KIND_DOC", Doc.KIND_DOC, Doc._State == EntityStateEnum.MODIFIED
                && Doc.KIND_DOC != DocOrig.KIND_DOC);
            // Runs after the default above, so it checks the value as it will be stored, including
            // one just overwritten from the document.
            ValidateChildKindDoc(rs, "KIND_DOC", "Адресаты");

            // Null for added rows, so the branches below that read rsOrig are meant to be reached
            // only for rows that already exist.
            var rsOrig = rs._State == EntityStateEnum.ADDED ? null : DocOrig.REF_SEND_List.FirstOrDefault(e => e.ISN_REF_SEND == rs.ISN_REF_SEND);

            // Being tied to an official (DUE_DEP filled) cannot flip on edit: an original row with
            // DUE_DEP null that now has DUE_DEP set is rejected.
            if (rs.IsState(EntityStateEnum.MODIFIED, EntityStateEnum.DELETED) &&
                (rs.DUE_DEP == null) != (rsOrig.DUE_DEP == null))
            {
                throw AppTrace.Err("Изменён факт ассоциации адресата с ДЛ в реквизите \"Адресаты\".");
            }

            // GetAddressee returns flags; exactly one of Citizen, Outer or Inner is accepted,
            // while None or a combination throws.
            var addrType = GetAddressee(rs);

            if (addrType == Addressee.None)
            {
                throw AppTrace.Err("Не заполнено поле \"Адресат\" в реквизите \"Адресаты\".");
            }
            else if ((addrType != Addressee.Citizen) && (addrType != Addressee.Outer) && (addrType != Addressee.Inner))
            {
                // Only the flags that are set make it into the message, e.g. Outer|Inner gives
                // "\"Внешний адресат\", \"Внутренний адресат\"".
                var addrTypes = new[]
                {
                    addrType.HasFlag(Addressee.Citizen) ? "\"Гражданин\"" : null,
                    addrType.HasFlag(Addressee.Outer) ? "\"Внешний адресат\"" : null,
                    addrType.HasFlag(Addressee.Inner) ? "\"Внутренний адресат\"" : null,
                };

                throw AppTrace.Err("Невозможно определить тип записи в реквизите \"Адресаты\", т.к. заполнены: {0}.",
                    string.Join(", ", addrTypes.Where(s => s is not null)));
            }

            if (addrType == Addressee.Outer)
            {
                // For a new outer row without an organization, the organization is taken from the
                // DUE of the referenced contact; every other outer row must already carry
                // DUE_ORGANIZ.
                if (rs._State == EntityStateEnum.ADDED && string.IsNullOrEmpty(rs.DUE_ORGANIZ))
                {
                    var CONTACT = rs.CONTACT_Ref.Entity;

                    if (CONTACT == null)
                    {
                        // The Data entries name the error kind, the entity and the key that failed
                        // to resolve, so the caller can tell which reference is missing.
                        var error = LogicTrace.Err("Отсутствует представитель, указанный в реквизите \"Адресаты\".");
                        error.Data.Add("ErrorKind", "InvalidEntityRef");
                        error.Data.Add("EntityName", "CONTACT");
                        error.Data.Add("ISN_CONTACT", rs.ISN_CONTACT.ToString());

                        throw error;
                    }

                    rs.DUE_ORGANIZ = CONTACT.DUE;
                }
                else
                {
                    EntityTRIT.ValidateValueRequired(rs.DUE_ORGANIZ, "Организация", "Адресаты", "");
                }

                // If no organization record is found, the error carries the DUE_ORGANIZ value that
                // failed to resolve.
                var ORGANIZ = rs.ORGANIZ_Ref.Entity;

                if (ORGANIZ == null)
                {
                    var error = LogicTrace.Err("Отсутствует представитель или организация, указанные в реквизите \"Адресаты\".");
                    error.Data.Add("ErrorKind", "InvalidEntityRef");
                    error.Data.Add("EntityName", "ORGANIZ_CL");
                    error.Data.Add("DUE", rs.DUE_ORGANIZ);

                    throw error;
                }

                // Rows whose organization has IS_NODE equal to 0 are rejected, and the error calls
                // the record a group of organizations.
                if (ORGANIZ.IS_NODE == 0)
                {
                    throw AppTrace.Err("Значение поля \"Адресат\" в реквизите \"Адресаты\" не может указывать на \"Группу организаций\".");
                }

                if (rs._State == EntityStateEnum.ADDED && rs.ISN_CONTACT == null)
                {
                    // A new row without a contact gets the organization's SpecContact before the
                    // required check below.
                    rs.ISN_CONTACT = ORGANIZ.SpecContact.ISN_CONTACT;
                }

                EntityTRIT.ValidateValueRequired(rs.ISN_CONTACT, "Представитель", "Адресаты", 0);

                // The contact must belong to the organization; the error tells a contact of
                // another organization apart from a contact that does not exist.
                if (!ORGANIZ.CONTACT_List.Any(c => c.ISN_CONTACT == rs.ISN_CONTACT))
                {
                    var CONTACT = rs.CONTACT_Ref.Entity;

                    if (CONTACT != null)
                    {
                        throw AppTrace.Err("Значение поля \"Кому (представитель организации)\" в реквизите \"Адресаты\" должно указывать на представителя организации указанной в поле \"Адресат\".");
                    }
                    else
                    {
                        var error = LogicTrace.Err("Отсутствует представитель, указанный в реквизите \"Адресаты\".");
                        error.Data.Add("ErrorKind", "InvalidEntityRef");
                        error.Data.Add("EntityName", "CONTACT");
                        error.Data.Add("ISN_CONTACT", rs.ISN_CONTACT.ToString());

                        throw error;
                    }
                }
            }

            if (rs._State == EntityStateEnum.ADDED)
            {
                // For new rows, a null or 0 registry code becomes -2 for inner rows (DUE_DEP
                // filled) and 0 otherwise; inner rows then accept only -2, outer rows 0, -1 or -3.
                if (rs["ISN_REESTR"] == null || rs.ISN_REESTR == 0)
                {
                    rs.ISN_REESTR = !string.IsNullOrEmpty(rs.DUE_DEP) ? -2 : 0;
                }

                if (!string.IsNullOrEmpty(rs.DUE_DEP)) // Для внутреннего адресата
                {
                    EntityTRIT.ValidateValueEnum(rs["ISN_REESTR"], "ISN реестра", "Адресаты",
                        -2L);
                }
                else
                {
                    EntityTRIT.ValidateValueEnum(rs["ISN_REESTR"], "ISN реестра", "Адресаты", 0L,
                        -1L, -3L);
                }
            }
            else if (rsOrig.ISN_REESTR > 0) // Запись ссылается на реестр внешней отправки ?
            {
                // A positive original ISN_REESTR links the row to an external dispatch registry;
                // unless rc_save_mode is "reestr", the registry link, the send date (to the
                // minute) and the delivery kind are frozen.
                if (Trule.rc_save_mode != "reestr")
                {
                    if (rs.ISN_REESTR != rsOrig.ISN_REESTR)
                    {
                        throw AppTrace.Err("Изменение ссылки на реестр внешней отправки не допустимо.");
                    }

                    if (!DbDateTime.EqualToMinutes(rs.SEND_DATE, rsOrig.SEND_DATE))
                    {
                        throw AppTrace.Err("Изменение даты отправки не допустимо для записей включенных в реестр внешней отправки.");
                    }

                    if (rs.ISN_DELIVERY != rsOrig.ISN_DELIVERY)
                    {
                        throw AppTrace.Err("Изменение вида отправки не допустимо для записей включенных в реестр внешней отправки.");
                    }
                }
            }
            else if (rsOrig.ISN_REESTR == -3) // Запись ссылается на отправленный по СЭВ документ ?
            {
                // For a row originally marked -3 (sent via СЭВ), the code may stay -3 or drop to
                // 0; with 0 no send date is allowed, and an existing send date cannot change, e.g.
                // 10:05 to null throws.
                if (rs.ISN_REESTR != rsOrig.ISN_REESTR
                    && rs.ISN_REESTR != 0)
                {
                    throw AppTrace.Err("Изменение поля \"ISN реестр\" записи отправленной по СЭВ не допустимо.");
                }

                if (rs.ISN_REESTR == 0 && rs.SEND_DATE != null)
                {
                    throw AppTrace.Err("Отметка отправки не по СЭВ не допустима для записей отправленных по СЭВ.");
                }

                if (!DbDateTime.EqualToMinutes(rs.SEND_DATE, rsOrig.SEND_DATE) && rsOrig.SEND_DATE != null)
                {
                    throw AppTrace.Err("Отмена отправки не допустима для записей отправленных по СЭВ.");
                }
            }
            else if (!DbDateTime.EqualToMinutes(rs.SEND_DATE, rsOrig.SEND_DATE) &&
                      rs.ISN_REESTR != -3)
            {
                // In other cases, a changed send date on a row not marked -3 resets the code, e.g.
                // an outer row at -1 whose date is set becomes 0.
                rs.ISN_REESTR = !string.IsNullOrEmpty(rs.DUE_DEP)
                        ? -2 : 0;
            }

            if (rs.SEND_DATE != null)
            {
                // The truncation comes after the minute-level comparisons above, so the comparison
                // further down sets a truncated original against this already truncated value.
                rs.SEND_DATE = DbDateTime.TruncateToMin(rs.SEND_DATE.Value);
            }

            // Inner rows must not have a delivery kind; outer rows need one only once a send date
            // is set.
            if (!string.IsNullOrEmpty(rs.DUE_DEP)) // Для внутреннего адресата
            {
                if (rs.ISN_DELIVERY != null)
                {
                    throw AppTrace.Err("В реквизите \"Адресаты\" для внутреннего адресата поле \"Вид доставки\" не должно быть заполнено.");
                }
            }
            else if (rs.SEND_DATE != null) // Для внешнего адресата
            {
                EntityTRIT.ValidateValueRequired(rs.ISN_DELIVERY, "Вид отправки", "Адресаты");
            }

            if (!string.IsNullOrEmpty(rs.DUE_DEP))
            {
                if (rs.SEND_DATE != null) // Для внутреннего адресата
                {
                    EntityTRIT.ValidateValueRequired(rs.FLAG_ORIGINAL, "Вид экземпляра", "Адресаты");
                }

                // For inner rows, "Вид экземпляра" must be 0, 1 or 4, and it is required once the
                // row is sent.
                EntityTRIT.ValidateValueEnum(rs.FLAG_ORIGINAL, "Вид экземпляра", "Адресаты", 0,
                    1, 4);

                // "Состав" is required for an original (1) or a copy (0) when the group counts
                // copies. Flag 1 takes one part such as "3", and flag 0 needs exactly two parts
                // such as "3/2". The first part must parse via TryParseOrigNum.
                if (rs.FLAG_ORIGINAL == 1
                    || (rs.FLAG_ORIGINAL == 0 && DocGroup.IS_COPYCOUNT == 1))
                {
                    EntityTRIT.ValidateValueRequired(rs.CONSISTS, "Состав", "Адресаты");

                    var consistParts = rs.CONSISTS.Split('/');

                    if (consistParts.Length > 2 ||
                        (rs.FLAG_ORIGINAL == 1 && consistParts.Length > 1) ||
                        (rs.FLAG_ORIGINAL == 0 && consistParts.Length != 2) ||
                        !DuplicateEnumerator.TryParseOrigNum(consistParts[0], out int specimen, true))
                    {
                        throw AppTrace.Err("Значение в поле \"Состав\" в реквизите \"Адресаты\" для внутреннего адресата имеет недопустимый формат.");
                    }

                    // Unchanged sent rows skip the specimen check; new rows, unsent rows, rows
                    // sent only now and rows whose send date changed are collected.
                    if (rs._State == EntityStateEnum.ADDED
                        || rs.SEND_DATE is null
                        || rsOrig.SEND_DATE is null
                        || DbDateTime.TruncateToMin(rsOrig.SEND_DATE.Value) != rs.SEND_DATE.Value)
                    {
                        refSendOrdernumList.Add(specimen);
                    }
                }
                else if (!string.IsNullOrEmpty(rs.CONSISTS))
                {
                    throw AppTrace.Err("В реквизите \"Адресаты\" для внутреннего адресата поле \"Состав\" не должно быть заполнено.");
                }
            }
            else if (rs.FLAG_ORIGINAL != null) // Для внешнего адресата
            {
                // Outer rows must leave "Вид экземпляра" empty.
                throw AppTrace.Err("В реквизите \"Адресаты\" для внутреннего адресата поле \"Вид экземпляра\" не должно быть заполнено.");
            }

            if (rs._State == EntityStateEnum.ADDED && rs.SENDING_TYPE.GetValueOrDefault() == 0)
            {
                // New rows with a sending type of null or 0 get 3 when inner and 1 when outer;
                // inner rows must stay 3, and outer rows are limited to 1–3 when the field is
                // modified.
                rs.SENDING_TYPE = !string.IsNullOrEmpty(rs.DUE_DEP) ? 3 : 1;
            }

            EntityTRIT.ValidateValueRequired(rs.SENDING_TYPE, "Тип отправки", "Адресаты");

            if (!string.IsNullOrEmpty(rs.DUE_DEP)) // Для внутреннего адресата
            {
                EntityTRIT.ValidateValueEnum(rs.SENDING_TYPE, "Тип отправки", "Адресаты", 3);
            }
            else if (IsFieldModified(rs, rsOrig, "SENDING_TYPE")) // Для внешнего адресата, который был изменён
            {
                EntityTRIT.ValidateValueEnum(rs.SENDING_TYPE, "Тип отправки", "Адресаты", 1,
                    2, 3);
            }

            // The receipt flag accepts only 0, 1, 2 or 3.
            EntityTRIT.ValidateValueEnum(rs.ANSWER, "Требуется ли квитанция о регистрации", "Адресаты",
                0, 1, 2, 3);

            if (!string.IsNullOrEmpty(rs.DUE_DEP)) // Для внутреннего адресата
            {
                // Inner rows must leave "Где создан" empty. For new outer rows without
                // CBFunctions, it is filled with the parent DUE of the current person when a view
                // context supplies one.
                EntityTRIT.ValidateValueIsEmpty(rs.DUE_SENDING_DEP, "Где создан", "Адресаты");
            }
            else if (string.IsNullOrEmpty(rs.DUE_SENDING_DEP) && rs._State == EntityStateEnum.ADDED && !CBFunctions) // Для внешнего адресата
            {
                var currentPerson = Context.ViewContext()?.CURRENT_PERSON;

                if (!string.IsNullOrEmpty(currentPerson))
                {
                    rs.DUE_SENDING_DEP = ClassifTree.GetParentDue(currentPerson);
                }
            }

            // При отмене отправки сбросить поле "Где создан"
            if (rs._State == EntityStateEnum.MODIFIED && CBFunctions && string.IsNullOrEmpty(rs.DUE_DEP) &&
                rsOrig.SEND_DATE != null && rs.SEND_DATE == null && !string.IsNullOrEmpty(rs.DUE_SENDING_DEP))
            {
                rs.DUE_SENDING_DEP = null;
            }
        }

        // The check runs only when something was collected and Doc.SPECIMEN parses; e.g. specimens
        // [1,2] with a collected 3 throw an error that lists "3".
        if (refSendOrdernumList.Count > 0)
        {
            var specimenList = new List<int>();

            if (DuplicateEnumerator.TryParseSpecimen(Doc.SPECIMEN, out specimenList))
            {
                var wrongOrdernumList = refSendOrdernumList.Where(o => !specimenList.Contains(o!.Value)).ToArray();

                if (wrongOrdernumList.Length > 0)
                {
                    throw LogicTrace.Err("В адресатах использованы несуществующие экземпляры: {0}.",
                        string.Join(",", wrongOrdernumList));
                }
            }
        }

        // Deletion is judged by the original values: rows in an external registry (positive code)
        // or sent via СЭВ (-3) cannot be deleted.
        foreach (var rs in Doc.REF_SEND_List.Where(s => s._State == EntityStateEnum.DELETED))
        {
            var rsOrig = DocOrig.REF_SEND_List.FirstOrDefault(e => e.ISN_REF_SEND == rs.ISN_REF_SEND);

            if (rsOrig.ISN_REESTR > 0)
            {
                throw AppTrace.Err("Удаление записи раздела \"Адресаты\" ссылающейся на реестр внешней отправки не допустимо.");
            }

            if (rsOrig.ISN_REESTR == -3)
            {
                throw AppTrace.Err("Удаление записи раздела \"Адресаты\" отправленной по СЭВ не допустимо.");
            }
        }

        // Reached only when every row has passed, so a thrown error leaves this step undone.
        EntityTRIT.AdjustOrdernum1(Doc.REF_SEND_List, "ORDERNUM");
    }
    #endregion REF_SEND

    #region REF_LETTER

    /// <summary>
    /// Unlike the other two methods, this loop visits every row, unchanged ones included. Any row
    /// that is not deleted on a document whose kind is not LET throws, and each row needs its keys
    /// and a citizen.
    /// </summary>
    private void Validate_REF_LETTER()
    {
        EntityTRIT.AdjustOrdernumNull(Doc.REF_LETTER_List, "ORDERNUM");

        foreach (var rledt in Doc.REF_LETTER_List)
        {
            if (Doc.KIND_DOC != KIND_DOC.LET && rledt._State != EntityStateEnum.DELETED)
            {
                throw AppTrace.Err("Реквизит \"Письма граждан\" может быть только на документах вида \"Письма граждан\".");
            }

            ValidateChildKeys(Doc, rledt, "Письма граждан", "ISN_REF_LETTER", "ISN_DOC_INP");

            EntityTRIT.ValidateValueRequired(rledt.ISN_CITIZEN, "Гражданин", "Письма граждан", 0);
        }

        EntityTRIT.AdjustOrdernum1(Doc.REF_LETTER_List, "ORDERNUM");
    }
    #endregion REF_LETTER

    #region REF_RUBRIC

    /// <summary>
    /// Added and modified rubric rows need their keys, the document kind and a rubric. A modified
    /// row cannot change its rubric, and an added row cannot repeat another live row's rubric.
    /// Afterwards every non-deleted row goes through Validate_AR_RUBRIC_VALUE.
    /// </summary>
    private void Validate_REF_RUBRIC()
    {
        EntityTRIT.AdjustOrdernumNull(Doc.REF_RUBRIC_List, "ORDERNUM");

        foreach (var rub in Doc.REF_RUBRIC_List.Where(wrub => wrub.IsState(EntityStateEnum.ADDED, EntityStateEnum.MODIFIED)))
        {
            ValidateChildKeys(Doc, rub, "Рубрики", "ISN_REF_RUBRIC", "ISN_REF_DOC");

            ValidateChildKindDoc(rub, "KIND_DOC", "Рубрики");

            EntityTRIT.ValidateValueRequired(rub.DUE_RUBRIC, "Тема", "Рубрики");

            // Null for added rows; it is only used when the row is modified.
            var refRubOrig = DocOrig?.REF_RUBRIC_List.FirstOrDefault(e => e.ISN_REF_RUBRIC == rub.ISN_REF_RUBRIC);

            if (rub._State == EntityStateEnum.MODIFIED && IsFieldModified(rub, refRubOrig, "DUE_RUBRIC"))
            {
                throw LogicTrace.Err("Изменение рубрики в реквизите \"Рубрики\" не допустимо.");
            }

            // The row itself is excluded by ISN_REF_RUBRIC, so an existing row with rubric X and a
            // new row with X throw.
            if (rub._State == EntityStateEnum.ADDED &&
                  Doc.REF_RUBRIC_List.Any(rub2 => rub2._State != EntityStateEnum.DELETED
                    && rub2.DUE_RUBRIC == rub.DUE_RUBRIC && rub2.ISN_REF_RUBRIC != rub.ISN_REF_RUBRIC))
            {
                throw LogicTrace.Err("В реквизите \"Рубрики\" не должно быть несколько записей для одной рубрики.");
            }
        }

        // Covers unchanged rows too, not only the edited ones checked above.
        foreach (var wrub in Doc.REF_RUBRIC_List.Where(wrub => !wrub.IsState(EntityStateEnum.DELETED)))
        {
            Validate_AR_RUBRIC_VALUE(wrub);
        }

        EntityTRIT.AdjustOrdernum1(Doc.REF_RUBRIC_List, "ORDERNUM");
    }
    #endregion REF_RUBRIC
}
