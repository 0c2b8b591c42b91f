/*
 * Validates and saves an organization record with its child lists of contacts, addresses, bank
 * details, tags and a single extra-attributes record. BeforeSave sets defaults and checks each
 * child list; along the way it turns the contact-join rule's id string into a map from a surviving
 * contact to the contacts merged into it, and marks those merged contacts Deleted. VerifyRights
 * checks the user's rights, with an early exit for some address and e-mail edits tied to registers
 * or sends. Save reads the join map that BeforeSave built and runs a JOIN_CLASSIF command for each
 * merged contact, deletes the remaining removed contacts through DELETE_CLASSIF, calls the base
 * save, and then logs tag changes. If BeforeSave has not run on the same instance, the join map is
 * empty and Save runs no joins.
 */
using Briraria.Delo.Common;
using Briraria.Delo.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Данные справочника организаций
    /// </summary>
    public class ORGANIZ_CL_TRIT : ClassifTreeTRIT<ORGANIZ_CL_Entity>
    {
        /// <summary>
        /// Maps the ISN of each contact that survives a join to the ISNs of the contacts merged
        /// into it. Validate_CONTACT fills it and collapses chains; Save runs one join command for
        /// each merged ISN.
        /// </summary>
        private Dictionary<long, HashSet<long>> _isnContactsForJoin = new Dictionary<long, HashSet<long>>();
        /// <summary>
        /// Union of every merged ISN after chains are collapsed. It is used only to mark those
        /// contacts Deleted.
        /// </summary>
        private HashSet<long> _allIsnJoiningContacts = new HashSet<long>();

        public ORGANIZ_CL_TRIT(ORGANIZ_CL_Entity entity, ORGANIZ_CL_Entity original)
            : base(entity, original)
        {
        }

        /// <summary>
        /// Свойства организации
        /// </summary>
        public ORGANIZ_CL_Entity Organiz
        {
            get
            {
                // Same object as Classif, exposed with the organization entity type.
                return Classif;
            }
        }

        #region Rules

        private ContactJoin_TRule _contactJoinRule;

        /// <summary>
        /// Признак необходимости объединения контактов.
        /// </summary>
        public virtual ContactJoin_TRule ContactJoinRule
        {
            get
            {
                // Fetched from Classif on first access and cached for the life of this instance.
                if (_contactJoinRule == null)
                {
                    _contactJoinRule = GetRule<ContactJoin_TRule>(Classif);
                }
                return _contactJoinRule;
            }
        }

        #endregion //Rules

        #region LifeCycle

        /// <inheritdoc />
        public override void BeforeSave()
        {
            // The base checks run first. Then NEW_RECORD gets the default value 1.
            base.BeforeSave();

            EntityTRIT.SetDefaultVal(this.Organiz, "NEW_RECORD", 1);

            // Contacts are validated first. This step may add the "zero" contact and marks
            // join-merged contacts Deleted before the other child lists are checked.
            Validate_CONTACT();
            Validate_AR_ORGANIZ_VALUE();
            Validate_BANK_RECVISIT();
            Validate_ADDRESS();
        }

        private void Validate_ADDRESS()
        {
            // Missing ORDERNUM values are filled before the per-address checks. After the loop,
            // AdjustOrdernum1 adjusts the numbering, and the lookup of ORDERNUM 1 further down
            // depends on that result.
            EntityTRIT.AdjustOrdernumNull(Organiz.ADDRESS_List, "ORDERNUM");

            foreach (ADDRESS_Entity address in Organiz.ADDRESS_List)
            {
                // KIND_OWNER defaults to 106 and must equal 106, because 106 is the only value
                // listed as allowed.
                EntityTRIT.SetDefaultVal(address, "KIND_OWNER", 106);
                EntityTRIT.ValidateValueRequired(address.KIND_OWNER, "Тип родительского объекта адоресата", "Адреса");
                EntityTRIT.ValidateValueEnum(address.KIND_OWNER, "Тип родительского объекта адоресата", "Адреса"
                    , 106);

                // Checks the address against the organization, with ISN_ADDRESS as the key field
                // and DUE_ORGANIZ as the parent link.
                ValidateChildKeys(Organiz, address, "Адреса", "ISN_ADDRESS", "DUE_ORGANIZ");
            }

            // Adjust ordernum
            EntityTRIT.AdjustOrdernum1(Organiz.ADDRESS_List, "ORDERNUM");

            // ISNs of deleted addresses joined with '|'. For example, deleted addresses 5 and 9
            // give "5|9", which is passed as a single criterion. If nothing is deleted, the string
            // is empty and both usage searches are skipped.
            string addrIsns = string.Join("|", Organiz.ADDRESS_List.Where(e => e._State == EntityStateEnum.Deleted).Select(e => e.ISN_ADDRESS));
            if (!string.IsNullOrEmpty(addrIsns))
            {
                // Count-only query, because only TotalRecords is needed to decide whether a
                // deleted address is still in use.
                var query = new Query<REF_SEND_Entity>(LoadMode.CountOnly);
                query.SA.AppendCriterion("ISN_ADDRESS", addrIsns);
                EntityHelper.Search(query);
                if (query.SA.TotalRecords > 0)
                {
                    throw LogicTrace.Err("Один или более удаляемых адресов использованы в реквизите РК \"Адресаты\". Удаление невозможно.");
                }

                // The same usage check is repeated against register entries in SEND_PACKAGE.
                var query2 = new Query<SEND_PACKAGE_Entity>(LoadMode.CountOnly);
                query2.SA.AppendCriterion("ISN_ADDRESS", addrIsns);
                EntityHelper.Search(query2);
                if (query2.SA.TotalRecords > 0)
                {
                    throw LogicTrace.Err("Один или более удаляемых адресов использованы в реестрах. Удаление невозможно.");
                }
            }

            // The live address with ORDERNUM 1 is copied into the organization's flat address
            // fields, but only when that address has changed. ZIPCODE is cut to 6 characters and
            // ADDRESS to 255. For example, an 8-character zip code keeps its first 6 characters,
            // and a null value stays null.
            ADDRESS_Entity address1 = Organiz.ADDRESS_List.FirstOrDefault(a => a._State != EntityStateEnum.Deleted && a.ORDERNUM == 1);
            if (address1 != null && address1._State != EntityStateEnum.Unmodified)
            {
                Organiz.ZIPCODE = address1.ZIPCODE != null && address1.ZIPCODE.Length > 6 ? address1.ZIPCODE.Substring(0, 6) : address1.ZIPCODE;
                Organiz.ADDRESS = address1.ADDRES != null && address1.ADDRES.Length > 255 ? address1.ADDRES.Substring(0, 255) : address1.ADDRES;
                Organiz.CITY = address1.SETTLEMENT;
                Organiz.DUE_REGION = address1.DUE_REGION;
            }
            else if (address1 == null)
            {
                // If no live address has ORDERNUM 1 but a deleted one does, the flat fields are
                // cleared. If no address at all has ORDERNUM 1, the flat fields stay as they are.
                if (Organiz.ADDRESS_List.Any(a => a._State == EntityStateEnum.Deleted && a.ORDERNUM == 1))
                {
                    Organiz.ZIPCODE = null;
                    Organiz.ADDRESS = null;
                    Organiz.CITY = null;
                    Organiz.DUE_REGION = null;
                }
            }
        }

        private void Validate_CONTACT()
        {
            // The "zero" contact is the one with ORDERNUM 0. For a new organization, one is added
            // when missing and then read back through SpecContact. If its ISN_CONTACT is 0, it is
            // given the organization's ISN_NODE, which the final check at the end of this method
            // requires.
            CONTACT_Entity specContact = Organiz.CONTACT_List.FirstOrDefault(c => c.ORDERNUM == 0);
            if (Organiz._State == EntityStateEnum.Created)
            {
                if (specContact == null)
                {
                    Organiz.CONTACT_List.Add(new CONTACT_Entity() { ORDERNUM = 0 });
                    specContact = Organiz.SpecContact;
                }
                if (specContact != null && specContact.ISN_CONTACT == 0)
                {
                    specContact.ISN_CONTACT = Organiz.ISN_NODE;
                }
            }
            // The zero contact cannot be deleted outright.
            if (specContact._State == EntityStateEnum.Deleted)
            {
                throw AppTrace.Err("Удаление \"нулевого\" контакта организации не допустимо.");
            }
            // The zero contact may be flagged DELETED=1 only in the same save that changes the
            // organization's own DELETED field.
            if (Organiz.DELETED == 0 && specContact.DELETED == 1 && !IsFieldModified(Organiz, "DELETED") && specContact._State == EntityStateEnum.Modified)
            {
                throw AppTrace.Err("Логическиое удаление \"нулевого\" контакта организации отдельно от самой организации не допустимо.");
            }

            // Parses one id token from the join rule. The token must be a non-zero number that
            // matches an existing contact of this organization, and that contact must be neither
            // newly created nor the zero contact. Because 0 is rejected here, 0 can serve as the
            // "none found" value in the collapsing loop below.
            var validateGetIsn =
                new Func<string, long>(j =>
                {
                    long isn;
                    if (!long.TryParse(j, out isn))
                    {
                        throw AppTrace.Err("Задано нечисловое значение внутреннего кода контакта для объединения.");
                    }
                    if (isn == 0)
                    {
                        throw AppTrace.Err("Задано нулевое значение внутреннего кода контакта для объединения.");
                    }
                    var contact = Organiz.CONTACT_List.Where(contact1 => contact1.ISN_CONTACT == isn).FirstOrDefault();
                    if (contact == null)
                    {
                        throw AppTrace.Err("Для объединения контактов задан несуществующий внутренний код.");
                    }
                    if (contact._State == EntityStateEnum.Created)
                    {
                        throw AppTrace.Err("Объединяемый контакт не может быть только что добавленным.");
                    }
                    if (contact.ORDERNUM == 0)
                    {
                        throw AppTrace.Err("Объединяемый контакт не может быть \"нулевым\".");
                    }
                    return isn;
                });

            // Ids is a comma-separated list of groups, each group being space-separated ISNs: the
            // first is the target and the rest merge into it. For example, "10 11 12, 20 21" gives
            // {10:{11,12}, 20:{21}}. A group with one token is ignored, and repeated targets
            // accumulate. Consecutive spaces produce an empty token, which fails parsing and
            // raises the non-numeric error.
            foreach (var pair in (ContactJoinRule.Ids ?? string.Empty).Split(','))
            {
                if (!string.IsNullOrEmpty(pair))
                {
                    var pairSplitted = pair.Trim().Split(new[] {' '});
                    if (pairSplitted.Length >= 2)
                    {
                        var first = validateGetIsn(pairSplitted[0]);
                        var setFirst = !_isnContactsForJoin.ContainsKey(first) ? new HashSet<long>() : _isnContactsForJoin[first];
                        for (var i = 1; i < pairSplitted.Length; i++)
                        {
                            setFirst.Add(validateGetIsn(pairSplitted[i]));
                        }
                        _isnContactsForJoin[first] = setFirst;
                    }
                }
            }
            // Normalizes the map until no set contains any key. First, a target listed in its own
            // set has that entry removed. Otherwise, the first entry whose set contains another
            // target absorbs that target's set, and that key is removed. For example, {10:{11},
            // 11:{12}} becomes {10:{11,12}}, and the cycle {10:{11}, 11:{10}} becomes {10:{11,10}}
            // and then {10:{11}}.
            while (true)
            {
                var removableKey = _isnContactsForJoin.Keys.FirstOrDefault(i => _isnContactsForJoin[i].Contains(i));
                if (removableKey != 0L)
                {
                    _isnContactsForJoin[removableKey].Remove(removableKey);
                    continue;
                }
                // DefaultIfEmpty supplies a pair with key 0 as the end marker. This works because
                // no real key can be 0.
                var next = _isnContactsForJoin.Where(p => p.Value.Intersect(_isnContactsForJoin.Keys).Any()).DefaultIfEmpty(new KeyValuePair<long, HashSet<long>>(0, null)).First();
                if (next.Key == 0) break;
                foreach (var key in next.Value.Intersect(_isnContactsForJoin.Keys).ToArray())
                {
                    next.Value.UnionWith(_isnContactsForJoin[key]);
                    _isnContactsForJoin.Remove(key);
                }
            }
            foreach (var pair in _isnContactsForJoin)
            {
                _allIsnJoiningContacts.UnionWith(pair.Value);
            }
            // Merged contacts are marked Deleted, so the Created/Modified checks below skip them.
            // Save later resets them to Unmodified after each successful join.
            foreach (var contact in Organiz.CONTACT_List.Where(c => c._State != EntityStateEnum.Deleted && _allIsnJoiningContacts.Contains(c.ISN_CONTACT)))
            {
                contact._State = EntityStateEnum.Deleted;
            }

            foreach (CONTACT_Entity contact in Organiz.CONTACT_List)
            {
                if (contact.IsState(EntityStateEnum.Created))
                {
                    // A new contact takes the organization's DELETED value when its own is unset,
                    // or when it says 0 while the organization is being logically deleted in this
                    // same save.
                    if (contact["DELETED"] == null || contact.DELETED == 0 && Organiz.DELETED == 1 && IsFieldModified(Organiz, "DELETED"))
                    {
                        contact.DELETED = Organiz.DELETED;
                    }
                }
                if (contact.IsState(EntityStateEnum.Created, EntityStateEnum.Modified))
                {
                    EntityTRIT.ValidateValueRequired(contact["DELETED"], "Признак логического удаления", "Контакты");
                    EntityTRIT.ValidateValueEnum(contact.DELETED, "Признак логического удаления", "Контакты", 0, 1);

                    // In an organization that was already logically deleted (DELETED=1 and not
                    // changed now), any created or modified contact must also be flagged deleted.
                    if (contact.DELETED == 0 && Organiz.DELETED == 1 && !IsFieldModified(Organiz, "DELETED"))
                    {
                        throw AppTrace.Err("В логически удалённой организации все контакты должны быть логически удалёнными.");
                    }
                }

                // MAIL_FORMAT defaults to 2.
                EntityTRIT.SetDefaultVal(contact, "MAIL_FORMAT", 2);
                // Checks for every contact other than the zero contact: there can be no second
                // ORDERNUM 0, no such contacts at all when IS_NODE is 0, and a new or edited
                // contact needs at least one of SURNAME, DUTY or DEPARTMENT.
                if (contact != specContact)
                {
                    if (contact.ORDERNUM == 0)
                    {
                        throw AppTrace.Err("У организации более одного \"нулевого\" контакта.");
                    }
                    if (Organiz.IS_NODE == 0)
                    {
                        throw AppTrace.Err("У вершины организации не должно быть контактов кроме \"нулевого\".");
                    }
                    if (contact.IsState(EntityStateEnum.Created, EntityStateEnum.Modified) && string.IsNullOrEmpty(contact.SURNAME) && string.IsNullOrEmpty(contact.DUTY) && string.IsNullOrEmpty(contact.DEPARTMENT))
                    {
                        throw AppTrace.Err("У организации в контакте должно быть заполнен хотя бы один из реквизитов \"ФИО\", \"Должность\", \"Подразделение\".");
                    }
                }
                // Checks the contact against the organization, with ISN_CONTACT as the key field
                // and DUE as the parent link.
                ValidateChildKeys(Organiz, contact, "Контакты", "ISN_CONTACT", "DUE");
            }
            // The zero contact is left out of the numbering fill so it keeps ORDERNUM 0.
            EntityTRIT.AdjustOrdernumNull(Organiz.CONTACT_List.Where(c => c != specContact), "ORDERNUM");
            // Final guarantee: a contact with ORDERNUM 0 whose ISN_CONTACT equals the
            // organization's ISN_NODE must exist.
            if (Organiz.CONTACT_List.FirstOrDefault(c => c.ORDERNUM == 0 && c.ISN_CONTACT == Organiz.ISN_NODE) == null)
            {
                throw AppTrace.Err("У организации отсутствует \"нулевой\" контакт.");
            }
        }

        private void Validate_AR_ORGANIZ_VALUE()
        {
            // The extra-attributes list may hold at most one record.
            if (Organiz.AR_ORGANIZ_VALUE_List.Count > 1)
            {
                throw AppTrace.Err("Раздел дополнительных реквизитов организации не может иметь больше одной записи.");
            }

            AR_ORGANIZ_VALUE_Entity value = Organiz.AR_ORGANIZ_VALUE_List.FirstOrDefault();
            if (value != null)
            {
                // A Modified record with no REAL_ISN_NODE (null or 0) is switched to Created. Save
                // applies the same switch again.
                if (value._State == EntityStateEnum.Modified && (value["REAL_ISN_NODE"] == null || value.REAL_ISN_NODE == 0))
                {
                    value._State = EntityStateEnum.Created;
                }

                // No key field is passed; only the DUE link to the organization is checked.
                ValidateChildKeys(Organiz, value, "Дополнительные реквизиты организации", null, "DUE");

                // The extra-attributes record can never be deleted.
                if (value._State == EntityStateEnum.Deleted)
                {
                    throw AppTrace.Err("Удаление записи с данными дополнительных реквизитов организации не допустимо.");
                }
            }
        }

        private void Validate_BANK_RECVISIT()
        {
            foreach (var bankRecvisit in Organiz.BANK_RECVISIT_List)
            {
                // Neither a parent nor a parent-link field is passed; only the ISN_BANK_RECV key
                // field is checked.
                ValidateChildKeys(null, bankRecvisit, "Банковские реквизиты", "ISN_BANK_RECV", null);
            }
        }

        #endregion //LifeCycle

        #region ReeEditMode Rights

        protected override void VerifyRights()
        {
            // Организация связана с редактируемым реестром редактируемыми реквизитами
            var queryReestrs = TIL.OfType<REE_Edit_Mode_TRule>();
            // Early exit for register editing. This applies when REE_Edit_Mode rules exist, the
            // organization is unmodified or modified, and its changes touch only the listed
            // fields.
            if (queryReestrs.FirstOrDefault() != null
                && Entity.IsState(EntityStateEnum.Unmodified, EntityStateEnum.Modified)
                && !IsModifiedExceptFields(Classif, ClassifOrig, "FULLNAME", "ZIPCODE", "ISN_ADDR_CATEGORY", "CITY", "ADDRESS", "DUE_REGION", "OGRN"))
            {
                // OGRN must still be unchanged. The search returns null only when every changed
                // child is either a non-deleted address or a contact modified in nothing but
                // E_MAIL; any deletion blocks the early exit.
                if ((Classif.OGRN ?? string.Empty) == (ClassifOrig.OGRN ?? string.Empty)
                    && Classif.Children<EntityBase>(true).FirstOrDefault(ch => ch._State != EntityStateEnum.Unmodified &&
                        (ch._State == EntityStateEnum.Deleted ||
                        (!(ch is ADDRESS_Entity) &&
                        !(ch is CONTACT_Entity && ch._State == EntityStateEnum.Modified && !IsModifiedExceptFields(ch, ClassifOrig.CONTACT_List.FirstOrDefault(c => c.ISN_CONTACT == (ch as CONTACT_Entity).ISN_CONTACT), "E_MAIL")))))
                    == null)
                {
                    // Register ISNs from rules with ISN_REESTR > 0, joined with '|', for example
                    // "3|7". If any SEND_PACKAGE row links one of those registers to this
                    // organization's DUE, the rights checks below are skipped.
                    string reIsns = string.Join('|', queryReestrs.Where(r => r.ISN_REESTR > 0).Select(r => r.ISN_REESTR.ToString()));
                    if (!String.IsNullOrEmpty(reIsns))
                    {
                        // Есть созданные, измененные или удаленные (включая логическое удаление/восстановление) реквизиты связаных с организацией, находящейся в реестре,
                        // у которого признак 'Разрешить редактирование реквизитов в реестрах',
                        // и этот реестр находится в черновике или не подготовлен.
                        Query<SEND_PACKAGE_Entity> query = new Query<SEND_PACKAGE_Entity>(LoadMode.CountOnly);
                        query.SetCriterion<long>(s => s.ISN_REESTR, reIsns);
                        query.SetCriterion<string>(s => s.DUE_ORGANIZ, Organiz.DUE);
                        EntityHelper.Search(query);
                        if (query.SA.TotalRecords > 0)
                        {
                            return;
                        }
                    }
                    // Rules with no register but a positive ISN_REF_SEND are checked through
                    // REF_SEND rows for this organization.
                    string refSendIsns = string.Join('|', queryReestrs.Where(r => r.ISN_REESTR <= 0 && r.ISN_REF_SEND > 0).Select(r => r.ISN_REF_SEND.ToString()));
                    if (!String.IsNullOrEmpty(refSendIsns))
                    {
                        // Есть созданные, измененные или удаленные (включая логическое удаление/восстановление) реквизиты связаных с организацией,
                        // у которого признак 'Разрешить редактирование реквизитов в реестрах',
                        // и этот РК находится в черновике или не подготовлен.
                        Query<REF_SEND_Entity> query = new Query<REF_SEND_Entity>(LoadMode.DocInfo);
                        query.SetCriterion<long>(s => s.ISN_REF_SEND, refSendIsns);
                        query.SetCriterion<string>(s => s.DUE_ORGANIZ, Organiz.DUE);
                        List<REF_SEND_Entity> refSends = EntityHelper.Search(query);
                        // Returns only if at least one row was found and every modified contact
                        // appears as an ISN_CONTACT in those rows.
                        if (refSends.Any() && !Classif.CONTACT_List.Any(contact => contact._State == EntityStateEnum.Modified && !refSends.Any(r => r.ISN_CONTACT == contact.ISN_CONTACT)))
                        {
                            return;
                        }
                    }
                }
            }

            // Both rights are read once and reused by every check below.
            bool hasAdmin = ContextUserRights.HasAdmin;
            bool hasOrgListRight = ContextUserRights.HasTechRight(TechRight.OrganizList);

            // Deleting the organization, any IS_NODE 0 record, a change to DELETED, or any join
            // request needs both the admin right and the OrganizList right. The admin right is
            // checked first, so a user missing both gets the admin message.
            if (Organiz.IS_NODE == 0 || Organiz.IsState(EntityStateEnum.Deleted)
                || Organiz.IsState(EntityStateEnum.Modified) && IsFieldModified(Organiz, "DELETED")
                || !String.IsNullOrEmpty(ContactJoinRule.Ids))
            {
                // Операция логического удаления/востановления или объединение контактов или удаление/добавление 'нулевой' организации:
                // технологи, не имеющие привилегии 'Редактирования списка организаций'
                // не могут совершать такие действия
                if (!hasAdmin)
                {
                    throw LogicTrace.Err("Нет права \"Системный технолог\".");
                }
                if (!hasOrgListRight)
                {
                    throw LogicTrace.Err("Нет права редактирования справочника \"Список организаций\".");
                }
            }
            else if (Organiz.IsState(EntityStateEnum.Created) &&
                !ContextUserRights.HasDeloRight(AbsoluteRight.AddOrganization) && !(hasAdmin && hasOrgListRight))
            {
                // Добавление организации для которой не выполнено следующее условие
                // У группы пользователя доступа есть привилегия “добавление организаций”. Ключ CanAddOfz >= 1
                // или произвести редактирование является технологом с привилегией абсолютного права “Системный технолог”
                throw LogicTrace.Err("Для выполнения запрошенной операции необходимо право \"Добавление организаций\" или \"Системный технолог\" с правом редактирования справочника \"Список организаций\".");
            }

            // Finer checks for an existing organization (IS_NODE 1, neither created nor deleted)
            // when the user lacks the full admin plus OrganizList combination.
            if (Organiz.IS_NODE == 1 && !Organiz.IsState(EntityStateEnum.Created, EntityStateEnum.Deleted)
                && !(hasAdmin && hasOrgListRight))
            {
                // Both flags come from the same EditOrganization value: '1' sets
                // hasRightEditOrgBaseInfo and '2' sets hasRightEditOrg, so at most one of them is
                // true.
                bool hasRightEditOrgBaseInfo = ContextUserRights.GetDeloRightFlag(AbsoluteRight.EditOrganization) == '1';
                bool hasRightEditOrg = ContextUserRights.GetDeloRightFlag(AbsoluteRight.EditOrganization) == '2';
                bool hasRightAddOrg = ContextUserRights.HasDeloRight(AbsoluteRight.AddOrganization);
                // The "own" case requires the AddOrganization right and that the original zero
                // contact was both inserted and last updated by the current user.
                bool hasRightEditOrgAndEditOwn = hasRightAddOrg && (
                    Organiz._State == EntityStateEnum.Created
                    || (ClassifOrig != null && ClassifOrig.SpecContact != null && ClassifOrig.SpecContact.INS_WHO == ContextUser.ISN_LCLASSIF && ClassifOrig.SpecContact.UPD_WHO == ContextUser.ISN_LCLASSIF));

                //Проверить наличие функциональных прав на операцию с корневой организацией.
                if (!(hasRightEditOrg || hasRightEditOrgBaseInfo || hasRightEditOrgAndEditOwn)
                    && (Organiz._State == EntityStateEnum.Modified || Organiz.Children<EntityBase>(true).Any(ch => ch._State != EntityStateEnum.Unmodified && !(ch is CONTACT_Entity contactChild && contactChild.ORDERNUM > 0))))
                {
                    throw LogicTrace.Err("Для выполнения запрошенной операции необходимо право \"Редактирование организаций\" или \"Системный технолог\" с правом редактирования справочника \"Список организаций\".");
                }

                string errValidationNoRight = "Для выполнения запрошенной операции необходимо право \"Редактирование организаций\" \"Всех реквизитов\" или \"Системный технолог\" с правом редактирования справочника \"Список организаций\".";
                string errValidationNoRight2 = "Для выполнения запрошенной операции необходимо право \"Добавление организаций\", \"Редактирование организаций\" \"Всех реквизитов\" или \"Системный технолог\" с правом редактирования справочника \"Список организаций\".";
                string errValidationNoRightTech = "Для выполнения запрошенной операции необходимо право \"Системный технолог\" с правом редактирования справочника \"Список организаций\".";

                // Если операция производится с правом редактирования организаций
                if (!(hasRightEditOrgAndEditOwn || hasRightEditOrgBaseInfo) && hasRightEditOrg)
                {
                    // Провести тестирование на исключения
                    CitOrgTRITHelper.TestNotEmptyChanging(Organiz, ClassifOrig, errValidationNoRight);

                    foreach (BANK_RECVISIT_Entity entity in Organiz.BANK_RECVISIT_List)
                    {
                        CitOrgTRITHelper.TestNotEmptyChanging(entity, ClassifOrig.BANK_RECVISIT_List.FirstOrDefault(orig => orig.Ref.SameAs(entity)), errValidationNoRight);
                    }
                    foreach (ADDRESS_Entity entity in Organiz.ADDRESS_List)
                    {
                        CitOrgTRITHelper.TestNotEmptyChanging(entity, ClassifOrig.ADDRESS_List.FirstOrDefault(orig => orig.Ref.SameAs(entity)), errValidationNoRight, "ORDERNUM");
                    }
                    CitOrgTRITHelper.TestNotEmptyChanging(Organiz.AR_ORGANIZ_VALUE_List.FirstOrDefault(), ClassifOrig.AR_ORGANIZ_VALUE_List.FirstOrDefault(), errValidationNoRight);
                    if (Classif.CLASSIF_ITEM_TAG_List.Any(e => e.IsState(EntityStateEnum.Modified, EntityStateEnum.Deleted)))
                    {
                        throw LogicTrace.Err(errValidationNoRight);
                    }
                }
                // Only changed contacts with ORDERNUM other than 0 are examined. Deleting one
                // always needs the technologist rights, and creating one needs at least one of the
                // three organization rights.
                string[] contactExcepted = new[] { "E_MAIL", "ORDERNUM" };
                foreach (CONTACT_Entity entity in Organiz.CONTACT_List)
                {
                    if (entity._State != EntityStateEnum.Unmodified && entity.ORDERNUM != 0)
                    {
                        if (entity._State == EntityStateEnum.Deleted)
                        {
                            throw LogicTrace.Err(errValidationNoRightTech);
                        }
                        if (entity._State == EntityStateEnum.Created && !hasRightAddOrg && !hasRightEditOrgBaseInfo && !hasRightEditOrg)
                        {
                            throw LogicTrace.Err(errValidationNoRight2);
                        }
                        CONTACT_Entity origEntity = entity._State == EntityStateEnum.Created ? null : ClassifOrig.CONTACT_List.FirstOrDefault(orig => orig.Ref.SameAs(entity));
                        // A new contact always counts as "own" for a holder of AddOrganization. An
                        // existing contact counts as own when the original was inserted and last
                        // updated by the current user.
                        bool isOwn = hasRightAddOrg && (entity._State == EntityStateEnum.Created || (origEntity != null && origEntity.INS_WHO == ContextUser.ISN_LCLASSIF && origEntity.UPD_WHO == ContextUser.ISN_LCLASSIF));
                        // An edit made under hasRightEditOrg alone, on a contact that is not own,
                        // is tested against the original with E_MAIL and ORDERNUM excluded. E_MAIL
                        // may then only gain addresses: every ';'-separated entry of the original
                        // must remain. For example, "A;B" to "A;B;C" passes, while "A;C" or an
                        // empty value fails.
                        if ((entity._State == EntityStateEnum.Modified && !isOwn && !hasRightEditOrgBaseInfo) && hasRightEditOrg)
                        {
                            CitOrgTRITHelper.TestNotEmptyChanging(entity, origEntity, errValidationNoRight, contactExcepted);

                            if (origEntity != null && !String.IsNullOrEmpty(origEntity.E_MAIL) && IsFieldModified(entity, "E_MAIL"))
                            {
                                if (String.IsNullOrEmpty(entity.E_MAIL))
                                {
                                    throw LogicTrace.Err(errValidationNoRight);
                                }
                                var mails = entity.E_MAIL.Split(';');
                                foreach (string mail in origEntity.E_MAIL.Split(';'))
                                {
                                    if (!mails.Contains(mail))
                                    {
                                        throw LogicTrace.Err(errValidationNoRight);
                                    }
                                }
                            }
                        }
                        // Setting MEDO_ID on a new contact, deleting a contact that has one, or
                        // changing it needs the technologist rights.
                        if (entity._State == EntityStateEnum.Created && entity["MEDO_ID"] != null && !String.IsNullOrEmpty(entity.MEDO_ID)
                            || (entity._State == EntityStateEnum.Deleted && !String.IsNullOrEmpty(origEntity.MEDO_ID)
                            || entity._State == EntityStateEnum.Modified && IsFieldModified(entity, origEntity, "MEDO_ID")))
                        {
                            throw LogicTrace.Err(errValidationNoRightTech);
                        }
                    }
                }
            }
        }

        #endregion //ReeEditMode Rights

        #region ITemporalDue

        /// <inheritdoc />  
        public override void FixForeignKeys(EntityBase entity, SequenceMap map)
        {
            // After the base fix-up, temporary DUE values in the parent-link fields of extra
            // attributes, bank records and addresses are replaced through the sequence map.
            // Contacts are not handled in this method.
            base.FixForeignKeys(entity, map);

            if (entity is AR_ORGANIZ_VALUE_Entity)
            {
                ((AR_ORGANIZ_VALUE_Entity)entity).DUE = UnwindTempDue(((AR_ORGANIZ_VALUE_Entity)entity).DUE, map);
            }
            if (entity is BANK_RECVISIT_Entity)
            {
                ((BANK_RECVISIT_Entity)entity).DUE = UnwindTempDue(((BANK_RECVISIT_Entity)entity).DUE, map);
            }
            if (entity is ADDRESS_Entity)
            {
                ((ADDRESS_Entity)entity).DUE_ORGANIZ = UnwindTempDue(((ADDRESS_Entity)entity).DUE_ORGANIZ, map);
            }
        }

        #endregion //ITemporalDue

        #region IOrderableTRIT

        /// <inheritdoc />  
        public override string OrderKey
        {
            // The ordering key is the organization's DUE with "C" in front.
            get { return "C" + Organiz.DUE; }
        }

        #endregion //IOrderableTRIT

        #region Save

        public override void Save()
        {
            // Joins run only when the organization itself is not being deleted. Each merged ISN is
            // passed as as_Isn_Node and its target as as_New_Isn_Node. The lAnswer output must
            // contain "join_ok" (case-insensitive), otherwise an error is thrown carrying both the
            // answer and the text.
            if (Organiz._State != EntityStateEnum.Deleted)
            {
                foreach (var pair in _isnContactsForJoin)
                {
                    foreach (var joiningIsn in pair.Value)
                    {
                        var args = new CmdArguments()
                        {
                            { "aTable", "CONTACT" },
                            { "aDirect", " " },
                            { "as_New_Due", string.Empty },
                            { "as_Due", string.Empty },
                            { "as_New_Isn_Node", pair.Key.ToString() },
                            { "as_Isn_Node", joiningIsn.ToString() },
                            { "lAnswer", null },
                            { "aText", null }
                        };
                        WorkContext.Current.Head.Execute("JOIN_CLASSIF", args);
                        if (((string)args["lAnswer"]).ToLower().IndexOf("join_ok") == -1)
                        {
                            var err = LogicTrace.Err("Невозможно объединить контакты.");
                            err.Data.Add("ErrorKind", "JoinClassif");
                            err.Data.Add("Answer", (string)args["lAnswer"]);
                            err.Data.Add("Text", (string)args["aText"]);
                            throw err;
                        }
                        // After a successful join, the merged contact goes back from Deleted to
                        // Unmodified. The deletion loop below and the base save then leave it
                        // alone.
                        var joiningContact = Organiz.CONTACT_List.First(c => c.ISN_CONTACT == joiningIsn);
                        joiningContact._State = EntityStateEnum.Unmodified;
                    }
                }
            }
            // Contacts still marked Deleted are reset to Unmodified so the base save does not
            // process them. For an organization that is not being deleted, each one is removed
            // through DELETE_CLASSIF instead, and an answer containing "del_logic" raises an
            // error. When the organization is deleted, the contacts are only reset.
            foreach (var contact in Organiz.CONTACT_List.Where(e => e.IsState(EntityStateEnum.Deleted)))
            {
                contact._State = EntityStateEnum.Unmodified;
                if (Organiz._State != EntityStateEnum.Deleted)
                {
                    var cmdArgs = new CmdArguments()
                    {
                        { "aTable", EntitiesFactory.GetEntityName(contact) },
                        { "aIsn_Node", contact.ISN_CONTACT.ToString() },
                        { "aDirect", "ISN,SD,MSG" },
                        { "aAnswer", null },
                        { "aText", null }
                    };
                    WorkContext.Current.Head.Execute("DELETE_CLASSIF", cmdArgs);
                    if (((string)cmdArgs["aAnswer"]).ToLower().IndexOf("del_logic") != -1)
                    {
                        var err = LogicTrace.Err("Удаляемый представитель используется объектами системы. Удаление невозможно.");
                        err.Data.Add("ErrorKind", "DeleteClassif");
                        err.Data.Add("Answer", (string)cmdArgs["aAnswer"]);
                        err.Data.Add("Text", (string)cmdArgs["aText"]);
                        throw err;
                    }
                }
            }
            // Repeats the Created switch from validation. A Created record whose dirty fields are
            // only DUE, REAL_ISN_NODE or ISN_NODE is set Unmodified and skipped. For example,
            // dirty {DUE, ISN_NODE} writes nothing, while dirty {DUE, X} is saved.
            var attr = Organiz.AR_ORGANIZ_VALUE_List.FirstOrDefault();
            if (attr != null)
            {
                if (attr._State == EntityStateEnum.Modified && (attr["REAL_ISN_NODE"] == null || attr.REAL_ISN_NODE == 0))
                {
                    attr._State = EntityStateEnum.Created;
                }
                if (attr._State == EntityStateEnum.Created && !attr._DirtyFields.Any(fld => fld != "DUE" && fld != "REAL_ISN_NODE" && fld != "ISN_NODE"))
                {
                    attr._State = EntityStateEnum.Unmodified;
                }
            }
            base.Save();

            if (Organiz._State != EntityStateEnum.Deleted)
            {
                foreach (var entity in Organiz.CLASSIF_ITEM_TAG_List.Where(e => e._State != EntityStateEnum.Unmodified))
                {
                    WorkContext.Current.Head.Execute("WRITE_PROT", new CmdArguments()
                    {
                        { "aTable_Id", "Z" },
                        { "aOper_Id", "U" },
                        { "aSuboper_Id", entity._State == EntityStateEnum.Created ? "I" : entity._State == EntityStateEnum.Modified ? "U" : "D" },
                        { "aOper_Describe", "TAG" },
                        { "aRef_Isn", Organiz.ISN_NODE },
                        { "aOper_Comment", null }
                    });
                }
            }
        }

        /// <inheritdoc />
        protected override IEnumerable<EntityBase> EntitiesForSave(EntityBase entity)
        {
            // The base sequence is walked twice. The first pass yields the organization and its
            // contacts, and the second yields every other child. Order within each group is kept,
            // so contacts are written before addresses and other children.
            IEnumerable<EntityBase> entities = base.EntitiesForSave(entity);
            foreach (EntityBase ent in entities)
            {
                if (ent == entity || ent is CONTACT_Entity)
                {
                    yield return ent;
                }
            }

            foreach (EntityBase ent in entities)
            {
                if (ent != entity && ! (ent is CONTACT_Entity))
                {
                    yield return ent;
                }
            }
        }

        /// <inheritdoc />
        protected override void ExecuteSaveCommand(EntityBase ent)
        {
            base.ExecuteSaveCommand(ent);
            // After the base has written a newly created contact, Update_CONTACT_SEV_INDEX runs
            // with arguments built from that contact.
            if (ent is CONTACT_Entity && ent.IsState(EntityStateEnum.Created))
            {
                WorkContext.Current.Head.Execute("Update_CONTACT_SEV_INDEX", CommandArgsFromEntity(ent));
            }
        }

        /// <inheritdoc />
        protected override void DeleteClassif()
        {
            // Deletes the organization through DELETE_CLASSIF using ISN_LCLASSIF as the node.
            // Unlike the contact deletions in Save, the answer is not inspected here.
            CmdArguments cmdArgs = new CmdArguments()
            {
                { "aTable", EntitiesFactory.GetEntityName(Classif) },
                { "aIsn_Node", Classif.ISN_LCLASSIF.ToString() },
                { "aDirect", "ISN,SD,MSG" },
                { "aAnswer", null },
                { "aText", null }
            };
            WorkContext.Current.Head.Execute("DELETE_CLASSIF", cmdArgs);
        }

        #endregion //Save
    }
}
