using Briraria.Delo.Common;
using System;
using System.Collections.Generic;

namespace Briraria.Delo96.Api.Entities {
    /// <summary>Подразделение классификатора</summary>
    [Serializable]
    public class DEPARTMENT_Entity : ClassifTree {
        /// <summary>Ссылка на экземпляр сущности</summary>
        public override DEPARTMENT_Ref Ref {
            // Departments are identified by the hierarchical DUE string, not by a numeric key.
            get { return new DEPARTMENT_Ref(DUE); }
        }

        /// <summary>Ссылка на экземпляр родительской сущности</summary>
        public override EntityBaseRef ParentRef {
            // A null PARENT_DUE marks a tree root, and for it this returns null.
            get { return PARENT_DUE == null ? null : new DEPARTMENT_Ref(PARENT_DUE); }
        }

        /// <summary>Ссылка на Должностное лицо, замещающее руководителя при его отсутствии</summary>
        public DEPARTMENT_Ref CARD_Ref {
            // Despite its name, this reference is built from DEPARTMENT_DUE, the deputy who stands
            // in for the head, and it points into DEPARTMENT.
            get { return DEPARTMENT_DUE == null ? null : new DEPARTMENT_Ref(DEPARTMENT_DUE); }
        }

        /// <summary>Ссылка на Кабинет</summary>
        public CABINET_Ref CABINET_Ref {
            // .Value is read only after the null check, so a missing cabinet gives null instead of
            // throwing.
            get { return ISN_CABINET == null ? null : new CABINET_Ref(ISN_CABINET.Value); }
        }

        /// <summary>Ссылка на Контакт</summary>
        public CONTACT_Ref CONTACT_Ref {
            // The head's contact is optional here, while CONTACT itself requires its key.
            get { return ISN_CONTACT == null ? null : new CONTACT_Ref(ISN_CONTACT.Value); }
        }

        /// <summary>Ссылка на Сторона переписки, к которой относится подразделение</summary>
        public ORGANIZ_CL_Ref LINK_ORGANIZ_Ref {
            // The whole DUE_LINK_ORGANIZ string is passed as one key, with no splitting.
            get { return DUE_LINK_ORGANIZ == null ? null : new ORGANIZ_CL_Ref(DUE_LINK_ORGANIZ); }
        }

        /// <summary>Родительский экземпляр, если задан (при ленивой загрузке, например)</summary>
        public override EntityBaseRef OwnerRef {
            // No lazy-load owner is set. The hierarchy is expressed through ParentRef instead.
            get => null;
        }

        /// <summary>
        /// Numbering starts at 13 because ClassifTree fills the lower positions. Any change to that
        /// base layout moves every index here.
        /// </summary>
        enum Fld {
            DUE_ORGANIZ = 13,
            ISN_CONTACT,
            START_DATE,
            END_DATE,
            SURNAME,
            DEPARTMENT_DUE,
            ISN_CABINET,
            DUTY,
            ORDER_NUM,
            DEPARTMENT_INDEX,
            POST_H,
            CARD_FLAG,
            CARD_NAME,
            PHONE_LOCAL,
            PHONE,
            FAX,
            E_MAIL,
            NUM_CAB,
            DUE_LINK_ORGANIZ,
            ISN_PHOTO,
            FULLNAME,
            CODE,
            SKYPE,
            MEDO_ID,
            NUMCREATION_FLAG,
            EXPEDITION_FLAG,
            SYNC_ID,
            UNREAD_FLAG,
            ZIPCODE,
            ISN_STAMP,
            /// <summary>
            /// This list is read by name through the indexer, not through its enum position.
            /// </summary>
            CLASSIF_ITEM_TAG_List,
        }

        /// <summary>
        /// Идентификатор организации, в которой находится подразделение «Стороны переписки».  Ключевое поле DUE таблицы ORGANIZ_CL
        /// First: 20
        /// </summary>
        public string DUE_ORGANIZ {
            get { return (string)(_values[(int)Fld.DUE_ORGANIZ]); }
            set { SetVal((int)Fld.DUE_ORGANIZ, value); }
        }

        /// <summary>
        /// Идентификатор ФИО руководителя подразделения.  Ключевое поле ISN_CONTACT таблицы CONTACT
        /// </summary>
        public long? ISN_CONTACT {
            get { return (long?)(_values[(int)Fld.ISN_CONTACT]); }
            set { SetVal((int)Fld.ISN_CONTACT, value); }
        }

        /// <summary>
        /// Дата начала действия подразделения
        /// </summary>
        public DateTime? START_DATE {
            get { return (DateTime?)(_values[(int)Fld.START_DATE]); }
            set { SetVal((int)Fld.START_DATE, value); }
        }

