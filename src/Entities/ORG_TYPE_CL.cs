using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ключ записи в ORG_TYPE_CL
	/// </summary>
	[Serializable]
	public class ORG_TYPE_CL_Ref : EntityLongRef< ORG_TYPE_CL_Entity >
	{
		/// <summary>
		/// Numeric key of an organisation type, taken from ISN_LCLASSIF.
		/// </summary>
		public ORG_TYPE_CL_Ref(long ISN_LCLASSIF) : base(ISN_LCLASSIF) {}

		/// <summary>
		/// ID записи
		/// </summary>
		public long ISN_LCLASSIF { get { return Value; } }
	}
	/// <summary>
	/// Типы организаций
	/// </summary>
	[Serializable]
	public class ORG_TYPE_CL_Entity : ClassifEntity
	{

		/// <summary>
		/// Ссылка на запись в ORG_TYPE_CL
		/// </summary>
		public override EntityBaseRef Ref { get { return new ORG_TYPE_CL_Ref(ISN_LCLASSIF); } }
		
		
		/// <summary>
		/// Organisation types have no owner record.
		/// </summary>
		public override EntityBaseRef OwnerRef { get { return null; } }
	}
}
