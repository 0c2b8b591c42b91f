using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ссылка на запись таблицы PROLONGATION_REASON_CL - классификатор причин продления
	/// </summary>
	[Serializable]
	public class PROLONGATION_REASON_CL_Ref : EntityLongRef<PROLONGATION_REASON_CL_Entity>
	{
		/// <summary>
		/// The classifier key comes from ClassifEntity, and the reference wraps it.
		/// </summary>
		public PROLONGATION_REASON_CL_Ref(long ISN_LCLASSIF)
			: base(ISN_LCLASSIF)
		{
		}

		/// <summary>
		/// Уникальный номер записи в таблице
		/// </summary>
		public long ISN_LCLASSIF
		{
			get { return Value; }
		}
	}

	/// <summary>
	/// Сущность таблицы PROLONGATION_REASON_CL - классификатор причин продления
	/// </summary>
	[Serializable]
	public class PROLONGATION_REASON_CL_Entity : ClassifEntity
	{
		public override EntityBaseRef Ref
		{
			get { return new PROLONGATION_REASON_CL_Ref(this.ISN_LCLASSIF); }
		}

		/// <summary>
		/// A null owner marks this as a standalone classifier that belongs to no other record.
		/// </summary>
		public override EntityBaseRef OwnerRef
		{
			get { return null; }
		}
	}
}
