using Briraria.Delo.Common;
using System;
using System.Collections.Generic;

namespace Briraria.Delo96.Api.Entities {
    /// <summary>Идентификатор хранилища</summary>
    [Serializable]
    public class CUSTOM_STORAGE_ID_Entity : EntityBase {
        /// <summary>Ссылка на экземпляр сущности</summary>
        public override EntityBaseRef Ref {
            get { return new CUSTOM_STORAGE_ID_Ref(VALUE_ID); }
        }

        /// <summary>Родительский экземпляр, если задан (при ленивой загрузке, например)</summary>
        public override EntityBaseRef OwnerRef {
            // A storage identifier is a root record and has no owner for lazy loading.
            get => null;
        }

        /// <summary>
        /// CUSTOM_STORAGE_List takes an enum slot, but it is read by name through the indexer, not
        /// by position.
        /// </summary>
        enum Fld {
            VALUE_ID = 2,
            CUSTOM_STORAGE_List,
        }

        /// <summary>
        /// Идентификатор хранилища
        /// First: 100
        /// </summary>
        public string VALUE_ID {
            get { return (string)(_values[(int)Fld.VALUE_ID]); }
            set { SetVal((int)Fld.VALUE_ID, value); }
        }

        /// <summary>Список пар ключ-значение</summary>
        public List<CUSTOM_STORAGE_Entity> CUSTOM_STORAGE_List { get { return (List<CUSTOM_STORAGE_Entity>)this["CUSTOM_STORAGE_List"]; } }
    }
}
