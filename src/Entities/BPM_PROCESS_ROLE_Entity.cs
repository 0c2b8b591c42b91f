using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Идентификатор роли в процессе
    /// </summary>
    [Serializable]
    public class BPM_PROCESS_ROLE_Ref : EntityLongRef<BPM_PROCESS_ROLE_Entity>
    {
        /// <summary>
        /// Конструктор ссылки
        /// </summary>
        /// <param name="ISN_LCLASSIF">Идентификатор записи классификатора</param>
        public BPM_PROCESS_ROLE_Ref(long ISN_LCLASSIF) : base(ISN_LCLASSIF)
        {
        }

        public long ISN_LCLASSIF { get { return Value; } }
    }

    /// <summary>
    /// Роль в процессе (Работа с процессами)
    /// </summary>
    [Serializable]
    public class BPM_PROCESS_ROLE_Entity : ClassifEntity
    {
        /// <summary>
        /// The identity is the classifier record id ISN_LCLASSIF, which is inherited from
        /// ClassifEntity.
        /// </summary>
        public override EntityBaseRef Ref
        {
            get
            {
                return new BPM_PROCESS_ROLE_Ref(ISN_LCLASSIF);
            }
        }
        /// <summary>
        /// A null owner marks process roles as independent classifier entries.
        /// </summary>
        public override EntityBaseRef OwnerRef { get => null; }

        /// <summary>
        /// Идентификатор сотрудника из подразделения
        /// </summary>
        public long ISN_PERSON
        {
            set { SetVal((int)Fld.ISN_PERSON, value); }
            get
            {
                // Non-nullable, so a null slot throws.
                return (long)_values[(int)Fld.ISN_PERSON];
            }
        }

        /// <summary>
        /// Код сотрудника из подразделения
        /// </summary>
        public string DUE_PERSON
        {
            set { SetVal((int)Fld.DUE_PERSON, value); }
            get
            {
                return (string)_values[(int)Fld.DUE_PERSON];
            }
        }

        /// <summary>
        /// Дата создания записи
        /// </summary>
        public DateTime? INS_DATE
        {
            // The audit fields are read-only here; they are set only when the row is loaded.
            get
            {
                return (DateTime?)_values[(int)Fld.INS_DATE];
            }
        }

        /// <summary>
        /// Идентификатор сотрудника, создавшего запись
        /// </summary>
        public long? INS_WHO
        {
            get
            {
                return (long?)_values[(int)Fld.INS_WHO];
            }
        }

        /// <summary>
        /// Дата изменения записи
        /// </summary>
        public DateTime? UPD_DATE
        {
            get
            {
                return (DateTime?)_values[(int)Fld.UPD_DATE];
            }
        }

        /// <summary>
        /// Идентификатор сотрудника, внесшего изменения
        /// </summary>
        public long? UPD_WHO
        {
            get
            {
                return (long?)_values[(int)Fld.UPD_WHO];
            }
        }

        /// <summary>
        /// Дата удаления записи
        /// </summary>
        public DateTime? DEL_DATE
        {
            // A non-null DEL_DATE marks a logically deleted row; rows are not filtered out here.
            get
            {
                return (DateTime?)_values[(int)Fld.DEL_DATE];
            }
        }

        /// <summary>
        /// Идентификатор сотрудника, удалившего запись
        /// </summary>
        public long? DEL_WHO
        {
            get
            {
                return (long?)_values[(int)Fld.DEL_WHO];
            }
        }

        /// <summary>
        /// Ссылка на сотрудника
        /// </summary>
        public DEPARTMENT_Ref PERSON_Ref { get => new DEPARTMENT_Ref(DUE_PERSON); }

        /// <summary>
        /// Slots start at 8 because the lower indexes belong to the ClassifEntity base fields.
        /// </summary>
        private enum Fld
        {
            ISN_PERSON = 8,
            DUE_PERSON = 9,
            INS_DATE = 10,
            INS_WHO = 11,
            UPD_DATE = 12,
            UPD_WHO = 13,
            DEL_DATE = 14,
            DEL_WHO = 15,
        }
    }
}
