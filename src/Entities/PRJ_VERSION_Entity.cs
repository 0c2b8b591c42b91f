using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	///  Ссылка на запись таблицы PRJ_VERSION - справочник версий проекта. 
	/// </summary>
	[Serializable]
	public class PRJ_VERSION_Ref : EntityLongRef<PRJ_VERSION_Entity>
	{
		public PRJ_VERSION_Ref(long ISN_PRJ)
			: base(ISN_PRJ)
		{
		}

		/// <summary>
		/// Уникальный номер записи в таблице
		/// </summary>
		public long ISN_PRJ
		{
			get { return Value; }
		}
	}

	/// <summary>
	/// Сущность таблицы PRJ_VERSION - справочник версий проекта.
	/// </summary>
	[Serializable]
	public class PRJ_VERSION_Entity : EntityBase
	{
		#region Reference

		/// <summary>
		/// The version's own key is ISN_PRJ, the same value as its project's key. So Ref, PRJ_Ref
		/// and PRJ_RC_Ref all name the same number.
		/// </summary>
		public override EntityBaseRef Ref
		{
			get { return new PRJ_VERSION_Ref(this.ISN_PRJ); }
		}

		/// <summary>
		/// The project whose list of versions holds this row (ISN_OWNER); every version of a batch
		/// is in the list of each of them.
		/// </summary>
		public override EntityBaseRef OwnerRef
		{
			get { return new PRJ_RC_Ref(this.ISN_OWNER); }
		}

		/// <summary>
		/// Владелец - проект
		/// </summary>
		public PRJ_RC_Ref PRJ_Ref
		{
			get { return new PRJ_RC_Ref(this.ISN_PRJ); }
		}

		#endregion Reference

		/// <summary>
		/// Ключ проекта, ведущего версии
		/// </summary>
		public long ISN_PRJ
		{
			get { return (long)_values[(int)Fld.ISN_PRJ]; }
			set { SetVal((int)Fld.ISN_PRJ, value); }
		}

		/// <summary>
		/// Признак основной версии 
		/// </summary>
		/// <remarks>
		/// Если 1, то эта версия считается текущей (основной).
		/// Если 0, то не считается текущей и в этом случаем сохраняет версию предыдущего документа
		/// </remarks>
		public int CURRENT_FLAG
		{
			get { return (int)_values[(int)Fld.CURRENT_FLAG]; }
			set { SetVal((int)Fld.CURRENT_FLAG, value); }
		}

		/// <summary>
		/// Версия, содержащая данный документ
		/// </summary>
		public int PRJ_VERSION
		{
			get { return (int)_values[(int)Fld.PRJ_VERSION]; }
			set { SetVal((int)Fld.PRJ_VERSION, value); }
		}

		public PRJ_RC_Ref PRJ_RC_Ref
		{
			get { return new PRJ_RC_Ref(this.ISN_PRJ); }
		}

		/// <summary>
		/// The project whose list holds the version. The setter is limited to the assembly and
		/// subclasses, and the long cast throws on null.
		/// </summary>
		public long ISN_OWNER
		{
			get { return (long)base["ISN_OWNER"]; }
			protected internal set { SetVal("ISN_OWNER", value); }
		}

        /// <summary>
        /// Номер версии(PRJ_VERSION)
        /// </summary>
        public int VERSION_NUM
        {
            // VERSION_NUM reads and writes the same PRJ_VERSION column as the PRJ_VERSION
            // property, so writing through either changes both.
            get { return (int)base["PRJ_VERSION"]; }
            set { SetVal("PRJ_VERSION", value); }
        }

		private enum Fld
		{
			ISN_PRJ = 2,
			CURRENT_FLAG = 3,
			PRJ_VERSION = 4,
			ISN_OWNER = 5,
		}
    }
}