        /// <summary>
        /// Дата прекращения действия подразделения
        /// </summary>
        public DateTime? END_DATE {
            get { return (DateTime?)(_values[(int)Fld.END_DATE]); }
            set { SetVal((int)Fld.END_DATE, value); }
        }

        /// <summary>
        /// Фамилия и инициалы руководителя подразделения
        /// First: 100
        /// </summary>
        public string SURNAME {
            get { return (string)(_values[(int)Fld.SURNAME]); }
            set { SetVal((int)Fld.SURNAME, value); }
        }

        /// <summary>
        /// Внутренний идентификатор Должностного лица, замещающего руководителя при его отсутствии.  Ключевое поле CARD_DUE таблицы CONTACT_CARD
        /// First: 20
        /// </summary>
        public string DEPARTMENT_DUE {
            get { return (string)(_values[(int)Fld.DEPARTMENT_DUE]); }
            set { SetVal((int)Fld.DEPARTMENT_DUE, value); }
        }

        /// <summary>
        /// Код кабинета. Ключевое поле ISN_CABINET таблицы CABINET
        /// </summary>
        public long? ISN_CABINET {
            get { return (long?)(_values[(int)Fld.ISN_CABINET]); }
            set { SetVal((int)Fld.ISN_CABINET, value); }
        }

        /// <summary>
        /// Должность руководителя подразделения
        /// First: 100
        /// </summary>
        public string DUTY {
            get { return (string)(_values[(int)Fld.DUTY]); }
            set { SetVal((int)Fld.DUTY, value); }
        }

        /// <summary>
        /// Порядковый номер подразделения
        /// </summary>
        public int? ORDER_NUM {
            get { return (int?)(_values[(int)Fld.ORDER_NUM]); }
            set { SetVal((int)Fld.ORDER_NUM, value); }
        }

        /// <summary>
        /// Индекс подразделения
        /// First: 50
        /// </summary>
        public string DEPARTMENT_INDEX {
            get { return (string)(_values[(int)Fld.DEPARTMENT_INDEX]); }
            set { SetVal((int)Fld.DEPARTMENT_INDEX, value); }
        }

        /// <summary>
        /// Признак иерархии подразделения: 1 – вышестоящее, 0 – нижестоящее
        /// </summary>
        public int? POST_H {
            get { return (int?)(_values[(int)Fld.POST_H]); }
            set { SetVal((int)Fld.POST_H, value); }
        }

        /// <summary>
        /// Признак подразделения:
        /// 1) 0 – вперед по полям: реальное подразделение;
        /// </summary>
        public int? CARD_FLAG {
            get { return (int?)(_values[(int)Fld.CARD_FLAG]); }
            set { SetVal((int)Fld.CARD_FLAG, value); }
        }

        /// <summary>
        /// Имя узла подразделения в Контактном списке
        /// First: 30
        /// </summary>
        public string CARD_NAME {
            get { return (string)(_values[(int)Fld.CARD_NAME]); }
            set { SetVal((int)Fld.CARD_NAME, value); }
        }

        /// <summary>
        /// Телефон(ы) подразделения на местных линиях
        /// First: 50
        /// </summary>
        public string PHONE_LOCAL {
            get { return (string)(_values[(int)Fld.PHONE_LOCAL]); }
            set { SetVal((int)Fld.PHONE_LOCAL, value); }
        }

        /// <summary>
        /// Телефон подразделения
        /// First: 50
        /// </summary>
        public string PHONE {
            get { return (string)(_values[(int)Fld.PHONE]); }
            set { SetVal((int)Fld.PHONE, value); }
        }

        /// <summary>
        /// Факс подразделения
        /// First: 50
        /// </summary>
        public string FAX {
            get { return (string)(_values[(int)Fld.FAX]); }
            set { SetVal((int)Fld.FAX, value); }
        }

        /// <summary>
        /// Электронный почтовый адрес подразделения
        /// First: 50
        /// </summary>
        public string E_MAIL {
            get { return (string)(_values[(int)Fld.E_MAIL]); }
            set { SetVal((int)Fld.E_MAIL, value); }
        }

        /// <summary>
        /// Номер кабинета
        /// First: 10
        /// </summary>
        public string NUM_CAB {
            get { return (string)(_values[(int)Fld.NUM_CAB]); }
            set { SetVal((int)Fld.NUM_CAB, value); }
        }

        /// <summary>
        /// Код организации через запятую через пробел «, », которой принадлежит текущее подразделение. Ключевое поле DUE таблицы ORGANIZ_CL
        /// </summary>
        public string DUE_LINK_ORGANIZ {
            get { return (string)(_values[(int)Fld.DUE_LINK_ORGANIZ]); }
            set { SetVal((int)Fld.DUE_LINK_ORGANIZ, value); }
        }

