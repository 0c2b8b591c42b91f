/*
 * Holds one collision record as values in the inherited _values array. Each typed property reads
 * and writes its own slot through the private Fld index. The record's reference is rebuilt from
 * COLLISION_CODE on every read of Ref, and the record reports no owner.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class SEV_COLLISION_Entity : EntityBase
    {
        private const int RESOLVE_TYPE_Отказать_в_регистрации = 1;
        private const int RESOLVE_TYPE_Регистрировать_сообщение_из_ПП_СЭВ = 2;
        private const int RESOLVE_TYPE_Продолжить_регистрацию = 3;
        private const int RESOLVE_TYPE_Создать_связку_с_документом_не_зарегистрированным_в_системе = 4;
        private const int RESOLVE_TYPE_Разрешить_редактировать = 5;

        /// <summary>
        /// A new reference object is created on each read, so after COLLISION_CODE changes, later
        /// reads of Ref carry the new key.
        /// </summary>
        public override EntityBaseRef Ref
        {
            get { return new SEV_COLLISION_Ref(COLLISION_CODE); }
        }
        public override EntityBaseRef OwnerRef
        {
            get { return null; }
        }

        /// <summary>
        /// The getter unboxes the slot straight to long, so an empty (null) slot throws instead of
        /// yielding zero. The int getters below behave the same way, while a null string slot
        /// simply reads back as null.
        /// </summary>
        public long COLLISION_CODE
        {
            get { return (long)_values[(int)Fld.COLLISION_CODE]; }
            set { SetVal((int)Fld.COLLISION_CODE, value); }
        }

        public int REASON_NUM
        {
            get { return (int)_values[(int)Fld.REASON_NUM]; }
            set { SetVal((int)Fld.REASON_NUM, value); }
        }

        public string COLLISION_NAME
        {
            get { return (string)_values[(int)Fld.COLLISION_NAME]; }
            set { SetVal((int)Fld.COLLISION_NAME, value); }
        }

        public int RESOLVE_TYPE
        {
            get { return (int)_values[(int)Fld.RESOLVE_TYPE]; }
            set { SetVal((int)Fld.RESOLVE_TYPE, value); }
        }

        public int DEFAULT_RESOLVE_TYPE
        {
            get { return (int)_values[(int)Fld.DEFAULT_RESOLVE_TYPE]; }
            set { SetVal((int)Fld.DEFAULT_RESOLVE_TYPE, value); }
        }

        public string ALLOWED_RESOLVE_TYPES
        {
            get { return (string)_values[(int)Fld.ALLOWED_RESOLVE_TYPES]; }
            set { SetVal((int)Fld.ALLOWED_RESOLVE_TYPES, value); }
        }

        /// <summary>
        /// Slot numbers begin at 2, so indices 0 and 1 of _values are not touched by this class's
        /// properties. Changing a member's number changes which stored value its property reads.
        /// </summary>
        private enum Fld
        {
            COLLISION_CODE = 2,
            REASON_NUM = 3,
            COLLISION_NAME = 4,
            RESOLVE_TYPE = 5,
            DEFAULT_RESOLVE_TYPE = 6,
            ALLOWED_RESOLVE_TYPES = 7,
        }
    }
}
