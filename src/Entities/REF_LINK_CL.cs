/*
 * Represent a link from one document or project card to another, with fields read from _values
 * slots indexed by Fld and written with SetVal. OwnerRef resolves the source card from KIND_DOC
 * and ISN_REF_DOC. LINKED_Ref resolves the target from KIND_LINKED_DOC, a value stored by name,
 * and ISN_LINKED_DOC, and the DOC_ and PRJ_ shortcuts narrow those results with as.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Связи вида документ - документ
	/// </summary>
	[Serializable]
	public class REF_LINK_Ref : EntityLongRef<REF_LINK_Entity>
	{
		public REF_LINK_Ref(long ISN_REF_LINK)
			: base(ISN_REF_LINK)
		{ }
		

		public long ISN_REF_LINK { get { return Value; } }
	}

	/// <summary>
	/// Связи вида документ - документ
	/// </summary>
	[Serializable]
	public class REF_LINK_Entity : EntityBase
	{
		/// <summary>
		/// Slots start at 2 in declaration order, so KIND_DOC is 4, ISN_LINKED_DOC is 7 and DELETED
		/// is 17.
		/// </summary>
		enum Fld { ISN_REF_LINK = 2, ISN_REF_DOC, KIND_DOC, ISN_CLLINK, LINKED_NUM, ISN_LINKED_DOC, ORDERNUM, REG_COUNT, URL_STR, TRANSPARENT, TRANSPARENT_PARE, INS_DATE, INS_WHO, UPD_DATE, UPD_WHO, DELETED };
		public override EntityBaseRef Ref { get { return new REF_LINK_Ref(ISN_REF_LINK); } }
		//Ссылки

		public LINK_CL_Ref CLLINK_Ref { get { return new LINK_CL_Ref(this.ISN_CLLINK); } }

		public long ISN_REF_LINK { get { return (long)this._values[(int)Fld.ISN_REF_LINK]; } set { this.SetVal((int)Fld.ISN_REF_LINK, value); } }
		public long ISN_REF_DOC { get { return (long)this._values[(int)Fld.ISN_REF_DOC]; } set { this.SetVal((int)Fld.ISN_REF_DOC, value); } }
		public KIND_DOC KIND_DOC { get { return (KIND_DOC)this._values[(int)Fld.KIND_DOC]; } set { this.SetVal((int)Fld.KIND_DOC, value); } }
		public long ISN_CLLINK { get { return (long)this._values[(int)Fld.ISN_CLLINK]; } set { this.SetVal((int)Fld.ISN_CLLINK, value); } }
		public string LINKED_NUM { get { return (string)this._values[(int)Fld.LINKED_NUM]; } set { this.SetVal((int)Fld.LINKED_NUM, value); } }
		public long? ISN_LINKED_DOC { get { return (long?)this._values[(int)Fld.ISN_LINKED_DOC]; } set { this.SetVal((int)Fld.ISN_LINKED_DOC, value); } }
		public int? ORDERNUM { get { return (int?)this._values[(int)Fld.ORDERNUM]; } set { this.SetVal((int)Fld.ORDERNUM, value); } }
		public int? REG_COUNT { get { return (int?)this._values[(int)Fld.REG_COUNT]; } set { this.SetVal((int)Fld.REG_COUNT, value); } }
		public string URL_STR { get { return (string)this._values[(int)Fld.URL_STR]; } set { this.SetVal((int)Fld.URL_STR, value); } }
		public int TRANSPARENT { get { return (int)this._values[(int)Fld.TRANSPARENT]; } set { this.SetVal((int)Fld.TRANSPARENT, value); } }
		public int? TRANSPARENT_PARE { get { return (int?)this._values[(int)Fld.TRANSPARENT_PARE]; } set { this.SetVal((int)Fld.TRANSPARENT_PARE, value); } }
		/// <summary>
		/// The private setter has an empty body, so assigning INS_DATE through it leaves the stored
		/// value unchanged; DELETED below behaves the same way.
		/// </summary>
		public DateTime? INS_DATE { get { return (DateTime?)this._values[(int)Fld.INS_DATE]; } private set { } }
		public long? INS_WHO { get { return (long?)this._values[(int)Fld.INS_WHO]; } }
		public DateTime? UPD_DATE { get { return (DateTime?)this._values[(int)Fld.UPD_DATE]; } }
		public long? UPD_WHO { get { return (long?)this._values[(int)Fld.UPD_WHO]; } }
		public int? DELETED { get { return (int?)this._values[(int)Fld.DELETED]; } private set { } }

		/// <summary>
		/// Unlike a file's owner, this accepts only DOC, OUT, INP and PRJ; any other KIND_DOC, such
		/// as RESOLUTION, throws.
		/// </summary>
		public override EntityBaseRef OwnerRef
		{
			get
			{
				switch (this.KIND_DOC)
				{
					case KIND_DOC.DOC:
					case KIND_DOC.OUT:
					case KIND_DOC.INP:
						return new DOC_RC_Ref(this.ISN_REF_DOC);
					case KIND_DOC.PRJ:
						return new PRJ_RC_Ref(this.ISN_REF_DOC);
					default:
						throw AppTrace.Err("Не поддерживаемое значение поля KIND_DOC = {0}", this.KIND_DOC);
				}
			}
		}

		public DOC_RC_Ref DOC_Ref
		{
			get { return this.OwnerRef as DOC_RC_Ref; }
		}

		public PRJ_RC_Ref PRJ_Ref
		{
			get { return this.OwnerRef as PRJ_RC_Ref; }
		}

		/// <summary>
		/// Зависимый объект
		/// </summary>
		public EntityBaseRef LINKED_Ref
		{
			get
			{
				// A missing linked kind means there is no target, so null is returned before
				// ISN_LINKED_DOC is read. When a kind is present, ISN_LINKED_DOC must hold a
				// value, or reading .Value throws InvalidOperationException.
				if (this.KIND_LINKED_DOC == null)
					return null;

				switch (KIND_LINKED_DOC.Value)
				{
					case KIND_DOC.DOC:
					case KIND_DOC.OUT:
					case KIND_DOC.INP:
						return new DOC_RC_Ref(ISN_LINKED_DOC.Value);
					case KIND_DOC.PRJ:
						return new PRJ_RC_Ref(ISN_LINKED_DOC.Value);
					default:
						throw AppTrace.Err("Не поддерживаемое значение поля KIND_DOC = {0}", KIND_LINKED_DOC);
				}
			}
		}

		/// <summary>
		/// Зависимый карточка документа
		/// </summary>
		public DOC_RC_Ref LINKED_DOC_Ref
		{
			get { return this.LINKED_Ref as DOC_RC_Ref; }
		}

		/// <summary>
		/// Зависимый карточка документа (проекта)
		/// </summary>
		public PRJ_RC_Ref LINKED_PRJ_Ref
		{
			get { return this.LINKED_Ref as PRJ_RC_Ref; }
		}

		public KIND_DOC? KIND_LINKED_DOC
		{
			get
			{
				// The kind is kept by name as an int? rather than in a Fld slot. A stored
				// RESOLUTION value is reported as null, so a link to a resolution makes LINKED_Ref
				// return null instead of throwing, and setting RESOLUTION then reading it back
				// gives null.
				var value = (int?)this["KIND_LINKED_DOC"];
				//Для резолюции - пока скрыто.
				if (value != null && value == (int)KIND_DOC.RESOLUTION)
					value = null;
				return value == null ? null : (KIND_DOC?)(KIND_DOC)value;
			}
			// Stores the enum's integer value or null, so the getter's int? cast matches what was
			// written.
			set { this.SetVal("KIND_LINKED_DOC", value == null ? (int?)null : (int?)(int)value); }
		}
	}
}
