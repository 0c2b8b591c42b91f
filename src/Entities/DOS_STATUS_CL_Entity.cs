/*
 * Reference and entity for the dossier status directory. The entity is built on ClassifEntity and
 * adds one column, CLEAR_CABINET. Ref wraps ISN_LCLASSIF, which this class uses but does not
 * declare, and OwnerRef is null.
 */
using System;
using System.Data.Common;
using Briraria.Delo.Common;
using Briraria.Platform.Fdulz.Abstractions;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ссылка на запись справочника "Статусы дел"
	/// </summary>
	[Serializable]
	public class DOS_STATUS_CL_Ref : EntityLongRef<DOS_STATUS_CL_Entity>
	{
		public DOS_STATUS_CL_Ref(long ISN_LCLASSIF)
			: base(ISN_LCLASSIF)
		{
		}
		public long ISN_LCLASSIF
		{
			get { return Value; }
		}
	}

	/// <summary>
	/// Класс-сущность "Cправочник статусов дел"
	/// </summary>
	[Serializable]
	public class DOS_STATUS_CL_Entity : ClassifEntity
	{
		public override EntityBaseRef Ref
		{
			get { return new DOS_STATUS_CL_Ref(ISN_LCLASSIF); }
		}
		public override EntityBaseRef OwnerRef
		{
			get { return null; }
		}
		/// <summary>
		/// The new modifier makes Fld inside this class mean this enum only. CLEAR_CABINET is
		/// pinned to slot 8 explicitly, so any change to that number must keep it clear of slots
		/// the base class fills.
		/// </summary>
		private new enum Fld
		{
			CLEAR_CABINET = 8
			,
		}

		public int CLEAR_CABINET
		{
			get { return (int)_values[(int)Fld.CLEAR_CABINET]; }
			set { SetVal((int)Fld.CLEAR_CABINET, value); }
		}

		public DOS_STATUS_CL_Entity()
		{
		}
	}
}
