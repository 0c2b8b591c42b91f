/*
 * Builds a new dossier for a registration card in memory: the dossier itself, its main-document
 * link, an owner access row, a storage-journal row and copies of the card's rubrics. The request's
 * change set supplies temporary keys, and the dossier's key ties every child row to it. The
 * owner's nearest ancestor department gives DUE_DEP, and the nearest ancestor with the numbering
 * flag reserves the order number through a database call. Nothing here saves the result.
 */
using Briraria.Delo.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo96.Api.Entities.Helpers
{
    // Не Helper! А так как Helpers не умеют создавать объекты в БД. Это бывший DosBuilder
    public static class DOSSIER_Builder
    {
        // Параметры регистрации (досье)
        public class DossierRegParams
        {
            public string due_owner { get; set; }
            /// <summary>
            /// Parsed with Convert.ToInt32 in Create, so it must hold a number; null becomes 0.
            /// </summary>
            public string parentDOC_RC { get; set; }
            public string parentPRJ_RC { get; set; }
        }

        public static DOSSIER_Entity Create(RequestContextBase context, DossierRegParams regParams)
        {
            DOC_RC_Entity doc_rc = EntityHelper.Load<DOC_RC_Entity>(new DOC_RC_Ref(Convert.ToInt32(regParams.parentDOC_RC)));
            // Fails before anything is built or any number is reserved.
            if (doc_rc == null)
                throw AppTrace.Err("Не найдена РК, с которой регистрируется Досье. Возможно РК была удалена.");

            DOSSIER_Entity dossier = EntityUpdateHelper.CreateEmpty<DOSSIER_Entity>(); // Создать досье

            // This temporary key is reused as ISN_DOSSIER by every child row below.
            dossier.ISN_DOSSIER = context.Changes.CreateTempISN();
            dossier.DUE_OWNER = regParams.due_owner;
            dossier.DOSSIER_DATE = DateTime.Now.Date;

            // Ancestors of the owner, nearest first, without the owner's own due.
            DEPARTMENT_Entity[] parents = DOSSIER_Helper.getParents(regParams.due_owner).ToArray();

            if (parents.Length > 0)
                dossier.DUE_DEP = parents[0].DUE;

            string depPrefix = "";
            int orderNum = 0;
            DEPARTMENT_Entity depHavingFlagNumCreation = parents.FirstOrDefault(d => d.NUMCREATION_FLAG == 1);
            if (depHavingFlagNumCreation != null)
            {
                if (orderNum <= 0) // если уже получили не надо
                {
                    // aOrderNum is an output: the procedure writes the reserved number back into
                    // the argument set, which is read through its dictionary view.
                    CmdArguments cmdArguments = new CmdArguments(
                        "aOper", "N",
                        "aDueDep", depHavingFlagNumCreation.DUE,
                        "aYear", DateTime.Now.Year,
                        "aOrderNum", 0,
                        "aSessionId", context.ISL_SID.ToString());

                    WorkContext.Current.Head.Execute("Reserve_Dos_Num", cmdArguments);

                    orderNum = Convert.ToInt32(((Dictionary<string, object>)cmdArguments)["aOrderNum"]);
                    depPrefix = depHavingFlagNumCreation.DEPARTMENT_INDEX;
                }
            }

            if (!string.IsNullOrEmpty(depPrefix))
                depPrefix += "-";
            // With index "12" and reserved number 7 this gives "12-7-" plus the current year;
            // without a numbering ancestor it gives "0-" plus the year, and ORDER_NUM stays 0.
            dossier.FREE_NUM = depPrefix + orderNum.ToString() + "-" + DateTime.Now.Year.ToString();
            dossier.ORDER_NUM = orderNum;
            dossier.ISN_DOS_STATUS = 1; //ISN_DOS_STATUS = 1 это состояние долго

            if (doc_rc != null)
            {
                //Заполнить основной документ
                DOS_DOC_Entity dos_doc = EntityUpdateHelper.CreateEmpty<DOS_DOC_Entity>(); // Создать запись документа досье
                dos_doc.ISN_DOSSIER = dossier.ISN_DOSSIER;
                dos_doc.ISN_DOC = doc_rc.ISN_DOC;
                dos_doc.KIND_DOC = doc_rc.KIND_DOC;
                dos_doc.MAIN_FLAG = 1;
                // The card's document becomes the main entry with weight 1.
                dos_doc.WEIGHT = 1;

                dossier.DOS_DOC_List.Add(dos_doc); //Установить основной документ
            }
            // Добавить информацию по доступу в журнал доступа
            DOS_ACL_Entity acl = EntityUpdateHelper.CreateEmpty<DOS_ACL_Entity>();
            acl.ISN_DOS_ACL = context.Changes.CreateTempISN();
            acl.ISN_DOSSIER = dossier.ISN_DOSSIER;
            acl.DUE_DEP = regParams.due_owner;
            acl.OWNER_FLAG = 1;
            // The owner's row holds every letter that DOSSIER_Helper tests: U for editing the
            // dossier, L for its composition and A for its access list.
            acl.RIGHTS = "RLUA";
            acl.FOLDER_FLAG = 1;
            dossier.DOS_ACL_List.Add(acl);
            // Добавить запись в журнал хранения
            DOS_JOURNAL_Entity journalEntry = EntityUpdateHelper.CreateEmpty<DOS_JOURNAL_Entity>(); // Создать запись журнала хранения
            journalEntry.ISN_DOS_JOURNAL = context.Changes.CreateTempISN();
            journalEntry.ISN_DOSSIER = dossier.ISN_DOSSIER;
            journalEntry.DUE_DEP = regParams.due_owner;
            journalEntry.ISN_DOS_STATUS = 1L; //Статус - долгосрочное хранение
            journalEntry.SEND_DATE = DateTime.Now; //Сразу на хранение
            dossier.DOS_JOURNAL_List.Add(journalEntry);
            //Копируем рубрики в досье
            if (doc_rc.REF_RUBRIC_List.Count > 0)
            {
                // Each rubric keeps its due and order number and gets its own temporary key.
                for (int i = 0; i < doc_rc.REF_RUBRIC_List.Count; i++)
                {
                    REF_RUBRIC_Entity rf = doc_rc.REF_RUBRIC_List[i];
                    DOS_RUBRIC_Entity row = EntityUpdateHelper.CreateEmpty<DOS_RUBRIC_Entity>();
                    row.ISN_DOS_RUBRIC = context.Changes.CreateTempISN();
                    row.ISN_DOSSIER = dossier.ISN_DOSSIER;
                    row.DUE_RUBRIC = rf.DUE_RUBRIC;
                    row.ORDERNUM = rf.ORDERNUM;
                    dossier.DOS_RUBRIC_List.Add(row);
                }
            }
            return dossier;
        }
    }
}
