/*
 * Moves documents from one official (ДЛ, identified by a due code) to another. ChangeDlGetFolders
 * counts the official's cards per folder, ChangeDL_List builds the candidate cards, and
 * ChangeDl_RC and ChangeDl_PRJ reassign one registration card or one project card inside database
 * transactions. Folder digits 1–5 map to registration-card commands, and 0, 7, 8 and 9 map to
 * project commands. Every string parameter arrives wrapped in one extra character on each side,
 * which DecodeUrlParam strips. The transfer methods report "ok" or "error:" plus a message instead
 * of throwing, while ChangeDlGetFolders returns null on any failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;

namespace Briraria.Delo96.Api
{
    //Класс отвечает за процесс передачи документов с ДЛ на ДЛ
    public class ChangeDL
    {
        #region Описание классов

        /// <summary>
        /// One card found in the official's folders. FOLDERS collects the digit of every folder the
        /// card appeared in; a card found in folders 1 and 3 gets "13".
        /// </summary>
        public class ChangeDLCandidate
        {
            public long ISN { get; set; }
            public int KIND { get; set; }
            public string FOLDERS { get; set; }
            public string FREE_NUM { get; set; }
            public DateTime REG_DATE { get; set; }
            public string DG_NAME { get; set; }
        }

        /// <summary>
        /// One folder entry with its row count. The id is a single digit, a merged pair "1|2" or
        /// "4|5", or "all".
        /// </summary>
        public class ChangeDlFolder
        {
            public string id { get; set; }
            public int count { get; set; }
        }

        #endregion

        /// <summary>
        /// Формирование списка кандидатов
        /// </summary>
        /// <param name="due_from">ДЛ</param>
        /// <param name="folders">Папки</param>
        /// <returns>Список кандидатов</returns>
        public static ChangeDLCandidate[] ChangeDL_List(string due_from, string folders)
        {
            // список кандидатов
            List<ChangeDLCandidate> candidates = new List<ChangeDLCandidate>();

            // After stripping the wrapper, folders is a string of digits tested with Contains, so
            // "135" selects folders 1, 3 and 5.
            due_from = DecodeUrlParam(due_from);
            folders = DecodeUrlParam(folders);

            // Folder 6 has no case in the switch, so its cmd stays empty and the
            // IsNullOrWhiteSpace check skips it.
            for (int i = 0; i < 10; i++)
            {
                if (folders.Contains(i.ToString()))
                {
                    string cmd = "";
                    switch (i)
                    {
                        // Folders 1 and 2 share one command, and so do 4 and 5. The folder number
                        // is passed as the second argument in every case.
                        case 0: cmd = "list_prj_in_folder0"; break;
                        case 1:
                        case 2: cmd = "list_rc_in_folder12"; break;
                        case 3: cmd = "list_rc_in_folder3"; break;
                        case 4:
                        case 5: cmd = "list_rc_in_folder45"; break;
                        case 7: cmd = "list_prj_in_folder7"; break;
                        case 8: cmd = "list_prj_in_folder8"; break;
                        case 9: cmd = "list_prj_in_folder9"; break;
                    }
                    if (!string.IsNullOrWhiteSpace(cmd))
                    {
                        DataTable result = new DataTable();
                        Fill(cmd, result, new object[] { due_from, i });
                        foreach (DataRow row in result.Rows)
                        {
                            // Project commands (folders 0, 7, 8, 9) return the key in isn_prj, and
                            // card commands return it in isn. The test i >= 6 picks out the
                            // project folders, because folder 6 is never queried.
                            long isn = Convert.ToInt64(row[(i == 0 || i >= 6) ? "isn_prj" : "isn"]);
                            // A card already found in an earlier folder is not added again; the
                            // current digit is appended to its FOLDERS instead. For example, ISN
                            // 100 returned by folders 1 and 2 ends with FOLDERS "12", and it
                            // appears in the array once.
                            if (candidates.Where(r => r.ISN == isn).Count() > 0)
                                candidates.Where(r => r.ISN == isn).First().FOLDERS = candidates.Where(r => r.ISN == isn).First().FOLDERS + i.ToString();
                            else
                            {
                                ChangeDLCandidate can = new ChangeDLCandidate();
                                can.ISN = isn;
                                can.KIND = Convert.ToInt32(row["kind"]);
                                can.FREE_NUM = row["free_num"].ToString();
                                can.REG_DATE = Convert.ToDateTime(row["reg_date"]);
                                can.FOLDERS = i.ToString();
                                can.DG_NAME = row["doc_group"].ToString();
                                candidates.Add(can);
                            }
                        }
                    }
                }
            }
            // Candidates stay in the order of the folder where each was first seen, scanning
            // folders 0 to 9.
            return candidates.ToArray();
        }

        #region Передача Резолюций-Поручений-РКПД с ДЛ_1 на ДЛ_2

        /// <summary>
        /// Передача Резолюций-Поручений-РКПД с ДЛ_1 на ДЛ_2
        /// </summary>
        /// <param name="isn_rc">РК</param>
        /// <param name="folders">Папки</param>
        /// <param name="DLfrom">ДЛ_1</param>
        /// <param name="DLto">ДЛ_2</param>
        /// <returns>Результат Ok/Error</returns>
        public static string ChangeDl_RC(long isn_rc, string folders, string DLfrom, string DLto, int markjourmal)
        {
            // A failure outside the per-folder transaction, such as a department that cannot be
            // loaded, is caught by the outer handler and returned as "error:" text.
            try
            {
                DLfrom = DecodeUrlParam(DLfrom);
                DLto = DecodeUrlParam(DLto);
                folders = DecodeUrlParam(folders);

                // Source and target departments are loaded by due code. A missing ISN_CABINET
                // becomes 0.
                DEPARTMENT_Entity DEPfrom = EntityHelper.Load<DEPARTMENT_Entity>(new DEPARTMENT_Ref(DLfrom));
                long isn_cab_from = DEPfrom.ISN_CABINET.GetValueOrDefault();
                DEPARTMENT_Entity DEPto = EntityHelper.Load<DEPARTMENT_Entity>(new DEPARTMENT_Ref(DLto));
                long isn_cab_to = DEPto.ISN_CABINET.GetValueOrDefault();

                // These hold the target cabinet when the executor or the controller was replaced
                // in the current row, and 0 otherwise.
                long isn_cab_res = 0;
                long isn_cab_res_contr = 0;

                // Only folders 1–5 apply to a registration card; project digits in folders are not
                // looked at here.
                for (int i = 1; i < 6; i++)
                {
                    if (folders.Contains(i.ToString()))
                    {
                        string cmd = "";
                        switch (i)
                        {
                            case 1:
                            case 2: cmd = "list_resol_in_folder12"; break;
                            case 3: cmd = "list_resol_in_folder3"; break;
                            case 4:
                            case 5: cmd = "list_resol_in_folder45"; break;
                        }
                        // The card is wrapped in a one-item list, so the inner loop runs once for
                        // each selected folder digit, and the card's resolutions are queried again
                        // for each of those folders.
                        ChangeDLCandidate cans = new ChangeDLCandidate();
                        cans.ISN = isn_rc;
                        List<ChangeDLCandidate> ListCC = new List<ChangeDLCandidate>();
                        ListCC.Add(cans);

                        foreach (ChangeDLCandidate can in ListCC)
                        {
                            // Для того чтобы по резолюциям изменялись карточки УК у резолюций - нужно это поднять
                            bool ChangeResol = false;

                            DataTable result = new DataTable();
                            // Resolutions are fetched for the source official, the folder number
                            // and this card. When no rows come back, nothing changes for this
                            // folder and no transaction is opened.
                            Fill(cmd, result, new object[] { DLfrom, i, can.ISN });
                            if (result.Rows.Count == 0)
                                continue;
                            // KIND is read from the card entity only when there is something to
                            // change. rc_save receives it below.
                            can.KIND = (int)new DOC_RC_Ref(isn_rc).Entity.KIND_DOC;
                            IHead head = WorkContext.Current.Head;
                            // There is one transaction per folder. All resolution updates, the
                            // journal mark and the card save commit together, or all of them roll
                            // back and the method returns at once. Folders processed earlier stay
                            // committed, and later folders are not reached.
                            head.BeginDbTran();
                            try
                            {
                                foreach (DataRow row in result.Rows)
                                {
                                    long isn = Convert.ToInt64(row["isn"]);
                                    int notify = Convert.ToInt32(row["notify"]);
                                    isn_cab_res = 0;
                                    isn_cab_res_contr = 0;
                                    // Если выбраны папки Резолюции-Исполнение-Контроль
                                    if (folders.Contains("3") || folders.Contains("4") || folders.Contains("5"))
                                    {
                                        // resolChanged applies to this row only, while ChangeResol
                                        // stays set for the card's remaining rows once any row
                                        // changed.
                                        bool resolChanged = false;
                                        // Если операция по исполнению - квитировать ДЛ-исполнитель
                                        string due = row["due"].ToString();
                                        // The executor and the controller are checked separately.
                                        // When the source official holds both roles on a
                                        // resolution, both are replaced.
                                        if (due == DLfrom)
                                        {
                                            due = DLto;
                                            ChangeResol = resolChanged = true;
                                            isn_cab_res = isn_cab_to;
                                        }
                                        // Если операция по контролю - квитировать ДЛ-контролер
                                        string due_controller = row["due_controller"].ToString();
                                        if (due_controller == DLfrom)
                                        {
                                            due_controller = DLto;
                                            ChangeResol = resolChanged = true;
                                            isn_cab_res_contr = isn_cab_to;
                                        }
                                        if (resolChanged)
                                        {
                                            // isn_cab_res and isn_cab_res_contr are reset for
                                            // each row; when both equal the target
                                            // cabinet, notify is cleared to 0.
                                            notify = (isn_cab_res == isn_cab_res_contr) ? 0 : notify;
                                            // Empty due codes are sent as null. Example: executor
                                            // equal to DLfrom and controller "" give due = DLto
                                            // and a null controller.
                                            head.Execute("ChangeDLResolution", new object[] { isn, (due == "") ? null : due, (due_controller == "") ? null : due_controller, notify });
                                        }
                                    }
                                    // Если выбрана папка ответы
                                    if (folders.Contains("1") || folders.Contains("2"))
                                    {
                                        // The reply change runs for every resolution row whenever
                                        // folder 1 or 2 is selected, whether or not the row's
                                        // executor or controller matched.
                                        head.Execute("ChangeDLReply", new object[] { isn, DLfrom, DLto });
                                        ChangeResol = true;
                                    }
                                    // сохраняем карточку резолюции, чтобы запись попала в очередь
                                    if (ChangeResol)
                                    {
                                        // ChangeResol is not reset between rows, so once it is
                                        // set, every later row of this folder's result is also
                                        // saved with res_save under the target cabinet.
                                        head.Execute("res_save", new object[] { isn, DEPto.ISN_CABINET });
                                    }
                                }
                                // Отмечаем в журнале старый адресат        
                                if (markjourmal == 1)
                                {
                                    // Only markjourmal == 1 marks the journal, and it also forces
                                    // the card save below.
                                    head.Execute("ChangeDLJou", new object[] { isn_rc, DLfrom, DLto });
                                    ChangeResol = true;
                                }
                                // сохраняем карточку рц, чтобы запись попала в очередь
                                if (ChangeResol)
                                {
                                    // The card is saved under the target department's due and
                                    // cabinet.
                                    head.Execute("rc_save", new object[] { can.ISN, can.KIND, DEPto.DEPARTMENT_DUE, DEPto.ISN_CABINET, "" });
                                }

                            }
                            catch (Exception err)
                            {
                                // A transaction left open by the failing step is rolled back
                                // before the error text is returned.
                                if (head.InDbTran)
                                    head.Rollback();
                                return "error:" + err.Message;
                            }
                            if (head.InDbTran)
                                head.Commit();
                        }
                    }
                }
                // "ok" is returned only after every selected folder has been processed without an
                // exception.
                return "ok";
            }
            catch (Exception ex)
            {
                return "error:" + ex.Message;
            }
        }

        #region MarkJou

        /// <summary>
        /// Re-addresses journal entries of a card. It finds entries addressed to the source
        /// official with REC_TYPE 1 and OWNER_FLAG 1, clears the owner flag on each, then inserts a
        /// record addressed to the target official as the new owner. It opens no transaction of its
        /// own.
        /// </summary>
        public static void MarkJou(long isn_rc, DEPARTMENT_Entity DEPfrom, DEPARTMENT_Entity DEPto)
        {
            Query<JOURNAL_Entity> jouQuery = new Query<JOURNAL_Entity>(LoadMode.FullData);
            jouQuery.SetCriterion((Expression<Func<JOURNAL_Entity, long>>)(j => j.ISN_DOC), isn_rc);
            jouQuery.SetCriterion((Expression<Func<JOURNAL_Entity, string>>)(j => j.DUE_ADRESAT), DEPfrom.DUE);
            jouQuery.SetCriterion((Expression<Func<JOURNAL_Entity, int>>)(j => j.REC_TYPE), 1);
            jouQuery.SetCriterion((Expression<Func<JOURNAL_Entity, int>>)(j => j.OWNER_FLAG), 1);
            List<JOURNAL_Entity> journalEntities = EntityHelper.Search(jouQuery).ToList();
            foreach (JOURNAL_Entity foundEntity in journalEntities)
            {
                JOURNAL_Entity journalEntity = foundEntity;
                DateTime? sendDate = journalEntity.SEND_DATE;
                DateTime now = DateTime.Now;
                // Entries whose send date is now or later are left alone. Entries with no send
                // date or a past send date are moved.
                if (!(sendDate.HasValue && sendDate.GetValueOrDefault() >= now))
                {
                    JOURNAL_Entity newJournalEntity;
                    // The old record's flag is cleared in the database by ChangeOwnerFlagJournal,
                    // keyed by ISN_JOURNAL. RegisterChanged then marks that record as changed.
                    journalEntity.OWNER_FLAG = (short)0;                  
                    WorkContext.Current.Head.Execute("ChangeOwnerFlagJournal", (IDictionary<string, object>)new CmdArguments((object)"isn", (object)journalEntity.ISN_JOURNAL));
                    EntityHelper.RegisterChanged((EntityBaseRef)new JOURNAL_Ref(journalEntity.ISN_JOURNAL));
                    // The new record starts from the loaded entry's fields and gets a fresh key
                    // from seq_journal, so columns not set below, such as KIND_DOC and NOTES,
                    // carry over.
                    newJournalEntity = journalEntity;                   
                    newJournalEntity.ISN_JOURNAL = WorkContext.Current.Head.GetSeq("seq_journal");
                    newJournalEntity.DUE_ADRESAT = DEPto.DUE;
                    // The addressee becomes the target official. The correspondent and cabinet
                    // come from the source department.
                    newJournalEntity.DUE_CORRESP = DEPfrom.DEPARTMENT_DUE;
                    newJournalEntity.ISN_CABINET = DEPfrom.ISN_CABINET;
                    newJournalEntity.SEND_DATE = new DateTime?(DateTime.Now);
                    newJournalEntity.OWNER_FLAG = (short)1;            
                    CmdArguments cmdArguments = new CmdArguments(new object[0])
                    {
                        {
                          "ISN_JOURNAL",
                          (object) newJournalEntity.ISN_JOURNAL
                        },
                        {
                          "KIND_DOC",
                          (object) newJournalEntity.KIND_DOC
                        },
                        {
                          "ISN_DOC",
                          (object) newJournalEntity.ISN_DOC
                        },
                        {
                          "DUE_CORRESP",
                          (object) newJournalEntity.DUE_CORRESP
                        },
                        {
                          "ISN_CABINET",
                          (object) newJournalEntity.ISN_CABINET
                        },
                        {
                          "ISN_NOMENC",
                          (object) newJournalEntity.ISN_NOMENC
                        },
                        {
                          "DUE_ADRESAT",
                          (object) newJournalEntity.DUE_ADRESAT
                        },
                        {
                          "SEND_DATE",
                          (object) newJournalEntity.SEND_DATE
                        },
                        {
                          "REESTR_DATE",
                          (object) newJournalEntity.REESTR_DATE
                        },
                        {
                          "REESTR_NUM",
                          (object) newJournalEntity.REESTR_NUM
                        },
                        {
                          "NOTES",
                          (object) newJournalEntity.NOTES
                        },
                        {
                          "ORIGINAL_NUM",
                          (object) newJournalEntity.ORIGINAL_NUM
                        },
                        {
                          "COPY_NAME",
                          (object) newJournalEntity.COPY_NAME
                        },
                        {
                          "ORIG_FLAG",
                          (object) newJournalEntity.ORIG_FLAG
                        },
                        {
                          "OWNER_FLAG",
                          (object) newJournalEntity.OWNER_FLAG
                        },
                        {
                          "REC_TYPE",
                          (object) newJournalEntity.REC_TYPE
                        },
                        {
                          "VOL_NUM",
                          (object) newJournalEntity.VOL_NUM
                        },
                        {
                          "VOL_STR",
                          (object) newJournalEntity.VOL_STR
                        },
                        {
                          "STR_DOC",
                          (object) newJournalEntity.STR_DOC
                        },
                        {
                          "EXPORT_DATE",
                          (object) newJournalEntity.EXPORT_DATE
                        }
                    };
                    // The record is inserted through JOURNAL_Entity$Added with every column listed
                    // above, and its new key is registered as changed.
                    WorkContext.Current.Head.Execute("JOURNAL_Entity$Added", (IDictionary<string, object>)cmdArguments);
                    EntityHelper.RegisterChanged((EntityBaseRef)new JOURNAL_Ref(newJournalEntity.ISN_JOURNAL));
                }
            }
        }

        #endregion

        #endregion 

        #region Передача ПРКД с ДЛ_1 на ДЛ_2


        /// <summary>
        /// Передача ПРКД с ДЛ_1 на ДЛ_2
        /// </summary>
        /// <param name="isn_prj">РКПД</param>
        /// <param name="folders">Папки</param>
        /// <param name="DLfrom">ДЛ_1</param>
        /// <param name="DLto">ДЛ_2</param>
        /// <returns>Результат Ok/Error</returns>
        public static string ChangeDl_PRJ(long isn_prj, string folders, string DLfrom, string DLto)
        {
            // Failures outside a pass's transaction are returned as "error:" text by the outer
            // handler.
            try
            {
                DLfrom = DecodeUrlParam(DLfrom);
                DLto = DecodeUrlParam(DLto);
                folders = DecodeUrlParam(folders);

                // There is one pass each for folders 7, 8 and 9. A "0" in folders makes all three
                // passes run. With "0" the execution change runs in pass 7, but the visa steps
                // still need "8" or "9" explicitly, and prj_save runs in every pass that enters.
                for (int i = 7; i < 10; i++)
                {
                    if (folders.Contains(i.ToString()) || folders.Contains("0"))
                    {
                        ChangeDLCandidate cans = new ChangeDLCandidate();
                        cans.ISN = isn_prj;
                        cans.FOLDERS = cans.FOLDERS + i.ToString();
                        List<ChangeDLCandidate> ListCC = new List<ChangeDLCandidate>();
                        ListCC.Add(cans);

                        foreach (ChangeDLCandidate can in ListCC)
                        {
                            IHead head = WorkContext.Current.Head;
                            // Each pass has its own transaction, so a failure in a later pass
                            // leaves earlier passes committed.
                            head.BeginDbTran();

                            //Папка Исполнение
                            try
                            {
                                if (i == 7)
                                {
                                    if (folders.Contains("7") || folders.Contains("0"))
                                    {
                                        //Метод смены исполнения ПРКД
                                        head.Execute("ChangeDLPrjExec", new object[] { isn_prj, DLfrom, DLto });
                                    }
                                }
                                //Папка Согласование
                                if (((i == 8 && folders.Contains("8"))) || ((i == 9 && folders.Contains("9"))))
                                {
                                    // Checks whether the target official already appears on the
                                    // project's visa/sign list in the same role: KIND 1 for folder
                                    // 9 and KIND 2 for folder 8. Only the total count is used.
                                    Query<PRJ_VISA_SIGN_Entity> vsQuery = new Query<PRJ_VISA_SIGN_Entity>(LoadMode.Ref);
                                    vsQuery.SetCriterion<long>((System.Linq.Expressions.Expression<Func<PRJ_VISA_SIGN_Entity, long>>)(v => v.ISN_PRJ), isn_prj);
                                    vsQuery.SetCriterion<string>((System.Linq.Expressions.Expression<Func<PRJ_VISA_SIGN_Entity, string>>)(v => v.DUE_PERSON), DLto);
                                    vsQuery.SetCriterion<int>((System.Linq.Expressions.Expression<Func<PRJ_VISA_SIGN_Entity, int>>)(v => v.KIND), (i == 9) ? 1 : 2);
                                    EntityHelper.Search(vsQuery);
                                    // type_visa is 1 when the target official is already on that
                                    // list, and 0 otherwise.
                                    int type_visa = (vsQuery.SA.TotalRecords > 0) ? 1 : 0;

                                    // For folder 9 a duplicate stops the transfer and rolls back
                                    // the pass. For folder 8, type_visa goes to ChangeDLPrjVS
                                    // together with role 2; folder 9 without a duplicate sends
                                    // role 1.
                                    if (i == 9 && type_visa == 1)
                                    {
                                        // Placeholder {0} is the folder number and {1} is the
                                        // project key. The thrown error reaches the catch below
                                        // and is returned as "error:" text.
                                        throw AppTrace.Err("Передача РКПД {1} в папке {0} отменена: Оба ДЛ встретились в списке визирующих/подписывающих.", new object[2] { i, isn_prj });
                                    }
                                    else
                                    {
                                        head.Execute("ChangeDLPrjVS", new object[] { isn_prj, DLfrom, DLto, type_visa, ((i == 8) ? 2 : 1) });
                                    }

                                }
                                // Сохраняем объект, что бы попал в очередь
                                head.Execute("prj_save", new object[] { isn_prj });
                            }
                            catch (Exception err)
                            {
                                if (head.InDbTran)
                                    head.Rollback();
                                return "error:" + err.Message;
                            }
                            if (head.InDbTran)
                                head.Commit();
                        }
                    }
                }
                // Reached only when every pass committed or had nothing to do.
                return "ok";
            }
            catch (Exception ex)
            {
                return "error:" + ex.Message;
            }
        }

        #endregion

        #region Набор вспомогательных функций

        /// <summary>
        /// Runs a named command through the current head with the given arguments and loads its
        /// rows into the caller's table through DataTableFillHelper.
        /// </summary>
        protected static void Fill(string cmdID, DataTable result, params object[] args)
        {
            WorkContext.Current.Head.Fill(cmdID, new TakeResult(new DataTableFillHelper(result).TakeResult), args);
        }

        //Убрать первый и последний символ из входящей строки
        private static string DecodeUrlParam(string param) // *{item}*
        {
            // Null, empty or whitespace input becomes an empty string. Any other value loses its
            // first and last characters: "*123*" becomes "123". A one-character value makes
            // Substring throw ArgumentOutOfRangeException.
            if (string.IsNullOrWhiteSpace(param))
            {
                return string.Empty;
            }
            return param.Substring(1, param.Length - 2);   
        }

        #endregion

        #region Получение списка папок

        /// <summary>
        /// Returns per-folder counts for an official, plus an "all" entry and a folder "0" entry.
        /// The caller needs a technical right. The method returns null both when that right is
        /// missing and when any query fails.
        /// </summary>
        public static ChangeDlFolder[] ChangeDlGetFolders(RequestContextBase context, string due)
        {

            try
            {
                #region Проверка прав

                // The bare exception is caught below and turned into null, so a missing right
                // gives the same result as a query error.
                if (!WorkContext.Current.User().Rights.HasTechRight(TechRight.ProcPeredachiDocs))
                {
                    throw new Exception();
                }

                #endregion

                due = DecodeUrlParam(due);
                List<long> id_int_list = new List<long>();
                List<ChangeDlFolder> folder_list = new List<ChangeDlFolder>();

                #region Заполнение списков резкции и папок (прокатка LIST_PRJ и LIST_RC)

                // Folder 0 is counted separately below. Folder 6 has no command and gets no entry.
                for (int i = 1; i < 10; i++)
                {
                    //Присваиваем новому юнику папки, номер счетчику.
                    ChangeDlFolder folder_new_unick = new ChangeDlFolder() { id = i.ToString(), count = 0 };
                    string cmd = "";
                    switch (i)
                    {
                        case 1:
                        case 2: cmd = "list_rc_in_folder12"; break;
                        case 3: cmd = "list_rc_in_folder3"; break;
                        case 4:
                        case 5: cmd = "list_rc_in_folder45"; break;
                        case 7: cmd = "list_prj_in_folder7"; break;
                        case 8: cmd = "list_prj_in_folder8"; break;
                        case 9: cmd = "list_prj_in_folder9"; break;
                    }
                    if (!string.IsNullOrWhiteSpace(cmd))
                    {
                        DataTable result = new DataTable();
                        Fill(cmd, result, new object[] { due, i });
                        foreach (DataRow row in result.Rows)
                        {
                            long isn = 0;
                            // Here only project folders 7–9 reach i >= 6 and read isn_prj.
                            isn = Convert.ToInt64(row[(i >= 6) ? "isn_prj" : "isn"]);
                            // Keys from every folder collect here, so "all" counts distinct keys:
                            // a card found in folders 1 and 3 counts once.
                            id_int_list.Add(isn);
                        }
                        // Folders 1 and 2 run the same command and each add an entry. Folder 1's
                        // entry is labeled "1|2" and folder 4's is labeled "4|5", while 2 and 5
                        // keep their own digit. The count is the raw row count, not a distinct
                        // count.
                        folder_new_unick.id = ((i == 1) ? "1|2" : ((i == 4) ? "4|5" : i.ToString()));
                        folder_new_unick.count = result.Rows.Count;

                        folder_list.Add(folder_new_unick);
                    }
                }
                //Присвоение юника всем папкам, счетчик которых, из суммы
                folder_list.Add(new ChangeDlFolder() { id = "all", count = id_int_list.Distinct().Count() });
                #endregion

                #region Заполнение списка папок (прокатка LIST_PRJ)

                DataTable result_prj_all = new DataTable();
                // Project folder 0 is queried with the due code only, no folder number. Its
                // distinct keys form entry "0", which is added after "all".
                Fill("list_prj_in_folder0", result_prj_all, new object[] { due });

                List<long> id_prj_list = new List<long>();
                foreach (DataRow row in result_prj_all.Rows)
                {
                    id_prj_list.Add(Convert.ToInt64(row["isn_prj"]));
                }
                folder_list.Add(new ChangeDlFolder() { id = "0", count = id_prj_list.Distinct().Count() });

                #endregion

                // Entries come back in this order: folder entries in ascending folder order, then
                // "all", then "0".
                return folder_list.ToArray();
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion
    }
}
