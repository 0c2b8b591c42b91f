namespace Briraria.Delo96.Api.Entities {
    using System;
    using Briraria.Delo.Common;
    using Briraria.Delo.Utils;
    using Briraria.Platform.Storage;
    
    
    /// <summary>
    /// Typed key for a document template, built from ISN_TEMPLATE.
    /// </summary>
    [System.Serializable()]
	public class DOC_TEMPLATES_Ref : EntityLongRef<DOC_TEMPLATES_Entity> 
	{
		public DOC_TEMPLATES_Ref(long ISN_TEMPLATE) : 
				base(ISN_TEMPLATE)
		{
		}
		
		/// <summary>
		///ISN_TEMPLATE
		/// </summary>
		public long ISN_TEMPLATE
		{
			get { return Value; }
		}
	}
    
    /// <summary>
    /// Document template, exposed as a classifier entry through ClassifEntity.
    /// </summary>
    [System.Serializable()]
    public partial class DOC_TEMPLATES_Entity : ClassifEntity
    {
        #region EntityBase
        
        public override EntityBaseRef Ref { get { return new DOC_TEMPLATES_Ref(ISN_TEMPLATE); } }        

        #region Ссылки на cвязанные объекты
        /// <summary>
        /// Доступно для всех или по путям доступа
        /// </summary>
        public DEPARTMENT_Ref DEPARTMENT_Ref
		{
			get
			{
					// A null DEPARTMENT_DUE gives no reference; the field summary says the
					// template is then available to everyone.
					return (DEPARTMENT_DUE == null ? null : new DEPARTMENT_Ref(DEPARTMENT_DUE));
            }
		}
        #endregion
        #endregion //EntityBase

        #region IParametrized
        public override EntityBaseRef OwnerRef { get { return null; } }

        
        #endregion //IParametrized

        #region Поля
        
		/// <summary>
		///ISN_TEMPLATE
		///Системный код объекта
		///LONG / NOT NULL
		/// </summary>
		public long ISN_TEMPLATE		
        { 
			get { return (long)_values[(int)Fld.ISN_TEMPLATE]; }
			set { SetVal((int)Fld.ISN_TEMPLATE, value); }
        }

		/// <summary>
		///NAME_TEMPLATE
		///Наименование шаблона
		///STRING / NOT NULL
		/// </summary>
		public string NAME_TEMPLATE		
        { 
			get { return (string)_values[(int)Fld.NAME_TEMPLATE]; }
			set { SetVal((int)Fld.NAME_TEMPLATE, value); }
        }

		/// <summary>
		///DESCRIPTION
		///Описание
		///STRING / NULL
		/// </summary>
		public string DESCRIPTION		
        { 
			get { return (string)_values[(int)Fld.DESCRIPTION]; }
			set { SetVal((int)Fld.DESCRIPTION, value); }
        }

		/// <summary>
		///INFO
		///Дополнительные сведения
		///STRING / NULL
		/// </summary>
		public string INFO		
        { 
			get { return (string)_values[(int)Fld.INFO]; }
			set { SetVal((int)Fld.INFO, value); }
        }

		/// <summary>
		///CATEGORY
		///Категории связанных объектов
		///STRING / NULL
		/// </summary>
		public string CATEGORY		
        { 
			get { return (string)_values[(int)Fld.CATEGORY]; }
			set { SetVal((int)Fld.CATEGORY, value); }
        }

		/// <summary>
		///FC_IS_NOT_EMPTY
		///Заполнять файловый контейнер документа
		///INT / NOT NULL
		/// </summary>
		public int FC_IS_NOT_EMPTY		
        { 
			get { return (int)_values[(int)Fld.FC_IS_NOT_EMPTY]; }
			set { SetVal((int)Fld.FC_IS_NOT_EMPTY, value); }
        }

		/// <summary>
		///INS_DATE
		///Дата внесения записи
		///DATE / NULL
		/// </summary>
		public DateTime? INS_DATE		
        { 
			get { return (DateTime?)_values[(int)Fld.INS_DATE]; }
        }

		/// <summary>
		///UPD_DATE
		///Дата редактирования записи
		///DATE / NULL
		/// </summary>
		public DateTime? UPD_DATE		
        { 
			get { return (DateTime?)_values[(int)Fld.UPD_DATE]; }
        }

		/// <summary>
		///INS_WHO
		///Код сотрудника, внесшего запись
		///INT / NOT NULL
		/// </summary>
		public long? INS_WHO		
        { 
			// The summary says NOT NULL, but the property is long?, so a null slot reads as null
			// instead of throwing.
			get { return (long?)_values[(int)Fld.INS_WHO]; }
        }

		/// <summary>
		///UPD_WHO
		///Код сотрудника, последнего редактировавшего запись
		///INT / NOT NULL
		/// </summary>
		public long? UPD_WHO		
        { 
			get { return (long?)_values[(int)Fld.UPD_WHO]; }
        }

		/// <summary>
		///DEPARTMENT_DUE
		///Персоны с правом использования (если не указана Организация, то для всех)
		///CHAR(8) / NULL
		/// </summary>
		public string DEPARTMENT_DUE		
        { 
			get { return (string)_values[(int)Fld.DEPARTMENT_DUE]; }
			set { SetVal((int)Fld.DEPARTMENT_DUE, value); }
        }

		/// <summary>
		///KIND_TEMPLATE
		///Вид шаблона (системный)
		///INT / NOT NULL
		/// </summary>
		public int KIND_TEMPLATE		
        { 
			get { return (int)_values[(int)Fld.KIND_TEMPLATE]; }
			set { SetVal((int)Fld.KIND_TEMPLATE, value); }
        }

		/// <summary>
		/// The classifier key is an alias for ISN_TEMPLATE; setting either one writes the same
		/// slot.
		/// </summary>
		public override long ISN_LCLASSIF {
			get { return ISN_TEMPLATE; }
			set { ISN_TEMPLATE = value; }
		}
		
		/// <summary>
		/// The classifier name is an alias for NAME_TEMPLATE and shares its storage.
		/// </summary>
		public override string CLASSIF_NAME {
			get { return NAME_TEMPLATE; }
			set { NAME_TEMPLATE = value; }
		}
		
        #endregion
		
		/// <summary>
		/// Numbering starts at 8, above the 2 used by other entities, so lower positions stay free.
		/// Keep values unique and matched to storage.
		/// </summary>
		private enum Fld
        {
            ISN_TEMPLATE = 8, NAME_TEMPLATE = 9, DESCRIPTION = 10,
			INFO = 11, CATEGORY = 12, FC_IS_NOT_EMPTY = 13,
			INS_DATE = 14, UPD_DATE = 15, INS_WHO = 16, UPD_WHO = 17,
			DEPARTMENT_DUE = 18, KIND_TEMPLATE = 19,
		}
	}
}