        /// <summary>
        /// Идентификатор фотографии руководителя подразделения.  Ключевое поле ISN_BLOB таблицы DELO_BLOB
        /// </summary>
        public long? ISN_PHOTO {
            get { return (long?)(_values[(int)Fld.ISN_PHOTO]); }
            set { SetVal((int)Fld.ISN_PHOTO, value); }
        }

        /// <summary>
        /// Полное наименование подразделения (перекрестная ссылка).
        /// First: 350
        /// </summary>
        public string FULLNAME {
            get { return (string)(_values[(int)Fld.FULLNAME]); }
            set { SetVal((int)Fld.FULLNAME, value); }
        }

        /// <summary>
        /// Код подразделения. Ключевое поле CODE таблицы DEPARTMENT
        /// First: 20
        /// </summary>
        public string CODE {
            get { return (string)(_values[(int)Fld.CODE]); }
            set { SetVal((int)Fld.CODE, value); }
        }

        /// <summary>
        /// Идентификатор ФИО руководителя подразделения в Skype
        /// First: 100
        /// </summary>
        public string SKYPE {
            get { return (string)(_values[(int)Fld.SKYPE]); }
            set { SetVal((int)Fld.SKYPE, value); }
        }

        /// <summary>
        /// Идентификатор подразделения в системе МЭДО
        /// First: 50
        /// </summary>
        public string MEDO_ID {
            get { return (string)(_values[(int)Fld.MEDO_ID]); }
            set { SetVal((int)Fld.MEDO_ID, value); }
        }

        /// <summary>
        /// Признак разрешения создания регистрационного номера:
        /// </summary>
        public int NUMCREATION_FLAG {
            // This is non-nullable, so reading it with an empty slot throws.
            get { return (int)(_values[(int)Fld.NUMCREATION_FLAG]); }
            set { SetVal((int)Fld.NUMCREATION_FLAG, value); }
        }

        /// <summary>
        /// Признак отправки для подразделения:
        /// </summary>
        public int EXPEDITION_FLAG {
            // This is non-nullable, so reading it with an empty slot throws.
            get { return (int)(_values[(int)Fld.EXPEDITION_FLAG]); }
            set { SetVal((int)Fld.EXPEDITION_FLAG, value); }
        }

        /// <summary>
        /// Идентификатор Active Directory, используемый при синхронизации «Контактного списка» с учетом Active Directory
        /// First: 50
        /// </summary>
        public string SYNC_ID {
            get { return (string)(_values[(int)Fld.SYNC_ID]); }
            set { SetVal((int)Fld.SYNC_ID, value); }
        }

        /// <summary>
        /// Признак наличия новых документов в подразделении. Значения следующие:
        /// </summary>
        public int? UNREAD_FLAG {
            get { return (int?)(_values[(int)Fld.UNREAD_FLAG]); }
            set { SetVal((int)Fld.UNREAD_FLAG, value); }
        }

        /// <summary>
        /// Почтовый индекс
        /// First: 50
        /// </summary>
        public string ZIPCODE {
            get { return (string)(_values[(int)Fld.ZIPCODE]); }
            set { SetVal((int)Fld.ZIPCODE, value); }
        }

        /// <summary>
        /// Идентификатор изображения отметки ЭП. Ключевое поле ISN_BLOB таблицы DELO_BLOB
        /// </summary>
        public long? ISN_STAMP {
            get { return (long?)(_values[(int)Fld.ISN_STAMP]); }
            set { SetVal((int)Fld.ISN_STAMP, value); }
        }

        /// <summary>Ассоциированные с данной записью метки классификатора "Подразделения СЭД"</summary>
        public List<CLASSIF_ITEM_TAG_Entity> CLASSIF_ITEM_TAG_List { get { return (List<CLASSIF_ITEM_TAG_Entity>)this["CLASSIF_ITEM_TAG_List"]; } }

        /// <summary>
        /// Ссылка на Орган
        /// </summary>
        public ORGANIZ_CL_Ref ORGANIZ_Ref {
            get { return DUE_ORGANIZ == null ? null : new ORGANIZ_CL_Ref(DUE_ORGANIZ); }
        }

        /// <summary>
        /// Ссылка на Фотография руководителя подразделения
        /// </summary>
        public DELO_BLOB_Ref PHOTO_Ref {
            // Both the photo and the stamp point to DELO_BLOB records. A null id gives a null
            // reference.
            get { return ISN_PHOTO == null ? null : new DELO_BLOB_Ref(ISN_PHOTO.Value); }
        }

        /// <summary>
        /// Ссылка на Отметка ЭП
        /// </summary>
        public DELO_BLOB_Ref STAMP_Ref {
            get { return ISN_STAMP == null ? null : new DELO_BLOB_Ref(ISN_STAMP.Value); }
        }
    }
}
