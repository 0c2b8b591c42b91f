using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities {
    /// <summary>Владелец СЭД</summary>
    [Serializable]
    public class DELO_OWNER_Entity : EntityBase {
        /// <summary>Ссылка на экземпляр сущности</summary>
        public override EntityBaseRef Ref {
            // This does not depend on ISN_DELO_OWNER being 1. A DELO_OWNER_Ref built with no
            // arguments, however, always points to key 1.
            get { return new DELO_OWNER_Ref(ISN_DELO_OWNER); }
        }

        /// <summary>Ссылка на Владелец</summary>
        public ORGANIZ_CL_Ref ORGANIZ_CL_Ref {
            // This resolves by DUE_ORGANIZ, so it returns the same target as ORGANIZ_Ref below.
            get { return DUE_ORGANIZ == null ? null : new ORGANIZ_CL_Ref(DUE_ORGANIZ); }
        }

        /// <summary>Родительский экземпляр, если задан (при ленивой загрузке, например)</summary>
        public override EntityBaseRef OwnerRef {
            get => null;
        }

        /// <summary>
        /// The ISN_ORGANIZ and DUE_ORGANIZ positions are both kept, but only the DUE string is used
        /// to build references.
        /// </summary>
        enum Fld {
            ISN_DELO_OWNER = 2,
            NAME,
            ISN_ORGANIZ,
            DUE_ORGANIZ,
            ORG_ID,
            SYS_ID,
            SYS_NAME,
            SYS_VERSION,
        }

        /// <summary>
        /// Идентификатор владельца СЭД. Ключевое поле ISN_DELO_OWNER таблицы DELO_OWNER
        /// </summary>
        public long ISN_DELO_OWNER {
            get { return (long)(_values[(int)Fld.ISN_DELO_OWNER]); }
            set { SetVal((int)Fld.ISN_DELO_OWNER, value); }
        }

        /// <summary>
        /// Наименование организации-владельца системы
        /// First: 255
        /// </summary>
        public string NAME {
            get { return (string)(_values[(int)Fld.NAME]); }
            set { SetVal((int)Fld.NAME, value); }
        }

        /// <summary>
        /// Код организации-владельца СЭД в классификаторе «Стороны переписки».  Ключевое поле ISN_LCLASSIF таблицы ORGANIZ_CL (MAX)
        /// </summary>
        public long? ISN_ORGANIZ {
            // This is nullable, unlike CONTACT.ISN_ORGANIZ, so an owner can exist without an
            // organisation code.
            get { return (long?)(_values[(int)Fld.ISN_ORGANIZ]); }
            set { SetVal((int)Fld.ISN_ORGANIZ, value); }
        }

        /// <summary>
        /// Внутренний идентификатор раздела, владельца СЭД в классификаторе «Стороны переписки».  Ключевое поле ORG_ID таблицы ORGANIZ_CL
        /// First: 100
        /// </summary>
        public string DUE_ORGANIZ {
            get { return (string)(_values[(int)Fld.DUE_ORGANIZ]); }
            set { SetVal((int)Fld.DUE_ORGANIZ, value); }
        }

        /// <summary>
        /// Идентификатор раздела в классификаторе «Стороны переписки», которая соответствует организации, владельцу СЭД
        /// First: 40
        /// </summary>
        public string ORG_ID {
            get { return (string)(_values[(int)Fld.ORG_ID]); }
            set { SetVal((int)Fld.ORG_ID, value); }
        }

        /// <summary>
        /// Идентификатор информационной системы
        /// First: 50
        /// </summary>
        public string SYS_ID {
            // The private setter discards its value, so SYS_ID, SYS_NAME and SYS_VERSION can only
            // hold loaded values.
            get { return (string)(_values[(int)Fld.SYS_ID]); }
            private set { }
        }

        /// <summary>
        /// Наименование информационной системы.
        /// First: 255
        /// </summary>
        public string SYS_NAME {
            get { return (string)(_values[(int)Fld.SYS_NAME]); }
            private set { }
        }

        /// <summary>
        /// Версия информационной системы
        /// First: 20
        /// </summary>
        public string SYS_VERSION {
            get { return (string)(_values[(int)Fld.SYS_VERSION]); }
            private set { }
        }

        /// <summary>
        /// Ссылка на Владелец
        /// </summary>
        public ORGANIZ_CL_Ref ORGANIZ_Ref {
            get { return DUE_ORGANIZ == null ? null : new ORGANIZ_CL_Ref(DUE_ORGANIZ); }
        }
    }
}
