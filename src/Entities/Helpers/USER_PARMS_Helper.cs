/*
 * Exposes one user's settings, supplied as a list of USER_PARMS_Entity, as typed C# properties.
 * Most properties map to one fixed parameter name: they read through the inherited ParmAs<T> and
 * write through SetVal or SetYesNoVal. The two overridden checks handle a parameter that is
 * missing (null) or has PARM_GROUP -99. Both paths throw for a missing parameter, but PARM_GROUP
 * -99 only logs a warning on read while it throws on write. A few properties do more than pass
 * values through: IndexKind lower-cases and defaults, AddJournal4DocAll inverts its flag, the
 * MarkKind properties cast to and from int, and SHOW_COLLAGE is derived from COLLAGE_SHOW_MODE.
 * Several properties return fixed constants and never touch the list.
 */
using System;
using System.Collections.Generic;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities.Helpers
{
    /// <summary>
    /// Declares no fields of its own. Every value passes through members inherited from
    /// XXX_PARMS_Helper, so storing and saving a value is decided there, not here.
    /// </summary>
    public class USER_PARMS_Helper : XXX_PARMS_Helper
    {
        /// <summary>
        /// Passes the list unchanged to the base constructor. Nothing else is set up, so the class
        /// is usable as soon as the base has taken the list.
        /// </summary>
        public USER_PARMS_Helper(List<USER_PARMS_Entity> parms)
            : base(parms)
        {
        }

        /// <summary>
        /// Read-side validation hook. The entity may be null, which the message treats as an
        /// unknown parameter name. The exception is built by AppTrace.Err, with parmName filling
        /// the {0} placeholder, and then thrown here.
        /// </summary>
        protected override void TestUserParmForRead(USER_PARMS_Entity userParm, string parmName)
        {
            if (userParm == null)
            {
                throw AppTrace.Err("Запрошен неизвестный пользовательский параметр: {0}", parmName);
            }

            // The null test must stay first. Reading PARM_GROUP on a null entity would raise
            // NullReferenceException instead of the named error above.
            if (userParm.PARM_GROUP == -99)
            {
                // On read, group -99 is not fatal. A warning is logged and the method returns
                // normally, so the read can go on.
                AppTrace.Warn("Запрошеный параметр не является пользовательским: {0}", parmName);
            }
        }

        /// <summary>
        /// Write-side counterpart of the read check, and stricter. Both the null case and group -99
        /// throw here, so a write to such a parameter never gets past this method.
        /// </summary>
        protected override void TestUserParmForWrite(USER_PARMS_Entity userParm, string parmName)
        {
            if (userParm == null)
            {
                throw AppTrace.Err("Устанавливается неизвестный пользовательский параметр: {0}", parmName);
            }

            // This test can only be reached with a non-null entity, because the null case has
            // already thrown above.
            if (userParm.PARM_GROUP == -99)
            {
                // This is the one difference from the read path: here group -99 throws instead of
                // only warning.
                throw AppTrace.Err("Запрошеный параметр не является пользовательским: {0}", parmName);
            }
        }

        #region временно  DELO-30351
        /// <summary>
        /// ObsoleteAttribute with only a message produces a compiler warning, not an error, so
        /// existing callers still build and keep reading INDEXKIND from the user list.
        /// </summary>
        [Obsolete("Нужно использовать SYSTEM_PARMS_Helper.INDEXKIND")]
        public string IndexKind
        {
            // The value is lower-cased before it is returned, so callers compare it in lower case
            // only; a missing value gives the default, lucene.
            get { return (ParmAs<string>("INDEXKIND") ?? "lucene").ToLower(); }
        }

        /// <summary>
        /// Returns the stored string as is. Unlike IndexKind, there is no default and no case
        /// change, so a missing value comes through as whatever ParmAs&lt;string&gt; gives back.
        /// </summary>
        [Obsolete("Нужно использовать SYSTEM_PARMS_Helper.INDEX_URL")]
        public string IndexHost
        {
            get { return ParmAs<string>("INDEXHOST"); }
        }

        /// <summary>
        /// Marked obsolete in favour of the same INDEX_URL replacement as IndexHost. It reads the
        /// separate key INDEXCFG.
        /// </summary>
        [Obsolete("Нужно использовать SYSTEM_PARMS_Helper.INDEX_URL")]
        public string IndexCfg => ParmAs<string>("INDEXCFG");
        #endregion  DELO-30351

        #region Программные параметры

        /// <summary>
        /// Read-only, with no setter, so this value cannot be changed through this helper.
        /// </summary>
        public string CryptoActiveX => ParmAs<string>("CRYPTO_ACTIVEX");

        public string CryptoInitString => ParmAs<string>("CRYPTO_INITSTR");

        /// <summary>
        /// This and the next three web crypto and PKI properties return string.Empty as a constant.
        /// They never read the parameter list, so no stored value can change them.
        /// </summary>
        public string WebCryptoActiveX => string.Empty;

        public string WebPkiActiveX => string.Empty;

        public string WebCryptoInitString => string.Empty;

        public string WebPkiInitString => string.Empty;

        /// <summary>
        /// Reads with ParmAs&lt;bool&gt; but writes through SetYesNoVal. Other flags below write a
        /// raw bool through SetVal, and the setter is fixed per property.
        /// </summary>
        public bool ResolutionPrint
        {
            get { return ParmAs<bool>("RESOLUTION_PRINT"); }
            set { SetYesNoVal("RESOLUTION_PRINT", value); }
        }

        /// <summary>
        /// Nullable int, so a null can be both read and assigned. The int properties further down
        /// have no such null state.
        /// </summary>
        public int? ReestrDateInterval
        {
            get { return ParmAs<int?>("REESTR_DATE_INTERVAL"); }
            set { SetVal("REESTR_DATE_INTERVAL", value); }
        }

        /// <summary>
        /// The property name and its key differ: the value lives under CUR_CABINET. Search by the
        /// key when tracing where it is set.
        /// </summary>
        public bool ReestrByCabinet
        {
            get { return ParmAs<bool>("CUR_CABINET"); }
            set { SetVal("CUR_CABINET", value); }
        }

        /// <summary>
        /// An integer kind stored under ORIG_FLAG, not a bool flag, despite the key's name.
        /// </summary>
        public int ReestrByDuplicateKind
        {
            get { return ParmAs<int>("ORIG_FLAG"); }
            set { SetVal("ORIG_FLAG", value); }
        }

        public bool ReestrByNotIncluded
        {
            get { return ParmAs<bool>("REESTR_NOT_INCLUDED"); }
            set { SetYesNoVal("REESTR_NOT_INCLUDED", value); }
        }

        /// <summary>
        /// The value is stored under the key REESTR_ONE_TO_ONE.
        /// </summary>
        public bool ReestrByAdresat
        {
            get { return ParmAs<bool>("REESTR_ONE_TO_ONE"); }
            set { SetYesNoVal("REESTR_ONE_TO_ONE", value); }
        }

        public bool ReestrSelectItems
        {
            get { return ParmAs<bool>("SELECT_ITEMS"); }
            set { SetYesNoVal("SELECT_ITEMS", value); }
        }

        public bool ReestrShowParamWindow
        {
            get { return ParmAs<bool>("PARAM_WINDOW"); }
            set { SetYesNoVal("PARAM_WINDOW", value); }
        }

        /// <summary>
        /// This flag and the following ones up to ShowReplyNote write a bool through SetVal, not
        /// SetYesNoVal. Switching the setter would change what is written for the key.
        /// </summary>
        public bool CorrectCtrlDate
        {
            get { return ParmAs<bool>("CORRECT_CTRL_DATE"); }
            set { SetVal("CORRECT_CTRL_DATE", value); }
        }

        public bool InformDifferenceCtrlDate
        {
            get { return ParmAs<bool>("INFORM_DIFFERENCE_CTRL_DATE"); }
            set { SetVal("INFORM_DIFFERENCE_CTRL_DATE", value); }
        }

        /// <summary>
        /// Shares the key SHOW_RAC_DATE with ShowDataInCart. This property writes through SetVal
        /// and the other through SetYesNoVal, so a write through either one changes what both
        /// return.
        /// </summary>
        public bool ShowRACDate
        {
            get { return ParmAs<bool>("SHOW_RAC_DATE"); }
            set { SetVal("SHOW_RAC_DATE", value); }
        }

        public bool ShowAllResList
        {
            get { return ParmAs<bool>("SHOW_ALL_RESLIST"); }
            set { SetVal("SHOW_ALL_RESLIST", value); }
        }

        public bool CloseRCAfterSaveResolution
        {
            get { return ParmAs<bool>("CLOSE_RC_AFTER_SAVE_RESOLUTION"); }
            set { SetVal("CLOSE_RC_AFTER_SAVE_RESOLUTION", value); }
        }

        public bool ShowReplyNote
        {
            get { return ParmAs<bool>("SHOW_REPLY_NOTE"); }
            set { SetVal("SHOW_REPLY_NOTE", value); }
        }

        /// <summary>
        /// The value is stored under GPD_FLAG, a key unrelated to the property name.
        /// </summary>
        public bool SaveToJournal
        {
            get { return ParmAs<bool>("GPD_FLAG"); }
            set { SetYesNoVal("GPD_FLAG", value); }
        }

        /// <summary>
        /// Named exactly as its key. It reads a bool and writes through SetYesNoVal.
        /// </summary>
        public bool VOL_FLAG
        {
            get { return ParmAs<bool>("VOL_FLAG"); }
            set { SetYesNoVal("VOL_FLAG", value); }
        }

        /// <summary>
        /// An integer stored under MARKDOC. It is separate from the MARKDOCKND and MARKDOCKND1 keys
        /// used by the MarkKind properties below.
        /// </summary>
        public int MarkDocument
        {
            get { return ParmAs<int>("MARKDOC"); }
            set { SetVal("MARKDOC", value); }
        }

        public bool AddAuthorToJournal
        {
            get { return ParmAs<bool>("ADD_JOURNAL_RESOL_AUTHOR"); }
            set { SetVal("ADD_JOURNAL_RESOL_AUTHOR", value); }
        }

        public bool AddControllerToJournal
        {
            get { return ParmAs<bool>("ADD_JOURNAL_CONTROLLER"); }
            set { SetVal("ADD_JOURNAL_CONTROLLER", value); }
        }

        public bool AddReplyToJournal
        {
            get { return ParmAs<bool>("ADD_JOURNAL_RESOL_REPLY"); }
            set { SetVal("ADD_JOURNAL_RESOL_REPLY", value); }
        }

        /// <summary>
        /// Inverted in both directions. A stored ADD_JOURNAL_4DOC of true reads as false here, and
        /// assigning true writes false. Code that reads the key directly sees the opposite of this
        /// property.
        /// </summary>
        public bool AddJournal4DocAll
        {
            get { return !ParmAs<bool>("ADD_JOURNAL_4DOC"); }
            set { SetVal("ADD_JOURNAL_4DOC", !value); }
        }

        /// <summary>
        /// The getter casts the stored int to MarkKind without checking it. An int with no matching
        /// member still yields an unnamed enum value. The setter's Convert.ToInt32 writes the
        /// enum's underlying number.
        /// </summary>
        public MarkKind KindMarkDoc
        {
            get { return (MarkKind)ParmAs<int>("MARKDOCKND"); }
            set { SetVal("MARKDOCKND", Convert.ToInt32(value)); }
        }

        public bool AddAdressReporganiz
        {
            get { return ParmAs<bool>("ADD_ADRESS_REPORGANIZ"); }
            set { SetVal("ADD_ADRESS_REPORGANIZ", value); }
        }

        /// <summary>
        /// Almost the same name as KindMarkDoc but a different key (MARKDOCKND1). The two values
        /// are stored independently, so use the right one.
        /// </summary>
        public MarkKind MarkDocKind
        {
            get { return (MarkKind)ParmAs<int>("MARKDOCKND1"); }
            set { SetVal("MARKDOCKND1", Convert.ToInt32(value)); }
        }

        /// <summary>
        /// The string is passed through unchanged in both directions, with no parsing.
        /// </summary>
        public string ORGGROUP
        {
            get { return ParmAs<string>("ORGGROUP"); }
            set { SetVal("ORGGROUP", value); }
        }

        /// <summary>
        /// This and the next two certificate and PKI strings are read-only and have no setter.
        /// </summary>
        public string PKI_ACTIVEX
        {
            get { return ParmAs<string>("PKI_ACTIVEX"); }
        }

        public string PKI_INITSTR
        {
            get { return ParmAs<string>("PKI_INITSTR"); }
        }

        public string CERT_STORE
        {
            get { return ParmAs<string>("CERT_STORE"); }
        }

        /// <summary>
        /// This expression-bodied member and the ones after it up to CERT_DIFF_CHECK_STORES are
        /// read-only lookups. CERT_WEB_STORES and REMOTE_CRYPTO_SERVER are constants that never
        /// touch the list.
        /// </summary>
        public string CERT_USER_STORES => ParmAs<string>("CERT_USER_STORES");

        public string CERT_OTHER_STORES => ParmAs<string>("CERT_OTHER_STORES");
        public string CERT_WEB_STORES => string.Empty;
        public bool REMOTE_CRYPTO_SERVER => false;

        public string ANCUD => ParmAs<string>("ANCUD");

        /// <summary>
        /// A bool read straight from the key. The string settings after it hold the init strings
        /// and stores for that check.
        /// </summary>
        public bool DIFF_CHECK_EDS => ParmAs<bool>("DIFF_CHECK_EDS");

        public string DIFF_CHECK_CRYPTO_INITSTR => ParmAs<string>("DIFF_CHECK_CRYPTO_INITSTR");

        public string DIFF_CHECK_PKI_INITSTR => ParmAs<string>("DIFF_CHECK_PKI_INITSTR");

        public string CERT_DIFF_CHECK_STORES => ParmAs<string>("CERT_DIFF_CHECK_STORES");

        /// <summary>
        /// This property and the next three (LINKED_*) are named exactly like their keys. All four
        /// are plain strings, including the year, so no number conversion happens here.
        /// </summary>
        public string LINKED_SEARCHPARAM
        {
            get { return ParmAs<string>("LINKED_SEARCHPARAM"); }
            set { SetVal("LINKED_SEARCHPARAM", value); }
        }

        public string LINKED_SEARCHVALUE
        {
            get { return ParmAs<string>("LINKED_SEARCHVALUE"); }
            set { SetVal("LINKED_SEARCHVALUE", value); }
        }

        public string LINKED_SEARCHYEAR
        {
            get { return ParmAs<string>("LINKED_SEARCHYEAR"); }
            set { SetVal("LINKED_SEARCHYEAR", value); }
        }

        public string LINKED_LINKTYPE
        {
            get { return ParmAs<string>("LINKED_LINKTYPE"); }
            set { SetVal("LINKED_LINKTYPE", value); }
        }

        public int RESPRJ_PRIORITY_DEFAULT
        {
            get { return ParmAs<int>("RESPRJ_PRIORITY_DEFAULT"); }
            set { SetVal("RESPRJ_PRIORITY_DEFAULT", value); }
        }

        /// <summary>
        /// Nullable long, so the delivery default can be null. The sending type next to it is a
        /// plain int.
        /// </summary>
        public long? RS_OUTER_DEFAULT_DELIVERY
        {
            get { return ParmAs<long?>("RS_OUTER_DEFAULT_DELIVERY"); }
            set { SetVal("RS_OUTER_DEFAULT_DELIVERY", value); }
        }

        public int RS_OUTER_DEFAULT_SENDING_TYPE
        {
            get { return ParmAs<int>("RS_OUTER_DEFAULT_SENDING_TYPE"); }
            set { SetVal("RS_OUTER_DEFAULT_SENDING_TYPE", value); }
        }

        public bool RS_OUTER_FILL_SEND_DATE
        {
            get { return ParmAs<bool>("RS_OUTER_FILL_SEND_DATE"); }
            set { SetVal("RS_OUTER_FILL_SEND_DATE", value); }
        }

        /// <summary>
        /// An integer paired with the RS_INNER_FILL_SEND_DATE flag below, like the outer delivery
        /// settings above.
        /// </summary>
        public int RS_INNER_DEFAULT_ORIG
        {
            get { return ParmAs<int>("RS_INNER_DEFAULT_ORIG"); }
            set { SetVal("RS_INNER_DEFAULT_ORIG", value); }
        }

        public bool RS_INNER_FILL_SEND_DATE
        {
            get { return ParmAs<bool>("RS_INNER_FILL_SEND_DATE"); }
            set { SetVal("RS_INNER_FILL_SEND_DATE", value); }
        }

        /// <summary>
        /// The four LINKS_SHOW_* flags all write a raw bool through SetVal.
        /// </summary>
        public bool LINKS_SHOW_DG
        {
            get { return ParmAs<bool>("LINKS_SHOW_DG"); }
            set { SetVal("LINKS_SHOW_DG", value); }
        }

        public bool LINKS_SHOW_CONTENT
        {
            get { return ParmAs<bool>("LINKS_SHOW_CONTENT"); }
            set { SetVal("LINKS_SHOW_CONTENT", value); }
        }

        public bool LINKS_SHOW_FIRST
        {
            get { return ParmAs<bool>("LINKS_SHOW_FIRST"); }
            set { SetVal("LINKS_SHOW_FIRST", value); }
        }

        public bool LINKS_SHOW_FILES
        {
            get { return ParmAs<bool>("LINKS_SHOW_FILES"); }
            set { SetVal("LINKS_SHOW_FILES", value); }
        }

        /// <summary>
        /// The key is LINKS_SORT, not SortLinks. Its order is a separate int under
        /// LINKS_SORT_ORDER.
        /// </summary>
        public string SortLinks
        {
            get { return ParmAs<string>("LINKS_SORT"); }
            set { SetVal("LINKS_SORT", value); }
        }

        public int SortLinksOrder
        {
            get { return ParmAs<int>("LINKS_SORT_ORDER"); }
            set { SetVal("LINKS_SORT_ORDER", value); }
        }

        // Настройка корреспондентов
        public int CorrespondenceSortOrder
        {
            get { return ParmAs<int>("CORRESPONDENCE_SORT_ORDER"); }
            // Passes the generic argument explicitly. It still writes an int, as an inferred call
            // would.
            set { this.SetVal<int>("CORRESPONDENCE_SORT_ORDER", value); }
        }

        // Папка 4
        public bool AutoLoad2Exec
        {
            // The flag is stored under AUTOLOAD_TO_EXEC_CURR_CAB and written through SetYesNoVal.
            get { return ParmAs<bool>("AUTOLOAD_TO_EXEC_CURR_CAB"); }
            set { SetYesNoVal("AUTOLOAD_TO_EXEC_CURR_CAB", value); }
        }

        // Папка 6
        [Obsolete("Папка 6 не используется(?)")]
        public bool AutoLoad2Delo
        {
            // Despite the Obsolete mark, the getter and setter still read and write the key, and
            // callers get only a compiler warning.
            get { return ParmAs<bool>("AUTOLOAD_TO_DELO_CURR_CAB"); }
            set { SetYesNoVal("AUTOLOAD_TO_DELO_CURR_CAB", value); }
        }

        // Параметр "Папка 6" (внутреннее имя "FILELOCK") действует следующим образом: дубликаты исполнителей 
        // пишутся в папку 6 только в том случае, когда 
        // подшивка файлов исполнителем осуществлялась не из тестовой 
        // копии ЭИПД, а из какого-то другого документа.
        public bool FileLock
        {
            // Written through SetVal with a bool, while the other folder flags nearby use
            // SetYesNoVal.
            get { return ParmAs<bool>("FILELOCK"); }
            set { SetVal("FILELOCK", value); }
        }

        // Папка 7
        public bool FileDontDel
        {
            get { return ParmAs<bool>("FILE_DONTDEL"); }
            set { SetVal("FILE_DONTDEL", value); }
        }

        // 10-ка
        public bool CorrSign
        {
            // This flag and the three that follow (ADDR_WHOUM, SCRATCH_RC, SCRATCH_RESOL) all
            // write through SetYesNoVal.
            get { return ParmAs<bool>("CORR_SIGN"); }
            set { SetYesNoVal("CORR_SIGN", value); }
        }

        // 10-ка
        public bool AddrWhoum
        {
            get { return ParmAs<bool>("ADDR_WHOUM"); }
            set { SetYesNoVal("ADDR_WHOUM", value); }
        }

        // 10-ка
        public bool ScratchRc
        {
            get { return ParmAs<bool>("SCRATCH_RC"); }
            set { SetYesNoVal("SCRATCH_RC", value); }
        }

        // 10-ка
        public bool ScratchResol
        {
            get { return ParmAs<bool>("SCRATCH_RESOL"); }
            set { SetYesNoVal("SCRATCH_RESOL", value); }
        }

        /// <summary>
        /// Named exactly as its key. The input-report variant below follows the same pattern.
        /// </summary>
        public bool OZN_RC_WITHOUT_RES_DELETE_FROM_CAB
        {
            get { return ParmAs<bool>("OZN_RC_WITHOUT_RES_DELETE_FROM_CAB"); }
            set { SetYesNoVal("OZN_RC_WITHOUT_RES_DELETE_FROM_CAB", value); }
        }

        public bool INPUT_REP_RC_WITHOUT_RES_DELETE_FROM_CAB
        {
            get { return ParmAs<bool>("INPUT_REP_RC_WITHOUT_RES_DELETE_FROM_CAB"); }
            set { SetYesNoVal("INPUT_REP_RC_WITHOUT_RES_DELETE_FROM_CAB", value); }
        }

        /// <summary>
        /// The flag decides nothing here; it is only stored. The matching text lives in
        /// OZN_FILL_REPLY_TEXT below, which is set independently.
        /// </summary>
        public bool OZN_FILL_REPLY
        {
            get { return ParmAs<bool>("OZN_FILL_REPLY"); }
            set { SetYesNoVal("OZN_FILL_REPLY", value); }
        }

        public string OZN_FILL_REPLY_TEXT
        {
            get { return ParmAs<string>("OZN_FILL_REPLY_TEXT"); }
            set { SetVal("OZN_FILL_REPLY_TEXT", value); }
        }


        /// <summary>
        /// Nullable int, like HilitePrjRc below, so a highlight setting can be read or cleared as
        /// null.
        /// </summary>
        public int? HiliteResolution
        {
            get { return ParmAs<int?>("HILITE_RESOLUTION"); }
            set { SetVal("HILITE_RESOLUTION", value); }
        }

        public int? HilitePrjRc
        {
            get { return ParmAs<int?>("HILITE_PRJ_RC"); }
            set { SetVal("HILITE_PRJ_RC", value); }
        }

        // 10-ка
        public int SendOrder2
        {
            // The key is SEND_ORDER_TO, which differs from the property name SendOrder2.
            get { return ParmAs<int>("SEND_ORDER_TO"); }
            set { SetVal("SEND_ORDER_TO", value); }
        }

        public int SendToReplyInAuthorCabinet
        {
            get { return ParmAs<int>("SEND_TO_REPLY_IN_AUTHOR_CABINET"); }
            set { SetVal("SEND_TO_REPLY_IN_AUTHOR_CABINET", value); }
        }

        // 10-ка
        public bool DelFromCab
        {
            // Written as a raw bool through SetVal.
            get { return ParmAs<bool>("DELFROMCAB"); }
            set { SetVal("DELFROMCAB", value); }
        }

        //Диалог выбора вида расп.документа в АРМ "Проект распоряжения"
        public bool ShowPrj2RcDialog
        {
            get { return ParmAs<bool>("PRJ2RC_DIALOG"); }
            // Writes the literal strings YES or NO through SetVal instead of calling SetYesNoVal.
            // The getter still reads the value as a bool.
            set { SetVal("PRJ2RC_DIALOG", value ? "YES" : "NO"); }
        }

        public long deliveryType
        {
            // A long stored under DELIVERY_TYPE. securlevelType below uses the key SECURLEVEL;
            // both property names start lower-case.
            get { return ParmAs<long>("DELIVERY_TYPE"); }
            set { SetVal("DELIVERY_TYPE", value); }
        }

        public long securlevelType
        {
            get { return ParmAs<long>("SECURLEVEL"); }
            set { SetVal("SECURLEVEL", value); }
        }

        /// <summary>
        /// The copy list and executor role for project-to-card conversion are kept as raw strings,
        /// with no parsing here.
        /// </summary>
        public string Prj2RcCopyRequisits
        {
            get { return ParmAs<string>("PRJ2RC_COPY_REQUISITS"); }
            set { SetVal("PRJ2RC_COPY_REQUISITS", value); }
        }

        public string Prj2RcExecutorRole
        {
            get { return ParmAs<string>("PRJ2RC_EXECUTOR_ROLE"); }
            set { SetVal("PRJ2RC_EXECUTOR_ROLE", value); }
        }

        public bool FirstPrjExecFromPrev
        {
            get { return ParmAs<bool>("FIRST_PRJEXEC_FROM_PREV"); }
            set { SetVal("FIRST_PRJEXEC_FROM_PREV", value); }
        }

        public bool ParentResolutionText
        {
            get { return ParmAs<bool>("PARENT_RESOLUTION_TEXT"); }
            set { SetVal("PARENT_RESOLUTION_TEXT", value); }
        }

        /// <summary>
        /// Uses SetYesNoVal, while the neighbouring parent-inheritance flags (PlanDateParent and
        /// the others) use SetVal.
        /// </summary>
        public bool ResolutionAuthor
        {
            get { return ParmAs<bool>("RESOLUTION_AUTHOR"); }
            set { SetYesNoVal("RESOLUTION_AUTHOR", value); }
        }

        public bool PlanDateParent
        {
            get { return ParmAs<bool>("PLAN_DATE_PARENT"); }
            set { SetVal("PLAN_DATE_PARENT", value); }
        }

        public bool InterimDateParent
        {
            get { return ParmAs<bool>("INTERIM_DATE_PARENT"); }
            set { SetVal("INTERIM_DATE_PARENT", value); }
        }

        public bool StatusExecParent
        {
            get { return ParmAs<bool>("STATUS_EXEC_PARENT"); }
            set { SetVal("STATUS_EXEC_PARENT", value); }
        }

        public bool ResolutionPlanDateAsk
        {
            get { return ParmAs<bool>("RESOLUTION_PLAN_DATE_ASK"); }
            set { SetVal("RESOLUTION_PLAN_DATE_ASK", value); }
        }

        /// <summary>
        /// The control state and controller are plain strings, so any interpretation of them
        /// happens outside this class.
        /// </summary>
        public string ResolutionControlState
        {
            get { return ParmAs<string>("RESOLUTION_CONTROL_STATE"); }
            set { SetVal("RESOLUTION_CONTROL_STATE", value); }
        }

        public string ResolutionController
        {
            get { return ParmAs<string>("RESOLUTION_CONTROLLER"); }
            set { SetVal("RESOLUTION_CONTROLLER", value); }
        }

        // Показывать дату в карточке РКа для не выполненных
        public bool ShowDataInCart
        {
            // The same SHOW_RAC_DATE key as ShowRACDate, written through SetYesNoVal instead of
            // SetVal.
            get { return ParmAs<bool>("SHOW_RAC_DATE"); }
            set { SetYesNoVal("SHOW_RAC_DATE", value); }
        }

        /// <summary>
        /// Проверять подпись на сервере (SSPI). 
        /// </summary>
        /// <remarks>
        /// Относительно использования серверной (SSPI) проверки подписей:
        ///         Даже серверные или клиентские запросы иначе как через Applet никак не сделать из-за
        ///         задумки "админов" по поддержке WEB-приложения  - указать URL по которому будет открываться страница
        ///         а URL на сервер запросов это явно не тот.
        ///         Свойство WebEdsVerifyOnServer не устанавливать!!! Для этого нужно свойство WebCryptoActiveX! 
        ///         Если оно (WebCryptoActiveX) выставлено то свойство WebEdsVerifyOnServer уже не нужно!
        ///         В WEB-режиме и так делается именно проверка подписи на сервере БД(!!!) при помощи системной библиотеки .Net!
        /// </remarks>
        public bool WebEdsVerifyOnServer
        {
            // Written through SetYesNoVal; the getter reads a bool.
            get { return ParmAs<bool>("WEB_EDS_VERIFY_ON_SERVER"); }
            set { SetYesNoVal("WEB_EDS_VERIFY_ON_SERVER", value); }
        }

        public string ResolutionDate
        {
            // Stored and returned as a string, not a DateTime. No date parsing or validation
            // happens here.
            get { return ParmAs<string>("RESOLUTION_DATE"); }
            set { SetVal("RESOLUTION_DATE", value); }
        }

        public bool ResolutionCicle
        {
            get { return ParmAs<bool>("RESOLUTION_CICLE"); }
            set { SetYesNoVal("RESOLUTION_CICLE", value); }
        }

        // Новая 10 ка (ПРР для автора)
        public bool UseNewPrjRc
        {
            get { return ParmAs<bool>("USE_NEW_PRJ_RC"); }
            set { SetYesNoVal("USE_NEW_PRJ_RC", value); }
        }

        // Включена мобильная версия
        public bool MobileCabinetEnabled
        {
            // The MOBCAB_* flags in this group write a raw bool through SetVal. The list settings
            // further down are ints.
            get { return ParmAs<bool>("MOBCAB_ENABLED"); }
            set { SetVal("MOBCAB_ENABLED", value); }
        }

        // Емэйл адрес
        public string MobileCabinetEmailAddress
        {
            get { return ParmAs<string>("MOBCAB_EMAIL_ADDRESS"); }
            set { SetVal("MOBCAB_EMAIL_ADDRESS", value); }
        }

        // Формат емэйла: 0 - авто, 1 - текст, 2 - html
        public int MobileCabinetEmailFormat
        {
            // The 0–2 range in the comment above is not enforced. Any int is stored and returned
            // as given.
            get { return ParmAs<int>("MOBCAB_EMAIL_FORMAT"); }
            set { SetVal("MOBCAB_EMAIL_FORMAT", value); }
        }

        // Переслать документ по электронной почте
        public bool MobileCabinetActionForward
        {
            get { return ParmAs<bool>("MOBCAB_ACTION_FORWARD"); }
            set { SetVal("MOBCAB_ACTION_FORWARD", value); }
        }

        // Создать РК или ПРК
        public bool MobileCabinetActionResolution
        {
            get { return ParmAs<bool>("MOBCAB_ACTION_RESOLUTION"); }
            set { SetVal("MOBCAB_ACTION_RESOLUTION", value); }
        }

        // Создать проект РК
        public bool MobileCabinetActionResProject
        {
            get { return ParmAs<bool>("MOBCAB_ACTION_RES_PROJECT"); }
            set { SetVal("MOBCAB_ACTION_RES_PROJECT", value); }
        }

        // Визировать
        public bool MobileCabinetActionVisa
        {
            get { return ParmAs<bool>("MOBCAB_ACTION_VISA"); }
            set { SetVal("MOBCAB_ACTION_VISA", value); }
        }

        // Подписать
        public bool MobileCabinetActionSign
        {
            get { return ParmAs<bool>("MOBCAB_ACTION_SIGN"); }
            set { SetVal("MOBCAB_ACTION_SIGN", value); }
        }

        // Включить файлы из карточек фигурантов HTML-файле «Визирование», «Подписание» и «Отправка»
        public bool MobileCabineVisaSignAttachFigurantFiles
        {
            get { return ParmAs<bool>("MOBCAB_VISASIGN_ATTACH_FIGURANT_FILES"); }
            set { SetVal("MOBCAB_VISASIGN_ATTACH_FIGURANT_FILES", value); }
        }

        // Список заданий по переслать документ по электронной почте
        public int MobileCabinetListForward
        {
            // This and the next two list settings are ints stored under MOBCAB_LIST_* keys with no
            // range check.
            get { return ParmAs<int>("MOBCAB_LIST_FORWARD"); }
            set { SetVal("MOBCAB_LIST_FORWARD", value); }
        }

        // Список заданий по ответ
        public int MobileCabinetListReply
        {
            get { return ParmAs<int>("MOBCAB_LIST_REPLY"); }
            set { SetVal("MOBCAB_LIST_REPLY", value); }
        }

        // Список заданий по управление
        public int MobileCabinetListController
        {
            get { return ParmAs<int>("MOBCAB_LIST_CONTROLLER"); }
            set { SetVal("MOBCAB_LIST_CONTROLLER", value); }
        }

        //Признак - необходимость предварительного выбора автора распорядительного документа
        public bool ResolutonSelectAuthor
        {
            // The property name is spelled Resoluton, but the key is RESOLUTION_SELECT_AUTHOR.
            // Search by the key.
            get { return ParmAs<bool>("RESOLUTION_SELECT_AUTHOR"); }
            set { SetYesNoVal("RESOLUTION_SELECT_AUTHOR", value); }
        }

        //Предзаполнять в РКе автором авторизированного в системе пользователя, если входящий был получен от автора документа
        public bool ResolutonSelectAuthorPrev
        {
            get { return ParmAs<bool>("RESOLUTION_SELECT_AUTHOR_PREV"); }
            set { SetYesNoVal("RESOLUTION_SELECT_AUTHOR_PREV", value); }
        }

        /// <summary>
        ///    Заполнять ли при создании РК плановую дату исполнения значением крайнего срока РК-предшественника.
        ///     Только при создании последующего РК через кнопку "Создать РК".
        /// </summary>
        public bool ResolutionPlanDateCascadeExtension
        {
            // Written through SetYesNoVal; this is only a stored flag, and the logic it governs
            // lives elsewhere.
            get { return ParmAs<bool>("RESOLUTION_PLAN_DATE_CASCADE_EXTENSION"); }
            set { SetYesNoVal("RESOLUTION_PLAN_DATE_CASCADE_EXTENSION", value); }
        }

        /// <summary>
        /// This and the following RCSEND_* and MAILRECEIVE_* properties are strings with the
        /// generic argument passed explicitly to SetVal.
        /// </summary>
        public string RCSEND
        {
            get { return ParmAs<string>("RCSEND"); }
            set { this.SetVal<string>("RCSEND", value); }
        }

        public string RCSEND_LK
        {
            get { return ParmAs<string>("RCSEND_LK"); }
            set { this.SetVal<string>("RCSEND_LK", value); }
        }

        public string RCSEND_EPVV
        {
            get { return ParmAs<string>("RCSEND_EPVV"); }
            set { this.SetVal<string>("RCSEND_EPVV", value); }
        }

        public string RCSEND_ASPSD
        {
            get { return ParmAs<string>("RCSEND_ASPSD"); }
            set { this.SetVal<string>("RCSEND_ASPSD", value); }
        }

        public string RCSEND_SDS
        {
            get { return ParmAs<string>("RCSEND_SDS"); }
            set { this.SetVal<string>("RCSEND_SDS", value); }
        }

        public string MAILRECEIVE
        {
            get { return ParmAs<string>("MAILRECEIVE"); }
            set { this.SetVal<string>("MAILRECEIVE", value); }
        }

        public string MAILRECEIVE_LK
        {
            get { return ParmAs<string>("MAILRECEIVE_LK"); }
            set { this.SetVal<string>("MAILRECEIVE_LK", value); }
        }

        public string MAILRECEIVE_ASPSD
        {
            get { return ParmAs<string>("MAILRECEIVE_ASPSD"); }
            set { this.SetVal<string>("MAILRECEIVE_ASPSD", value); }
        }

        public string MAILRECEIVE_SDS
        {
            get { return ParmAs<string>("MAILRECEIVE_SDS"); }
            set { this.SetVal<string>("MAILRECEIVE_SDS", value); }
        }

        /// <summary>
        /// The receipt address is a plain string with no format check here.
        /// </summary>
        public string RECEIP_EMAIL
        {
            get { return ParmAs<string>("RECEIP_EMAIL"); }
            set { this.SetVal<string>("RECEIP_EMAIL", value); }
        }

        /// <summary>
        /// The three SEV_* and ARM_SEV_DLG flags all write through SetYesNoVal.
        /// </summary>
        public bool SEV_HIDE_SENDING
        {
            get { return ParmAs<bool>("SEV_HIDE_SENDING"); }
            set { SetYesNoVal("SEV_HIDE_SENDING", value); }
        }

        public bool ARM_SEV_DLG
        {
            get { return ParmAs<bool>("ARM_SEV_DLG"); }
            set { SetYesNoVal("ARM_SEV_DLG", value); }
        }

        public bool SEV_ALLOW_DELIVERY
        {
            get { return ParmAs<bool>("SEV_ALLOW_DELIVERY"); }
            set { SetYesNoVal("SEV_ALLOW_DELIVERY", value); }
        }

        public bool CLASSIF_WEB_SUGGESTION
        {
            get { return ParmAs<bool>("CLASSIF_WEB_SUGGESTION"); }
            // Passes the generic argument explicitly, so a raw bool is written through SetVal, not
            // SetYesNoVal.
            set { this.SetVal<bool>("CLASSIF_WEB_SUGGESTION", value); }
        }

        public string CATEGORY
        {
            get { return ParmAs<string>("CATEGORY"); }
            set { this.SetVal("CATEGORY", value); }
        }

        [Obsolete("Нужно использовать свойство COLLAGE_SHOW_MODE.")]
        public bool SHOW_COLLAGE
        {
            get
            {
                // Derived only from COLLAGE_SHOW_MODE; no key of its own is read. Only the exact
                // string "-1" gives false, so both a null mode and "0" give true.
                return COLLAGE_SHOW_MODE != "-1";
            }

            set
            {
                // Every assignment throws, so callers must set COLLAGE_SHOW_MODE directly.
                throw new NotImplementedException("Параметр \"SHOW_COLLAGE\" больше не поддерживается. Нужно использовать свойство COLLAGE_SHOW_MODE.");
            }
        }

        public string COLLAGE_SHOW_MODE
        {
            // Read and written as a string, which is what SHOW_COLLAGE compares against.
            get { return ParmAs<string>("COLLAGE_SHOW_MODE"); }
            set { SetVal("COLLAGE_SHOW_MODE", value); }
        }

        /// <summary>
        /// Не показывать скрытые файлы в карточке документа
        /// </summary>
        public bool DONT_SHOW_DOC_HIDDEN_FILES
        {
            // This flag and the project variant below both write through SetYesNoVal.
            get { return ParmAs<bool>("DONT_SHOW_DOC_HIDDEN_FILES"); }
            set { SetYesNoVal("DONT_SHOW_DOC_HIDDEN_FILES", value); }
        }

        /// <summary>
        /// Не показывать скрытые файлы в карточке проекта
        /// </summary>
        public bool DONT_SHOW_PRJ_HIDDEN_FILES
        {
            get { return ParmAs<bool>("DONT_SHOW_PRJ_HIDDEN_FILES"); }
            set { SetYesNoVal("DONT_SHOW_PRJ_HIDDEN_FILES", value); }
        }

        /// <summary>
        ///Закрывать проект в АРМ'e "Новый проект" после сохранения документа с проставленной визой, добавления подвиз
        /// </summary>
        public bool CLOSE_PRJ_AFTER_SAVE_VISA_SING_AND_ADD_SUBVISA
        {
            get { return ParmAs<bool>("CLOSE_PRJ_AFTER_SAVE_VISA_SING_AND_ADD_SUBVISA"); }
            set { SetYesNoVal("CLOSE_PRJ_AFTER_SAVE_VISA_SING_AND_ADD_SUBVISA", value); }
        }

        /// <summary>
        /// Автоматически переходить на следующую карточку в реестре
        /// </summary>
        public bool CBR_AUTO_NEXT_CARD
        {
            // Written as a raw bool through SetVal.
            get { return ParmAs<bool>("CBR_AUTO_NEXT_CARD"); }
            set { SetVal("CBR_AUTO_NEXT_CARD", value); }
        }

        /// <summary>
        /// Функция, печать штрих-кода и сопроводительного листа для отдельной бумаги
        /// </summary>
        public int TypePrintBarcode
        {
            // An int whose meaning is not checked here. The page count below is also an unchecked
            // int.
            get { return ParmAs<int>("TYPE_PRINT_BARCODE"); }
            set { SetVal("TYPE_PRINT_BARCODE", value); }
        }

        /// <summary>
        /// Кол-во листов для печати штрих-кода и сопроводительного листа
        /// </summary>
        public int CountPagesForPrintBarcode
        {
            get { return ParmAs<int>("COUNT_PAGES_FOR_PRINT_BARCODE"); }
            set { SetVal("COUNT_PAGES_FOR_PRINT_BARCODE", value); }
        }

        /// <summary>
        /// Режим 'Выбор до подразделения'
        /// 0 - не использовать, 1 - спрашивать, 2 - всегда
        /// </summary>
        public int CL_SHOW_DEP_REPLACE_BEFORE
        {
            // The 0–2 values listed above are not enforced; any int is passed through.
            get { return ParmAs<int>("CL_SHOW_DEP_REPLACE_BEFORE"); }
            set { SetVal("CL_SHOW_DEP_REPLACE_BEFORE", value); }
        }

        /// <summary>
        /// Вывести в бланк сопроводительного листа пояснительную надпись в формате
        /// '"Штриход"'
        /// Сканируйте документ в формате Black&White (черно-белый). 
        /// Все заполненные поля должны быть проштрихованы в месте пересечения.
        /// </summary>
        public bool ExplanationStringForPrintBarcode
        {
            // Written through SetYesNoVal.
            get { return ParmAs<bool>("EXPLANATION_STRING_FOR_PRINT_BARCODE"); }
            set { SetYesNoVal("EXPLANATION_STRING_FOR_PRINT_BARCODE", value); }
        }

        /// <summary>
        /// Бланк сопроводительного листа. Расположение страницы.
        /// 0 - Строго вертикальное, 1 - Строго горизонтальное
        /// </summary>
        public int PageOpientation
        {
            // The key is PAGE_ORIENTATION. The 0 and 1 values are not validated here.
            get { return ParmAs<int>("PAGE_ORIENTATION"); }
            set { SetVal("PAGE_ORIENTATION", value); }
        }

        /// <summary>
        /// Бланк сопроводительного листа. Файл нестандартного бланка с кнопкой 'Задать'
        /// </summary>
        public string BarcodeLocation
        {
            // The key is SHABLONBARCODE. The landscape variant below uses SHABLONBARCODEL.
            get { return ParmAs<string>("SHABLONBARCODE"); }
            set { SetVal("SHABLONBARCODE", value); }
        }

        /// <summary>
        /// Бланк сопроводительного листа. Файл нестандартного бланка в горизонтальной ориентации
        /// о кнопкой 'Задать'
        /// </summary>
        public string BarcodeLocationLandscape
        {
            get { return ParmAs<string>("SHABLONBARCODEL"); }
            set { SetVal("SHABLONBARCODEL", value); }
        }

        /// <summary>
        /// Формировать штрих-код как для поиска
        /// </summary>
        public bool FormBarcodeForSearch
        {
            get { return ParmAs<bool>("FORM_BARCODE_FOR_SEARCH"); }
            set { SetYesNoVal("FORM_BARCODE_FOR_SEARCH", value); }
        }

        /// <summary>
        /// Формат для сохранения заданий на печать со сканера
        /// Может принимать значения PNG, PDF
        /// </summary>
        public string SaveFormat
        {
            // PNG and PDF are not checked; any string is stored and returned unchanged.
            get { return ParmAs<string>("SAVEFORMAT"); }
            set { SetVal("SAVEFORMAT", value); }
        }

        /// <summary>
        /// Запретить редактирование файлов прикреплённых со сканера
        /// 0 - ничего не запрещено, 1 - редактирование запрещено, 2 - запрещено всё
        /// </summary>
        public int DisableEditingOfAttachedFile
        {
            // Stored under LOCKFILE_SSCAN, not under a name based on the property. The 0–2 levels
            // are not enforced.
            get { return ParmAs<int>("LOCKFILE_SSCAN"); }
            set { SetVal("LOCKFILE_SSCAN", value); }
        }

        /// <summary>
        /// Способ доставки отправлений в АРМ Сводный документ
        /// </summary>
        public long ARM_SND_ISN_DELIVERY
        {
            // A long for delivery and an int for sending type (next property), matching the
            // RS_OUTER_* pair's types minus the nullability.
            get { return ParmAs<long>("ARM_SND_ISN_DELIVERY"); }
            set { SetVal("ARM_SND_ISN_DELIVERY", value); }
        }

        /// <summary>
        /// Способ отправки отправлений в АРМ Сводный документ
        /// </summary>
        public int ARM_SND_SENDING_TYPE
        {
            get { return ParmAs<int>("ARM_SND_SENDING_TYPE"); }
            set { SetVal("ARM_SND_SENDING_TYPE", value); }
        }

        /// <summary>
        /// Соответствие полей при создании взаимосвязанного
        /// </summary>
        public string CREATE_LINKED_DEFAULTS
        {
            // A plain string; any field-mapping format is read elsewhere.
            get { return ParmAs<string>("CREATE_LINKED_DEFAULTS"); }
            set { SetVal("CREATE_LINKED_DEFAULTS", value); }
        }

        #region APP_EPP
        /// <summary>
        /// The EPP flags in this region write through SetYesNoVal, and the two settings typed int
        /// use SetVal.
        /// </summary>
        public bool Epp_deleteMessageAfterRegistration
        {
            get { return ParmAs<bool>("EPP_DELETE_MESSAGE_AFTER_REGISTRATION"); }
            set { SetYesNoVal("EPP_DELETE_MESSAGE_AFTER_REGISTRATION", value); }
        }

        public bool Epp_deleteMessageAfterRefusalRegistration
        {
            get { return ParmAs<bool>("EPP_DELETE_MESSAGE_AFTER_REFUSAL_REGISTRATION"); }
            set { SetYesNoVal("EPP_DELETE_MESSAGE_AFTER_REFUSAL_REGISTRATION", value); }
        }

        public int Epp_notifyOnRegistrationOrRefusal
        {
            get { return ParmAs<int>("EPP_NOTIFY_ON_REGISTRATION_OR_REFUSAL"); }
            set { SetVal("EPP_NOTIFY_ON_REGISTRATION_OR_REFUSAL", value); }
        }

        public bool Epp_attachDocPassportToRc
        {
            get { return ParmAs<bool>("EPP_ATTACH_DOC_PASSPORT_TO_RC"); }
            set { SetYesNoVal("EPP_ATTACH_DOC_PASSPORT_TO_RC", value); }
        }

        public int Epp_receiveRubricRcAndIdentifyBy
        {
            get { return ParmAs<int>("EPP_RECEIVE_RUBRIC_RC_AND_IDENTIFY_BY"); }
            set { SetVal("EPP_RECEIVE_RUBRIC_RC_AND_IDENTIFY_BY", value); }
        }

        public bool Epp_correspAccomp
        {
            // The key is spelled EPP_CORESP_ACCOMP; use that spelling when searching for it.
            get { return ParmAs<bool>("EPP_CORESP_ACCOMP"); }
            set { SetYesNoVal("EPP_CORESP_ACCOMP", value); }
        }

        public bool Epp_addCitizenToOrganiz
        {
            get { return ParmAs<bool>("EPP_ADD_CITIZEN_TO_ORGANIZ"); }
            set { SetYesNoVal("EPP_ADD_CITIZEN_TO_ORGANIZ", value); }
        }
        #endregion APP_EPP

        /// <summary>
        /// список адресов отправки электронных письм
        /// </summary>
        public string ADDR_EXPEDITION
        {
            // A single string, even though it holds a list of addresses; splitting it happens
            // elsewhere.
            get { return ParmAs<string>("ADDR_EXPEDITION"); }
            set { SetVal("ADDR_EXPEDITION", value); }
        }

        #region МЭДО

        /// <summary>
        /// Способ формирования номера РВО (1 – автономно, 2 – сквозная с поручениями)
        /// </summary>
        public int Rvo_number_formation
        {
            // The values 1 and 2 from the summary are not checked; any int is written.
            get { return ParmAs<int>("RVO_NUMBER_FORMATION"); }
            set { SetVal("RVO_NUMBER_FORMATION", value); }
        }

        /// <summary>
        /// По умолчанию для доставки
        /// </summary>
        public string Rvo_urgency
        {
            // The urgency and importance defaults are stored as strings, not as numbers.
            get { return ParmAs<string>("RVO_URGENCY"); }
            set { SetVal("RVO_URGENCY", value); }
        }

        /// <summary>
        /// По умолчанию для доставки
        /// </summary>
        public string Rvo_importance
        {
            get { return ParmAs<string>("RVO_IMPORTANCE"); }
            set { SetVal("RVO_IMPORTANCE", value); }
        }

        /// <summary>
        /// Примечание по умолчанию
        /// </summary>
        public string Rvo_note
        {
            get { return ParmAs<string>("RVO_NOTE"); }
            set { SetVal("RVO_NOTE", value); }
        }

        /// <summary>
        /// The MEDO_* flags follow the EPP pattern: SetYesNoVal for flags and SetVal for the int
        /// settings.
        /// </summary>
        public bool Medo_deleteMessageAfterRegistration
        {
            get { return ParmAs<bool>("MEDO_DELETE_MESSAGE_AFTER_REGISTRATION"); }
            set { SetYesNoVal("MEDO_DELETE_MESSAGE_AFTER_REGISTRATION", value); }
        }

        public bool Medo_deleteMessageAfterRefusalRegistration
        {
            get { return ParmAs<bool>("MEDO_DELETE_MESSAGE_AFTER_REFUSAL_REGISTRATION"); }
            set { SetYesNoVal("MEDO_DELETE_MESSAGE_AFTER_REFUSAL_REGISTRATION", value); }
        }

        public bool Medo_attachDocPassportToRc
        {
            get { return ParmAs<bool>("MEDO_ATTACH_DOC_PASSPORT_TO_RC"); }
            set { SetYesNoVal("MEDO_ATTACH_DOC_PASSPORT_TO_RC", value); }
        }

        public int Medo_receiveRubricRcAndIdentifyBy
        {
            get { return ParmAs<int>("MEDO_RECEIVE_RUBRIC_RC_AND_IDENTIFY_BY"); }
            set { SetVal("MEDO_RECEIVE_RUBRIC_RC_AND_IDENTIFY_BY", value); }
        }

        public bool Medo_addCitizenToOrganiz
        {
            get { return ParmAs<bool>("MEDO_ADD_CITIZEN_TO_ORGANIZ"); }
            set { SetYesNoVal("MEDO_ADD_CITIZEN_TO_ORGANIZ", value); }
        }

        public bool Medo_individualMessages
        {
            get { return ParmAs<bool>("MEDO_INDIVIDUAL_MESSAGES"); }
            set { SetYesNoVal("MEDO_INDIVIDUAL_MESSAGES", value); }
        }

        /// <summary>
        /// An int with no range check here.
        /// </summary>
        public int Medo_addressInFieldTo
        {
            get { return ParmAs<int>("MEDO_ADDRESS_IN_FIELD_TO"); }
            set { SetVal("MEDO_ADDRESS_IN_FIELD_TO", value); }
        }
        #endregion  МЭДО

        /// <summary>
        /// Способ передачи сводного документа
        /// 0 - Перед каждой передачей (Каждый раз спрашивать способ передачи)
        /// 1 - В свойствах сводного документа
        /// </summary>
        public bool ArmMedoHide
        {
            // Stored as a bool even though the summary lists 0 and 1. true and false stand in for
            // those two choices, written through SetYesNoVal.
            get { return ParmAs<bool>("ARM_MEDO_HIDE"); }
            set { SetYesNoVal("ARM_MEDO_HIDE", value); }
        }

        /// <summary>
        /// Способ отмены отправления в реестре
        /// 0 - В окне настройки свойства документа
        /// 1 - Перед каждой передачей
        /// </summary>
        public bool ArmMedoDlg
        {
            // Same shape as ArmMedoHide: a bool written through SetYesNoVal.
            get { return ParmAs<bool>("ARM_MEDO_DLG"); }
            set { SetYesNoVal("ARM_MEDO_DLG", value); }
        }

        /// <summary>
        /// Проводить проверку RAPID при сохранении карточки РК
        /// Так-как по умолчанию этот параметр существует и он "NO", то сначала идет выборка по умолчанию и 
        /// проблем никаких нет. Хотя в эипд параметр отсутствует и должна происходить ошибка.
        /// </summary>
        public bool TESTRAPID_ONSAVE
        {
            // Written as a raw bool through SetVal, unlike the YES/NO literals used by the
            // properties below.
            get { return ParmAs<bool>("TESTRAPID_ONSAVE"); }
            set { SetVal("TESTRAPID_ONSAVE", value); }
        }

        /// <summary>
        /// Включать в кабинет поручителя следующие РКи автоматически
        /// </summary>
        public bool CASCADE_CONTROL
        {
            get { return ParmAs<bool>("CASCADE_CONTROL"); }
            // Writes the literal strings YES or NO through SetVal, and the two file-attachment
            // flags below do the same.
            set { SetVal("CASCADE_CONTROL", value ? "YES" : "NO"); }
        }

        /// <summary>
        /// Подшивать файлы ответа исполнителя к каждому последующему РКу
        /// </summary>
        public bool DOC_EXE_FROM_PREVIOUS_RC
        {
            get { return ParmAs<bool>("DOC_EXE_FROM_PREVIOUS_RC"); }
            set { SetVal("DOC_EXE_FROM_PREVIOUS_RC", value ? "YES" : "NO"); }
        }

        /// <summary>
        /// Подшивать файлы завизированного проекта документа к новому РКу исполнителя
        /// </summary>
        public bool DOC_SIGN_FROM_PREVIOUS_RC
        {
            get { return ParmAs<bool>("DOC_SIGN_FROM_PREVIOUS_RC"); }
            set { SetVal("DOC_SIGN_FROM_PREVIOUS_RC", value ? "YES" : "NO"); }
        }

        /// <summary>
        /// Использовать новый корреспондент в РАПИД
        /// </summary>
        public bool TESTRAPID_USECORRESP
        {
            // Back to a raw bool through SetVal, like TESTRAPID_ONSAVE.
            get { return ParmAs<bool>("TESTRAPID_USECORRESP"); }
            set { SetVal("TESTRAPID_USECORRESP", value); }
        }

        #endregion Программные параметры
    }
}
