using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Сущность таблицы PRJ_REF_SEND - Справочник рассылка проекта документа
	/// </summary>
	[Serializable]
	public class PRJ_REF_SEND_Entity : EntityBase
	{
		#region Reference

		/// <summary>
		/// The key is rebuilt from ISN_PRJ_REF_SEND on every read, so a reference taken before the
		/// key is set carries the old value.
		/// </summary>
		public override EntityBaseRef Ref
		{
			get { return new PRJ_REF_SEND_Ref(this.ISN_PRJ_REF_SEND); }
		}

		/// <summary>
		/// Ссылка на проект документа (владелец)
		/// </summary>
		public PRJ_RC_Ref PRJ_Ref
		{
			get { return new PRJ_RC_Ref(this.ISN_REF_DOC); }
		}

		/// <summary>
		/// Ссылка на «Список физических лиц»
		/// </summary>
		public CITIZEN_Ref CITIZEN_Ref
		{
			// The cast to long runs only after the null check, so a row with no citizen yields a
			// null reference rather than an exception.
			get { return (this.ISN_CITIZEN != null) ? new CITIZEN_Ref((long)this.ISN_CITIZEN) : null; }
		}

		/// <summary>
		/// Ссылка на "Классификатор подразделений"
		/// </summary>
		public DEPARTMENT_Ref DEP_Ref
		{
			// A null DUE_DEP gives a null reference; an empty string is not treated as absent and
			// still builds a reference.
			get { return this.DUE_DEP != null ? new DEPARTMENT_Ref(this.DUE_DEP) : null; }
		}

		/// <summary>
		/// Ссылка на "Классификатор организаций"
		/// </summary>
		public ORGANIZ_CL_Ref ORGANIZ_Ref
		{
			get { return this.DUE_ORGANIZ != null ? new ORGANIZ_CL_Ref(this.DUE_ORGANIZ) : null; }
		}

		/// <summary>
		/// Ссылка на "Справочник контактов"
		/// </summary>
		public CONTACT_Ref CONTACT_Ref
		{
			get { return (this.ISN_CONTACT != null) ? new CONTACT_Ref((long)this.ISN_CONTACT) : null; }
		}

		#endregion Reference

		/// <summary>
		/// Владелец. Проект документа.
		/// </summary>
		public override EntityBaseRef OwnerRef
		{
			get { return this.PRJ_Ref; }
		}

		/// <summary>
		/// Уникальный номер записи в таблице, Первичный ключ
		/// </summary>
		public long ISN_PRJ_REF_SEND
		{
			// The unboxing cast to long throws if the slot holds null, so this getter needs the
			// key to be loaded or assigned first.
			get { return (long)_values[(int)Fld.ISN_PRJ_REF_SEND]; }
			set { SetVal((int)Fld.ISN_PRJ_REF_SEND, value); }
		}

		/// <summary>
		/// ISN проекта документа (владелец)
		/// </summary>
		public long ISN_REF_DOC
		{
			get { return (long)_values[(int)Fld.ISN_REF_DOC]; }
			set { SetVal((int)Fld.ISN_REF_DOC, value); }
		}

		/// <summary>
		/// ISN организации получателя
		/// </summary>
		public string DUE_ORGANIZ
		{
			get { return (string)_values[(int)Fld.DUE_ORGANIZ]; }
			set { SetVal((int)Fld.DUE_ORGANIZ, value); }
		}

		/// <summary>
		/// Должностное лицо получателя
		/// </summary>
		public string DUE_DEP
		{
			get { return (string)_values[(int)Fld.DUE_DEP]; }
			set { SetVal((int)Fld.DUE_DEP, value); }
		}

		/// <summary>
		///  Физическое лицо-получатель рассылки 
		/// </summary>
		public long? ISN_CITIZEN
		{
			get { return (long?)_values[(int)Fld.ISN_CITIZEN]; }
			set { SetVal((int)Fld.ISN_CITIZEN, value); }
		}

		/// <summary>
		/// Контактная персона организации получателя
		/// </summary>
		public long? ISN_CONTACT
		{
			get { return (long?)_values[(int)Fld.ISN_CONTACT]; }
			set { SetVal((int)Fld.ISN_CONTACT, value); }
		}

		/// <summary>
		/// Вид отправления: 0 - курьер 1 - почта
		/// </summary>
		public int? SENDING_TYPE
		{
			get { return (int?)_values[(int)Fld.SENDING_TYPE]; }
			set { SetVal((int)Fld.SENDING_TYPE, value); }
		}

		/// <summary>
		/// ФИО сотрудника, которому следует отправить документ
		/// </summary>
		public string SEND_PERSON
		{
			get { return (string)_values[(int)Fld.SEND_PERSON]; }
			set { SetVal((int)Fld.SEND_PERSON, value); }
		}

		/// <summary>
		/// CONSISTS and NOTE are read and written as plain strings, and null passes through
		/// unchanged.
		/// </summary>
		public string CONSISTS
		{
			get { return (string)_values[(int)Fld.CONSISTS]; }
			set { SetVal((int)Fld.CONSISTS, value); }
		}

		public string NOTE
		{
			get { return (string)_values[(int)Fld.NOTE]; }
			set { SetVal((int)Fld.NOTE, value); }
		}

		/// <summary>
		/// Номер в рассылке. 
		/// </summary>
		public int? ORDERNUM
		{
			get { return (int?)_values[(int)Fld.ORDERNUM]; }
			set { SetVal((int)Fld.ORDERNUM, value); }
		}

		/// <summary>
		/// Дата создания записи
		/// </summary>
		public DateTime? INS_DATE
		{
			// The insert and update audit fields have getters only, so this class never writes
			// them.
			get { return (DateTime?)_values[(int)Fld.INS_DATE]; }
		}

		/// <summary>
		/// Дата последнего обновления записи
		/// </summary>
		public DateTime? UPD_DATE
		{
			get { return (DateTime?)_values[(int)Fld.UPD_DATE]; }
		}

		public long? INS_WHO
		{
			get { return (long?)_values[(int)Fld.INS_WHO]; }
		}

		public long? UPD_WHO
		{
			get { return (long?)_values[(int)Fld.UPD_WHO]; }
		}

		/// <summary>
		/// Ссылка на колону регистрационного штемпеля, содержащую информацию о том, как доставить получателю этот документ. 
		/// </summary>
		public long? ISN_DELIVERY
		{
			get { return (long?)_values[(int)Fld.ISN_DELIVERY]; }
			set { SetVal((int)Fld.ISN_DELIVERY, value); }
		}

		/// <summary>
		/// E-mail получателя
		/// </summary>
		public string E_ADDRESS
		{
			get { return (string)_values[(int)Fld.E_ADDRESS]; }
			set { SetVal((int)Fld.E_ADDRESS, value); }
		}

		/// <summary>
		/// Ссылка на адрес электронной почты получателя
		/// </summary>
		public long? ISN_ADDRESS
		{
			get { return (long?)_values[(int)Fld.ISN_ADDRESS]; }
			set { SetVal((int)Fld.ISN_ADDRESS, value); }
		}

		/// <summary>
		/// Picks one addressee in a fixed order: citizen first, then organization, then department.
		/// </summary>
		public EntityBaseRef ADDRESSEE_Ref
		{
			get
			{
				// When both a citizen and an organization are set, the citizen wins and the
				// organization is ignored.
				if (this.ISN_CITIZEN != null) return new CITIZEN_Ref((long)this.ISN_CITIZEN);
				if (this.DUE_ORGANIZ != null) return new ORGANIZ_CL_Ref(this.DUE_ORGANIZ);

				// This is the fallback even when DUE_DEP is null, so unlike DEP_Ref it never
				// returns null and may carry a null code.
				return new DEPARTMENT_Ref(this.DUE_DEP);
			}
		}

		/// <summary>
		/// Вид документа. Заполняется в БД триггерами
		/// </summary>
		public int KIND_DOC
		{
			// Read by column name rather than through Fld, because the column has no slot in the
			// enum; the int cast throws if the value is null.
			get { return (int)base["KIND_DOC"]; }
			set { SetVal("KIND_DOC", value); }
		}

		/// <summary>
		/// Each member is an index into _values and must match the column order of the loaded row;
		/// the numbering starts at 2, so slots 0 and 1 are not mapped here.
		/// </summary>
		private enum Fld
		{
			ISN_PRJ_REF_SEND = 2,
			ISN_REF_DOC = 3,
			DUE_ORGANIZ = 4,
			DUE_DEP = 5,
			ISN_CITIZEN = 6,
			ISN_CONTACT = 7,
			SENDING_TYPE = 8,
			SEND_PERSON = 9,
			CONSISTS = 10,
			NOTE = 11,
			ORDERNUM = 12,
			INS_DATE = 13,
			UPD_DATE = 14,
			INS_WHO = 15,
			UPD_WHO = 16,
			ISN_DELIVERY = 17,
			E_ADDRESS = 18,
			ISN_ADDRESS = 19,
		}
	}
}
