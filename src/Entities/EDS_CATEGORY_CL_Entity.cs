/*
 * Reference and entity for the EDS category directory. The entity adds no columns of its own and
 * takes its data from ClassifEntity. It only supplies a Ref built from the inherited ISN_LCLASSIF
 * and a null OwnerRef.
 */
using System;
using System.Data.Common;
using Briraria.Delo.Common;
using Briraria.Platform.Fdulz.Abstractions;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ссылка на запись справочника "Приоритетности ЭД"
	/// </summary>
	[Serializable]
	public class EDS_CATEGORY_CL_Ref : EntityLongRef<EDS_CATEGORY_CL_Entity>
	{
		/// <summary>
		/// The key is the directory's ISN_LCLASSIF value, passed unchanged to EntityLongRef.
		/// </summary>
		public EDS_CATEGORY_CL_Ref(long ISN_LCLASSIF)
			: base(ISN_LCLASSIF)
		{
		}
		public long ISN_LCLASSIF
		{
			get { return Value; }
		}
	}

	/// <summary>
	/// Класс-сущность "Справочник CATEGORY Приоритетности ЭД"
	/// </summary>
	[Serializable]
	public class EDS_CATEGORY_CL_Entity : ClassifEntity
	{
		public override EntityBaseRef Ref
		{
			get { return new EDS_CATEGORY_CL_Ref(ISN_LCLASSIF); }
		}
		public override EntityBaseRef OwnerRef
		{
			get { return null; }
		}

		public EDS_CATEGORY_CL_Entity()
		{
		}
	}
}
