/*
 * Handles saves of case nomenclature entries. VerifyRights requires the DeloNomenkl right, both in
 * general and for the entry's DUE. The name uniqueness check is switched off. BeforeSave fills
 * WEIGHT, checks required fields, defaults the two flags to 0, and requires DUE to resolve to a
 * department with IS_NODE 0. After the base save, Save blocks a change of E_DOCUMENT while journal
 * records or document group default values still refer to the case.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	public class NOMENKL_CL_TRIT : ClassifTRIT<NOMENKL_CL_Entity>
	{
        public NOMENKL_CL_TRIT(NOMENKL_CL_Entity entity, NOMENKL_CL_Entity original)
            : base(entity, original)
        { }

        protected override void VerifyRights()
        {
            base.VerifyRights();

            if (!ContextUser.Rights.HasTechRight(TechRight.DeloNomenkl))
            {
                throw LogicTrace.Err("Нет права редактирования справочника \"Номенклатура дел\".");
            }

            // A second check asks for the right on this entry's DUE specifically.
            if (!ContextUser.Rights.HasTechRightFor(TechRight.DeloNomenkl, Classif.DUE))
            {
                throw LogicTrace.Err("Нет права редактирования данного элемента справочника \"Номенклатура дел\".");
            }
        }

        /// <summary>
        /// Left empty, so this classifier performs no name uniqueness check.
        /// </summary>
        protected override void CheckUnique_CLASSIF_NAME()
        {
        }

        public override void BeforeSave()
        {
            // Runs before the base BeforeSave, and only for modified entries. A WEIGHT of null or
            // 0 takes the entry key, so ISN_LCLASSIF 120 gives WEIGHT 120.
            if (Classif.IsState(EntityStateEnum.Modify))
            {
                if (Classif.WEIGHT == null || Classif.WEIGHT == 0)
                {
                    Classif.WEIGHT = Classif.ISN_LCLASSIF;
                }
            }

            base.BeforeSave();

            Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(Classif["DUE"], "Внутренний код DUE подразделения", "Основные сведения");
            Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(Classif["NOM_NUMBER"], "Индекс дела", "Основные сведения");
            Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(Classif["YEAR_NUMBER"], "Год создания записи", "Основные сведения", 0);
            // The defaults are set before the required checks, so a missing CLOSED or E_DOCUMENT
            // becomes 0 instead of failing.
            Briraria.Delo.Common.EntityTRIT.SetDefaultVal<NOMENKL_CL_Entity>(Classif, "CLOSED", 0);
            Briraria.Delo.Common.EntityTRIT.SetDefaultVal<NOMENKL_CL_Entity>(Classif, "E_DOCUMENT", 0);
            Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(Classif["CLOSED"], "Флаг активности дела", "Основные сведения");
            Briraria.Delo.Common.EntityTRIT.ValidateValueEnum(Classif.CLOSED, "Флаг активности дела", "Основные сведения", Delo96ApiTRIT.FLAG01);
            Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(Classif["E_DOCUMENT"], "Флаг для электронных докуметов", "Основные сведения");
            Briraria.Delo.Common.EntityTRIT.ValidateValueEnum(Classif.E_DOCUMENT, "Флаг для электронных докуметов", "Основные сведения", Delo96ApiTRIT.FLAG01);

            // A null referenced entity means DUE matches no department.
            DEPARTMENT_Entity dep = Classif.DEPARTMENT_Ref.Entity;
            if (dep == null)
            {
                throw AppTrace.Err("Неверное значение поля \"Внутренний код DUE подразделения\".");
            }

            // Any department whose IS_NODE is not 0 is rejected.
            if (dep.IS_NODE != 0)
            {
                throw AppTrace.Err("Значение поля \"Внутренний код DUE подразделения\" должно ссылаться на вершину.");
            }
        }

        public override void Save()
        {
            // The E_DOCUMENT checks run after the base save.
            base.Save();

            // Only modifications that change E_DOCUMENT are checked.
            if (Classif.IsState(EntityStateEnum.Modify) && IsFieldModified(Classif, "E_DOCUMENT"))
            {
                Query<JOURNAL_Entity> q = new Query<JOURNAL_Entity>(LoadMode.DelLockWithoutFieldLoad);
                q.SetCriterion(e => e.ISN_NOMENC, Classif.ISN_LCLASSIF);
                // Journal records of this case with REC_TYPE 2 block the change.
                q.SetCriterion(e => e.REC_TYPE, 2);
                EntityHelper.Search(q);
                if (q.SA.TotalRecords > 0)
                {
                    throw LogicTrace.Err("Нельзя изменять флаг \"Для электронных документов\". В данном деле есть списанные документы");
                }

                Query<DOCGROUP_CL_Entity> q2 = new Query<DOCGROUP_CL_Entity>(LoadMode.DelLockWithoutFieldLoad);
                // Document groups whose default values of JOURNAL_ISN_NOMENC|JOURNAL_ISN_NOMENC_W
                // hold this case's key also block the change.
                q2.SA.AppendCriterion("DOC_DEFAULT_VALUE.DEFAULT_ID",
                    "JOURNAL_ISN_NOMENC|JOURNAL_ISN_NOMENC_W");
                q2.SA.AppendCriterion("DOC_DEFAULT_VALUE.VALUE",
                    Classif.ISN_LCLASSIF.ToString());
                EntityHelper.Search(q2);
                if (q2.SA.TotalRecords > 0)
                {
                    throw LogicTrace.Err("Нельзя изменять флаг \"Для электронных документов\". Данное дело используется в правилах регистрации");
                }
            }
        }
	}
}
