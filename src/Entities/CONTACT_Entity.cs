using System;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities {
    /// <summary>Контакт</summary>
    [Serializable]
    public class CONTACT_Entity : EntityBase {
        /// <summary>Ссылка на экземпляр сущности</summary>
        public override EntityBaseRef Ref {
            // The identity is rebuilt from ISN_CONTACT on each read, so changing ISN_CONTACT
            // changes which record this reference points to.
            get { return new CONTACT_Ref(ISN_CONTACT); }
        }

        /// <summary>Ссылка на Владельца</summary>
        public ORGANIZ_CL_Ref ORGANIZ_CL_Ref {
            // The owning organisation is found by the DUE string, not by ISN_ORGANIZ. A null DUE
            // gives a null reference instead of a reference with an empty key.
            get { return DUE == null ? null : new ORGANIZ_CL_Ref(DUE); }
        }

        /// <summary>Родительский экземпляр, если задан (при ленивой загрузке, например)</summary>
        public override EntityBaseRef OwnerRef {
            // Lazy loading takes the parent of a contact to be its correspondent organisation,
            // found through DUE.
            get { return ORGANIZ_CL_Ref; }
        }

        /// <summary>
        /// Field positions in _values follow the declaration order here, starting at 2. Inserting,
        /// removing or reordering a member shifts every later index, so the order must match the
        /// row layout that fills _values.
        /// </summary>
        enum Fld {
            ISN_CONTACT = 2,
            ISN_ORGANIZ,
            ORDERNUM,
            SURNAME,
            DELETED,
            DUE,
            IS_NODE,
            ID_CERTIFICATE,
            SURNAME_DP,
            DUTY,
            DEPARTMENT,
            PHONE_LOCAL,
            PHONE,
            FAX,
            E_MAIL,
            EDS_FLAG,
            ENCRYPT_FLAG,
            NOTE,
            MAIL_FORMAT,
            INS_DATE,
            UPD_DATE,
            INS_WHO,
            UPD_WHO,
            DUE_EXT_DEPARTMENT,
            SEV_INDEX,
            MEDO_ID,
            MEDO_GLOBAL_ID,
        }

        /// <summary>
        /// Идентификатор контакта в СЭД. Ключевое поле ISN_CONTACT таблицы CONTACT
        /// First: 8
        /// </summary>
        public long ISN_CONTACT {
            // Unboxing to a non-nullable long throws if the slot holds null, so this key must be
            // filled before it is read.
            get { return (long)(_values[(int)Fld.ISN_CONTACT]); }
            set { SetVal((int)Fld.ISN_CONTACT, value); }
        }

        /// <summary>
        /// Идентификатор объекта классификатора «Стороны переписки», для которой указываются контакты. Ключевое поле ISN_LCLASSIF таблицы ORGANIZ_CL (MAX)
        /// </summary>
        public long ISN_ORGANIZ {
            get { return (long)(_values[(int)Fld.ISN_ORGANIZ]); }
            set { SetVal((int)Fld.ISN_ORGANIZ, value); }
        }

        /// <summary>
        /// Номер сортировки
        /// </summary>
        public int? ORDERNUM {
            get { return (int?)(_values[(int)Fld.ORDERNUM]); }
            set { SetVal((int)Fld.ORDERNUM, value); }
        }

        /// <summary>
        /// Фамилия и инициалы лица
        /// First: 4000
        /// </summary>
        public string SURNAME {
            get { return (string)(_values[(int)Fld.SURNAME]); }
            set { SetVal((int)Fld.SURNAME, value); }
        }

        /// <summary>
        /// Признак удаленного контакта:
        /// 1) 0 – вперед по полям: не удалён.
        /// </summary>
        public int DELETED {
            // This is a non-nullable int, so reading it when the slot is empty throws rather than
            // returning 0.
            get { return (int)(_values[(int)Fld.DELETED]); }
            set { SetVal((int)Fld.DELETED, value); }
        }

        /// <summary>
        /// Внутренний идентификатор строки
        /// First: 20
        /// </summary>
        public string DUE {
            get { return (string)(_values[(int)Fld.DUE]); }
            set { SetVal((int)Fld.DUE, value); }
        }

        /// <summary>
        /// Признак корневого узла
        /// </summary>
        public int IS_NODE {
            get { return (int)(_values[(int)Fld.IS_NODE]); }
            set { SetVal((int)Fld.IS_NODE, value); }
        }

        /// <summary>
        /// Серия и номер сертификата ключа подписи
        /// First: 50
        /// </summary>
        public string ID_CERTIFICATE {
            get { return (string)(_values[(int)Fld.ID_CERTIFICATE]); }
            set { SetVal((int)Fld.ID_CERTIFICATE, value); }
        }

        /// <summary>
        /// Фамилия и инициалы лица в дательном падеже
        /// First: 100
        /// </summary>
        public string SURNAME_DP {
            get { return (string)(_values[(int)Fld.SURNAME_DP]); }
            set { SetVal((int)Fld.SURNAME_DP, value); }
        }

        /// <summary>
        /// Должность
        /// First: 1000
        /// </summary>
        public string DUTY {
            get { return (string)(_values[(int)Fld.DUTY]); }
            set { SetVal((int)Fld.DUTY, value); }
        }

        /// <summary>
        /// Подразделение
        /// First: 1000
        /// </summary>
        public string DEPARTMENT {
            get { return (string)(_values[(int)Fld.DEPARTMENT]); }
            set { SetVal((int)Fld.DEPARTMENT, value); }
        }

        /// <summary>
        /// Местный телефон
        /// First: 1000
        /// </summary>
        public string PHONE_LOCAL {
            get { return (string)(_values[(int)Fld.PHONE_LOCAL]); }
            set { SetVal((int)Fld.PHONE_LOCAL, value); }
        }

        /// <summary>
        /// Телефон
        /// First: 1000
        /// </summary>
        public string PHONE {
            get { return (string)(_values[(int)Fld.PHONE]); }
            set { SetVal((int)Fld.PHONE, value); }
        }

        /// <summary>
        /// Факс
        /// First: 1000
        /// </summary>
        public string FAX {
            get { return (string)(_values[(int)Fld.FAX]); }
            set { SetVal((int)Fld.FAX, value); }
        }

        /// <summary>
        /// Адрес электронной почты
        /// First: 1000
        /// </summary>
        public string E_MAIL {
            get { return (string)(_values[(int)Fld.E_MAIL]); }
            set { SetVal((int)Fld.E_MAIL, value); }
        }

        /// <summary>
        /// Признак подписания электронной подписью:
        /// 1) 0 – вперед по полям: не подписываются;
        /// </summary>
        public int EDS_FLAG {
            get { return (int)(_values[(int)Fld.EDS_FLAG]); }
            set { SetVal((int)Fld.EDS_FLAG, value); }
        }

        /// <summary>
        /// Признак для отправки зашифрованных сообщений:
        /// 1) 0 – вперед по полям: не производить шифрование;
        /// </summary>
        public int ENCRYPT_FLAG {
            get { return (int)(_values[(int)Fld.ENCRYPT_FLAG]); }
            set { SetVal((int)Fld.ENCRYPT_FLAG, value); }
        }

        /// <summary>
        /// Примечание
        /// First: 2000
        /// </summary>
        public string NOTE {
            get { return (string)(_values[(int)Fld.NOTE]); }
            set { SetVal((int)Fld.NOTE, value); }
        }

        /// <summary>
        /// Идентификатор формата отправки почты. Ключевое поле ISN_MAIL_FORMAT таблицы MAIL_FORMAT_CL
        /// </summary>
        public int? MAIL_FORMAT {
            get { return (int?)(_values[(int)Fld.MAIL_FORMAT]); }
            set { SetVal((int)Fld.MAIL_FORMAT, value); }
        }

        /// <summary>
        /// Только чтение
        /// </summary>
        public DateTime? INS_DATE {
            // The audit fields have getters only. They are filled when values are loaded, and
            // setting them here has no effect.
            get { return (DateTime?)(_values[(int)Fld.INS_DATE]); }
        }

        /// <summary>
        /// Только чтение
        /// </summary>
        public DateTime? UPD_DATE {
            get { return (DateTime?)(_values[(int)Fld.UPD_DATE]); }
        }

        /// <summary>
        /// Только чтение
        /// </summary>
        public long? INS_WHO {
            get { return (long?)(_values[(int)Fld.INS_WHO]); }
        }

        /// <summary>
        /// Только чтение
        /// </summary>
        public long? UPD_WHO {
            get { return (long?)(_values[(int)Fld.UPD_WHO]); }
        }

        /// <summary>
        /// Подразделение из внешней организации. Ключевое поле DUE таблицы DEPARTMENT
        /// First: 20
        /// </summary>
        public string DUE_EXT_DEPARTMENT {
            // No setter is exposed, so this link to an external department can only come from
            // loaded data.
            get { return (string)(_values[(int)Fld.DUE_EXT_DEPARTMENT]); }
        }

        /// <summary>
        /// Почтовый индекс
        /// First: 50
        /// </summary>
        public string SEV_INDEX {
            get { return (string)(_values[(int)Fld.SEV_INDEX]); }
            set { SetVal((int)Fld.SEV_INDEX, value); }
        }

        /// <summary>
        /// Идентификатор контакта в системе МЭДО
        /// First: 50
        /// </summary>
        public string MEDO_ID {
            get { return (string)(_values[(int)Fld.MEDO_ID]); }
            set { SetVal((int)Fld.MEDO_ID, value); }
        }

        /// <summary>
        /// Глобальный идентификатор контакта в системе МЭДО
        /// First: 255
        /// </summary>
        public string MEDO_GLOBAL_ID {
            get { return (string)(_values[(int)Fld.MEDO_GLOBAL_ID]); }
            set { SetVal((int)Fld.MEDO_GLOBAL_ID, value); }
        }

        /// <summary>
        /// Ссылка на Подразделение из внешней организации
        /// </summary>
        public DEPARTMENT_Ref EXT_DEPARTMENT_Ref {
            // A null DUE_EXT_DEPARTMENT gives a null reference, so callers must check for null
            // before following it.
            get { return DUE_EXT_DEPARTMENT == null ? null : new DEPARTMENT_Ref(DUE_EXT_DEPARTMENT); }
        }

    }
}
