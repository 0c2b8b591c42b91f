/*
 * Enforces the save rules for document group entries: rights checks, field defaults and
 * validation, copying child rows from the parent when a group is inserted, upkeep of default-value
 * rows, and post-save uniqueness and cascade updates. BeforeSave, Save and AfterSave each call
 * their base first. BeforeSave calls AdjustDocDefaultValues and AdjustArDocgroup at fixed points
 * between inheriting and validating child lists. Shared state is limited to two lazily cached
 * flags that record whether registration records reference the group; AfterSave reads them.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Триггеры таблицы "Группы документов" (DOCGROUP_CL).
    /// </summary>
    internal class DOCGROUP_CL_TRIT : ClassifTreeTRIT<DOCGROUP_CL_Entity> {

        /// <summary>
        /// Caches whether any DOC_RC record references this group. It stays null until DocRcExists
        /// first runs, so the count query runs at most once per trigger instance.
        /// </summary>
        private bool? _docRcExists;
        /// <summary>
        /// Same cache for PRJ_RC records, filled by PrjRcExists.
        /// </summary>
        private bool? _prjRcExists;


        public DOCGROUP_CL_TRIT(DOCGROUP_CL_Entity entity, DOCGROUP_CL_Entity original) : base(entity, original) { }


        /// <summary>
        /// Alias for the base class's Classif, so the rest of the class reads in terms of the
        /// document group.
        /// </summary>
        private DOCGROUP_CL_Entity DocGroup =>
            Classif;

        /// <summary>
        /// Counts DOC_RC rows whose DUE_DOCGROUP equals this group's DUE with a count-only query,
        /// so no rows are loaded and only SA.TotalRecords is read. The answer is cached, so a later
        /// change of DUE within the same instance does not refresh it.
        /// </summary>
        private bool DocRcExists {
            get {

                if (!_docRcExists.HasValue) {

                    Query<DOC_RC_Entity> docRcEntityQuery = new Query<DOC_RC_Entity>(LoadMode.CountOnly);
                    docRcEntityQuery.SetCriterion(e => e.DUE_DOCGROUP, DocGroup.DUE);
                    EntityHelper.Search(docRcEntityQuery);

                    _docRcExists = docRcEntityQuery.SA.TotalRecords > 0;

                }

                return _docRcExists.Value;

            }
        }

        /// <summary>
        /// Same lookup as DocRcExists, but for PRJ_RC rows, cached in _prjRcExists.
        /// </summary>
        private bool PrjRcExists {
            get {

                if (!_prjRcExists.HasValue) {

                    Query<PRJ_RC_Entity> prjRcEntityQuery = new Query<PRJ_RC_Entity>(LoadMode.CountOnly);
                    prjRcEntityQuery.SetCriterion(e => e.DUE_DOCGROUP, DocGroup.DUE);
                    EntityHelper.Search(prjRcEntityQuery);

                    _prjRcExists = prjRcEntityQuery.SA.TotalRecords > 0;

                }

                return _prjRcExists.Value;

            }
        }


        protected override void VerifyRights() {

            base.VerifyRights();

            // File constraints are kept on the root group (DUE "0."), and changing them requires
            // the SystemParms right instead of the document group rights checked further down.
            if (DocGroup.DUE == "0." &&
                HasChanged(DocGroup.DG_FILE_CONSTRAINT_List) &&
                !ContextUser.Rights.HasTechRight(TechRight.SystemParms)) {
                throw LogicTrace.Err(@"Нет права редактирования справочника ""Системные параметры"".");
            }

            // Early return when the root is Invisible and every child except DG_FILE_CONSTRAINT
            // rows is also Invisible. An edit of the root's file constraints alone then needs only
            // the SystemParms check above, not the Docgroups rights.
            if (DocGroup.DUE == "0." &&
                DocGroup.IsState(EntityStateEnum.Invisible) &&
                !DocGroup.Children(true).Any(
                    e => !(e is DG_FILE_CONSTRAINT_Entity) && !e.IsState(EntityStateEnum.Invisible))) {

                return;

            }

            // The general Docgroups right is checked first, then the right scoped to PARENT_DUE,
            // so the node that holds the element decides whether it may be edited.
            if (!ContextUser.Rights.HasTechRight(TechRight.Docgroups)) {
                throw LogicTrace.Err(@"Нет права редактирования справочника ""Группы документов"".");
            }

            if (!ContextUser.Rights.HasTechRightFor(TechRight.Docgroups, DocGroup.PARENT_DUE)) {
                throw LogicTrace.Err(@"Нет права редактирования данного элемента справочника ""Группы документов"".");
            }

        }

        public override void BeforeSave() {

            base.BeforeSave();

            // Defaults to 0 when the template contains "{2}" or "{E}" and to 1 otherwise, including a null
            // or empty template. This matches the rule below that forbids uniqueness checking with
            // "{2}" or "{E}".
            EntityTRIT.SetDefaultVal(
                DocGroup, "TEST_UNIQ_FLAG",
                !string.IsNullOrEmpty(DocGroup.SHABLON) && (DocGroup.SHABLON.Contains("{2}") || DocGroup.SHABLON.Contains("{E}")) ? 0 : 1, false);

            EntityTRIT.SetDefaultVal(DocGroup, "PRJ_APPLY_EXEC_EDS", 0, false);
            EntityTRIT.SetDefaultVal(DocGroup, "E_DOCUMENT", 0, false);

            // These run after the defaults above, so a missing flag is filled before it is judged.
            // The enum checks then accept only 0 or 1 for each flag.
            EntityTRIT.ValidateValueRequired(DocGroup["TEST_UNIQ_FLAG"], @"Проверять уникальность", null);
            EntityTRIT.ValidateValueEnum(DocGroup.TEST_UNIQ_FLAG, @"Проверять уникальность", null, 0, 1);
            EntityTRIT.ValidateValueRequired(DocGroup["PRJ_APPLY_EXEC_EDS"], @"Применять ЭП для исполнителя проекта", null);
            EntityTRIT.ValidateValueEnum(DocGroup.PRJ_APPLY_EXEC_EDS, @"Применять ЭП для исполнителя проекта", null, 0, 1);
            EntityTRIT.ValidateValueRequired(DocGroup["E_DOCUMENT"], @"Электронный документ", null);
            EntityTRIT.ValidateValueEnum(DocGroup.E_DOCUMENT, @"Электронный документ", null, 0, 1);
            // Only the values 2, 3, 4 and 5 are accepted here.
            EntityTRIT.ValidateValueEnum(DocGroup.PROTECT_DEL_PRJ_STATUS, @"Запрет удаления РПКП со статуса", null, 2, 3, 4, 5);

            // A node (IS_NODE 1) needs a non-zero RC_TYPE and a non-empty SHABLON.
            if (DocGroup.IS_NODE == 1 && DocGroup.RC_TYPE == 0) {
                throw AppTrace.Err(@"Неверное значение поля ""Вид РК"" для данного типа элемента.");
            }
            if (DocGroup.IS_NODE == 1 &&
                string.IsNullOrEmpty(DocGroup.SHABLON)) {
                throw AppTrace.Err(@"Неверное значение поля ""Шаблон"" для данного типа элемента.");
            }
            // Placeholders in SHABLON are tied to RC_TYPE: "{4}" and "{5}" are allowed only with
            // RC_TYPE 3, "{G}" never with RC_TYPE 3, and "{6}" only with RC_TYPE 2. Example:
            // SHABLON "{1}-{4}" with RC_TYPE 1 fails here.
            if (!string.IsNullOrEmpty(DocGroup.SHABLON) &&
                DocGroup.RC_TYPE != 3 &&
                (DocGroup.SHABLON.Contains("{4}") || DocGroup.SHABLON.Contains("{5}"))) {
                throw AppTrace.Err(@"Значение поля ""Шаблон"" не соответствует значению поля ""Вид РК"".");
            }
            if (!string.IsNullOrEmpty(DocGroup.SHABLON) &&
                DocGroup.RC_TYPE == 3 &&
                (DocGroup.SHABLON.Contains("{G}"))) {
                throw AppTrace.Err(@"Значение поля ""Шаблон"" не соответствует значению поля ""Вид РК"".");
            }
            if (!string.IsNullOrEmpty(DocGroup.SHABLON) &&
                DocGroup.RC_TYPE != 2 &&
                DocGroup.SHABLON.Contains("{6}")) {
                throw AppTrace.Err(@"Значение поля ""Шаблон"" не соответствует значению поля ""Вид РК"".");
            }
            // PRJ_NUM_FLAG 1 is allowed only with RC_TYPE 3. PRJ_SHABLON is then required for
            // nodes with the flag, and it must be empty whenever the flag is not 1. A non-node
            // with the flag may therefore leave PRJ_SHABLON empty or fill it.
            if (DocGroup.RC_TYPE != 3 &&
                DocGroup.PRJ_NUM_FLAG == 1) {
                throw AppTrace.Err(@"Значение поля ""Разрешение создания РКПД"" не соответствует значению поля ""Вид РК"".");
            }
            if (DocGroup.IS_NODE == 1 &&
                DocGroup.PRJ_NUM_FLAG == 1 &&
                string.IsNullOrEmpty(DocGroup.PRJ_SHABLON)) {
                throw AppTrace.Err(@"Значение поля ""Шаблон номера проекта документа"" должно быть заполнено, если взведён флаг ""Разрешение создания РКПД"".");
            }
            if (DocGroup.PRJ_NUM_FLAG != 1 &&
                !string.IsNullOrEmpty(DocGroup.PRJ_SHABLON)) {
                throw AppTrace.Err(@"Значение поля ""Шаблон номера проекта документа"" должно быть пустым, если не взведён флаг ""Разрешение создания РКПД"".");
            }
            EntityTRIT.ValidateValueEnum(DocGroup.RES_PROLONGATION, @"Продление срока исполнения поручения", null, 0, 1);

            // Copy-number flags are cleared silently instead of rejected when the matching
            // template lacks "{@}" or is null. Example: SHABLON "{1}/{2}" with COPY_NUMBER_FLAG 1
            // saves with 0.
            if (DocGroup.COPY_NUMBER_FLAG == 1 && 
                (DocGroup.SHABLON == null || !DocGroup.SHABLON.Contains("{@}"))) {
                DocGroup.COPY_NUMBER_FLAG = 0;
            }
            if (DocGroup.COPY_NUMBER_FLAG_PRJ == 1 &&
                (DocGroup.PRJ_SHABLON == null || !DocGroup.PRJ_SHABLON.Contains("{@}"))) {
                DocGroup.COPY_NUMBER_FLAG_PRJ = 0;
            }
            // Raises an error when the flag is non-zero with a "{2}" or "{E}" template. The
            // default above yields 0 for such templates, so only an explicit non-zero value fails.
            if (DocGroup.TEST_UNIQ_FLAG != 0 && 
                !string.IsNullOrEmpty(DocGroup.SHABLON) &&
                (DocGroup.SHABLON.Contains("{2}") || DocGroup.SHABLON.Contains("{E}"))) {
                throw AppTrace.Err(@"Значение поля ""Проверять уникальность"" не соответствует полю ""Шаблон"".");
            }
            // INITIATIVE_RESOLUTION must be 0 on nodes whose RC_TYPE is not 3. Non-nodes are not
            // checked.
            if (DocGroup.IS_NODE == 1 &&
                DocGroup.RC_TYPE != 3 && 
                DocGroup.INITIATIVE_RESOLUTION != 0) {
                throw AppTrace.Err(@"Значение поля ""Флаг Инициативная резолюция"" не соответствует значению поля ""Вид РК"".");
            }

            // Each non-Invisible SHABLON_DETAIL row is passed to ValidateChildKeys together with
            // this group and the field names ISN_SHABLON_DETAIL and DUE.
            foreach (var ShablonDetail in DocGroup.SHABLON_DETAIL_List
                .Where(e => !e.IsState(EntityStateEnum.Invisible))) {
                ValidateChildKeys(DocGroup, ShablonDetail, @"Ограничения шаблонов номерообразования", "ISN_SHABLON_DETAIL", "DUE");
            }

            // Applies only to a new group whose parent is not the root "0.". Each parent
            // DOC_DEFAULT_VALUE row not marked Delete is copied (DEFAULT_ID and VALUE only),
            // unless the caller already inserted a row with that DEFAULT_ID. Example: parent A=1,
            // B=2 and new group inserting B=5 gives B=5 plus a copied A=1.
            if (DocGroup._State == EntityStateEnum.Insert && Parent != null && Parent.DUE != "0.") {
                // Materialised before the loop, so the duplicate check sees only rows present at
                // that moment and not the copies this loop adds.
                var insertedDocDefaultValues = DocGroup.DOC_DEFAULT_VALUE_List.Where(
                    e => e.IsState(EntityStateEnum.Insert)).ToArray();
                foreach (var parentDocDefaultValue in Parent.DOC_DEFAULT_VALUE_List.Where(e => !e.IsState(EntityStateEnum.Delete))) {
                    if (!insertedDocDefaultValues.Any(e => e.DEFAULT_ID == parentDocDefaultValue.DEFAULT_ID)) {
                        var docDefaultValue = EntityUpdateHelper.CreateEmpty<DOC_DEFAULT_VALUE_Entity>();
                        foreach (var valId in new[] { "DEFAULT_ID", "VALUE" })
                            docDefaultValue.SetVal(valId, parentDocDefaultValue[valId]);
                        DocGroup.DOC_DEFAULT_VALUE_List.Add(docDefaultValue);
                    }
                }
            }

            // Runs after inheritance, so it works on the copied rows, and before validation, so
            // rows it adds are validated as well.
            AdjustDocDefaultValues();

            foreach (var pDocDefaultValue in DocGroup.DOC_DEFAULT_VALUE_List.Where(e => !e.IsState(EntityStateEnum.Invisible))) {
                ValidateChildKeys(DocGroup, pDocDefaultValue, @"Правила заполнения реквизитов РК", null, "DUE");
            }

            // Same inheritance as for DOC_DEFAULT_VALUE, applied to the project default rows.
            if (DocGroup._State == EntityStateEnum.Insert && Parent != null && Parent.DUE != "0.") {
                var insertedPrjDefaultValues = DocGroup.PRJ_DEFAULT_VALUE_List.Where(
                    e => e.IsState(EntityStateEnum.Insert)).ToArray();
                foreach (var parentPrjDefaultValue in Parent.PRJ_DEFAULT_VALUE_List.Where(e => !e.IsState(EntityStateEnum.Delete))) {
                    if (!insertedPrjDefaultValues.Any(e => e.DEFAULT_ID == parentPrjDefaultValue.DEFAULT_ID)) {
                        var prjDefaultValue = EntityUpdateHelper.CreateEmpty<PRJ_DEFAULT_VALUE_Entity>();
                        foreach (var valId in new[] { "DEFAULT_ID", "VALUE" })
                            prjDefaultValue.SetVal(valId, parentPrjDefaultValue[valId]);
                        DocGroup.PRJ_DEFAULT_VALUE_List.Add(prjDefaultValue);
                    }
                }
            }

            foreach (var pPrjDefaultValue in DocGroup.PRJ_DEFAULT_VALUE_List.Where(e => !e.IsState(EntityStateEnum.Invisible))) {
                ValidateChildKeys(DocGroup, pPrjDefaultValue, @"Правила заполнения реквизитов РКПД", null, "DUE");
            }

            // When PRJ_NUM_FLAG is 0, every PRJ_DEFAULT_VALUE row not in Delete state is passed to
            // DiscardFromList by its DEFAULT_ID, rows just inherited included. The array is taken
            // first because the list changes inside the loop.
            if (DocGroup.PRJ_NUM_FLAG == 0) {

                var insertedPrjDVs = DocGroup.PRJ_DEFAULT_VALUE_List
                    .Where(e => e._State != EntityStateEnum.Delete).ToArray();

                foreach (var pdv in insertedPrjDVs) {
                    DocGroup.PRJ_DEFAULT_VALUE_List.DiscardFromList(e => e.DEFAULT_ID == pdv.DEFAULT_ID);
                }

            }

            // Unlike the default-value lists, AR_DOCGROUP rows are inherited under any parent,
            // root included. The match key is ISN_AR_DESCRIPT, and the descriptor, default value,
            // mandatory flag, tab order, positions and sizes are copied.
            if (DocGroup._State == EntityStateEnum.Insert && Parent != null) {
                var insertedAr_DocGroup = DocGroup.AR_DOCGROUP_List
                    .Where(e => e.IsState(EntityStateEnum.Insert)).ToArray();
                foreach (var parentAr_DocGroup in Parent.AR_DOCGROUP_List.Where(e => !e.IsState(EntityStateEnum.Delete))) {
                    if (!insertedAr_DocGroup.Any(e => e.ISN_AR_DESCRIPT == parentAr_DocGroup.ISN_AR_DESCRIPT)) {
                        var ar_DocGroup = EntityUpdateHelper.CreateEmpty<AR_DOCGROUP_Entity>();
                        foreach (var valId in new[] { "ISN_AR_DESCRIPT", "DEF_VALUE", "AR_MANDATORY", "TAB_ORDER", "LX_POS", "LY_POS", "RX_POS", "RY_POS", "L_HEIGHT", "L_WIDTH", "R_HEIGHT", "R_WIDTH" })
                            ar_DocGroup.SetVal(valId, parentAr_DocGroup[valId]);
                        DocGroup.AR_DOCGROUP_List.Add(ar_DocGroup);
                    }
                }
            }

            // May discard the BUF_CONTRACT row, including one just inherited, before the remaining
            // rows are validated.
            AdjustArDocgroup();

            foreach (var pAr_DocGroup in DocGroup.AR_DOCGROUP_List.Where(e => !e.IsState(EntityStateEnum.Invisible))) {
                ValidateChildKeys(DocGroup, pAr_DocGroup, @"Описание дополнительных реквизитов группы", "ISN_AR_DOCGROUP", "DUE");
            }

            // The five allowed file-constraint categories. The array is typed object[] so it can
            // be passed as the list of allowed values in the enum check further down.
            var categories = new object[] { "DOC_RC", "RESOLUTION", "REPLY", "PRJ_RC", "PRJ_VISA_SIGN" };

            // On insert, a DG_FILE_CONSTRAINT row is created for each category the group lacks.
            // ONE_FILE, MAX_SIZE and EXTENSIONS are copied from the parent's row of that category
            // when the parent has a non-zero ISN_NODE and such a row exists. Otherwise the new row
            // carries only its category.
            if (base.Entity._State == EntityStateEnum.Insert) {
                foreach (var category in categories.Select(a => (string)a))
                    if (!DocGroup.DG_FILE_CONSTRAINT_List.Any(e => e.CATEGORY == category)) {
                        var dgFileConstraint = EntityUpdateHelper.CreateEmpty<DG_FILE_CONSTRAINT_Entity>();
                        dgFileConstraint.CATEGORY = category;
                        if (Parent != null && Parent.ISN_NODE != 0L) {
                            var parentFileConstraint = Parent.DG_FILE_CONSTRAINT_List.FirstOrDefault(e => e.CATEGORY == category);
                            if (parentFileConstraint != null) {
                                dgFileConstraint.ONE_FILE = parentFileConstraint.ONE_FILE;
                                dgFileConstraint.MAX_SIZE = parentFileConstraint.MAX_SIZE;
                                dgFileConstraint.EXTENSIONS = parentFileConstraint.EXTENSIONS;
                            }
                        }
                        DocGroup.DG_FILE_CONSTRAINT_List.Add(dgFileConstraint);
                    }
            }
            // For each visible row, CATEGORY must be present, unchanged since creation and one of
            // the five categories. ONE_FILE defaults to 0 and must then be 0 or 1.
            foreach (var dgFileConstraint in DocGroup.DG_FILE_CONSTRAINT_List.Where(e => !e.IsState(EntityStateEnum.Invisible))) {
                ValidateChildKeys(DocGroup, dgFileConstraint, @"Ограничения на файлы", null, "DUE");
                EntityTRIT.ValidateValueRequired(dgFileConstraint["CATEGORY"], @"Категория", @"Ограничения на файлы");
                ValidateValueNotChanged(dgFileConstraint, "CATEGORY", @"Категория", @"Ограничения на файлы");
                EntityTRIT.ValidateValueEnum(dgFileConstraint.CATEGORY, @"Категория", @"Ограничения на файлы", categories);
                EntityTRIT.SetDefaultVal(dgFileConstraint, "ONE_FILE", 0, false);
                EntityTRIT.ValidateValueRequired(dgFileConstraint["ONE_FILE"], @"Для одного файла", @"Ограничения на файлы");
                EntityTRIT.ValidateValueEnum(dgFileConstraint.ONE_FILE, @"Для одного файла", @"Ограничения на файлы", 0, 1);
            }

        }

        /// <summary>
        /// Returns VALUE of the first row not marked Delete with this DEFAULT_ID. It returns null
        /// both when no such row exists and when the row's VALUE is null, so callers treat the two
        /// cases alike.
        /// </summary>
        private string GetDocDefaultValue(string id) {
            var docDefaultValue = DocGroup.DOC_DEFAULT_VALUE_List.FirstOrDefault(
                e => e._State != EntityStateEnum.Delete && e.DEFAULT_ID == id);
            return docDefaultValue?.VALUE;
        }

        /// <summary>
        /// Upsert by DEFAULT_ID among rows not marked Delete. A new row is added when none matches;
        /// otherwise VALUE is written only when it differs, so an equal value leaves the row
        /// untouched.
        /// </summary>
        private void SetDocDefaultValue(string id, string value) {
            var docDefaultValue = DocGroup.DOC_DEFAULT_VALUE_List.FirstOrDefault(
                e => e._State != EntityStateEnum.Delete && e.DEFAULT_ID == id);
            if (docDefaultValue == null) {
                docDefaultValue = EntityUpdateHelper.CreateEmpty<DOC_DEFAULT_VALUE_Entity>();
                docDefaultValue.DEFAULT_ID = id;
                docDefaultValue.VALUE = value;
                DocGroup.DOC_DEFAULT_VALUE_List.Add(docDefaultValue);
            } else {
                if (docDefaultValue.VALUE != value) {
                    docDefaultValue.VALUE = value;
                }
            }
        }

        /// <summary>
        /// Runs for inserted or modified groups, or for any group not being deleted whose default
        /// rows changed. Each step below reads the rows as left by the steps before it.
        /// </summary>
        protected void AdjustDocDefaultValues() {

            if (DocGroup.IsState(EntityStateEnum.Insert, EntityStateEnum.Modify) ||
                DocGroup._State != EntityStateEnum.Delete && HasChanged(DocGroup.DOC_DEFAULT_VALUE_List)) {

                // The current-registration card flag is set only when neither
                // ISN_CARD_REG_FORWARD_W nor ISN_CARD_REG_W has a value.
                if (GetDocDefaultValue("ISN_CARD_REG_FORWARD_W") == null &&
                    GetDocDefaultValue("ISN_CARD_REG_W") == null) {
                    SetDocDefaultValue("ISN_CARD_REG_CURR_W", "1");
                }

                if (GetDocDefaultValue("ISN_CABINET_REG_CURR_W") == null) {
                    SetDocDefaultValue("ISN_CABINET_REG_CURR_W", "1");
                }

                // RC_TYPE-driven flags are set only on insert or when RC_TYPE itself changed. An
                // ordinary edit therefore does not reapply them after a user has cleared them.
                if (DocGroup._State == EntityStateEnum.Insert ||
                    DocGroup._State == EntityStateEnum.Modify && IsFieldModified(DocGroup, "RC_TYPE")) {

                    switch (DocGroup.RC_TYPE) {

                        case 1:
                        case 2:
                            SetDocDefaultValue("CARD_WHO_W", "1");
                            break;
                        case 3:
                            SetDocDefaultValue("CARD_SIGN_W", "1");
                            SetDocDefaultValue("CARD_EXEC_W", "1");
                            break;

                    }
                }

                // SPECIMEN is discarded for groups with E_DOCUMENT 1. Otherwise it is set to "1"
                // unless a non-deleted row already holds a non-empty value, so a row with an empty
                // value is overwritten with "1".
                if (DocGroup.E_DOCUMENT == 1) {
                    DocGroup.DOC_DEFAULT_VALUE_List.DiscardFromList(e => e.DEFAULT_ID == "SPECIMEN");
                } else if (
                    !DocGroup.DOC_DEFAULT_VALUE_List.Any(
                        e => e._State != EntityStateEnum.Delete && e.DEFAULT_ID == "SPECIMEN" && !string.IsNullOrEmpty(e.VALUE))) {
                    SetDocDefaultValue("SPECIMEN", "1");
                }

                // For groups with E_DOCUMENT 1, the JOURNAL_ISN_LIST and JOURNAL_PARM rows are
                // discarded.
                if (DocGroup.E_DOCUMENT == 1) {
                    DocGroup.DOC_DEFAULT_VALUE_List.DiscardFromList(
                        e => e.DEFAULT_ID == "JOURNAL_ISN_LIST");
                    DocGroup.DOC_DEFAULT_VALUE_List.DiscardFromList(
                        e => e.DEFAULT_ID == "JOURNAL_PARM");
                }
                // Runs only when JOURNAL_ISN_NOMENC parses as a long. If the referenced
                // nomenclature entry has E_DOCUMENT 1, the parameter becomes "4". Otherwise it
                // becomes "1" for a group with E_DOCUMENT 1. For other groups an existing "0" or
                // "1" is kept and anything else, a missing value included, becomes "0". Example:
                // group 0, entry 0 and parameter "2" give "0".
                if (long.TryParse(GetDocDefaultValue("JOURNAL_ISN_NOMENC"), out long isnNomenc)) {
                    var nomenc = new NOMENKL_CL_Ref(isnNomenc).Entity;
                    if (DocGroup.E_DOCUMENT == 1) {
                        if (nomenc.E_DOCUMENT == 1) {
                            SetDocDefaultValue("JOURNAL_NOMENC_PARM", "4");
                        } else {
                            SetDocDefaultValue("JOURNAL_NOMENC_PARM", "1");
                        }
                    } else {
                        if (nomenc.E_DOCUMENT == 1) {
                            SetDocDefaultValue("JOURNAL_NOMENC_PARM", "4");
                        } else {
                            var value = GetDocDefaultValue("JOURNAL_NOMENC_PARM");
                            if (value != "0" && value != "1") {
                                SetDocDefaultValue("JOURNAL_NOMENC_PARM", "0");
                            }
                        }
                    }
                }

                // Same cleanup for the _W journal keys when the group has E_DOCUMENT 1.
                if (DocGroup.E_DOCUMENT == 1) {
                    DocGroup.DOC_DEFAULT_VALUE_List.DiscardFromList(
                        e => e.DEFAULT_ID == "JOURNAL_ISN_LIST_W");
                    DocGroup.DOC_DEFAULT_VALUE_List.DiscardFromList(
                        e => e.DEFAULT_ID == "JOURNAL_FROM_WHO_W");
                    DocGroup.DOC_DEFAULT_VALUE_List.DiscardFromList(
                        e => e.DEFAULT_ID == "JOURNAL_FROM_FORWARD_W");
                    DocGroup.DOC_DEFAULT_VALUE_List.DiscardFromList(
                        e => e.DEFAULT_ID == "JOURNAL_PARM_W");
                    DocGroup.DOC_DEFAULT_VALUE_List.DiscardFromList(
                        e => e.DEFAULT_ID == "JOURNAL_WHO_EMPTY_W");
                    DocGroup.DOC_DEFAULT_VALUE_List.DiscardFromList(
                        e => e.DEFAULT_ID == "JOURNAL_WHO_REDIRECTION_W");
                    DocGroup.DOC_DEFAULT_VALUE_List.DiscardFromList(
                        e => e.DEFAULT_ID == "JOURNAL_WHERE_REDIRECTION_W");
                }
                // Same derivation as for JOURNAL_NOMENC_PARM, driven by JOURNAL_ISN_NOMENC_W and
                // writing JOURNAL_NOMENC_PARM_W.
                if (long.TryParse(GetDocDefaultValue("JOURNAL_ISN_NOMENC_W"), out long isnNomencW)) {
                    var nomencW = new NOMENKL_CL_Ref(isnNomencW).Entity;
                    if (DocGroup.E_DOCUMENT == 1) {
                        if (nomencW.E_DOCUMENT == 1) {
                            SetDocDefaultValue("JOURNAL_NOMENC_PARM_W", "4");
                        } else {
                            SetDocDefaultValue("JOURNAL_NOMENC_PARM_W", "1");
                        }
                    } else {
                        if (nomencW.E_DOCUMENT == 1) {
                            SetDocDefaultValue("JOURNAL_NOMENC_PARM_W", "4");
                        } else {
                            var value = GetDocDefaultValue("JOURNAL_NOMENC_PARM_W");
                            if (value != "0" && value != "1") {
                                SetDocDefaultValue("JOURNAL_NOMENC_PARM_W", "0");
                            }
                        }
                    }
                }

                // SEND_DEP_PARM is normalised only when SEND_ISN_LIST_DEP parses as a long and
                // SEND_MARKSEND is "1". Groups with E_DOCUMENT 1 accept "1" or "4", and other
                // groups accept "0", "1" or "2". Any other value becomes "1".
                if (long.TryParse(GetDocDefaultValue("SEND_ISN_LIST_DEP"), out long isnListSendDep)) {
                    if (GetDocDefaultValue("SEND_MARKSEND") == "1") {
                        if (DocGroup.E_DOCUMENT == 1) {
                            var value = GetDocDefaultValue("SEND_DEP_PARM");
                            if (value != "1" && value != "4") {
                                SetDocDefaultValue("SEND_DEP_PARM", "1");
                            }
                        } else {
                            var value = GetDocDefaultValue("SEND_DEP_PARM");
                            if (value != "0" && value != "1" && value != "2") {
                                SetDocDefaultValue("SEND_DEP_PARM", "1");
                            }
                        }
                    }
                }

                // Each template placeholder sets its matching flag to "1": "{4}" sets DOCSIGN_M,
                // "{5}" sets ISN_PERSON_EXE_M and "{G}" sets DOCWHO_M. Nothing here clears these
                // flags when the placeholder is removed.
                if (DocGroup.SHABLON != null && DocGroup.SHABLON.Contains("{4}")) {
                    SetDocDefaultValue("DOCSIGN_M", "1");
                }
                if (DocGroup.SHABLON != null && DocGroup.SHABLON.Contains("{5}")) {
                    SetDocDefaultValue("ISN_PERSON_EXE_M", "1");
                }
                if (DocGroup.SHABLON != null && DocGroup.SHABLON.Contains("{G}")) {
                    SetDocDefaultValue("DOCWHO_M", "1");
                }
            }
        }

        /// <summary>
        /// Applies only when RC_TYPE is not 3 and the group is inserted, has RC_TYPE modified, or
        /// is Invisible with inserted or modified AR rows. It then looks up the AR_DESCRIPT whose
        /// API_NAME is BUF_CONTRACT and discards the group's AR row for it. If no such descriptor
        /// exists, nothing changes.
        /// </summary>
        protected void AdjustArDocgroup() {

            if (DocGroup.RC_TYPE != 3) {
                if (
                    DocGroup._State == EntityStateEnum.Insert ||
                    DocGroup._State == EntityStateEnum.Modify && IsFieldModified(DocGroup, "RC_TYPE") ||
                    DocGroup._State == EntityStateEnum.Invisible &&
                    DocGroup.AR_DOCGROUP_List.Any(ar => ar.IsState(EntityStateEnum.Insert, EntityStateEnum.Modify))
                ) {
                    {
                        var query = new Query<AR_DESCRIPT_Entity>();
                        query.SetCriterion(e => e.API_NAME, "BUF_CONTRACT");
                        var ar_desc = EntityHelper.Search(query).FirstOrDefault();
                        if (ar_desc != null) {
                            DocGroup.AR_DOCGROUP_List.DiscardFromList(e => e.ISN_AR_DESCRIPT == ar_desc.ISN_AR_DESCRIPT);
                        }
                    }
                }
            }
        }

        public override void Save() {
            base.Save();

            // Runs after the base save, using the group's DUE, unless the group is being deleted.
            // An Invisible group runs it only when its default-value rows changed.
            if (DocGroup._State != EntityStateEnum.Delete && (DocGroup._State != EntityStateEnum.Invisible || HasChanged(DocGroup.DOC_DEFAULT_VALUE_List))) {
                var args = new CmdArguments {
                    { "DUE", Classif.DUE } };
                WorkContext.Current.Head.Execute("DOC_DEFAULT_VALUE_Purge", args);
            }
        }

        public override void AfterSave() {

            base.AfterSave();

            // Checked after the save. It counts groups under the parent's ISN_NODE with the same
            // CODE, adding a DUE criterion formed by prefixing "^" to this group's DUE. Any hit
            // throws. An empty CODE or a null PARENT_DUE skips the check.
            if (!string.IsNullOrEmpty(DocGroup.CODE) && DocGroup.PARENT_DUE != null) {
                var q = new Query<DOCGROUP_CL_Entity>(LoadMode.CountOnly);
                q.SetCriterion(d => d.ISN_HIGH_NODE, Parent.ISN_NODE);
                q.SetCriterion(d => d.CODE, DocGroup.CODE);
                q.SetCriterion(e => e.DUE, "^" + DocGroup.DUE);
                EntityHelper.Search(q);
                if (q.SA.TotalRecords > 0) {
                    throw LogicTrace.Err(@"Значение поля ""Код"" не уникально в рамках вершины.");
                }
            }

            // A node may not change RC_TYPE while DOC_RC records reference it. DocRcExists comes
            // last in the condition, so its count query runs only when the cheaper tests pass.
            if (DocGroup.IsState(EntityStateEnum.Modify) &&
                DocGroup.IS_NODE == 1 &&
                DocGroup.RC_TYPE != ClassifOrig.RC_TYPE && DocRcExists
                ) {
                throw LogicTrace.Err(@"Нельзя изменять значение поля ""Вид РК"" на группе документов, в которой есть зарегистрированные РК.");
            }

            // The PRJ_RC check applies only when the stored version had PRJ_NUM_FLAG 1, with the
            // count query again evaluated last.
            if (DocGroup.IsState(EntityStateEnum.Modify) &&
                DocGroup.IS_NODE == 1 &&
                DocGroup.RC_TYPE != ClassifOrig.RC_TYPE &&
                ClassifOrig.PRJ_NUM_FLAG == 1 &&
                PrjRcExists
            ) {
                throw LogicTrace.Err(@"Нельзя изменять значение поля ""Вид РК"" на группе документов, в которой есть зарегистрированные РКПД.");
            }

        }

        protected override void ValidateParentsCompatibility(DOCGROUP_CL_Entity parent) {
            base.ValidateParentsCompatibility(parent);
        }

        protected override void ValidateChildrensCompatibility() {
            base.ValidateChildrensCompatibility();
        }

        /// <summary>
        /// Only for inserted or modified groups. When the cascade rule asks for it,
        /// REG_DATE_PROTECTED is copied to each entity in ChildrenInTIL before saving.
        /// </summary>
        protected override void CascadeUpdateChildrenBeforeSave() {

            base.CascadeUpdateChildrenBeforeSave();

            if (!Classif.IsState(EntityStateEnum.Insert, EntityStateEnum.Modify)) {
                return;
            }

            if (GetRule<DocGroupCascade_TRule>(DocGroup).CascadeUpdate_REG_DATE_PROTECTED) {
                foreach (var child in ChildrenInTIL) {
                    child.REG_DATE_PROTECTED = DocGroup.REG_DATE_PROTECTED;
                }
            }

        }

        /// <summary>
        /// After the save, commands run with the group's DUE and new value for REG_DATE_PROTECTED
        /// and ISN_DOCVID, each gated by its own rule flag. The result is true if the base returned
        /// true or either command ran. The ISN_DOCVID cascade happens only here, not before saving.
        /// </summary>
        protected override bool CascadeUpdateChildrenAfterSave() {

            bool isSaveNeeded = base.CascadeUpdateChildrenAfterSave();

            if (!Classif.IsState(EntityStateEnum.Insert, EntityStateEnum.Modify)) {
                return isSaveNeeded;
            }

            if (GetRule<DocGroupCascade_TRule>(DocGroup).CascadeUpdate_REG_DATE_PROTECTED) {
                var args = new CmdArguments {
                    { "due", Classif.DUE },
                    { "val", Classif.REG_DATE_PROTECTED } };
                WorkContext.Current.Head.Execute("DOCGROUP_CL_UpdateChildren_REG_DATE_PROTECTED", args);
                isSaveNeeded = true;
            }

            if (GetRule<DocGroupCascade_TRule>(DocGroup).CascadeUpdate_ISN_DOCVID) {
                var args = new CmdArguments {
                    { "due", Classif.DUE },
                    { "val", Classif.ISN_DOCVID } };
                WorkContext.Current.Head.Execute("DOCGROUP_CL_UpdateChildren_ISN_DOCVID", args);
                isSaveNeeded = true;
            }

            return isSaveNeeded;

        }

    }
}
