/*
 * Validates, defaults and saves rows of the DEPARTMENT table, covering ordinary departments,
 * officials and contact rows. The base tree editor calls the overrides in stages: VerifyRights
 * checks rights, BeforeSave fills defaults and validates fields, Save checks uniqueness and runs
 * cabinet commands before the base save, and AfterSave runs card-file commands and checks the
 * stored data. The cached flags and the Lazy cabinet are computed once per instance from
 * Department, so values read early are reused later. The user list collected in Save is read back
 * in AfterSave, so both must run on the same instance in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities.Helpers;
using Briraria.Delo.Utils;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Таблица-редактор (TRIT) базового класса
	/// </summary>
	internal class DEPARTMENT_TRIT : ClassifTreeTRIT<DEPARTMENT_Entity>
    {
        /// <summary>
        /// The cabinet is resolved from ISN_CABINET on first access and then reused, so later
        /// changes to ISN_CABINET do not reach Cabinet.
        /// </summary>
        private Lazy<CABINET_Entity> _cabinet;
        /// <summary>
        /// Cache for IsCabinetChange; null until the property is first read.
        /// </summary>
        private bool? _isCabinetChange;
        /// <summary>
        /// Cache for IsDepartmentChange; null until the property is first read.
        /// </summary>
        private bool? _isDepartmentChange;
        /// <summary>
        /// Users tied to the old card file, collected in Save when CARD_FLAG changes and marked
        /// changed in AfterSave under the same condition.
        /// </summary>
        private IEnumerable<USER_CL_Ref> updatedUsers;

        /// <summary>
        /// Создает обертку для редактирования строки таблицы DEPARTMENT.
        /// </summary>
        /// <param name="entity">Сохраняемая сущность (обертка)</param>
        public DEPARTMENT_TRIT(DEPARTMENT_Entity entity, DEPARTMENT_Entity original)
            : base(entity, original)
        {
            // The false argument selects non-thread-safe lazy initialization, so the instance is
            // meant to be used from one thread.
            _cabinet = new Lazy<CABINET_Entity>(() => GetActualCabinet(), false);
        }

        private DEPARTMENT_Entity Department { get { return Classif; } }

        private DEPARTMENT_Entity DepartmentOrig { get { return ClassifOrig; } }

        private CABINET_Entity Cabinet { get { return _cabinet.Value; } }

        /// <summary>
        /// Returns null unless ISN_CABINET holds a boxed long other than zero; an int or any other
        /// type also yields null. The entity is looked up through TIL first, and the reference's
        /// own Entity is the fallback.
        /// </summary>
        private CABINET_Entity GetActualCabinet()
        {
            var value = Department["ISN_CABINET"];
            var v = value == null || !(value is long) || Convert.ToInt64(Department["ISN_CABINET"]) == 0
                ? null
                : new CABINET_Ref(Convert.ToInt64(Department["ISN_CABINET"]));
            return v != null ? (TIL.GetEntity<CABINET_Entity>(v) ?? v.Entity) : null;
        }

        /// <summary>
        /// A non-zero ISN_CONTACT marks a contact row; Convert.ToInt64 returns 0 for null, so a
        /// missing value means an ordinary row.
        /// </summary>
        private bool IsContact
        {
            get { return Convert.ToInt64(Department["ISN_CONTACT"]) != 0; }
        }

        /// <summary>
        /// A contact row may have no parent DUE, in addition to whatever the base class allows.
        /// </summary>
        protected override bool IsParentDueNullable
        {
            get { return IsContact || base.IsParentDueNullable; }
        }

        /// <summary>
        /// True only for a row that is not deleted and has ISN_CABINET or ORDER_NUM modified; the
        /// result is cached after the first read.
        /// </summary>
        private bool IsCabinetChange
        {
            get { return _isCabinetChange ?? (_isCabinetChange = !Department.IsState(EntityStateEnum.Deleted) && IsFieldModified(Department, new[] { "ISN_CABINET", "ORDER_NUM" })).Value; }
        }

        /// <summary>
        /// True for a deletion, for a change to any field other than ISN_CABINET and ORDER_NUM, or
        /// when any child entity is not Unchanged. The result is cached after the first read.
        /// </summary>
        private bool IsDepartmentChange
        {
            get
            {
                return _isDepartmentChange ?? (_isDepartmentChange = Department.IsState(EntityStateEnum.Deleted)
                    || IsModifiedExceptFields(Department, new[] { "ISN_CABINET", "ORDER_NUM" })
                    || Entity.Children<EntityBase>(true).Any(ch => ch._State != EntityStateEnum.Unchanged)).Value;
            }
        }

        protected override void VerifyRights()
        {
            // Предопределенные данные, проверка прав вызовом базовых методов не предусмотрена.
            if (IsContact)
                return;

            // Contacts return above, so only ordinary rows reach the base rights check and the two
            // checks below.
            base.VerifyRights();
             
            // Cabinet rights are checked on two elements: the cabinet on the original row and the
            // one now referenced. Moving an official between cabinets therefore needs rights for
            // both.
            if (IsCabinetChange)
            {
                if (!ContextUser.Rights.HasTechRight(TechRight.Cabinets))
                {
                    throw LogicTrace.Err("Нет права редактирования справочника \"Кабинеты\".");
                }
                // Despite its name, newCab is taken from DepartmentOrig, so it is the cabinet
                // before the edit.
                var newCab = DepartmentOrig != null && DepartmentOrig.ISN_CABINET.HasValue ? new CABINET_Ref(DepartmentOrig.ISN_CABINET.Value).Entity : null;
                var curCab = Cabinet;
                if (newCab != null && !ContextUser.Rights.HasTechRightFor(TechRight.Cabinets, newCab.DUE))
                {
                    throw LogicTrace.Err("Нет права редактирования данного элемента справочника \"Кабинеты\".");
                }
                if (curCab != null && !ContextUser.Rights.HasTechRightFor(TechRight.Cabinets, curCab.DUE))
                {
                    throw LogicTrace.Err("Нет права редактирования данного элемента справочника \"Кабинеты\".");
                }
            }

            // A cabinet-only edit skips this block, because IsDepartmentChange ignores ISN_CABINET
            // and ORDER_NUM.
            if (IsDepartmentChange)
            {
                if (!ContextUser.Rights.HasTechRight(TechRight.Departments))
                {
                    throw LogicTrace.Err("Нет права редактирования справочника \"Подразделения\".");
                }
                // An updated top-level row has no parent whose rights could be checked. Only
                // CARD_NAME may differ from the original, and the user needs department rights
                // over the whole classifier.
                if (Department.IsState(EntityStateEnum.Updated) && String.IsNullOrEmpty(Department.PARENT_DUE))
                {
                    if (IsModifiedExceptFields(Department, DepartmentOrig, new[] { "CARD_NAME" })
                        || !ContextUser.Rights.HasTechRightForAll(TechRight.Departments))
                    {
                        throw LogicTrace.Err("Нет права редактирования данного элемента справочника \"Подразделения\".");
                    }
                }
                else
                {
                    // Added, deleted and non-root rows are checked against the rights on their
                    // parent DUE.
                    if (!ContextUser.Rights.HasTechRightFor(TechRight.Departments, Department.PARENT_DUE))
                    {
                        throw LogicTrace.Err("Нет права редактирования данного элемента справочника \"Подразделения\".");
                    }
                }
            }
        }


        /// <summary>
        /// Ordered as field preparation, the base triggers, then validation, so the checks see the
        /// values that the preparation and triggers have set.
        /// </summary>
        public override void BeforeSave()
        {
            // Подготовка полей (... = supplyField)
            if (IsContact)
            {
                // A new contact defaults to IS_NODE 1, and an updated contact takes WEIGHT from
                // ISN_NODE when WEIGHT is null. Both happen before the dirty-field checks below.
                if (Department._State == EntityStateEnum.Added && Department["IS_NODE"] == null)
                    Department.IS_NODE = 1;
                if (Department._State == EntityStateEnum.Updated && Department["WEIGHT"] == null)
                    Department.WEIGHT = Department.ISN_NODE;
            }

            base.BeforeSave(); // Triggers

            // ISN_CONTACT is fixed once stored, so a row cannot switch between contact and
            // ordinary.
            ValidateValueNotChanged(Classif, "ISN_CONTACT", "Внутренний код контакта");

            if (Department.IsState(EntityStateEnum.Added, EntityStateEnum.Updated))
            {
                if (IsContact)
                {
                    // A contact row must be a root and belong to the card file "0.". A new contact
                    // with no DEPARTMENT_DUE is given "0.", and any other value is rejected.
                    if (Department.PARENT_DUE != null)
                        throw AppTrace.Err("Для элемента справочника \"Подразделения\" контакта не должно быть предка.");
                    if (Department._State == EntityStateEnum.Added && Department["DEPARTMENT_DUE"] == null)
                        Department.DEPARTMENT_DUE = "0.";
                    if (Department.DEPARTMENT_DUE != "0.")
                        throw AppTrace.Err("Неверное значение поля \"Внутренний код DUE картотеки\" для элемента справочника \"Подразделения\" контакта.");
                    // An update to a contact may change only WEIGHT; any other dirty field fails.
                    if (Department._State == EntityStateEnum.Updated && Department._DirtyFields.Except(new[] { "WEIGHT" }).Any())
                        throw AppTrace.Err("Запрещено редактировать элемента справочника \"Подразделения\" контакта.");
                    // Every dirty field outside the listed system and name fields must remain null
                    // on a contact.
                    foreach (var field in Department._DirtyFields.Except(new[] { "ISN_CONTACT", "DUE", "ISN_NODE", "ISN_ORGANIZ", "ISN_HIGH_NODE", "LAYER", "IS_NODE", "WEIGHT", "MAXDUE", "DELETED", "PROTECTED", "CLASSIF_NAME", "SURNAME", "DEPARTMENT_DUE" }))
                    {
                        if (Department[field] != null)
                            throw AppTrace.Err("Для элемента справочника \"Подразделения\" контакта не должен быть заполнен ряд полей.");
                    }
                }
                else
                {
                    // Установка значений по умолчанию
                    SetDefaultVal(Department, "CARD_FLAG", 0);
                    SetDefaultVal(Department, "POST_H", 0);
                    // A card file is its own card file: with CARD_FLAG 1 and DUE "0.12.",
                    // DEPARTMENT_DUE becomes "0.12.". Otherwise the value comes from the parent,
                    // so a non-card child of that row also gets "0.12.". The last argument is
                    // passed as true here and left out for the other defaults.
                    SetDefaultVal(Department, "DEPARTMENT_DUE", e => { if (e.CARD_FLAG == 1) e.DEPARTMENT_DUE = e.DUE; else if (Parent != null) e.DEPARTMENT_DUE = Parent.DEPARTMENT_DUE; }, true);
                    // Start and end dates are inherited from the parent when they are not set.
                    SetDefaultVal(Department, "START_DATE", e => { if (Parent != null) e.START_DATE = Parent.START_DATE; });
                    SetDefaultVal(Department, "END_DATE", e => { if (Parent != null) e.END_DATE = Parent.END_DATE; });
                    // Проверка на null
                    ValidateValueRequired(Department["CARD_FLAG"], "Картотека");
                    // Проверки значений по типам
                    ValidateValueEnum(Department.CARD_FLAG, "Картотека", null, 0, 1);
                    // A row with IS_NODE 1 cannot be a card file.
                    if (Department.IS_NODE == 1 && Department.CARD_FLAG == 1)
                        throw AppTrace.Err("Неверное значение поля \"Картотека\" для данного типа элемента.");
                    ValidateValueRequired(Department["DEPARTMENT_DUE"], "Внутренний код DUE картотеки");
                    // These two checks enforce the same rule as the default above, also when the
                    // caller supplies DEPARTMENT_DUE itself.
                    if (Department.CARD_FLAG == 1 && (string)Department["DEPARTMENT_DUE"] != Department.DUE)
                        throw AppTrace.Err("Для картотеки \"Внутренний код DUE картотеки\" должен совпадать с \"Внутренний код DUE\".");
                    if (Department.CARD_FLAG != 1 && (string)Department["DEPARTMENT_DUE"] != Parent.DEPARTMENT_DUE)
                        throw AppTrace.Err("Для не картотеки значение поля \"Внутренний код DUE картотеки\" должно совпадать со значением на предке.");
                    if (Department.CARD_FLAG == 1)
                    {
                        ValidateValueRequired(Department.CARD_NAME, "Наименование картотеки");
                    }
                    // The root "0." skips the head flag and date checks.
                    if (Department.DUE != "0.")
                    {
                        // POST_H is required only when the edit touches it; the range check after
                        // it runs either way.
                        if (IsFieldModified(Department, DepartmentOrig, "POST_H"))
                        {
                            ValidateValueRequired(Department["POST_H"], "Начальник");
                        }
                        ValidateValueEnum(Department.POST_H, "Начальник", null, 0, 1);
                        // The head flag is rejected on rows with IS_NODE 0.
                        if (Department.IS_NODE == 0 && Department.POST_H == 1)
                            throw AppTrace.Err("Неверное значение поля \"Начальник\" для данного типа элемента.");
                        ValidateDateHasNoTimeInfo(Department.START_DATE, "Дата начала действия");
                        ValidateDateHasNoTimeInfo(Department.END_DATE, "Дата окончания действия");
                        // The start/end order is checked only while DELETED is 0.
                        if (Department.DELETED == 0
                            && Department.START_DATE != null && Department.END_DATE != null && Department.START_DATE > Department.END_DATE)
                            throw AppTrace.Err("Неверно заданы даты начала/окончания действия.");
                    }

                    // The linked organization is validated twice with different kind arguments,
                    // once against IS_NODE 0 and once against CARD_FLAG 1.
                    ValidateValueRequiredAndExistsByKind(Department.DUE_LINK_ORGANIZ, "Связанная организация", null, false, true, Department.IS_NODE, 0);
                    ValidateValueRequiredAndExistsByKind(Department.DUE_LINK_ORGANIZ, "Связанная организация", null, false, true, Department.CARD_FLAG, 1);

                    // ORDER_NUM has no meaning without a cabinet, so it is cleared.
                    if (!Department.ISN_CABINET.HasValue && Department.ORDER_NUM.HasValue)
                        Department.ORDER_NUM = null;
                    // The cabinet must resolve, must point to a department, and that department
                    // must be in the same card file as this row.
                    if (Department._State != EntityStateEnum.Deleted && Department.ISN_CABINET.HasValue)
                    {
                        if (Cabinet == null)
                        {
                            throw AppTrace.Err("Неверно задана ссылка на кабинет.");
                        }
                        var dep = TIL.GetEntity<DEPARTMENT_Entity>(Cabinet.DEPARTMENT_Ref) ?? Cabinet.DEPARTMENT_Ref.Entity;
                        if (dep == null)
                        {
                            throw AppTrace.Err("Кабинет, в который входит ДЛ, не имеет ссылки на подразделение.");
                        }
                        if (Department.DEPARTMENT_DUE != dep.DEPARTMENT_DUE)
                        {
                            throw LogicTrace.Err("Кабинет и входящее в него ДЛ должны относиться к одной картотеке.");
                        }
                    }
                }
            }
            // Changing CARD_FLAG or DEPARTMENT_DUE is allowed only when no other kindred row with
            // a different DUE is being saved in the same batch.
            if (Department._State == EntityStateEnum.Updated && IsFieldModified(Department, "CARD_FLAG", "DEPARTMENT_DUE") && KindredsInTIL.Any(e => e.DUE != Department.DUE))
            {
                throw AppTrace.Err("При изменении картотеки запрещено менять одновременно несколько элементов.");
            }
        }


        /// <summary>
        /// For contacts, empty CLASSIF_NAME and SURNAME receive a placeholder text so that the
        /// required-field checks pass.
        /// </summary>
        protected override void Validate_CLASSIF_NAME()
        {
            if (IsContact)
            {
                if (String.IsNullOrEmpty((string)Department["CLASSIF_NAME"]))
                    Department.CLASSIF_NAME = "вычисляется триггером";
                if (String.IsNullOrEmpty((string)Department["SURNAME"]))
                    Department.SURNAME = "вычисляется триггером";
            }
            else
            {
                ValidateValueRequiredAndExistsByKind(Department.SURNAME, "Фамилия", null, true, false, Department.IS_NODE, 1);
                ValidateValueRequiredAndExistsByKind(Department.DUTY, "Должность", null, true, false, Department.IS_NODE, 1);
                // For IS_NODE 1 rows, CLASSIF_NAME is rebuilt by
                // DEPARTMENT_Helper.OfficialClassifName and assigned only when it differs, so an
                // unchanged name does not mark the field dirty.
                if (Department.IS_NODE == 1)
                {
                    var newCLASSIF_NAME = DEPARTMENT_Helper.OfficialClassifName(Department);
                    if (Department.CLASSIF_NAME != newCLASSIF_NAME)
                        Department.CLASSIF_NAME = newCLASSIF_NAME;
                }
            }
            // The root row "0." skips the base name validation.
            if (Department.DUE != "0.")
            {
                base.Validate_CLASSIF_NAME();
            }
        }


        /// <summary>
        /// Uniqueness is checked here rather than in CheckUnique_CLASSIF_NAME_BeforeSave, which is
        /// emptied below.
        /// </summary>
        public override void Save()
        {
            // Проверка на уникальность '@' полей
            CheckUnique_CLASSIF_NAME();
            // A linked organization may belong to at most one department. The search runs for new
            // rows and for updates that change the link; for existing rows it adds a '^'-prefixed
            // criterion built from the row's DUE.
            if (!string.IsNullOrEmpty(Department.DUE_LINK_ORGANIZ))
            {
                if (Department._State == EntityStateEnum.Added
                    || Department._State == EntityStateEnum.Updated && IsFieldModified(Department, DepartmentOrig, "DUE_LINK_ORGANIZ"))
                {
                    var q = new Query<DEPARTMENT_Entity>(LoadMode.Full);
                    q.SetCriterion(e => e.DUE_LINK_ORGANIZ, Department.DUE_LINK_ORGANIZ);
                    if (Department._State != EntityStateEnum.Added)
                    {
                        q.SetCriterion(e => e.DUE, (@"^" + Department.DUE));
                    }
                    var department = q.Search().FirstOrDefault();
                    if (department != null)
                    {
                        throw AppTrace.Err("Для ссылки выбрана организация, на которую уже ссылается подразделение {0}.", department.CLASSIF_NAME);
                    }
                }
            }

            // Cabinet changes on updated rows run stored commands before the base save. Clearing
            // the cabinet goes through DELETE_CLASSIF, and moving between cabinets goes through
            // DEP_MOVE_TO_CABINET.
            if (Department._State == EntityStateEnum.Updated && IsFieldModified(Department, "ISN_CABINET"))
            {

                // The rule's ClearCabinet flag selects the aDirect mode passed to DELETE_CLASSIF.
                var rule = GetRule<DepartmentCabinet_TRule>(Department);
                if (DepartmentOrig.ISN_CABINET.HasValue)
                {
                    if (!Department.ISN_CABINET.HasValue)
                    {
                        var args = new CmdArguments
                        {
                            {"aTable", "DEPARTMENT_LIST"},
                            {"aIsn_Node", Department.DUE},
                            {"aDirect", rule.ClearCabinet ? "%DUE%clear%" : "%DUE%"},
                            {"aAnswer", null},
                            {"aText", null},
                        };
                        WorkContext.Current.Head.Execute("DELETE_CLASSIF", args);

                        // The command reports success through aAnswer, which must contain
                        // "del_pfysic". Otherwise an exception is thrown carrying the answer and
                        // text in its Data.
                        if (((string)args["aAnswer"]).IndexOf("del_pfysic") == -1)
                        {
                            var exception = AppTrace.Err("При удалении ДЛ из кабинета возникла ошибка");
                            exception.Data.Add("ErrorKind", "DeleteClassif");
                            exception.Data.Add("Answer", args["aAnswer"]);
                            exception.Data.Add("Text", args["aText"]);
                            throw exception;
                        }
                    }
                }
                // A move happens only when the rule requests it and both the old and new cabinet
                // are set.
                if (rule.MoveCabinet && DepartmentOrig.ISN_CABINET.HasValue && Department.ISN_CABINET.HasValue)
                {
                    // A temporary key from the batch is replaced with its fixed value so the
                    // command receives a real cabinet key.
                    if (TIL.SequenceMap.IsTemp(Department.ISN_CABINET))
                    {
                        Department.ISN_CABINET = TIL.SequenceMap.GetFixed(Department.ISN_CABINET);
                    }

                    var dref = Department.Ref;
                    // Any other MoveCabinet rule in TIL for a different object fails the save, so
                    // only one official is moved per batch.
                    if (TIL.OfType<DepartmentCabinet_TRule>().Any(r => r.MoveCabinet && !dref.SameAs(r.ObjectRef)))
                    {
                        throw AppTrace.Err("Переносить из кабинета в кабинет с документами можно по одному ДЛ.");
                    }

                    var args = new CmdArguments
                    {
                        {"a_due", Department.DUE},
                        {"a_isn_cabinet", Department.ISN_CABINET},
                    };
                    WorkContext.Current.Head.Execute("DEP_MOVE_TO_CABINET", args);
                }
            }

            // When CARD_FLAG changes, users whose USERCARD.DUE equals the old card file are
            // collected for AfterSave. Turning the card flag off also runs
            // DEPARTMENT_DELETE_CARD_BEFORE before the base save.
            if (Department.IsState(EntityStateEnum.Updated) && IsFieldModified(Department, DepartmentOrig, "CARD_FLAG"))
            {
                var q = new Query<USER_CL_Entity>(LoadMode.Basic);
                q.SA.AppendCriterion("USERCARD.DUE", DepartmentOrig.DEPARTMENT_DUE);
                updatedUsers = q.Search().Select(e => (USER_CL_Ref)e.Ref);
                if (Department.CARD_FLAG != 1)
                    WorkContext.Current.Head.Execute("DEPARTMENT_DELETE_CARD_BEFORE", new CmdArguments { { "due", Classif.DUE }, { "isn_node", Classif.ISN_NODE }, { "department_isn", Department.CARD_Ref.Entity.ISN_NODE } });
            }

            base.Save();
        }


        /// <summary>
        /// Card-file commands run after the row is stored, and every affected row is then
        /// registered as changed.
        /// </summary>
        public override void AfterSave()
        {
            // This repeats the condition from Save, which is what guarantees updatedUsers was set
            // there.
            if (Department.IsState(EntityStateEnum.Updated) && IsFieldModified(Department, DepartmentOrig, "CARD_FLAG"))
            {
                if (Department.CARD_FLAG == 1)
                {
                    // For a new card file, the departments matched by the two DUE-based criteria
                    // are fetched before DEPARTMENT_CREATE_CARD runs, then registered as changed.
                    var q = new Query<DEPARTMENT_Entity>(LoadMode.Basic);
                    q.SetCriterion(e => e.DUE, "^" + Classif.DUE + "%");
                    q.SA.AppendCriterion("CABINET.DUE", Classif.DUE + "%");
                    var departments = q.Search();

                    WorkContext.Current.Head.Execute("DEPARTMENT_CREATE_CARD", new CmdArguments { { "due", Classif.DUE }, {"department_due", DepartmentOrig.DEPARTMENT_DUE } });
                    foreach (var dep in departments)
                        EntityHelper.RegisterChanged(dep.Ref);
                }
                else
                {
					// For a removed card file, document groups whose defaults ISN_CARD_REG_W or
					// CARD_ISN_W hold this row's ISN_NODE are fetched before
					// DEPARTMENT_DELETE_CARD runs. Union removes duplicates between the two
					// results.
					var q3 = new Query<DOCGROUP_CL_Entity>(LoadMode.Basic);
					q3.SA.AppendCriterion("DOC_DEFAULT_VALUE.VALUE", Department.ISN_NODE.ToString());
					q3.SA.AppendCriterion("DOC_DEFAULT_VALUE.DEFAULT_ID", "ISN_CARD_REG_W");
					var card_isn_reg_w_dgs = q3.Search();

					var q4 = new Query<DOCGROUP_CL_Entity>(LoadMode.Basic);
					q4.SA.AppendCriterion("DOC_DEFAULT_VALUE.VALUE", Department.ISN_NODE.ToString());
					q4.SA.AppendCriterion("DOC_DEFAULT_VALUE.DEFAULT_ID", "CARD_ISN_W");
					var card_isn_w_dgs = q4.Search();

					WorkContext.Current.Head.Execute("DEPARTMENT_DELETE_CARD", new CmdArguments { { "due", Classif.DUE }, { "isn_node", Classif.ISN_NODE }, { "department_isn", Department.CARD_Ref.Entity.ISN_NODE } });
					foreach (var dep in card_isn_reg_w_dgs.Union(card_isn_w_dgs))
						EntityHelper.RegisterChanged(dep.Ref);
                }

                // Rows under this DUE that still carry the old DEPARTMENT_DUE are fetched before
                // DEPARTMENT_UpdateChildren_Card receives the old and new values, and are then
                // registered as changed.
                var q2 = new Query<DEPARTMENT_Entity>(LoadMode.Basic);
                q2.SetCriterion(e => e.DUE, Classif.DUE + "%");
                q2.SetCriterion(e => e.DEPARTMENT_DUE, DepartmentOrig.DEPARTMENT_DUE);
                var updatedDepartments = q2.Search();

                WorkContext.Current.Head.Execute("DEPARTMENT_UpdateChildren_Card", new CmdArguments { { "due", Classif.DUE }, { "department_due_old", DepartmentOrig.DEPARTMENT_DUE }, { "department_due_new", Department.DEPARTMENT_DUE } });
                foreach (var dep in updatedDepartments)
                    EntityHelper.RegisterChanged(dep.Ref);

                foreach (var user in updatedUsers)
                    EntityHelper.RegisterChanged(user);
            }

            base.AfterSave();

            // These checks run after base.AfterSave, so a failure here throws after the row has
            // been written. A contact ISN may appear on only one department row, and the search
            // adds a '^'-prefixed DUE criterion.
            if (IsContact) {
                var q = new Query<DEPARTMENT_Entity>(LoadMode.DataOnly);
                q.SetCriterion(d => d.ISN_CONTACT, Department.ISN_CONTACT.ToString());
                q.SetCriterion(e => e.DUE, (@"^" + Department.DUE));
                q.Search();
                if (q.SA.TotalRecords > 0)
                {
                    throw LogicTrace.Err("Такой ДЛ-контакт уже существует.");
                }
            }
            else {

                // Only one row per parent may have POST_H set to 1. The search filters on the
                // parent's ISN_NODE as ISN_HIGH_NODE.
                if (Department.POST_H == 1 && Department.PARENT_DUE != null)
                {
                    var q = new Query<DEPARTMENT_Entity>(LoadMode.DataOnly);
                    q.SetCriterion(d => d.ISN_HIGH_NODE, Parent.ISN_NODE);
                    q.SetCriterion(d => d.POST_H, 1);
                    q.SetCriterion(e => e.DUE, (@"^" + Department.DUE));
                    q.Search();
                    if (q.SA.TotalRecords > 0)
                    {
                        throw LogicTrace.Err("В подразделении сохраняемого ДЛ уже есть ДЛ с выставленным флагом \"Начальник\".");
                    }
                }

                // The linked organization cannot be changed on a department that a SEV rule refers
                // to through DUE_DEP.
                if (Department.IsState(EntityStateEnum.Updated) && IsFieldModified(Department, "DUE_LINK_ORGANIZ"))
                {
                    var q = new Query<SEV_RULE_Entity>(LoadMode.DataOnly);
                    q.SetCriterion(d => d.DUE_DEP, Department.DUE);
                    q.Search();
                    if (q.SA.TotalRecords > 0)
                    {
                        throw LogicTrace.Err("Нельзя менять поле \"Связанная организация\" в подразделении, которое используется в правиле СЭВ.");
                    }
                }
            }
            // The cached linked-department list is dropped whenever a link appears, changes or
            // goes away: on update when the value differs, on add when it is set, and on delete
            // when the original had one.
            if ((Department._State == EntityStateEnum.Updated && Department.DUE_LINK_ORGANIZ != DepartmentOrig.DUE_LINK_ORGANIZ) ||
                (Department._State == EntityStateEnum.Added && Department.DUE_LINK_ORGANIZ != null) ||
                (Department._State == EntityStateEnum.Deleted && DepartmentOrig.DUE_LINK_ORGANIZ != null))
            {
                WorkContext.Current.Cache["ClassifHelper-LinkedDepartmentList"] = null;
            }
        }

        /// <summary>
        /// Card names must be unique among rows with CARD_FLAG 1. The check runs for new rows and
        /// for updates that change CARD_NAME, and for existing rows it adds a '^'-prefixed DUE
        /// criterion.
        /// </summary>
        protected override void CheckUnique_CLASSIF_NAME()
        {
            if (Department.CARD_FLAG == 1)
            {
                if (Department._State == EntityStateEnum.Added || Department._State == EntityStateEnum.Updated && IsFieldModified(Department, "CARD_NAME"))
                {
                    var query = new Query<DEPARTMENT_Entity>(LoadMode.DataOnly);
                    query.SetCriterion(e => e.CARD_FLAG, 1);
                    if (Department._State != EntityStateEnum.Added)
                    {
                        query.SetCriterion(e => e.DUE, (@"^" + Department.DUE));
                    }
                    query.TextCriterion(e => e.CARD_NAME, Department.CARD_NAME, true);
                    query.Search();
                    if (query.SA.TotalRecords > 0)
                    {
                        throw AppTrace.Err("Картотека с таким наименованием уже существует.");
                    }
                }
            }

            // CODE must be unique among rows sharing the same parent ISN_NODE; root rows and empty
            // codes are not checked.
            if (!String.IsNullOrEmpty(Department.CODE) && Department.PARENT_DUE != null)
            {
                var q = new Query<DEPARTMENT_Entity>(LoadMode.DataOnly);
                q.SetCriterion(d => d.ISN_HIGH_NODE, Parent.ISN_NODE);
                q.SetCriterion(d => d.CODE, Department.CODE);
                if (Department._State != EntityStateEnum.Added)
                {
                    q.SetCriterion(e => e.DUE, (@"^" + Department.DUE));
                }
                q.Search();
                if (q.SA.TotalRecords > 0)
                {
                    throw LogicTrace.Err("Значение поля \"Код\" не уникально в рамках вершины.");
                }
            }
        }

        /// <summary>
        /// Left empty so that no uniqueness check runs in the BeforeSave stage.
        /// </summary>
        protected override void CheckUnique_CLASSIF_NAME_BeforeSave()
        {
        }

        /// <summary>
        /// While DELETED is 0, the row's period must lie inside the parent's. A null child start
        /// counts as unbounded, so it fails when the parent has a start date; the same holds for a
        /// null child end when the parent has an end date.
        /// </summary>
        protected override void ValidateParentsCompatibility(DEPARTMENT_Entity parent)
        {
            base.ValidateParentsCompatibility(parent);
            if (parent != null && Department.DELETED == 0)
            {
                if ((parent.START_DATE != null && (parent.START_DATE > Department.START_DATE || Department.START_DATE == null))
                    || (parent.END_DATE != null && (Department.END_DATE > parent.END_DATE || Department.END_DATE == null)))
                {
                    throw LogicTrace.Err("Период существования элемента выходит за границы существования родительской вершины.");
                }
            }
        }

        /// <summary>
        /// For IS_NODE 0 rows with a date set and changed, the TestDepartmentDates query checks the
        /// stored children against the new period, and any count above zero fails.
        /// </summary>
        protected override void ValidateChildrensCompatibility()
        {
            base.ValidateChildrensCompatibility();
            if (Department.IS_NODE == 0 && Department.DELETED == 0)
            {
                if (Department.START_DATE != null || Department.END_DATE != null)
                {
                    if (IsFieldModified(Department, "START_DATE", "END_DATE"))
                    {
                        var args = new CmdArguments { { "due", Department.DUE }, { "date1", Department.START_DATE }, { "date2", Department.END_DATE } };
                        var testDate = WorkContext.Current.Head.FetchScalar("TestDepartmentDates", args);
                        if (Convert.ToInt32(testDate) > 0)
                        {
                            throw LogicTrace.Err("Период дочерних элементов выходит за границы существования сохраняемой вершины.");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Children already in the batch get their dates adjusted in memory before saving. With the
        /// cascade rule, both dates are copied; otherwise they are only clamped into the parent's
        /// period.
        /// </summary>
        protected override void CascadeUpdateChildrenBeforeSave()
        {
            base.CascadeUpdateChildrenBeforeSave();
            if (!Classif.IsState(EntityStateEnum.Added, EntityStateEnum.Updated))
                return;
            var updateRule = GetRule<DepartmentCascade_TRule>(Department);
            var cascadeDates = updateRule.CascadeUpdate_Dates;
            if (cascadeDates || IsFieldModified(Department, "START_DATE", "END_DATE"))
            {
                foreach (DEPARTMENT_Entity child in ChildrenInTIL)
                {
                    if (cascadeDates)
                    {
                        child.START_DATE = Department.START_DATE;
                        child.END_DATE = Department.END_DATE;
                    }
                    else
                    {
                        // For example, with a parent period of day 5 to day 9, a child starting on
                        // day 3 moves to day 5. A child with no end date gets day 9, and a child
                        // ending on day 7 is left unchanged.
                        if (Department.START_DATE != null && (child.START_DATE == null || child.START_DATE < Department.START_DATE))
                            child.START_DATE = Department.START_DATE;

                        if (Department.END_DATE != null && (child.END_DATE == null || child.END_DATE > Department.END_DATE))
                            child.END_DATE = Department.END_DATE;
                    }
                }
            }
        }

        /// <summary>
        /// Stored children are updated by DEPARTMENT_UpdateChildren_Dates. simpleupdate is 1 when
        /// the cascade rule copies dates and 0 when they are only clamped.
        /// </summary>
        protected override bool CascadeUpdateChildrenAfterSave()
        {
            var result = base.CascadeUpdateChildrenAfterSave();
            if (!Classif.IsState(EntityStateEnum.Added, EntityStateEnum.Updated))
                return result;
            var cascadeDates = GetRule<DepartmentCascade_TRule>(Department).CascadeUpdate_Dates;
            if (cascadeDates || IsFieldModified(Department, "START_DATE", "END_DATE"))
            {
                var args = new CmdArguments { { "due", Classif.DUE }, { "simpleupdate", cascadeDates ? 1 : 0 } };
                WorkContext.Current.Head.Execute("DEPARTMENT_UpdateChildren_Dates", args);
                // Returning true reports that children were updated, in addition to whatever the
                // base method returned.
                result = true;
            }
            return result;
        }

    }
}
