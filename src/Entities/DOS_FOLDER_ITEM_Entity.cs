/*
 * Reference and entity for folder items tied to a dossier access record. The entity keeps five
 * columns in slots 2 to 6 of the inherited _values array. DOS_ACL_Ref turns ISN_DOS_ACL into a
 * link to the access row. OwnerRef returns null even though the row carries that access key.
 */
using System;
using System.Data.Common;
using Briraria.Delo.Common;
using Briraria.Platform.Fdulz.Abstractions;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ссылка на запись таблицы "Таблица объектов, OLE-вставок из DOS_ACL (Доступ к Деловой карточке дела): FOLDERITEM"
	/// </summary>
	[Serializable]
	public class DOS_FOLDER_ITEM_Ref : EntityLongRef<DOS_FOLDER_ITEM_Entity>
	{
		public DOS_FOLDER_ITEM_Ref(long ISN_FOLDER_ITEM)
			: base(ISN_FOLDER_ITEM)
		{
		}
		public long ISN_FOLDER_ITEM
		{
			get { return Value; }
		}
	}

	/// <summary>
	/// Класс-сущность "Таблица объектов, OLE-вставок из DOS_ACL (Доступ к Деловой карточке дела): FOLDERITEM"
	/// </summary>
	[Serializable]
	public class DOS_FOLDER_ITEM_Entity : EntityBase
	{
		public override EntityBaseRef Ref
		{
			get { return new DOS_FOLDER_ITEM_Ref(ISN_FOLDER_ITEM); }
		}
		public DOS_ACL_Ref DOS_ACL_Ref
		{
			get { return new DOS_ACL_Ref(ISN_DOS_ACL); }
		}
		public override EntityBaseRef OwnerRef
		{
			get { return null; }
		}

		/// <summary>
		/// Slots: ISN_FOLDER_ITEM is 2, ISN_DOS_ACL is 3, ISN_FOLDER is 4, GREEN_FLAG is 5 and
		/// ISN_CABINET is 6.
		/// </summary>
		private enum Fld
		{
			ISN_FOLDER_ITEM = 2,
			ISN_DOS_ACL,
			ISN_FOLDER,
			GREEN_FLAG,
			ISN_CABINET,
		}

		public long ISN_FOLDER_ITEM
		{
			get { return (long)_values[(int)Fld.ISN_FOLDER_ITEM]; }
			set { SetVal((int)Fld.ISN_FOLDER_ITEM, value); }
		}
		public long ISN_DOS_ACL
		{
			get { return (long)_values[(int)Fld.ISN_DOS_ACL]; }
			set { SetVal((int)Fld.ISN_DOS_ACL, value); }
		}
		public long ISN_FOLDER
		{
			get { return (long)_values[(int)Fld.ISN_FOLDER]; }
			set { SetVal((int)Fld.ISN_FOLDER, value); }
		}
		public int GREEN_FLAG
		{
			get { return (int)_values[(int)Fld.GREEN_FLAG]; }
			set { SetVal((int)Fld.GREEN_FLAG, value); }
		}
		/// <summary>
		/// ISN_FOLDER and ISN_CABINET are kept as plain longs, and no ref property is built from
		/// them here.
		/// </summary>
		public long ISN_CABINET
		{
			get { return (long)_values[(int)Fld.ISN_CABINET]; }
			set { SetVal((int)Fld.ISN_CABINET, value); }
		}

		public DOS_FOLDER_ITEM_Entity()
		{
		}
	}
}
