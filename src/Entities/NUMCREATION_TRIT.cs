/*
 * Handles saves of document numbering counters, each keyed by document group, numbering base and
 * year. BeforeSave checks rights when the context asks for it, validates and defaults the fields,
 * loads the document group into Docgroup, and requires that group's numbering flag unless the
 * counter is being deleted. Save never calls the base save. It runs either the CHANGE_NUMCREATION
 * procedure (mode 0, 1 or 2) or RETURN_NUM, depending on state and FLAG_MAX. Save reads Docgroup,
 * so BeforeSave must run first.
 */
using System;
using System.Linq;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    internal class NUMCREATION_TRIT : Delo96ApiTRIT
    {
        private NUMCREATION_Entity Numcreation
        {
            get { return (NUMCREATION_Entity)Entity; }
        }

        private NUMCREATION_Entity NumOrig
        {
            get { return (NUMCREATION_Entity)Original; }
        }

        /// <summary>
        /// Set in BeforeSave and read by Save, which needs the group's DUE for RETURN_NUM.
        /// </summary>
        private DOCGROUP_CL_Entity Docgroup { get; set; }


        /// <summary>
        /// Initializes a new instance of NUMCREATION_TRIT class.
        /// </summary>
        public NUMCREATION_TRIT(NUMCREATION_Entity entity, NUMCREATION_Entity original)
            : base(entity, original)
        { }


        public override void BeforeSave()
        {
            // The general rights are checked only when the context asks for rights verification.
            if (Context.VerifyRights)
            {
                if (!ContextUser.Rights.HasAdmin)
                {
                    throw LogicTrace.Err("Нет права \"Системный технолог\".");
                }

                if (!ContextUser.Rights.HasTechRight(TechRight.Docgroups))
                {
                    throw LogicTrace.Err("Нет права редактирования справочника \"Группы документов\".");
                }
            }

            base.BeforeSave();

            Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(Numcreation["ISN_DOCGROUP"], "Внутренний код группы документов");
            // A missing numbering base becomes -1 before the required check, so it never fails
            // that check.
            Briraria.Delo.Common.EntityTRIT.SetDefaultVal<NUMCREATION_Entity>(Numcreation, "ISN_NUM_BASE", -1);
            Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(Numcreation["ISN_NUM_BASE"], "Внутренний код подразделения");
            Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(Numcreation["YEAR_NUMBER"], "Год");
            Briraria.Delo.Common.EntityTRIT.ValidateValueRequired(Numcreation["CURRENT_NUMBER"], "Текущее значение");

            // Negative group keys are rejected here, while zero passes on to the lookup.
            if (Numcreation.ISN_DOCGROUP < 0)
            {
                throw LogicTrace.Err("Недопустимое значение поля \"Внутренний код группы документов\".");
            }

            Query<DOCGROUP_CL_Entity> q = new Query<DOCGROUP_CL_Entity>();
            q.SetCriterion(a => a.ISN_NODE, Numcreation.ISN_DOCGROUP);
            // When no group matches, FirstOrDefault gives null, which is rejected below.
            Docgroup = EntityHelper.Search(q).FirstOrDefault();

            if (Docgroup == null)
            {
                throw LogicTrace.Err("Недопустимое значение поля \"Внутренний код группы документов\".");
            }


            if (Context.VerifyRights)
            {
                // The root group "0." is checked against its own DUE. Any other group is checked
                // against its PARENT_DUE.
                if (!ContextUser.Rights.HasTechRightFor(TechRight.Docgroups, Docgroup.DUE == "0." ? Docgroup.DUE : Docgroup.PARENT_DUE))
                {
                    throw LogicTrace.Err("Нет права редактирования данного элемента справочника \"Группы документов\".");
                }
            }

            if (!Numcreation.IsState(EntityStateEnum.Delete))
            {
                // A null flag fails in the same way as a value other than 1.
                if (!Docgroup.DOCNUMBER_FLAG.HasValue || Docgroup.DOCNUMBER_FLAG.Value != 1)
                {
                    throw LogicTrace.Err("В группе документов не взведён флаг номерообразования.");
                }
            }
        }

        public override void Save()
        {
            // The branches are tried in order and the first match returns. With FLAG_MAX 1, a new
            // or modified counter calls CHANGE_NUMCREATION with mode 0.
            if (Numcreation.IsState(EntityStateEnum.New, EntityStateEnum.Modify))
            {
                if (Numcreation.FLAG_MAX == 1)
                {
                    WorkContext.Current.Head.Execute(
                        "CHANGE_NUMCREATION",
                        0,
                        Numcreation.ISN_NUM_BASE,
                        Numcreation.ISN_DOCGROUP,
                        Numcreation.YEAR_NUMBER,
                        Numcreation.CURRENT_NUMBER);

                    return;
                }
            }

            // A new counter with FLAG_MAX other than 1 is passed to RETURN_NUM with the group's
            // DUE.
            if (Numcreation._State == EntityStateEnum.New)
            {
                WorkContext.Current.Head.Execute(
                    "RETURN_NUM",
                    "R",
                    Docgroup.DUE,
                    Numcreation.YEAR_NUMBER,
                    Numcreation.CURRENT_NUMBER,
                    "0",
                    Numcreation.ISN_NUM_BASE);

                return;
            }

            // A deletion calls mode 1 only when FLAG_MAX is not 1. Deleting a counter with
            // FLAG_MAX 1 runs nothing.
            if (Numcreation._State == EntityStateEnum.Delete && Numcreation.FLAG_MAX != 1)
            {
                WorkContext.Current.Head.Execute(
                    "CHANGE_NUMCREATION",
                    1,
                    Numcreation.ISN_NUM_BASE,
                    Numcreation.ISN_DOCGROUP,
                    Numcreation.YEAR_NUMBER,
                    Numcreation.CURRENT_NUMBER);

                return;
            }

            if (Numcreation._State == EntityStateEnum.Modify)
            {
                // A modification calls mode 2 only when LOCK_TIME is null or USER_ID is empty. For
                // example, Modify with FLAG_MAX 0, a lock time set and USER_ID "u1" runs nothing.
                if (Numcreation.LOCK_TIME == null || String.IsNullOrEmpty(Numcreation.USER_ID))
                {
                    WorkContext.Current.Head.Execute(
                        "CHANGE_NUMCREATION",
                        2,
                        Numcreation.ISN_NUM_BASE,
                        Numcreation.ISN_DOCGROUP,
                        Numcreation.YEAR_NUMBER,
                        Numcreation.CURRENT_NUMBER);

                    return;
                }
            }
        }
    }
}
