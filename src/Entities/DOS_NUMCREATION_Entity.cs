/*
 * Reference and entity for the dossier numerator table, whose rows are identified by a three-part
 * key rather than a single long. DOS_NUMCREATION_Ref either stores BASE_ID, YEAR_NUMBER and
 * CURRENT_NUMBER under string names in the base indexer or passes a composite key string to the
 * base. Its Entity property loads the matching entity. The entity rebuilds that ref from its own
 * three key columns, so changing any of them through a setter changes the key that Ref reports.
 * FLAG_MAX, USER_ID and LOCK_TIME are nullable and are not part of the key.
 */
using System;
using System.Data.Common;
using Briraria.Delo.Common;
using Briraria.Platform.Fdulz.Abstractions;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ссылка на составную запись таблицы "Таблица справочника нумераторов дел"
	/// </summary>
	[Serializable]
	public class DOS_NUMCREATION_Ref : CompositePKEntityBaseRef
	{
		public DOS_NUMCREATION_Ref(String BASE_ID, int YEAR_NUMBER, int CURRENT_NUMBER)
		{
			// These names must match the ones the getters below read. With a mismatch, the int
			// getters would unbox null and throw NullReferenceException.
			this["BASE_ID"] = BASE_ID;
			this["YEAR_NUMBER"] = YEAR_NUMBER;
			this["CURRENT_NUMBER"] = CURRENT_NUMBER;
		}
		public string BASE_ID
		{
			get { return (string)(this["BASE_ID"]); }
		}
		public int YEAR_NUMBER
		{
			get { return (int)(this["YEAR_NUMBER"]); }
		}
		public int CURRENT_NUMBER
		{
			get { return (int)(this["CURRENT_NUMBER"]); }
		}
		public DOS_NUMCREATION_Ref(string compositePrimaryKey) : base(compositePrimaryKey)
		{
		}
		public DOS_NUMCREATION_Entity Entity
		{
			get
			{
				// Each read calls LoadEntity again, because the property caches nothing, so
				// callers should keep the result rather than reading Entity repeatedly.
				return LoadEntity<DOS_NUMCREATION_Entity>();
			}
		}
	}

	/// <summary>
	/// Класс-сущность "Таблица справочника нумераторов дел"
	/// </summary>
	[Serializable]
	public class DOS_NUMCREATION_Entity : CompositePKEntityBase
	{
		public override EntityBaseRef Ref
		{
			// The argument order must match the three-part constructor: base id first, then year,
			// then current number.
			get { return new DOS_NUMCREATION_Ref(BASE_ID, YEAR_NUMBER, CURRENT_NUMBER); }
		}
		public override EntityBaseRef OwnerRef
		{
			get { return null; }
		}
		private enum Fld
		{
			BASE_ID = 2,
			YEAR_NUMBER,
			CURRENT_NUMBER,
			FLAG_MAX,
			USER_ID,
			LOCK_TIME,
		}


		public String BASE_ID
		{
			get { return (string)(_values[(int)Fld.BASE_ID]); }
			set { SetVal((int)Fld.BASE_ID, value); }
		}
		public int YEAR_NUMBER
		{
			get { return (int)(_values[(int)Fld.YEAR_NUMBER]); }
			set { SetVal((int)Fld.YEAR_NUMBER, value); }
		}
		public int CURRENT_NUMBER
		{
			get { return (int)(_values[(int)Fld.CURRENT_NUMBER]); }
			set { SetVal((int)Fld.CURRENT_NUMBER, value); }
		}
		public int? FLAG_MAX
		{
			get { return (int?)(_values[(int)Fld.FLAG_MAX]); }
			set { SetVal((int)Fld.FLAG_MAX, value); }
		}
		public string USER_ID
		{
			get { return (string)_values[(int)Fld.USER_ID]; }
			set { SetVal((int)Fld.USER_ID, value); }
		}
		public DateTime? LOCK_TIME
		{
			get { return (DateTime?)_values[(int)Fld.LOCK_TIME]; }
			set { SetVal((int)Fld.LOCK_TIME, value); }
		}

		public DOS_NUMCREATION_Entity()
		{
		}
	}
}
