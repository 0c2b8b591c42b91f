using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ключ записи в PACK_ITEMS
	/// </summary>
	[Serializable]
	public class PACK_ITEMS_Ref : EntityLongRef< PACK_ITEMS_Entity >
	{
		/// <summary>
		/// Numeric key of one item inside a dispatch package.
		/// </summary>
		public PACK_ITEMS_Ref(long ISN_PACKITEM) : base(ISN_PACKITEM) {}

		/// <summary>
		/// ID записи
		/// </summary>
		public long ISN_PACKITEM { get { return Value; } }
	}
	/// <summary>
	/// Содержимое пакета (документы и карточки)
	/// </summary>
	[Serializable]
	public class PACK_ITEMS_Entity : EntityBase
	{

		/// <summary>
		/// Ссылка на запись в PACK_ITEMS
		/// </summary>
		public override EntityBaseRef Ref { get { return new PACK_ITEMS_Ref(ISN_PACKITEM); } }
		/// <summary>
		/// Always built, since ISN_PACKAGE is a non-nullable long; reading it when slot 3 holds
		/// null fails on the cast.
		/// </summary>
		public SEND_PACKAGE_Ref SEND_PACKAGE_Ref { get { return new SEND_PACKAGE_Ref(ISN_PACKAGE); } }
		/// <summary>
		/// Null when the item does not point to a delivery card.
		/// </summary>
		public REF_SEND_Ref REF_SEND_Ref { get { if (ISN_REF_SEND.HasValue) return new REF_SEND_Ref(ISN_REF_SEND.Value); else return null; } }
		/// <summary>
		/// Null when the item does not point to a document; an item may hold a document, a card, or
		/// both.
		/// </summary>
		public DOC_RC_Ref DOC_RC_Ref { get { if (ISN_DOC.HasValue) return new DOC_RC_Ref(ISN_DOC.Value); else return null; } }

		/// <summary>
		/// Values are slot positions in the value array and must stay equal to the indices the
		/// getters read.
		/// </summary>
		private enum Fld
		{
			/// <summary>Содержимое пакета (документы и карточки)</summary>
			ISN_PACKITEM = 2,
			/// <summary>Пакет</summary>
			ISN_PACKAGE = 3,
			/// <summary>Порядковый номер документа в пакете</summary>
			ORDER_NUM = 4,
			/// <summary>Документ</summary>
			ISN_DOC = 5,
			/// <summary>Карточка</summary>
			ISN_REF_SEND = 6,
			/// <summary>Состав</summary>
			CONSISTS = 7,
			/// <summary>Кэшируемое представление. Прим. К. ссылается на доставочную карточку, Д. на регистрационную</summary>
			DOC_NAME = 8,
		}

		/// <summary>
		/// Содержимое пакета (документы и карточки)<br">
		/// Занимаемая позиция: 2<br />
		/// Искусственный ключ.
		/// </summary>
		public long ISN_PACKITEM { get { return (long)_values[ 2 ]; } set { SetVal( (int)Fld.ISN_PACKITEM, value ); } }

		/// <summary>
		/// Содержимое пакета (документы и карточки)<br">
		/// Занимаемая позиция: 3<br />
		/// Искусственный ключ записи в таблице SEND_PACKAGE.
		/// </summary>
		public long ISN_PACKAGE { get { return (long)_values[ 3 ]; } set { SetVal( (int)Fld.ISN_PACKAGE, value ); } }

		/// <summary>Порядковый номер документа в пакете</summary>
		public int? ORDER_NUM { get { return (int?)_values[ 4 ]; } set { SetVal( (int)Fld.ORDER_NUM, value ); } }

		/// <summary>Документ</summary>
		public long? ISN_DOC { get { return (long?)_values[ 5 ]; } set { SetVal( (int)Fld.ISN_DOC, value ); } }

		/// <summary>Карточка</summary>
		public long? ISN_REF_SEND { get { return (long?)_values[ 6 ]; } set { SetVal( (int)Fld.ISN_REF_SEND, value ); } }

		/// <summary>Состав</summary>
		public string CONSISTS { get { return (string)_values[ 7 ]; } set { SetVal( (int)Fld.CONSISTS, value ); } }

		/// <summary>Кэшируемое представление. Прим. К. ссылается на доставочную карточку, Д. на регистрационную</summary>
		public string DOC_NAME { get { return (string)_values[ 8 ]; } set { SetVal( (int)Fld.DOC_NAME, value ); } }
		
		/// <summary>
		/// Builds the same reference as DOC_RC_Ref from ISN_DOC, so both give equal results.
		/// </summary>
		public DOC_RC_Ref DOC_Ref { get { if (ISN_DOC.HasValue) return new DOC_RC_Ref(ISN_DOC.Value); else return null; } }
				
		/// <summary>
		/// An item belongs to its package, so the package is the owner record.
		/// </summary>
		public override EntityBaseRef OwnerRef { get { return SEND_PACKAGE_Ref; } }

		/// <summary>
		/// Read and written by name rather than by slot position, so it is not listed in Fld.
		/// </summary>
		public int? KIND_DOC { get { return (int?)this[ "KIND_DOC" ]; } set { SetVal( "KIND_DOC", value ); } }
	}
}
