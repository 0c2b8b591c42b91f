using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities {
    /// <summary>Хранилище изменяемой информации</summary>
    [Serializable]
    public class CUSTOM_STORAGE_Entity : EntityBase {
        /// <summary>Ссылка на экземпляр сущности</summary>
        public override EntityBaseRef Ref {
            // The reference is keyed by VALUE_ID, the same string that the owning storage
            // identifier uses.
            get { return new CUSTOM_STORAGE_Ref(VALUE_ID); }
        }

        /// <summary>Родительский экземпляр, если задан (при ленивой загрузке, например)</summary>
        public override EntityBaseRef OwnerRef {
            // The owner is a CUSTOM_STORAGE_ID record keyed by the same VALUE_ID. This entry and
            // its storage are therefore linked by an equal key, not by OWNER_ID.
            get => new CUSTOM_STORAGE_ID_Ref(VALUE_ID);
        }

        /// <summary>
        /// Indices start at 2 and must stay in this order, because each member is the position of
        /// its column in _values.
        /// </summary>
        enum Fld {
            VALUE_ID = 2,
            VALUE,
            OWNER_KIND,
            OWNER_ID,
            ORDERNUM,
        }

        /// <summary>
        /// Идентификатор значения
        /// First: 100
        /// </summary>
        public string VALUE_ID {
            get { return (string)(_values[(int)Fld.VALUE_ID]); }
            set { SetVal((int)Fld.VALUE_ID, value); }
        }

        /// <summary>
        /// Значение
        /// First: 2000
        /// </summary>
        public string VALUE {
            get { return (string)(_values[(int)Fld.VALUE]); }
            set { SetVal((int)Fld.VALUE, value); }
        }

        /// <summary>
        /// Тип владельца значения
        /// </summary>
        public int OWNER_KIND {
            // This is a non-nullable int, so reading it throws if the slot is empty.
            get { return (int)(_values[(int)Fld.OWNER_KIND]); }
            set { SetVal((int)Fld.OWNER_KIND, value); }
        }

        /// <summary>
        /// Идентификатор владельца значения
        /// First: 100
        /// </summary>
        public string OWNER_ID {
            get { return (string)(_values[(int)Fld.OWNER_ID]); }
            set { SetVal((int)Fld.OWNER_ID, value); }
        }

        /// <summary>
        /// Порядковый номер значения внутри хранилища
        /// </summary>
        public int ORDERNUM {
            get { return (int)(_values[(int)Fld.ORDERNUM]); }
            set { SetVal((int)Fld.ORDERNUM, value); }
        }
    }
}
