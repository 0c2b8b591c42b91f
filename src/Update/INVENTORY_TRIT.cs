/*
 * Save hook for inventory records tied to a document or project card. BeforeSave requires the
 * official DUE and the document key. Save replaces a temporary document key with its permanent one
 * and finds the card of the official. When the save context asks for rights checks, Save looks up
 * the document group and refuses the save unless the user may register documents in that card and
 * group. base.Save runs only after all these steps succeed.
 */
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo96.Api.Entities.Helpers;

namespace Briraria.Delo96.Api.Update
{
    public class INVENTORY_TRIT : EntityTRIT
    {
        public INVENTORY_TRIT(EntityBase entity, EntityBase original)
            : base(entity, original)
        {
        }

        public override void BeforeSave()
        {
            base.BeforeSave();

            ValidateValueRequired(this.Entity["DUE"], "Код DUE ДЛ", "Приемо-сдаточная опись");
            ValidateValueRequired(this.Entity["ISN_DOC_RC"], "Код РК/РКПД", "Приемо-сдаточная опись");
        }

        public override void Save()
        {
            INVENTORY_Entity inventory = (INVENTORY_Entity)this.Entity;

            // Заменяем временный ключ документа на постоянный
            SequenceMap map = GetSequenceMap();
            // Done before the rights lookup so that the queries below search by the permanent key.
            if (map.IsTemp(inventory.ISN_DOC_RC))
            {
                inventory.ISN_DOC_RC = map.GetFixed(inventory.ISN_DOC_RC);
            }

            // Определяем картотеку должностной личности
            DEPARTMENT_Entity department = inventory.DUE_Ref.Entity;
            // An official without its own DEPARTMENT_DUE takes the card of its parent entry.
            if (string.IsNullOrEmpty(department.DEPARTMENT_DUE))
            {
                department = ((DEPARTMENT_Ref)department.ParentRef).Entity;
            }
            string cardDue = department.DEPARTMENT_DUE;

            if (this.Context.VerifyRights)
            {
                USER_CL_Entity user = RequestContextBaseExtender.User(this.Context);
                USER_Rights_Helper rights = user.Rights;

                // Группа документов РК/РКПД
                string docGroup = null;
                // Project cards are read from PRJ_RC by ISN_PRJ, and all other kinds from DOC_RC
                // by ISN_DOC. If nothing is found, docGroup stays null and is passed on as null.
                if (inventory.KIND_DOC == KIND_DOC.PRJ)
                {
                    Query<PRJ_RC_Entity> query = new Query<PRJ_RC_Entity>(LoadMode.RequestContextRefresh);
                    query.SetCriterion<long>(prj => prj.ISN_PRJ, inventory.ISN_DOC_RC);
                    PRJ_RC_Entity prjRc = EntityHelper.Search<PRJ_RC_Entity>(query).FirstOrDefault();
                    if (prjRc != null)
                    {
                        docGroup = prjRc.DUE_DOCGROUP;
                    }
                }
                else
                {
                    Query<DOC_RC_Entity> query = new Query<DOC_RC_Entity>(LoadMode.RequestContextRefresh);
                    query.SetCriterion<long>(doc => doc.ISN_DOC, inventory.ISN_DOC_RC);
                    DOC_RC_Entity docRc = EntityHelper.Search<DOC_RC_Entity>(query).FirstOrDefault();
                    if (docRc != null)
                    {
                        docGroup = docRc.DUE_DOCGROUP;
                    }
                }

                if (!rights.HasRegDocInCard(cardDue, docGroup))
                {
                    throw LogicTrace.Err("Нет права \"Регистрация документов\".");
                }
            }

            base.Save();
        }
    }
}
