using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ссылка на запись таблицы PROLONGATION - справочник прод
	/// </summary>
	[Serializable]
	public class PROLONGATION_Ref : EntityLongRef<PROLONGATION_Entity>
	{
		public PROLONGATION_Ref(long ISN_PROLONGATION)
			: base(ISN_PROLONGATION)
		{
		}

		/// <summary>
		/// Уникальный номер записи в таблице
		/// </summary>
		public long ISN_PROLONGATION
		{
			get { return Value; }
		}
	}

	/// <summary>
	/// Сущность таблицы PROLONGATION - справочник прод
	/// </summary>
	[Serializable]
	public class PROLONGATION_Entity : EntityBase
	{
		#region Reference

		public override EntityBaseRef Ref
		{
			get { return new PROLONGATION_Ref(this.ISN_PROLONGATION); }
		}

		public RESOLUTION_Ref RESOLUTION_Ref
		{
			// ISN_RESOLUTION is required, so this reference, and OwnerRef with it, is always
			// non-null.
			get	{ return new RESOLUTION_Ref(this.ISN_RESOLUTION); }
		}

		public DEPARTMENT_Ref DEPARTMENT_Ref
		{
			get	{ return	this.DUE_DEP != null	? new DEPARTMENT_Ref(this.DUE_DEP)	: null; }
		}

		public PROLONGATION_REASON_CL_Ref PROLONGATION_REASON_CL_Ref
		{
			get { return (this.ISN_PROLONGATION_REASON != null) ? new PROLONGATION_REASON_CL_Ref((long)this.ISN_PROLONGATION_REASON) : null; }
		}

		#endregion Reference

		/// <summary>
		/// Владелец - резолюция
		/// </summary>
		public override EntityBaseRef OwnerRef
		{
            get
            {
                return this.RESOLUTION_Ref;
            }
        }

		/// <summary>
		/// Уникальный номер записи в таблице
		/// </summary>
		public long ISN_PROLONGATION
		{
			get { return (long)_values[(int)Fld.ISN_PROLONGATION]; }
			set { SetVal((int)Fld.ISN_PROLONGATION, value); }
		}

		/// <summary>
		/// ISN резолюции
		/// </summary>
		public long ISN_RESOLUTION
		{
			get { return (long)_values[(int)Fld.ISN_RESOLUTION]; }
			set { SetVal((int)Fld.ISN_RESOLUTION, value); }
		}

		/// <summary>
		/// Ссылка на проект или документ, в связи с которым запрашивается продление срока исполнения
		/// </summary>
		public long? ISN_LINKED_DOC
		{
			get { return (long?)_values[(int)Fld.ISN_LINKED_DOC]; }
			set { SetVal((int)Fld.ISN_LINKED_DOC, value); }
		}

		/// <summary>
		/// Причина продления
		/// </summary>
		public long? ISN_PROLONGATION_REASON
		{
			get { return (long?)_values[(int)Fld.ISN_PROLONGATION_REASON]; }
			set { SetVal((int)Fld.ISN_PROLONGATION_REASON, value); }
		}

		/// <summary>
		/// Новый срок исполнения резолюции
		/// </summary>
		public DateTime? PLAN_DATE
		{
			get { return (DateTime?)_values[(int)Fld.PLAN_DATE]; }
			set { SetVal((int)Fld.PLAN_DATE, value); }
		}

		/// <summary>
		/// Старый срок исполнения резолюции
		/// </summary>
		public DateTime? PREV_PLAN_DATE
		{
			get { return (DateTime?)_values[(int)Fld.PREV_PLAN_DATE]; }
			set { SetVal((int)Fld.PREV_PLAN_DATE, value); }
		}

		/// <summary>
		/// Должностное лицо, запрашивающее продление исполнения
		/// </summary>
		public string DUE_DEP
		{
			get { return (string)_values[(int)Fld.DUE_DEP]; }
			set { SetVal((int)Fld.DUE_DEP, value); }
		}

		/// <summary>
		/// Номер проекта или документа, на связи которого запрашивается продление
		/// </summary>
		public string LINKED_NUM
		{
			get { return (string)_values[(int)Fld.LINKED_NUM]; }
			set { SetVal((int)Fld.LINKED_NUM, value); }
		}

		/// <summary>
		/// Ссылка на пользователя , выполнивший запись в поручение на продление поручения
		/// </summary>
		public long? INS_WHO
		{
			get { return (long?)_values[(int)Fld.INS_WHO]; }
		}

		/// <summary>
		/// Дата записи в поручение на продление поручения
		/// </summary>
		public DateTime? INS_DATE
		{
			get { return (DateTime?)_values[(int)Fld.INS_DATE]; }
		}

		/// <summary>
		/// Ссылка на связанный документ
		/// </summary>
		public EntityBaseRef LINKED_Ref
		{
			get
			{
				// The kind is read once, so the switch and the null test see the same value.
				var kindDoc = this.KIND_LINKED_DOC;

				// A missing kind, and a Personal kind mapped to null by KIND_LINKED_DOC, both mean
				// there is no linked document.
				if (kindDoc == null)
					return null;

				switch (kindDoc)
				{
					// File, incoming and outgoing documents all point at the document card, while
					// PRJ points at the project card.
					case KIND_DOC.File:
					case KIND_DOC.Incoming:
					case KIND_DOC.Outgoing:
						// The long cast throws if ISN_LINKED_DOC is null while a kind is set, so
						// the kind and the key must be filled together.
						return new DOC_RC_Ref((long)this.ISN_LINKED_DOC);
					case KIND_DOC.PRJ:
						return new PRJ_RC_Ref((long)this.ISN_LINKED_DOC);
				}

				// Any other kind value raises an error instead of returning null, so adding a
				// KIND_DOC member requires a case here.
				throw AppTrace.Err("Не поддерживаемое значение поля KIND_DOC = {0}", this.KIND_LINKED_DOC);
			}
		}

		/// <summary>
		/// Ссылка на связанный документ (не проект)
		/// </summary>
		public DOC_RC_Ref LINKED_DOC_Ref
		{
			// The `as` cast gives null for a project link, but the error for an unsupported kind
			// still propagates out of LINKED_Ref.
			get { return this.LINKED_Ref as DOC_RC_Ref; }
		}

		/// <summary>
		/// Ссылка на связанный проект
		/// </summary>
		public PRJ_RC_Ref LINKED_PRJ_Ref
		{
			get { return this.LINKED_Ref as PRJ_RC_Ref; }
		}

		/// <summary>
		/// Вид связанного документа
		/// </summary>
		/// <remarks>KIND_LINKED_DOC</remarks>
		public KIND_DOC? KIND_LINKED_DOC
		{
			get
			{
				// The value is read by column name because KIND_LINKED_DOC has no slot in Fld.
				var id = (int?)base["KIND_LINKED_DOC"];
				// A Personal kind is reported as absent, so those links resolve to no reference at
				// all.
				if(id.HasValue && id.Value == (int)KIND_DOC.Personal)
				{
					id = null;
				}
				return (id != null) ? (KIND_DOC?)id.Value : null;
			}
			// The setter stores Personal unchanged, so a value written as Personal reads back as
			// null.
			set { this.SetVal("KIND_LINKED_DOC", (int?)value); }
		}

		private enum Fld
		{
			ISN_PROLONGATION = 2,
			ISN_RESOLUTION = 3,
			ISN_LINKED_DOC = 4,
			ISN_PROLONGATION_REASON = 5,
			PLAN_DATE = 6,
			PREV_PLAN_DATE = 7,
			DUE_DEP = 8,
			LINKED_NUM = 9,
			INS_WHO = 10,
			INS_DATE = 11,
		}
	}
}
