using System;
using System.Data.Common;
using Briraria.Delo.Common;
using Briraria.Platform.Fdulz.Abstractions;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ссылка на запись таблицы "Таблица связки с ЕКИ"
	/// </summary>
	[Serializable]
	public class EKI_LINK_Ref : EntityLongRef<EKI_LINK_Entity>
	{
		public EKI_LINK_Ref(long ISN_LINK)
			: base(ISN_LINK)
		{
		}
		public long ISN_LINK
		{
			get { return Value; }
		}
	}

	/// <summary>
	/// Класс-сущность "Таблица связки с ЕКИ"
	/// </summary>
	[Serializable]
	public class EKI_LINK_Entity : EntityBase
	{
		public override EntityBaseRef Ref
		{
			// Built from ISN_LINK on every read.
			get { return new EKI_LINK_Ref(ISN_LINK); }
		}
		public override EntityBaseRef OwnerRef
		{
			get { return null; }
		}
		private enum Fld
		{
			/// <summary>
			/// Slots 2 to 6; DUE_DEP sits at 6, after the three CADRE fields.
			/// </summary>
			ISN_LINK = 2,
			CADRE_KIND,
			CADRE_CODE,
			CADRE_PARENT_CODE,
			DUE_DEP,
		}
		/// <summary>
		/// Ключ записи
		/// </summary>
		public long ISN_LINK
		{
			get { return (long)_values[(int)Fld.ISN_LINK]; }
			set { SetVal((int)Fld.ISN_LINK, value); }
		}
		/// <summary>
		/// Где "Департамент" - ссылка на запись ORGANIZ_CL, где "Отдел"- ссылка на запись DEPARTMENT, где "Штатная единица" - на запись POST_CL.
		/// </summary>
		public int CADRE_KIND
		{
			get { return (int)_values[(int)Fld.CADRE_KIND]; }
			set { SetVal((int)Fld.CADRE_KIND, value); }
		}
		/// <summary>
		/// Код ЕКИ департамента, отдела или должности. 
		/// </summary>
		public string CADRE_CODE
		{
			get { return (string)_values[(int)Fld.CADRE_CODE]; }
			set { SetVal((int)Fld.CADRE_CODE, value); }
		}
		/// <summary>
		/// Код родителя по ЕКИ структуре: если дан код департамента или отдела, то в качестве родителя может выступать либо ISN_LCLASSIF=0 (корень оргструктуры), либо департамент, если код дан для отдела; если дан код должности, то в качестве родителя может выступать только отдел. 
		/// </summary>
		public string CADRE_PARENT_CODE
		{
			get { return (string)_values[(int)Fld.CADRE_PARENT_CODE]; }
			set { SetVal((int)Fld.CADRE_PARENT_CODE, value); }
		}
		/// <summary>
		/// Ссылка на отдел, связанный в ЕКИ с должностью Caller-а.
		/// </summary>
		public string DUE_DEP
		{
			get { return (string)_values[(int)Fld.DUE_DEP]; }
			set { SetVal((int)Fld.DUE_DEP, value); }
		}
		public DEPARTMENT_Ref DEP_Ref
		{
			// A link without a department gives a null reference.
			get { return DUE_DEP == null ? null : new DEPARTMENT_Ref(DUE_DEP); }
		}
		public EKI_LINK_Entity()
		{
		}
	}
}
