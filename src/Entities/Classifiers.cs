using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary> Сущность - "Классификатор. Организационная структура. Пользователи."</summary>
    [Serializable()]
    public class USER_ORGANIZ_Entity	: CompositePKEntityBase
    {
        #region Тип классификатора

        public override EntityBaseRef Ref
        {
            // The argument order differs from USER_RIGHT_DOCGROUP_Ref and USER_TECH_Ref, where
            // FUNC_NUM precedes DUE. Keep the order that USER_ORGANIZ_Ref expects.
            get { return new USER_ORGANIZ_Ref(ISN_LCLASSIF, DUE, FUNC_NUM); }
        }

        /// <summary> Ссылка на сущность "Пользователь"."Классификатор". Здесь </summary>
        public USER_CL_Ref USER_Ref { get { return new USER_CL_Ref(ISN_LCLASSIF); } }

        /// <summary> Ссылка на сущность "Организационная структура"."Классификатор". Здесь </summary>
        public ORGANIZ_CL_Ref ORGANIZ_Ref { get { return (DUE != null) ? new ORGANIZ_CL_Ref(DUE) : null; } }

        /// <summary> Возвращает ссылку Ref на родительскую сущность </summary>
        public override EntityBaseRef OwnerRef { get { return USER_Ref; } }

        #endregion

        #region Поля

        /// <summary> ISN_LCLASSIF - Уникальный идентификационный номер. В не разделённых классификаторах - строка таблицы
        /// </summary>
        public      long                    ISN_LCLASSIF
        {
            get {   return (long)               _values[(int)Fld.ISN_LCLASSIF];     }
            set {   SetVal((int)Fld.ISN_LCLASSIF, value);             }
        }

        /// <summary> DUE - Дополнительный код</summary>
        public      string                  DUE
        {
            get {   return (string)             _values[(int)Fld.DUE];              }
            set {   SetVal((int)Fld.DUE, value);                      }
        }

        /// <summary> FUNC_NUM - Номер функция в модуле</summary>
        public      int                     FUNC_NUM
        {
            get {   return (int)                _values[(int)Fld.FUNC_NUM];         }
            set {   SetVal((int)Fld.FUNC_NUM, value);                 }
        }

        /// <summary> WEIGHT - Вес right_oe_users.weight,</summary>
        public      long?                   WEIGHT
        {
            get {   return (long?)              _values[(int)Fld.WEIGHT];           }
            set {   SetVal((int)Fld.WEIGHT, value);                   }
        }

        #endregion

        #region Fld - Номера полей

        enum Fld
        {
            /// <summary> ISN_LCLASSIF - Уникальный идентификационный номер. В не разделённых классификаторах - строка таблицы</summary>
            ISN_LCLASSIF = 2,
            /// <summary> DUE - Дополнительный код</summary>
            DUE = 3,
            /// <summary> FUNC_NUM - Номер функция в модуле</summary>
            FUNC_NUM = 4,
            /// <summary> WEIGHT - Вес right_oe_users.weight,</summary>
            WEIGHT = 5,
        }

        #endregion
    }

    #region Ref-класс

    /// <summary> Ссылка на сущность <see cref="USER_PARMS_Entity"/> - "Классификатор. Параметры пользователя."</summary>
    [Serializable()]
    public class USER_PARMS_Ref : CompositePKEntityBaseRef
    {
        /// <summary>
        /// The key part names must match the property names the getters below read from the
        /// indexer.
        /// </summary>
        public USER_PARMS_Ref(long ISN_USER_OWNER,
                              string PARM_NAME
                             )
        {
            this["ISN_USER_OWNER"] = ISN_USER_OWNER;
            this["PARM_NAME"] = PARM_NAME;
        }

        public long ISN_USER_OWNER { get { return (long)this["ISN_USER_OWNER"]; } }
        public string PARM_NAME { get { return (string)this["PARM_NAME"]; } }

        public USER_PARMS_Ref(string compositePrimaryKey)
            : base(compositePrimaryKey) { }

        /// <summary>
        /// This loads the record through the composite key each time it is read, with no caching at
        /// this level.
        /// </summary>
        public USER_PARMS_Entity Entity { get { return LoadEntity<USER_PARMS_Entity>(); } }
    }

    #endregion Ref-класс

    /// <summary> Сущность - "Классификатор. Параметры пользователя."</summary>
    [Serializable()]
    public class USER_PARMS_Entity	: CompositePKEntityBase
    {
        #region Тип классификатора

        public override EntityBaseRef Ref
        {
            get { return new USER_PARMS_Ref(ISN_USER_OWNER,
                                            PARM_NAME
                                           ); }
        }

        /// <summary> Ссылка на сущность "Пользователь"."Классификатор". Здесь </summary>
        public USER_CL_Ref USER_Ref { get { return new USER_CL_Ref(ISN_USER_OWNER); } }

        #endregion

        #region Поля

        /// <summary> ISN_USER_OWNER - Владелец параметра (или 0)</summary>
        public      long                    ISN_USER_OWNER
        {
            get {   return (long)               _values[(int)Fld.ISN_USER_OWNER];   }
            set {   SetVal((int)Fld.ISN_USER_OWNER, value);             }
        }

        /// <summary> PARM_NAME - Наименование параметра</summary>
        public      string                  PARM_NAME
        {
            get {   return (string)             _values[(int)Fld.PARM_NAME];        }
            set {   SetVal((int)Fld.PARM_NAME, value);                  }
        }

        /// <summary> PARM_GROUP - Принадлежность параметра к группе (системная/пользовательская)</summary>
        public      int?                    PARM_GROUP
        {
            get {   return (int?)               _values[(int)Fld.PARM_GROUP];       }
            set {   SetVal((int)Fld.PARM_GROUP, value);                 }
        }

        /// <summary> PARM_VALUE - Значение параметра</summary>
        public      string                  PARM_VALUE
        {
            get {   return (string)             _values[(int)Fld.PARM_VALUE];       }
            set {   SetVal((int)Fld.PARM_VALUE, value);                 }
        }

        /// <summary> Ссылка на родительскую сущность: <see cref="USER_CL_Entity"/> - Классификатор. Пользователи.</summary>
        public override EntityBaseRef OwnerRef
        {
            // An owner number of -99 marks a system-wide parameter, whose owner is the system
            // parameter set rather than a user.
            get { return (ISN_USER_OWNER == -99) ? (EntityBaseRef)new SYS_PARMS_Ref() : (EntityBaseRef)USER_Ref; }
        }

        /// <summary> Получает реальное значение ISN_USER_OWNER из-под Compex PK. Если значение U_ISN не совпадает с ownerRef.ISN_LCLASSIF,
        /// то значит был вызван метод  OwnerRefChange (RenameParentUISN). Сделано для 
        /// параметров, владельца которых нельзя обозначить через ссылку</summary>
        public long REAL_ISN_USER_OWNER { get { return (long)this["REAL_ISN_USER_OWNER"]; } }

        #endregion
        #region Fld - Номера полей

        enum Fld
        {
            /// <summary> ISN_USER_OWNER - Владелец параметра (или 0)</summary>
            ISN_USER_OWNER = 2,
            /// <summary> PARM_NAME - Наименование параметра</summary>
            PARM_NAME = 3,
            /// <summary> PARM_GROUP - Принадлежность параметра к группе (системная/пользовательская)</summary>
            PARM_GROUP = 4,
            /// <summary> PARM_VALUE - Значение параметра</summary>
            PARM_VALUE = 5,
        }

        #endregion
    }

    #region Ref-класс - внешняя ссылка USER_REQUEST_Ref

    /// <summary> Внешняя ссылка на сущность USER_REQUEST_Ref - USER_REQUEST</summary>
    [Serializable()]

    public class USER_REQUEST_Ref : CompositePKEntityBaseRef
    { 

        public USER_REQUEST_Ref(long ISN_USER, long ISN_REQUEST)
        {
            this["ISN_USER"] = ISN_USER;
            this["ISN_REQUEST"] = ISN_REQUEST;
        }

        public long ISN_USER { get { return (long)this["ISN_USER"]; } }
        public long ISN_REQUEST { get { return (long)this["ISN_REQUEST"]; } }
    
        public USER_REQUEST_Ref(string compositePrimaryKey)
        : base(compositePrimaryKey) { }

        public USER_REQUEST_Entity Entity { get { return LoadEntity<USER_REQUEST_Entity>(); } }
    }

    #endregion Ref-класс - внешняя ссылка USER_REQUEST_Ref
    
    /// <summary> Сущность - "Классификатор. Пользователи. Запросы поиска"</summary>
    [Serializable()]
    public class USER_REQUEST_Entity	: CompositePKEntityBase
    {
        #region Тип классификатора

        public override EntityBaseRef Ref
        {
            get { return new USER_REQUEST_Ref(ISN_USER, ISN_REQUEST); }
        }

        /// <summary> Ссылка на сущность "Пользователь"."Классификатор". Здесь </summary>
        public USER_CL_Ref USER_Ref { get { return new USER_CL_Ref(ISN_USER); } }

        /// <summary> Ссылка на сущность "Пользователь. Избранные запросы поиска". Здесь </summary>
        public SRCH_REQUEST_Ref REQUEST_Ref { get { return new SRCH_REQUEST_Ref(ISN_REQUEST); } }

        /// <summary> Ссылка на сущность "Поиск. Запросы". Здесь </summary>
        public SRCH_REQUEST_Ref SRCH_REQUEST_Ref { get { return new SRCH_REQUEST_Ref(ISN_REQUEST); } }

        /// <summary> Возвращает ссылку Ref на родительскую сущность </summary>
        public override EntityBaseRef OwnerRef { get { return USER_Ref; } }

        #endregion

        #region Поля

        /// <summary> ISN_USER - Владелец</summary>
        public      long                    ISN_USER
        {
            get {   return (long)               _values[(int)Fld.ISN_USER];         }
            set {   SetVal((int)Fld.ISN_USER, value);                 }
        }

        /// <summary> ISN_REQUEST - Ссылка на сохраненный запрос</summary>
        public      long                    ISN_REQUEST
        {
            get {   return (long)               _values[(int)Fld.ISN_REQUEST];      }
            set {   SetVal((int)Fld.ISN_REQUEST, value);              }
        }

        /// <summary> WEIGHT - Вес</summary>
        public      long                    WEIGHT
        {
            get {   return (long)               _values[(int)Fld.WEIGHT];           }
            set {   SetVal((int)Fld.WEIGHT, value);                   }
        }

        /// <summary> PARAMS - Значения параметров поиска по умолчанию (авторизованного пользователя)</summary>
        public      string                  PARAMS
        {
            get {   return (string)             _values[(int)Fld.PARAMS];           }
            set {   SetVal((int)Fld.PARAMS, value);                   }
        }

        /// <summary> SRCH_KIND_NAME - Имя вида поиска</summary>
        public      string                  SRCH_KIND_NAME
        {
            // There is no setter, so this value can only arrive from loading, not from assignment.
            get {   return (string)             _values[(int)Fld.SRCH_KIND_NAME];   }
        }

        #endregion
        #region Fld - Номера полей

        enum Fld
        {
            /// <summary> ISN_USER - Владелец</summary>
            ISN_USER = 2,
            /// <summary> ISN_REQUEST - Ссылка на сохраненный запрос</summary>
            ISN_REQUEST = 3,
            /// <summary> WEIGHT - Вес</summary>
            WEIGHT = 4,
            /// <summary> PARAMS - Значения параметров поиска по умолчанию (авторизованного пользователя)</summary>
            PARAMS = 5,
            /// <summary> SRCH_KIND_NAME - Имя вида поиска</summary>
            SRCH_KIND_NAME = 6,
        }
        #endregion
    }

    #region Ref-класс - внешняя ссылка USER_RIGHT_DOCGROUP_Ref

    /// <summary> Внешняя ссылка на сущность USER_RIGHT_DOCGROUP_Ref - USER_RIGHT_DOCGROUP</summary>
    [Serializable()]
    public class USER_RIGHT_DOCGROUP_Ref : CompositePKEntityBaseRef
    { 

        public USER_RIGHT_DOCGROUP_Ref(long ISN_LCLASSIF,
                                       int FUNC_NUM,
                                       string DUE)
        {
            this["ISN_LCLASSIF"] = ISN_LCLASSIF;
            this["FUNC_NUM"] = FUNC_NUM;
            this["DUE"] = DUE;
        }

        public long ISN_LCLASSIF { get { return (long)this["ISN_LCLASSIF"]; } }
        public int FUNC_NUM { get { return (int)this["FUNC_NUM"]; } }
        public string DUE { get { return (string)this["DUE"]; } }
    
        public USER_RIGHT_DOCGROUP_Ref(string compositePrimaryKey)
        : base(compositePrimaryKey) { }

        public USER_RIGHT_DOCGROUP_Entity Entity { get { return LoadEntity<USER_RIGHT_DOCGROUP_Entity>(); } }
    }

    #endregion Ref-класс - внешняя ссылка USER_RIGHT_DOCGROUP_Ref
    
    /// <summary> Сущность - "Классификатор. Пользователи. Права доступа к видам документов"</summary>
    [Serializable()]
    public class USER_RIGHT_DOCGROUP_Entity	: CompositePKEntityBase
    {
        #region Тип классификатора

        public override EntityBaseRef Ref
        {
            get { return new USER_RIGHT_DOCGROUP_Ref(ISN_LCLASSIF,
                                                     FUNC_NUM,
                                                     DUE
                                                    ); }
        }

        /// <summary> Ссылка на сущность "Пользователь"."Классификатор". Здесь </summary>
        public USER_CL_Ref USER_Ref { get { return new USER_CL_Ref(ISN_LCLASSIF); } }

        /// <summary> Ссылка на сущность "Группа документов"."Классификатор". Здесь </summary>
        public DOCGROUP_CL_Ref DOCGROUP_Ref { get { return (DUE != null) ? new DOCGROUP_CL_Ref(DUE) : null; } }

        /// <summary> Возвращает ссылку Ref на родительскую сущность </summary>
        public override EntityBaseRef OwnerRef { get { return USER_Ref; } }

        #endregion

        #region Поля

        /// <summary> Принадлежность пользователю. ISN_LCLASSIF (&lt;0 - группа)</summary>
        public      long                    ISN_LCLASSIF
        {
            get {   return (long)               _values[(int)Fld.ISN_LCLASSIF];     }
            set {   SetVal((int)Fld.ISN_LCLASSIF, value);             }
        }

        /// <summary> FUNC_NUM</summary>
        public      int                     FUNC_NUM
        {
            get {   return (int)                _values[(int)Fld.FUNC_NUM];         }
            set {   SetVal((int)Fld.FUNC_NUM, value);                 }
        }

        /// <summary> DUE - Вид документа</summary>
        public      string                  DUE
        {
            get {   return (string)             _values[(int)Fld.DUE];              }
            set {   SetVal((int)Fld.DUE, value);                      }
        }

        /// <summary> ALLOWED - Режим (A - разрешено, D - запрещено)</summary>
        public      int                     ALLOWED
        {
            get {   return (int)                _values[(int)Fld.ALLOWED];          }
            set {   SetVal((int)Fld.ALLOWED, value);                  }
        }

        #endregion
        #region Fld - Номера полей

        enum Fld
        {
            /// <summary> Принадлежность пользователю. ISN_LCLASSIF (&lt;0 - группа)</summary>
            ISN_LCLASSIF = 2,
            /// <summary> FUNC_NUM</summary>
            FUNC_NUM = 3,
            /// <summary> DUE - Вид документа</summary>
            DUE = 4,
            /// <summary> ALLOWED - Режим (A - разрешено, D - запрещено)</summary>
            ALLOWED = 5,
        }
        #endregion
    }

    #region Ref-класс - внешняя ссылка USER_SRCH_GROUP_Ref

    /// <summary> Внешняя ссылка на сущность USER_SRCH_GROUP_Ref - USER_SRCH_GROUP</summary>
    [Serializable()]

    public class USER_SRCH_GROUP_Ref : CompositePKEntityBaseRef
    { 

        public USER_SRCH_GROUP_Ref(long ISN_USER, long ISN_GROUP)
        {
            this["ISN_USER"] = ISN_USER;
            this["ISN_GROUP"] = ISN_GROUP;
        }

        public long ISN_USER { get { return (long)this["ISN_USER"]; } }
        public long ISN_GROUP { get { return (long)this["ISN_GROUP"]; } }
    
        public USER_SRCH_GROUP_Ref(string compositePrimaryKey)
        : base(compositePrimaryKey) { }

        public USER_SRCH_GROUP_Entity Entity { get { return LoadEntity<USER_SRCH_GROUP_Entity>(); } }
    }

    #endregion Ref-класс - внешняя ссылка USER_SRCH_GROUP_Ref
    
    /// <summary> Сущность - "Классификатор. Пользователи. Следящие поиски"</summary>
    [Serializable()]
    public class USER_SRCH_GROUP_Entity	: CompositePKEntityBase
    {
        #region Тип классификатора

        public override EntityBaseRef Ref
        {
            get { return new USER_SRCH_GROUP_Ref(ISN_USER, ISN_GROUP); }
        }

        /// <summary> Ссылка на сущность "Пользователь"."Классификатор". Здесь </summary>
        public USER_CL_Ref USER_Ref { get { return new USER_CL_Ref(ISN_USER); } }

        /// <summary> Ссылка на сущность "Поиск"."Следящие поиски". Здесь </summary>
        public SRCH_GROUP_Ref SRCH_GROUP_Ref { get { return new SRCH_GROUP_Ref(ISN_GROUP); } }

        /// <summary> Возвращает ссылку Ref на родительскую сущность </summary>
        public override EntityBaseRef OwnerRef { get { return USER_Ref; } }

        #endregion

        #region Поля

        /// <summary> ISN_USER - Владелец</summary>
        public      long                    ISN_USER
        {
            get {   return (long)               _values[(int)Fld.ISN_USER];         }
            set {   SetVal((int)Fld.ISN_USER, value);                 }
        }

        /// <summary> ISN_GROUP - Ссылка на следящий поиск</summary>
        public      long                    ISN_GROUP
        {
            get {   return (long)               _values[(int)Fld.ISN_GROUP];        }
            set {   SetVal((int)Fld.ISN_GROUP, value);                }
        }

        #endregion
        #region Fld - Номера полей

        enum Fld
        {
            /// <summary> ISN_USER - Владелец</summary>
            ISN_USER = 2,
            /// <summary> ISN_GROUP - Ссылка на следящий поиск</summary>
            ISN_GROUP = 3,
        }
        #endregion
    }

    #region Ref-класс - внешняя ссылка USER_TECH_Ref

    /// <summary> Внешняя ссылка на сущность USER_TECH_Ref - USER_TECH</summary>
    [Serializable()]
    public class USER_TECH_Ref : CompositePKEntityBaseRef
    { 

        public USER_TECH_Ref(long ISN_LCLASSIF,
                             int FUNC_NUM,
                             string DUE)
        {
            this["ISN_LCLASSIF"] = ISN_LCLASSIF;
            this["FUNC_NUM"] = FUNC_NUM;
            this["DUE"] = DUE;
        }

        public long ISN_LCLASSIF { get { return (long)this["ISN_LCLASSIF"]; } }
        public int FUNC_NUM { get { return (int)this["FUNC_NUM"]; } }
        public string DUE { get { return (string)this["DUE"]; } }
    
        public USER_TECH_Ref(string compositePrimaryKey)
        : base(compositePrimaryKey) { }

        public USER_TECH_Entity Entity { get { return LoadEntity<USER_TECH_Entity>(); } }
    }

    #endregion Ref-класс - внешняя ссылка USER_TECH_Ref
    
    /// <summary> Сущность - "Классификатор. Пользователи. Технологические права доступа"</summary>
    [Serializable()]
    public class USER_TECH_Entity	: CompositePKEntityBase
    {
        #region Тип классификатора

        public override EntityBaseRef Ref
        {
            get { return new USER_TECH_Ref(ISN_LCLASSIF,
                                           FUNC_NUM,
                                           DUE
                                          ); }
        }

        /// <summary> Ссылка на сущность "Пользователь"."Классификатор". Здесь </summary>
        public USER_CL_Ref USER_Ref { get { return new USER_CL_Ref(ISN_LCLASSIF); } }

        /// <summary> Возвращает ссылку Ref на родительскую сущность </summary>
        public override EntityBaseRef OwnerRef { get { return USER_Ref; } }

        #endregion

        #region Поля

        /// <summary> Принадлежность пользователю. ISN_LCLASSIF (&lt;0 - группа)</summary>
        public      long                    ISN_LCLASSIF
        {
            get {   return (long)               _values[(int)Fld.ISN_LCLASSIF];     }
            set {   SetVal((int)Fld.ISN_LCLASSIF, value);             }
        }

        /// <summary> FUNC_NUM</summary>
        public      int                     FUNC_NUM
        {
            get {   return (int)                _values[(int)Fld.FUNC_NUM];         }
            set {   SetVal((int)Fld.FUNC_NUM, value);                 }
        }

        /// <summary> DUE - Внешний ключ на таблицу-классификатор, атрибут которой нужно контролировать</summary>
        public      string                  DUE
        {
            get {   return (string)             _values[(int)Fld.DUE];              }
            set {   SetVal((int)Fld.DUE, value);                      }
        }

        /// <summary> CLASSIF_ID - Идентификатор классификатора</summary>
        public      int                     CLASSIF_ID
        {
            get {   return (int)                _values[(int)Fld.CLASSIF_ID];       }
            set {   SetVal((int)Fld.CLASSIF_ID, value);               }
        }

        /// <summary> ALLOWED - Режим (A - разрешено, D - запрещено)</summary>
        public      int                     ALLOWED
        {
            get {   return (int)                _values[(int)Fld.ALLOWED];          }
            set {   SetVal((int)Fld.ALLOWED, value);                  }
        }

        #endregion
        #region Fld - Номера полей

        enum Fld
        {
            /// <summary> Принадлежность пользователю. ISN_LCLASSIF (&lt;0 - группа)</summary>
            ISN_LCLASSIF = 2,
            /// <summary> FUNC_NUM</summary>
            FUNC_NUM = 3,
            /// <summary> DUE - Внешний ключ на таблицу-классификатор, атрибут которой нужно контролировать</summary>
            DUE = 4,
            /// <summary> CLASSIF_ID - Идентификатор классификатора</summary>
            CLASSIF_ID = 5,
            /// <summary> ALLOWED - Режим (A - разрешено, D - запрещено)</summary>
            ALLOWED = 6,
        }
        #endregion
    }

    #region Ref-класс - внешняя ссылка USER_VIEW_Ref

    /// <summary> Внешняя ссылка на сущность USER_VIEW_Ref - USER_VIEW</summary>

    [Serializable]

    public class USER_VIEW_Ref : CompositePKEntityBaseRef
    { 

        public USER_VIEW_Ref(long ISN_USER, long ISN_VIEW)
        {
            this["ISN_USER"] = ISN_USER;
            this["ISN_VIEW"] = ISN_VIEW;
        }

        public long ISN_USER { get { return (long)this["ISN_USER"]; } }
        public long ISN_VIEW { get { return (long)this["ISN_VIEW"]; } }
    
        public USER_VIEW_Ref(string compositePrimaryKey)
            : base(compositePrimaryKey)
        { }

        public USER_VIEW_Entity Entity { get { return LoadEntity<USER_VIEW_Entity>(); } }
    }

    #endregion Ref-класс - внешняя ссылка USER_VIEW_Ref
    
    /// <summary> Сущность - "Классификатор. Пользователи. Ссылки на каталоги поиска"</summary>
    [Serializable()]
    public class USER_VIEW_Entity	: CompositePKEntityBase
    {
        #region Тип классификатора

        public override EntityBaseRef Ref
        {
            get { return new USER_VIEW_Ref(ISN_USER, ISN_VIEW); }
        }

        /// <summary> Ссылка на сущность "Пользователь"."Классификатор". Здесь </summary>
        public USER_CL_Ref USER_Ref { get { return new USER_CL_Ref(ISN_USER); } }

        /// <summary> Ссылка на сущность "Поиск"."Каталоги". Здесь </summary>
        public SRCH_VIEW_Ref SRCH_VIEW_Ref { get { return new SRCH_VIEW_Ref(ISN_VIEW); } }

        /// <summary> Возвращает ссылку Ref на родительскую сущность </summary>
        public override EntityBaseRef OwnerRef { get { return USER_Ref; } }

        #endregion

        #region Поля

        /// <summary> ISN_USER - Владелец</summary>
        public      long                    ISN_USER
        {
            get {   return (long)               _values[(int)Fld.ISN_USER];         }
            set {   SetVal((int)Fld.ISN_USER, value);                 }
        }

        /// <summary> ISN_VIEW - Номер каталога</summary>
        public      long                    ISN_VIEW
        {
            get {   return (long)               _values[(int)Fld.ISN_VIEW];         }
            set {   SetVal((int)Fld.ISN_VIEW, value);                 }
        }

        /// <summary> WEIGHT - Вес</summary>
        public      long                    WEIGHT
        {
            get {   return (long)               _values[(int)Fld.WEIGHT];           }
            set {   SetVal((int)Fld.WEIGHT, value);                   }
        }

        /// <summary> SRCH_KIND_NAME - Имя вида поиска</summary>
        public      string                  SRCH_KIND_NAME
        {
            // This is read-only, like the same-named field on USER_REQUEST_Entity.
            get {   return (string)             _values[(int)Fld.SRCH_KIND_NAME];   }
        }

        #endregion

        /// <summary>Ссылка на сущность "Поиск"."Каталоги". Здесь </summary>
        public SRCH_VIEW_Ref VIEW_Ref
        {
            get { return new SRCH_VIEW_Ref(ISN_VIEW); }
        }
        #region Fld - Номера полей

        enum Fld
        {
            /// <summary> ISN_USER - Владелец</summary>
            ISN_USER = 2,
            /// <summary> ISN_VIEW - Номер каталога</summary>
            ISN_VIEW = 3,
            /// <summary> WEIGHT - Вес</summary>
            WEIGHT = 4,
            /// <summary> SRCH_KIND_NAME - Имя вида поиска</summary>
            SRCH_KIND_NAME = 5,
        }
        #endregion
    }


    #region Ref-класс

    /// <summary> Ссылка на сущность <see cref="VISA_TYPE_CL_Entity"/> - "Решения по визированию"</summary>
    [Serializable()]
    public class VISA_TYPE_CL_Ref : EntityLongRef<VISA_TYPE_CL_Entity>
    {
        public VISA_TYPE_CL_Ref(long ISN_LCLASSIF)
            : base(ISN_LCLASSIF) { }

        public long ISN_LCLASSIF { get { return Value; } }
    }

    #endregion Ref-класс
    /// <summary> Сущность - "Классификатор. Решения по визированию"</summary>
    [Serializable()]
    public class VISA_TYPE_CL_Entity	: ClassifEntity
    {
        #region Тип классификатора

        public override EntityBaseRef Ref
        {
            get { return new VISA_TYPE_CL_Ref(ISN_LCLASSIF); }
        }


        /// <summary> Возвращает null - у этой сущности нет владельца </summary>
        public override EntityBaseRef OwnerRef { get { return null; } }

        #endregion

        #region Поля

        /// <summary> IS_NODE  0 - группа, 1 - лист  </summary>
        public      int                     IS_NODE
        {
            get {   return (int)                _values[(int)Fld.IS_NODE];          }
            set {   SetVal((int)Fld.IS_NODE, value);                  }
        }

        /// <summary> IS_FINAL - Конечное решение по визе. Возможны значения 0/1</summary>
        public      int                     IS_FINAL
        {
            get {   return (int)                _values[(int)Fld.IS_FINAL];         }
            set {   SetVal((int)Fld.IS_FINAL, value);                 }
        }

        /// <summary> STATUS - Статус визы в клиенте. Поддерживаемые варианты: R-Рассмотрение, AR-Одобрение рассмотрения, 
        /// RA-Отказ рассмотрения, A-Согласование, DA-Отказ согласования, Q-Вопрос(до начала рассмотрения)</summary>
        public      string                  STATUS
        {
            get {   return (string)             _values[(int)Fld.STATUS];           }
            set {   SetVal((int)Fld.STATUS, value);                   }
        }

        /// <summary> NOTE_REQUIRED - Обязательность заметки к решению. Возможны значения 0/1</summary>
        public      int                     NOTE_REQUIRED
        {
            get {   return (int)                _values[(int)Fld.NOTE_REQUIRED];    }
            set {   SetVal((int)Fld.NOTE_REQUIRED, value);            }
        }

        /// <summary> COLOR - Цвет</summary>
        public      string                  COLOR
        {
            get {   return (string)             _values[(int)Fld.COLOR];            }
            set {   SetVal((int)Fld.COLOR, value);                    }
        }

        #endregion
        #region Fld - Номера полей

        enum Fld
        {
            /// <summary> IS_NODE  0 - группа, 1 - лист </summary>
            IS_NODE = 8,
            /// <summary> IS_FINAL - Конечное решение по визе. Возможны значения 0/1</summary>
            IS_FINAL = 9,
            /// <summary> STATUS - Статус визы в клиенте. Поддерживаемые варианты: R-Рассмотрение, AR-Одобрение рассмотрения, 
            /// RA-Отказ рассмотрения, A-Согласование, DA-Отказ согласования, Q-Вопрос(до начала рассмотрения)</summary>
            STATUS = 10,
            /// <summary> NOTE_REQUIRED - Обязательность заметки к решению. Возможны значения 0/1</summary>
            NOTE_REQUIRED = 11,
            /// <summary> COLOR - Цвет</summary>
            COLOR = 12,
        }

        #endregion
    }

    #region Ref-класс

    /// <summary> Ссылка на сущность <see cref="WAPI_SESSION_Entity"/> - "Сессия Web API"</summary>
    [Serializable()]
    public class WAPI_SESSION_Ref : EntityLongRef<WAPI_SESSION_Entity>
    {
        public WAPI_SESSION_Ref(long ISL_SID)
            : base(ISL_SID) { }

        public long ISL_SID { get { return Value; } }
    }

    #endregion Ref-класс
    /// <summary> Сущность - "Сессия Web API"</summary>
    [Serializable()]
    public class WAPI_SESSION_Entity	: EntityBase
    {
        #region Тип классификатора

        public override EntityBaseRef Ref
        {
            get { return new WAPI_SESSION_Ref(ISL_SID); }
        }

        /// <summary> Ссылка на сущность "Пользователь"."Классификатор"</summary>
        public USER_CL_Ref USER_Ref { get { return new USER_CL_Ref(UISN); } }

        /// <summary> Возвращает null - у этой сущности нет владельца </summary>
        public override EntityBaseRef OwnerRef { get { return null; } }

        #endregion

        #region Поля

        /// <summary> ISL_SID</summary>
        public      long                    ISL_SID
        {
            // Every field of a session is read-only here, so a session record can only be read
            // through this type, not changed.
            get {   return (long)               _values[(int)Fld.ISL_SID];          }
        }

        /// <summary> SID - Идентификатор</summary>
        public      string                  SID
        {
            get {   return (string)             _values[(int)Fld.SID];              }
        }

        /// <summary> UISN - Ссылка на пользователя - владельца сессии</summary>
        public      long                    UISN
        {
            get {   return (long)               _values[(int)Fld.UISN];             }
        }

        /// <summary> LOGIN_TIME - Время входа. Фиксированное</summary>
        public      DateTime?               LOGIN_TIME
        {
            get {   return (DateTime?)          _values[(int)Fld.LOGIN_TIME];       }
        }

        /// <summary> LAST_REQUEST_TIME - Последний запрос</summary>
        public      DateTime?               LAST_REQUEST_TIME
        {
            get {   return (DateTime?)          _values[(int)Fld.LAST_REQUEST_TIME];}
        }

        /// <summary> EXPIRATION_TIME - Окончание сессии</summary>
        public      DateTime?               EXPIRATION_TIME
        {
            get {   return (DateTime?)          _values[(int)Fld.EXPIRATION_TIME]; }
        }

        /// <summary> DB_SPID — идентификатор сессии БД (ISN_TASK), по которой нужно вестить Audit</summary>
        public      string                  DB_SPID
        {
            get {   return (string)             _values[(int)Fld.DB_SPID];          }
        }

        /// <summary> TOKEN - Токен доступа в виде JWT. По умолчанию равен первому заголовку авторизации.</summary>
        public      string                  TOKEN
        {
            get {   return (string)             _values[(int)Fld.TOKEN];            }
        }

        #endregion
        #region Fld - Номера полей

        enum Fld
        {
            /// <summary> ISL_SID</summary>
            ISL_SID = 2,
            /// <summary> SID - Идентификатор</summary>
            SID = 3,
            /// <summary> UISN - Ссылка на пользователя - владельца сессии</summary>
            UISN = 4,
            /// <summary> LOGIN_TIME - Время входа. Фиксированное</summary>
            LOGIN_TIME = 5,
            /// <summary> LAST_REQUEST_TIME - Последний запрос</summary>
            LAST_REQUEST_TIME = 6,
            /// <summary> EXPIRATION_TIME - Окончание сессии</summary>
            EXPIRATION_TIME = 7,
            /// <summary> DB_SPID — идентификатор сессии БД (ISN_TASK), по которой нужно вестить Audit</summary>
            DB_SPID = 8,
            /// <summary> TOKEN - Токен доступа в виде JWT. По умолчанию равен первому заголовку авторизации.</summary>
            TOKEN = 9,
        }

        #endregion
    }

    #region Ref-класс - внешняя ссылка WAPI_SESSION_STORE_Ref

    /// <summary> Внешняя ссылка на сущность WAPI_SESSION_STORE_Ref - WAPI_SESSION_STORE</summary>
    [Serializable()]

    public class WAPI_SESSION_STORE_Ref : CompositePKEntityBaseRef
    { 

        public WAPI_SESSION_STORE_Ref(long   ISL_SID,
                                      string VALUE_ID)
        {
            this["ISL_SID"] = ISL_SID;
            this["VALUE_ID"] = VALUE_ID;
        }

        public long ISL_SID { get { return (long)this["ISL_SID"]; } }
        public string VALUE_ID { get { return (string)this["VALUE_ID"]; } }
    
        public WAPI_SESSION_STORE_Ref(string compositePrimaryKey)
        : base(compositePrimaryKey) { }

        public WAPI_SESSION_STORE_Entity Entity { get { return LoadEntity<WAPI_SESSION_STORE_Entity>(); } }
    }

    #endregion Ref-класс - внешняя ссылка WAPI_SESSION_STORE_Ref
    
    /// <summary> Сущность - "Сессия Web API. Хранилище"</summary>
    [Serializable()]
    public class WAPI_SESSION_STORE_Entity	: CompositePKEntityBase
    {
        #region Тип классификатора

        public override EntityBaseRef Ref
        {
            get { return new WAPI_SESSION_STORE_Ref(ISL_SID, VALUE_ID); }
        }

        /// <summary> Ссылка на сущность "Сессия Web API". Здесь </summary>
        public WAPI_SESSION_Ref WAPI_SESSION_STORE_Ref { get { return new WAPI_SESSION_Ref(ISL_SID); } }


        /// <summary> Возвращает null - у этой сущности нет владельца </summary>
        public override EntityBaseRef OwnerRef { get { return null; } }

        #endregion

        #region Поля

        /// <summary> ISL_SID</summary>
        public      long                    ISL_SID
        {
            // The session number has no setter, so a stored value cannot be moved to another
            // session. VALUE_ID and VALUE stay writable.
            get {   return (long)               _values[(int)Fld.ISL_SID];          }
        }

        /// <summary> VALUE_ID</summary>
        public      string                  VALUE_ID
        {
            get {   return (string)             _values[(int)Fld.VALUE_ID];         }
            set {   SetVal((int)Fld.VALUE_ID, value);                 }
        }

        /// <summary> VALUE</summary>
        public      string                  VALUE
        {
            get {   return (string)             _values[(int)Fld.VALUE];            }
            set {   SetVal((int)Fld.VALUE, value);                    }
        }

        /// <summary> Ссылка на родительскую сущность: <see cref="WAPI_SESSION_Entity"/> - Сессия Web API.</summary>
        public WAPI_SESSION_Ref WAPI_SESSION_Ref
        {
            get { return new WAPI_SESSION_Ref(ISL_SID); }
        }

        #endregion
        #region Fld - Номера полей

        enum Fld
        {
            /// <summary> ISL_SID</summary>
            ISL_SID = 2,
            /// <summary> VALUE_ID</summary>
            VALUE_ID = 3,
            /// <summary> VALUE</summary>
            VALUE = 4,
        }
        #endregion
    }

    #region ClassifEntity

    [Serializable()]
    public abstract class ClassifEntity	: EntityBase
    {
        /// <summary>
        /// Derived classes start their own Fld numbering here, so their slots follow NOTE (7).
        /// VISA_TYPE_CL_Entity starts at 8.
        /// </summary>
        protected const int NextFldNum = 8;
        #region Тип классификатора

        /// <summary> Возвращает null </summary>
        public override EntityBaseRef OwnerRef { get { return null; } }

        #endregion

        #region Поля

        /// <summary> ISN_LCLASSIF - Уникальный идентификационный номер. В не разделённых классификаторах - строка таблицы</summary>
        public virtual long     ISN_LCLASSIF
        {
            get {   return (long)    _values[(int)Fld.ISN_LCLASSIF];     }
            set {   SetVal((int)Fld.ISN_LCLASSIF, value);  }
        }

        /// <summary> WEIGHT - Вес</summary>
        public virtual long?    WEIGHT
        {
            get {   return (long?)   _values[(int)Fld.WEIGHT];           }
            set {   SetVal((int)Fld.WEIGHT, value);        }
        }

        /// <summary> CLASSIF_NAME - Наименование</summary>
        public virtual string   CLASSIF_NAME
        {
            get {   return (string)  _values[(int)Fld.CLASSIF_NAME];     }
            set {   SetVal((int)Fld.CLASSIF_NAME, value);  }
        }

        /// <summary> PROTECTED - Защита записи</summary>
        public virtual int      PROTECTED
        {
            get {   return (int)     _values[(int)Fld.PROTECTED];        }
            set {   SetVal((int)Fld.PROTECTED, value);     }
        }

        /// <summary> DELETED - Пометка "удалён"</summary>
        public virtual int      DELETED
        {
            get {   return (int)     _values[(int)Fld.DELETED];          }
            set {   SetVal((int)Fld.DELETED, value);       }
        }

        /// <summary> NOTE - Примечание</summary>
        public virtual string   NOTE
        {
            get {   return (string)  _values[(int)Fld.NOTE];             }
            set {   SetVal((int)Fld.NOTE, value);          }
        }

        #endregion
        #region Fld - Номера полей

        enum Fld
        {
            /// <summary> ISN_LCLASSIF - Уникальный идентификационный номер. В не разделённых классификаторах - строка таблицы</summary>
            ISN_LCLASSIF = 2,
            /// <summary> WEIGHT - Вес</summary>
            WEIGHT = 3,
            /// <summary> CLASSIF_NAME - Наименование</summary>
            CLASSIF_NAME = 4,
            /// <summary> PROTECTED - Защита записи</summary>
            PROTECTED = 5,
            /// <summary> DELETED - Пометка "удалён"</summary>
            DELETED = 6,
            /// <summary> NOTE - Примечание</summary>
            NOTE = 7,
            /// <summary>
            /// This must stay equal to the constant NextFldNum above. Subclass field numbers are
            /// based on it.
            /// </summary>
            NextFldNum = 8,
        }
        #endregion
    }

    #endregion ClassifEntity

    /// <summary> Сущность - "Классификатор. Дерево. Базовый класс всех деревьев"</summary>
    [Serializable()]
    public abstract class ClassifTree	: ClassifEntity
    {
        /// <summary>
        /// This hides ClassifEntity.NextFldNum. Subclasses of ClassifTree start their field numbers
        /// at 13, after PARENT_DUE.
        /// </summary>
        protected const int NextFldNum = 13;
        #region Поля

        /// <summary> Дублируем значение ISN_LCLASSIF -> ISN_NODE </summary>
        public override long    ISN_LCLASSIF  { get { return ISN_NODE; } set { ISN_NODE = value; } }

        /// <summary>
        /// This plain auto-property is kept outside _values, so it does not go through SetVal like
        /// the stored fields do.
        /// </summary>
        public int? LAYER { get; set; }

        /// <summary>
        /// Создать DUE из ISN.
        /// </summary>
        /// <param name="isn"></param>
        /// <returns></returns>
        public static string CreateDue(long isn)
        {
            // Negative numbers are not encoded in base 36. They are written in decimal with a
            // trailing point, for example -5 becomes "-5.". TryGetIsnFromDue relies on the leading
            // minus sign to pick decimal parsing back.
            if (isn < 0)
                return isn + ".";

            string due = "";
            long temp = isn;
            // The do/while runs at least once, so an isn of 0 still yields the single digit "0.".
            do
            {
                // This takes the lowest base-36 digit and prepends it, so the most significant
                // digit ends up first. For example 1295 = 35*36 + 35 becomes "ZZ.", and 36 becomes
                // "10.".
                long num = temp % 36;
                if (num < 10)
                {
                    char tchar = (char)(num + '0');
                    due = tchar + due;
                }
                else
                {
                    // Digits 10 through 35 map to the uppercase letters 'A' through 'Z'. Lowercase
                    // is never produced, and TryGetIsnFromDue rejects it.
                    char tchar = (char)(num - 10 + 'A');
                    due = tchar + due;
                }
                // Integer division already truncates, so the decimal cast and Math.Floor change
                // nothing. The cast to int caps the quotient, so an isn above roughly 36 times
                // int.MaxValue cannot round-trip through this method.
                temp = (int)Math.Floor((decimal)(temp / 36));
            } while (temp != 0);

            // Every segment ends with '.', so a full DUE is the chain of its ancestors' segments
            // followed by its own, for example "0.1.A." for a node with isn 10 under ancestors 0
            // and 1.
            return due + ".";
        }

        /// <summary>
        /// Определить значение ISN из DUE.
        /// Декодировал логику
        /// <see cref="CreateDue(long)"/>
        /// </summary>
        /// <param name="due"></param>
        /// <param name="isn"></param>
        /// <returns>True - если удалось определить ISN.</returns>
        internal static bool TryGetIsnFromDue(string due, out long isn)
        {
            // Only the last segment is decoded, so any path prefix is ignored. A null or empty due
            // makes GetDueTail return null, and the TrimEnd call on it throws instead of returning
            // false.
            var tail = GetDueTail(due)
                .TrimEnd('.');

            // Negative segments were written in decimal by CreateDue, so they are parsed as
            // decimal rather than base 36.
            if (tail.StartsWith("-"))
                return long.TryParse(tail, out isn);

            // The out parameter is zeroed first, so every false return leaves isn at 0.
            long result = isn = 0;

            // An empty tail skips the loop entirely and reports success with isn = 0. The
            // accumulation is unchecked, so a very long tail wraps around silently instead of
            // failing.
            for (int i = 0; i < tail.Length; i++)
            {
                // Each character is accepted only as 0-9 or A-Z, mirroring the alphabet CreateDue
                // uses. For example "ZZ" gives 35*36 + 35 = 1295.
                if (tail[i] >= '0' && tail[i] <= '9')
                {
                    result *= 36;
                    result += tail[i] - '0';
                }
                else if (tail[i] >= 'A' && tail[i] <= 'Z')
                {
                    result *= 36;
                    result += tail[i] - 'A' + 10;
                }
                else
                {
                    // Lowercase letters, spaces and any other characters make the whole decode
                    // fail.
                    return false;
                }
            }

            isn = result;

            return true;
        }

        public static string CreateDue(long isn, string parentDue)
        {
            // A null parent produces a root-level DUE that consists only of this node's own
            // segment.
            return (parentDue ?? string.Empty) + CreateDue(isn);
        }

        public static string GetParentDue(string due)
        {
            if (String.IsNullOrEmpty(due))
                return null;

            // The search for a point starts at the second-to-last character, which skips this
            // node's own trailing '.'. A single-character due gives a start index of -1, which
            // makes LastIndexOf throw.
            int lastPointPos = due.LastIndexOf('.', due.Length - 2);
            // No earlier point means the due has only one segment, so the node has no parent DUE.
            // For example "0.1.A." gives "0.1.", while "A." gives null.
            if (lastPointPos < 0)
                return null;
            else
                return due.Remove(lastPointPos + 1);
        }

        public static string GetDueTail(string due)
        {
            if (String.IsNullOrEmpty(due))
                return null;

            // This uses the same scan as GetParentDue, so the tail keeps its trailing point. For
            // example "0.1.A." gives "A.", and "A." is returned as is.
            var lastPointPos = due.LastIndexOf('.', due.Length - 2);
            if (lastPointPos < 0)
                return due;
            return due.Substring(lastPointPos + 1);
        }

        public virtual string DUE
              {
          get { return (string)_values[(int)Fld.DUE]; }
          set { SetVal((int)Fld.DUE, value); }
              }

        public virtual long ISN_NODE
        {
            get { return (long)_values[(int)Fld.ISN_NODE]; }
            set { SetVal((int)Fld.ISN_NODE, value); }
        }

        public virtual int IS_NODE
        {
            get { return (int)_values[(int)Fld.IS_NODE]; }
            set { SetVal((int)Fld.IS_NODE, value); }
        }

        public virtual long? ISN_HIGH_NODE
        {
            get { return (long?)_values[(int)Fld.ISN_HIGH_NODE]; }
            set { SetVal((int)Fld.ISN_HIGH_NODE, value); }
        }

        public virtual string PARENT_DUE
        {
            get
                  {
                // An explicitly assigned PARENT_DUE takes precedence. Otherwise the value is
                // derived from DUE on every read, so it follows later changes to DUE until someone
                // sets it.
                if (IsDirty("PARENT_DUE"))
                    return (string)_values[(int)Fld.PARENT_DUE];
                else
                    return GetParentDue(DUE);
                  }
              set { SetVal((int)Fld.PARENT_DUE, value); }
                  }
        #endregion

        #region Тип классификатора

        public abstract EntityBaseRef ParentRef { get; }

        #endregion

        #region Fld - Номера полей

        /// <summary>
        /// Numbering continues from ClassifEntity.NextFldNum (8), so tree fields do not overlap the
        /// base slots 2 through 7. Derived trees must start at 13.
        /// </summary>
        enum Fld
        {
                /// <summary> DUE - Дополнительный код</summary>
            DUE = 8,
                /// <summary> ISN_NODE - Уникальный идентификационный код</summary>
            ISN_NODE = 9,
                /// <summary> IS_NODE - Признак листа</summary>
            IS_NODE = 10,
                /// <summary> ISN_HIGH_NODE - Ссылка на вышележащий элемент</summary>
            ISN_HIGH_NODE = 11,
            PARENT_DUE = 12,
            NextFldNum = 13,
        }

        #endregion

        public bool IsLeaf()
        {
            // Only the value 1 counts as a leaf. Any other value is treated as a group.
            return IS_NODE == 1;
        }
    }

    /// <summary>
    /// Вспомогательный класс для работы со значениями для классификатора
    /// <see cref="DOC_DEFAULT_VALUE_Entity"/>
    /// </summary>
    public static class DOC_DEFAULT_VALUE_Entity_ValueExtensions
    {
        /// <summary>
        /// Значение из поля <see cref="DOC_DEFAULT_VALUE_Entity.VALUE"/> в виде <see cref="bool"/>
        /// </summary>
        /// <param name="self"></param>
        /// <returns>True - если первый символ содержит 'Y', 'y' или '1'</returns>
        public static bool ValueAsBool(this DOC_DEFAULT_VALUE_Entity self)
        {
            // True only when the first character is 'Y', 'y' or '1'. A null or empty value gives
            // false, and a value such as "No1" also gives false because the match is not at index
            // 0.
            return (self.VALUE ?? "").IndexOfAny(new[] { 'Y', 'y', '1' }) == 0;
        }

        /// <summary>
        /// Значение из поля <see cref="DOC_DEFAULT_VALUE_Entity.VALUE"/> в виде <see cref="int"/>
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        public static int ValueAsInt(this DOC_DEFAULT_VALUE_Entity self)
        {
            int value;

            // A null value parses as 0. An empty or non-numeric string fails and throws, and so
            // does a number outside the int range.
            if (Int32.TryParse(self.VALUE ?? "0", out value))
                return value;

            throw AppTrace.Err("Недопустимое значение параметра (запрошено значение типа int): {0} = '{1}'", self.DEFAULT_ID, self.VALUE);
        }

        /// <summary>
        /// Значение из поля <see cref="DOC_DEFAULT_VALUE_Entity.VALUE"/> в виде <see cref="long"/>
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        public static long ValueAsLong(this DOC_DEFAULT_VALUE_Entity self)
        {
            long value;

            // This follows the same rule as ValueAsInt, with the long range.
            if (Int64.TryParse(self.VALUE ?? "0", out value))
                return value;

            throw AppTrace.Err("Недопустимое значение параметра (запрошено значение типа long): {0} = '{1}'", self.DEFAULT_ID, self.VALUE);
        }
    }

    #region Ref-класс - ссылка FULL_PROT_Ref

    /// <summary> Ссылка на сущность FULL_PROT_Ref - FULL_PROT</summary>
    [Serializable()]
    public class FULL_PROT_Ref : CompositePKEntityBaseRef
    {
        /// <summary>
        /// Every column of the record takes part in the key. TIME_STAMP may be null.
        /// </summary>
        public FULL_PROT_Ref(string   TABLE_ID,
                             string   OPER_ID,
                             string   SUBOPER_ID,
                             string   OPER_DESCRIBE,
                             DateTime? TIME_STAMP,
                             long     USER_ISN,
                             string   OPER_COMMENT)
        {
            this["TABLE_ID"] = TABLE_ID;
            this["OPER_ID"] = OPER_ID;
            this["SUBOPER_ID"] = SUBOPER_ID;
            this["OPER_DESCRIBE"] = OPER_DESCRIBE;
            // The nullable DateTime is boxed as is, so a null key part is stored as null.
            this["TIME_STAMP"] = TIME_STAMP;
            this["USER_ISN"] = USER_ISN;
            this["OPER_COMMENT"] = OPER_COMMENT;
        }

        public FULL_PROT_Ref(string compositePrimaryKey)
            : base(compositePrimaryKey) { }

        public string TABLE_ID { get { return (string)this["TABLE_ID"]; } }
        public string OPER_ID { get { return (string)this["OPER_ID"]; } }
        public string SUBOPER_ID { get { return (string)this["SUBOPER_ID"]; } }
        public string OPER_DESCRIBE { get { return (string)this["OPER_DESCRIBE"]; } }
        public DateTime? TIME_STAMP { get { return (DateTime?)this["TIME_STAMP"]; } }
        public long USER_ISN { get { return (long)this["USER_ISN"]; } }
        public string OPER_COMMENT { get { return (string)this["OPER_COMMENT"]; } }
    }

    #endregion ref-класс FULL_PROT_Ref
}
