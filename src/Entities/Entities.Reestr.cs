using System;
using System.Collections.Generic;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities {
    [Serializable]
    public class REESTRTYPE_CL_Ref : Briraria.Delo.Common.EntityLongRef<REESTRTYPE_CL_Entity>
    {
        public REESTRTYPE_CL_Ref(long ISN_LCLASSIF)
            : base(ISN_LCLASSIF) { }

        public long ISN_LCLASSIF
        {
            get { return Value; }
        }
    }

    ///<summary>
    /// Тип реестра пересылки
    ///</summary>
    [Serializable]
    public class REESTRTYPE_CL_Entity : ClassifEntity
    {

        public override EntityBaseRef Ref
        {
            get { return new REESTRTYPE_CL_Ref(ISN_LCLASSIF); }
        }
        public ADDR_CATEGORY_CL_Ref ADDR_CATEGORY_Ref
        {
            // A missing category returns a null reference rather than a reference with a default
            // key.
            get { return ISN_ADDR_CATEGORY.HasValue ? new ADDR_CATEGORY_CL_Ref(ISN_ADDR_CATEGORY.Value) : null; }
        }

        public DELIVERY_CL_Ref DELIVERY_Ref
        {
            get { return ISN_DELIVERY.HasValue ? new DELIVERY_CL_Ref(ISN_DELIVERY.Value) : null; }
        }

        public override EntityBaseRef OwnerRef
        {
            get
            {
                return null;
            }
        }

        #region <Entity Fields>

        /// <summary>
        /// Значение из вспомогательного справочника «Категории адресов» ISN_ADDR_CATEGORY_CL: для входящих адресов – 0, для исходящих по умолчанию – 1
        /// </summary>
        public Int64? ISN_ADDR_CATEGORY
        {
            // Slots 8 to 13 are used here, and Fld starts at 8 to match; lower slots are not read
            // by this class.
            get { return (Int64?)((Object[])_values)[8]; }
            set { SetVal((int)Fld.ISN_ADDR_CATEGORY, value); }
        }
        /// <summary>
        /// Способ доставки по умолчанию
        /// </summary>
        public Int64? ISN_DELIVERY
        {
            get { return (Int64?)((Object[])_values)[9]; }
            set { SetVal((int)Fld.ISN_DELIVERY, value); }
        }
        /// <summary>
        /// Набор символов, которые нужно указывать перед номером адресата при
        /// заведении бланка автоматического адреса по типу реестра пересылки
        /// </summary>
        public Int32? FLAG_TYPE
        {
            get { return (Int32?)((Object[])_values)[10]; }
            set { SetVal((int)Fld.FLAG_TYPE, value); }
        }
        /// <summary>
        /// Значение Срочный в текст добавочного реквизита, равную этому содержанию, в бланке автоматического адреса по типу реестра пересылки
        /// </summary>
        public String EMERGENCY
        {
            get { return (String)((Object[])_values)[11]; }
            set { SetVal((int)Fld.EMERGENCY, value); }
        }
        /// <summary>
        /// Значение Заказное в текст добавочного реквизита, равную этому содержанию, в бланке автоматического адреса по типу реестра пересылки
        /// </summary>
        public String IMPOTANCE
        {
            get { return (String)((Object[])_values)[12]; }
            set { SetVal((int)Fld.IMPOTANCE, value); }
        }
        /// <summary>
        /// Флаг группового отправления
        /// </summary>
        public Int32? GROUP_MAIL
        {
            get { return (Int32?)((Object[])_values)[13]; }
            set { SetVal((int)Fld.GROUP_MAIL, value); }
        }
        /// <summary>
        /// Members count upward from 8, so ISN_DELIVERY is 9 and GROUP_MAIL is 13; the order must
        /// follow the getter slots.
        /// </summary>
        private enum Fld : int { ISN_ADDR_CATEGORY = 8, ISN_DELIVERY, FLAG_TYPE, EMERGENCY, IMPOTANCE, GROUP_MAIL }
        #endregion
    }

    [Serializable]
    public class REESTR_NEW_Ref : Briraria.Delo.Common.EntityLongRef<REESTR_NEW_Entity>
    {
        public REESTR_NEW_Ref(long ISN_REESTR)
            : base(ISN_REESTR) { }

        public long ISN_REESTR
        {
            get { return Value; }
        }
    }

    ///<summary>
    /// Регистрируемые реестры пересылки
    ///</summary>
    [Serializable]
    public class REESTR_NEW_Entity : EntityBase
    {
        public override EntityBaseRef Ref
        {
            get { return new REESTR_NEW_Ref(ISN_REESTR); }
        }

        #region ссылки DELIVERY, REESTRTYPE, USER

        public DELIVERY_CL_Ref DELIVERY_Ref
        {
            get { return ISN_DELIVERY.HasValue ? new DELIVERY_CL_Ref(ISN_DELIVERY.Value) : null; }
        }
        public REESTRTYPE_CL_Ref REESTRTYPE_Ref
        {
            // Both optional keys yield null when empty, so callers must check for null before
            // loading the classifier entry.
            get { return ISN_REESTR_TYPE.HasValue ? new REESTRTYPE_CL_Ref(ISN_REESTR_TYPE.Value) : null; }
        }
        /// <summary>
        /// RKK.Entities. DEPARTMENT_Ref
        /// </summary>
        public DEPARTMENT_Ref DEP_Ref
        {
            // DUE_EXPEDITION is a string key; any non-null value, even an empty string, produces a
            // department reference.
            get { return DUE_EXPEDITION != null ? new DEPARTMENT_Ref(DUE_EXPEDITION) : null; }
        }

        /// <summary>
        /// RKK.Entities. USER_CL_Ref
        /// </summary>
        public USER_CL_Ref USER_Ref
        {
            get { return ISN_USER.HasValue ? new USER_CL_Ref(ISN_USER.Value) : null; }
        }
        #endregion

        public override EntityBaseRef OwnerRef
        {
            get
            {
                return null;
            }
        }

        #region <Entity Fields>

        /// <summary>
        /// Уникальный идентификатор записи из справочника «Реестры пересылки»
        /// </summary>
        public Int64 ISN_REESTR
        {
            get { return (Int64)((Object[])_values)[2]; }
            set { SetVal((int)Fld.ISN_REESTR, value); }
        }
        /// <summary>
        /// (Поле события) Сложный код типа реестра
        /// </summary>
        public Int64? ISN_REESTR_TYPE
        {
            get { return (Int64?)((Object[])_values)[3]; }
            set { SetVal((int)Fld.ISN_REESTR_TYPE, value); }
        }
        /// <summary>
        /// Свободный номер в отправке. Записывается вручную в случае, если в поле события «Строка нумерации в рамках типа» тега типа отправки «Номер реестра» записано 1 (Регистрация вручную)
        /// </summary>
        public String FREE_NUM
        {
            get { return (String)((Object[])_values)[4]; }
            set { SetVal((int)Fld.FREE_NUM, value); }
        }
        /// <summary>
        /// (Поле события). Код способа доставки
        /// </summary>
        public Int64? ISN_DELIVERY
        {
            get { return (Int64?)((Object[])_values)[5]; }
            set { SetVal((int)Fld.ISN_DELIVERY, value); }
        }
        /// <summary>
        /// Дата отправки
        /// </summary>
        public DateTime? SEND_DATE
        {
            get { return (DateTime?)((Object[])_values)[6]; }
            set { SetVal((int)Fld.SEND_DATE, value); }
        }
        /// <summary>
        /// Год, отсчитываемый от даты отправки
        /// </summary>
        public Int32? REESTR_YEAR
        {
            get { return (Int32?)((Object[])_values)[7]; }
            set { SetVal((int)Fld.REESTR_YEAR, value); }
        }
        /// <summary>
        /// Статус реестра. Существует 3 вида статусов: Созданный реестр, Проведенный реестр, Удаленный реестр. Конкретный код статуса для бизнес типа реестра отправки, устанавливается генератором номера реестра
        /// </summary>
        public Int32? STATUS
        {
            get { return (Int32?)((Object[])_values)[8]; }
            set { SetVal((int)Fld.STATUS, value); }
        }
        /// <summary>
        /// Поле для устаревшей версии реестров. Признак того, что номер реестра воображаемый
        /// 1 – номера нету
        /// </summary>
        public Int32? TAKE_CODES
        {
            get { return (Int32?)((Object[])_values)[9]; }
            set { SetVal((int)Fld.TAKE_CODES, value); }
        }
        /// <summary>
        /// Примечание
        /// </summary>
        public String NOTE
        {
            get { return (String)((Object[])_values)[10]; }
            set { SetVal((int)Fld.NOTE, value); }
        }
        /// <summary>
        /// Кто создал запись
        /// </summary>
        public Int64? INS_WHO
        {
            // INS_WHO and INS_DATE have no setters, so they can only be read here.
            get { return (Int64?)((Object[])_values)[11]; }
        }
        /// <summary>
        /// Когда создана запись
        /// </summary>
        public DateTime? INS_DATE
        {
            get { return (DateTime?)((Object[])_values)[12]; }
        }
        /// <summary>
        /// Признак персонального реестра
        /// 
        /// 0 – Не персональный
        /// 
        /// 1 – Персональный
        /// </summary>
        public Int32 IS_PERSONAL
        {
            // IS_PERSONAL and NUMCREATION_FLAG are non-nullable, so reading an empty slot throws;
            // each must be set before it is read.
            get { return (Int32)((Object[])_values)[13]; }
            set { SetVal((int)Fld.IS_PERSONAL, value); }
        }
        /// <summary>
        /// Кто создал. Создание по маске/вручную
        /// 
        /// 0-регистратор, 
        /// 
        /// 1-вручную
        /// </summary>
        public Int32 NUMCREATION_FLAG
        {
            get { return (Int32)((Object[])_values)[14]; }
            set { SetVal((int)Fld.NUMCREATION_FLAG, value); }
        }
        /// <summary>
        /// РТМ, присвоенный реестру в ДЕЛО 504
        /// </summary>
        public String RTM
        {
            get { return (String)((Object[])_values)[15]; }
            set { SetVal((int)Fld.RTM, value); }
        }
        /// <summary>
        /// Пользователь, создавший реестр
        /// </summary>
        public Int64? ISN_USER
        {
            get { return (Int64?)((Object[])_values)[16]; }
            set { SetVal((int)Fld.ISN_USER, value); }
        }
        /// <summary>
        /// Секция, в которой получен номер реестра
        /// </summary>
        public String DUE_EXPEDITION
        {
            get { return (String)((Object[])_values)[17]; }
            set { SetVal((int)Fld.DUE_EXPEDITION, value); }
        }
        /// <summary>
        /// Количество упаковок в реестре. Расчитывается автоматически
        /// </summary>
        public Int32? PACKAGE_CNT
        {
            get { return (Int32?)((Object[])_values)[18]; }
            set { SetVal((int)Fld.PACKAGE_CNT, value); }
        }
        /// <summary>
        /// Количество документов в реестре. Расчитывается автоматически
        /// </summary>
        public Int32? DOC_CNT
        {
            get { return (Int32?)((Object[])_values)[19]; }
            set { SetVal((int)Fld.DOC_CNT, value); }
        }
        
        /// <summary>
        /// коллекция Упаковки документов для отправки
        /// </summary>
        public List<SEND_PACKAGE_Entity> SEND_PACKAGE_List
        {
            get
            {
                // The package list is fetched by name, matching the last member of Fld.
                return (List<SEND_PACKAGE_Entity>)this["SEND_PACKAGE_List"];
            }
        }
        /// <summary>
        /// Members count upward from 2, so DOC_CNT is 19, matching its getter; SEND_PACKAGE_List
        /// gets 20.
        /// </summary>
        private enum Fld : int { ISN_REESTR = 2, ISN_REESTR_TYPE, FREE_NUM, ISN_DELIVERY, SEND_DATE, REESTR_YEAR, STATUS, TAKE_CODES, NOTE, INS_WHO, INS_DATE, IS_PERSONAL, NUMCREATION_FLAG, RTM, ISN_USER, DUE_EXPEDITION, PACKAGE_CNT, DOC_CNT,
            SEND_PACKAGE_List };
        #endregion
    }

    /// <summary>
    /// Ссылка на сущность Список сотрудников для ознакомления
    /// </summary>
    [Serializable]
    public class REF_ACCESS_CARD_Ref : CompositePKEntityBaseRef
    {
        public long ISN_REF_DOC
        {
            get { return (Int64)this["ISN_REF_DOC"]; }
        }
        public string DUE
        {
            get { return (String)this["DUE"]; }
        }
        public REF_ACCESS_CARD_Ref(Int64 ISN_REF_DOC, String DUE)
        {
            // These key names and the getters above must match, because both use the string
            // indexer.
            this["ISN_REF_DOC"] = ISN_REF_DOC;
            this["DUE"] = DUE;
        }
        public REF_ACCESS_CARD_Ref(string compositePrimaryKey)
            : base(compositePrimaryKey) { }
        public REF_ACCESS_CARD_Entity Entity
        {
            get { return LoadEntity<REF_ACCESS_CARD_Entity>(); }
        }
    }

    /// <summary>
    /// Cписок сотрудников для ознакомления
    /// </summary>
    [Serializable]
    public class REF_ACCESS_CARD_Entity : EntityBase{
        public override EntityBaseRef Ref {
            // The document and the department together form the composite key, so one document can
            // have one row per department.
            get { return new REF_ACCESS_CARD_Ref(ISN_REF_DOC, DUE); }
        }

        /// <summary>
        /// Документ, вернее РК
        /// </summary>
        public DOC_RC_Ref DOC_Ref
        {
            get { return new DOC_RC_Ref(ISN_REF_DOC); }
        }

        /// <summary>
        /// Ref на подразделение
        /// </summary>
        public DEPARTMENT_Ref DEPARTMENT_Ref
        {
            // DOC_Ref is always built, but the department reference is null when DUE is null.
            get { return DUE != null ? new DEPARTMENT_Ref(DUE) : null; }
        }

        public override EntityBaseRef OwnerRef
        {
            get
            {
                // The owner is the document card, so these rows belong to the document whose key
                // is ISN_REF_DOC.
                return DOC_Ref;
            }
        }

        #region <Entity Fields>

        /// <summary>
        /// Ссылка на документ
        /// </summary>
        public Int64 ISN_REF_DOC
        {
            get { return (Int64)((Object[])_values)[2]; }
            set { SetVal((int)Fld.ISN_REF_DOC, value); }
        }
        /// <summary>
        /// Подразделение, которому доступен документ
        /// </summary>
        public String DUE
        {
            get { return (String)((Object[])_values)[3]; }
            set { SetVal((int)Fld.DUE, value); }
        }
        /// <summary>
        /// Вид документа
        /// </summary>
        public KIND_DOC KIND_DOC
        {
            // The boxed slot value is unboxed straight to KIND_DOC, so it must hold a value of
            // that enum type or of its exact underlying type.
            get { return (KIND_DOC)((Object[])_values)[4]; }
            set { SetVal((int)Fld.KIND_DOC, value); }
        }
        /// <summary>
        /// Дата из карточки регистрации (REM – InDate, DOC_RC –DATE_CARD, RESOLUTION – DOC_RC.DATE_CARD)
        /// </summary>
        public DateTime DATE_CARD
        {
            // DATE_CARD and HOLD are non-nullable, so an empty slot throws on read.
            get { return (DateTime)((Object[])_values)[5]; }
            set { SetVal((int)Fld.DATE_CARD, value); }
        }
        /// <summary>
        /// Код состояния исполнения для поручения(во втором сеансе доработки) №  состояния для поручения не контрольного или REM(в первом сеансе доработки)
        /// </summary>
        public Int32? CONTROL_STATE
        {
            get { return (Int32?)((Object[])_values)[6]; }
            set { SetVal((int)Fld.CONTROL_STATE, value); }
        }
        /// <summary>
        /// Ссылка на поручение
        /// </summary>
        public Int64? ISN_RESOLUTION
        {
            get { return (Int64?)((Object[])_values)[7]; }
            set { SetVal((int)Fld.ISN_RESOLUTION, value); }
        }
        /// <summary>
        /// Замещенный документ
        /// 
        /// 0 - документ не замещен
        /// 
        /// 1 - документ замещен, для этой записи не будет вызывать
        ///  es_doc_access.SQL_PROC_BUILD_KOGO_AFTER_HOLD_REPLAY
        /// </summary>
        public Int32 HOLD
        {
            get { return (Int32)((Object[])_values)[8]; }
            set { SetVal((int)Fld.HOLD, value); }
        }
        /// <summary>
        /// Members count upward from 2, so HOLD is 8, matching its getter.
        /// </summary>
        private enum Fld : int { ISN_REF_DOC = 2, DUE, KIND_DOC, DATE_CARD, CONTROL_STATE, ISN_RESOLUTION, HOLD }
        #endregion
    }

    [Serializable]
    public class REF_CORRESP_Ref : Briraria.Delo.Common.EntityLongRef<REF_CORRESP_Entity>
    {
        public REF_CORRESP_Ref(long ISN_REF_CORRESP)
            : base(ISN_REF_CORRESP) { }

        public long ISN_REF_CORRESP
        {
            get { return Value; }
        }
    }

    /// <summary>
    /// Реквизиты корреспондентов
    /// </summary>
    [Serializable]
    public class REF_CORRESP_Entity : EntityBase
    {
        public override EntityBaseRef Ref
        {
            get { return new REF_CORRESP_Ref(ISN_REF_CORRESP); }
        }

        public ORGANIZ_CL_Ref ORGANIZ_Ref
        {
            get { return DUE_ORGANIZ != null ? new ORGANIZ_CL_Ref(DUE_ORGANIZ) : null; }
        }

        public DOC_RC_Ref DOC_Ref
        {
            get { return new DOC_RC_Ref(ISN_DOC_INP); }
        }

        public CONTACT_Ref CONTACT_Ref
        {
            // Unlike the organisation reference, this one is always built, even when ISN_CONTACT
            // holds no contact.
            get { return new CONTACT_Ref(ISN_CONTACT); }
        }

        public override EntityBaseRef OwnerRef
        {
            get
            {
                // The owner is the incoming document named by ISN_DOC_INP, so these records sit
                // under that document card.
                return DOC_Ref;
            }
        }

        #region <Entity Fields>

        /// <summary>
        /// Уникальный идентификатор записи связи карточки документа и корреспондента
        /// </summary>
        public Int64 ISN_REF_CORRESP
        {
            get { return (Int64)((Object[])_values)[2]; }
            set { SetVal((int)Fld.ISN_REF_CORRESP, value); }
        }
        /// <summary>
        /// Код карточки документа
        /// </summary>
        public Int64 ISN_DOC_INP
        {
            get { return (Int64)((Object[])_values)[3]; }
            set { SetVal((int)Fld.ISN_DOC_INP, value); }
        }
        /// <summary>
        /// Код вида документа
        /// </summary>
        public KIND_DOC KIND_DOC
        {
            get { return (KIND_DOC)((Object[])_values)[4]; }
            set { SetVal((int)Fld.KIND_DOC, value); }
        }
        /// <summary>
        /// Код организации-юридического лица(вида сложного справочника Корреспонденты для юридических лиц; в случае, если корреспондентом является юридическое лицо)
        /// </summary>
        public String DUE_ORGANIZ
        {
            get { return (String)((Object[])_values)[5]; }
            set { SetVal((int)Fld.DUE_ORGANIZ, value); }
        }
        /// <summary>
        /// Код типа корреспондента(из вспомогательного справочника Типы корреспондентов страница ЮПС)
        /// </summary>
        public Int32 CORRESP_KIND
        {
            get { return (Int32)((Object[])_values)[6]; }
            set { SetVal((int)Fld.CORRESP_KIND, value); }
        }
        /// <summary>
        /// CORRESP_NUM_SEARCH and CORRESP_SIGN_SEARCH are slot fields; CORRESP_NUM and CORRESP_SIGN
        /// below are read by name and are not in Fld.
        /// </summary>
        public String CORRESP_NUM_SEARCH
        {
            get { return (String)((Object[])_values)[7]; }
            set { SetVal((int)Fld.CORRESP_NUM_SEARCH, value); }
        }
        /// <summary>
        /// Дата письма из РК(MAIN_DATE)
        /// </summary>
        public DateTime? CORRESP_DATE
        {
            get { return (DateTime?)((Object[])_values)[8]; }
            set { SetVal((int)Fld.CORRESP_DATE, value); }
        }
        public String CORRESP_SIGN_SEARCH
        {
            get { return (String)((Object[])_values)[9]; }
            set { SetVal((int)Fld.CORRESP_SIGN_SEARCH, value); }
        }
        /// <summary>
        /// Телефон из РК(TEL_NUM)
        /// </summary>
        public String TEL_NUM
        {
            get { return (String)((Object[])_values)[10]; }
            set { SetVal((int)Fld.TEL_NUM, value); }
        }
        /// <summary>
        /// Краткое содержание входящего документа из РК(MAIN_TEXT)
        /// </summary>
        public String ANNOTAT
        {
            get { return (String)((Object[])_values)[11]; }
            set { SetVal((int)Fld.ANNOTAT, value); }
        }
        /// <summary>
        /// Наличие в письме вложений из РК(CONSISTS)
        /// </summary>
        public String CONSISTS
        {
            get { return (String)((Object[])_values)[12]; }
            set { SetVal((int)Fld.CONSISTS, value); }
        }
        /// <summary>
        /// Записанное в пустую РК (из нее берется ISN_DOC_INP)
        /// </summary>
        public String NOTE
        {
            get { return (String)((Object[])_values)[13]; }
            set { SetVal((int)Fld.NOTE, value); }
        }
        /// <summary>
        /// Название субъекта-отправителя для входящего или исходящего документа
        /// </summary>
        public String DOC_NAME
        {
            get { return (String)((Object[])_values)[14]; }
            set { SetVal((int)Fld.DOC_NAME, value); }
        }
        /// <summary>
        /// Контакт
        /// </summary>
        public Int64 ISN_CONTACT
        {
            get { return (Int64)((Object[])_values)[15]; }
            set { SetVal((int)Fld.ISN_CONTACT, value); }
        }
        /// <summary>
        /// Порядок корреспондентов пришедшего документа
        /// </summary>
        public Int32? ORDERNUM
        {
            get { return (Int32?)((Object[])_values)[16]; }
            set { SetVal((int)Fld.ORDERNUM, value); }
        }
        /// <summary>
        /// Флаг корреспондента
        /// </summary>
        public Int32 SENDER_FLAG
        {
            get { return (Int32)((Object[])_values)[17]; }
            set { SetVal((int)Fld.SENDER_FLAG, value); }
        }
        /// <summary>
        /// INS_DATE, UPD_DATE, INS_WHO and UPD_WHO are read-only here, so this class never writes
        /// them.
        /// </summary>
        public DateTime? INS_DATE
        {
            get { return (DateTime?)((Object[])_values)[18]; }
        }
        public DateTime? UPD_DATE
        {
            get { return (DateTime?)((Object[])_values)[19]; }
        }
        /// <summary>
        /// Пользователь,
        /// создавший запись
        /// </summary>
        public Int64? INS_WHO
        {
            get { return (Int64?)((Object[])_values)[20]; }
        }
        /// <summary>
        /// Пользователь, изменивший
        /// запись последним
        /// </summary>
        public Int64? UPD_WHO
        {
            get { return (Int64?)((Object[])_values)[21]; }
        }

        public string CORRESP_NUM
        {
            // This property is not listed in Fld; it uses the base indexer and SetVal by name, so
            // the string must match the field name the base class knows.
            get { return (string)base["CORRESP_NUM"]; }
            set { SetVal("CORRESP_NUM", value); }
        }

        public string CORRESP_SIGN
        {
            get { return (string)base["CORRESP_SIGN"]; }
            set { SetVal("CORRESP_SIGN", value); }
        }

        /// <summary>
        /// Members count upward from 2, so UPD_WHO is 21, matching its getter; CORRESP_NUM and
        /// CORRESP_SIGN are left out because they are accessed by name.
        /// </summary>
        private enum Fld : int { ISN_REF_CORRESP = 2, ISN_DOC_INP, KIND_DOC, DUE_ORGANIZ, CORRESP_KIND, CORRESP_NUM_SEARCH, CORRESP_DATE, CORRESP_SIGN_SEARCH, TEL_NUM, ANNOTAT, CONSISTS, NOTE, DOC_NAME, ISN_CONTACT, ORDERNUM, SENDER_FLAG, INS_DATE, UPD_DATE, INS_WHO, UPD_WHO }
        #endregion
    }

    [Serializable]
    public class REF_FILE_Ref : Briraria.Delo.Common.EntityLongRef<REF_FILE_Entity>
    {
        public REF_FILE_Ref(long ISN_REF_FILE)
            : base(ISN_REF_FILE) { }

        public long ISN_REF_FILE
        {
            get { return Value; }
        }
    }
}
