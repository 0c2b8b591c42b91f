using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities {
    /// <summary>Способы доставки</summary>
    [Serializable]
    public class DELIVERY_CL_Entity : ClassifEntity {
        public override EntityBaseRef Ref {
            get { return new DELIVERY_CL_Ref(ISN_LCLASSIF); }
        }

        /// <summary>Родительский экземпляр, если задан (при ленивой загрузке, например)</summary>
        public override EntityBaseRef OwnerRef {
            get => null;
        }

        /// <summary>
        /// This index follows the fields that ClassifEntity already occupies, so it depends on the
        /// base class layout staying the same.
        /// </summary>
        enum Fld {
            E_SENDING_FLAG = 8
        }

        /// <summary>
        /// Признак отправки по электронной почте: 1 – отправляется по электронной почте, 0 – не отправляется по э-почте
        /// </summary>
        public int E_SENDING_FLAG {
            // Reading this throws when the slot is empty. Per the field description, 1 means the
            // item is sent by e-mail.
            get { return (int)(_values[(int)Fld.E_SENDING_FLAG]); }
            set { SetVal((int)Fld.E_SENDING_FLAG, value); }
        }
    }
}
