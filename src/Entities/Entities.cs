using System;
using System.Collections.Generic;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities;

/// <summary>
/// Фильтры документов по категориям
/// </summary>
/// <remarks>Таблица DG_FILE_CATEGORY</remarks>
[Serializable]
public class DG_FILE_CATEGORY_Entity : CompositePKEntityBase
{
    // Структура записи таблицы DG_FILE_CATEGORY
    private enum Fld
    {
        /// <summary>
        /// These numbers are slots in _values and must match the layout used to fill the record.
        /// Renumbering or reordering makes every getter read another column.
        /// </summary>
        ISN_FILE_CATEGORY = 2,
        DUE_NODE_DG = 3,
        ISN_NODE_DG = 4
    }

    #region Реализация абстрактных свойств

    /// <summary>
    /// The key is the category ISN plus the group DUE only. ISN_NODE_DG is not part of it, so two
    /// records that differ only in ISN_NODE_DG get equal references.
    /// </summary>
    public override EntityBaseRef Ref => new DG_FILE_CATEGORY_Ref(ISN_FILE_CATEGORY, DUE_NODE_DG);

    /// <remarks>Cross-module reference.</remarks>
    public FILE_CATEGORY_CL_Ref FILE_CATEGORY_CL_Ref => new FILE_CATEGORY_CL_Ref(ISN_FILE_CATEGORY);

    /// <remarks>Cross-module reference.</remarks>
    public DOCGROUP_CL_Ref DOCGROUP_CL_Ref => DUE_NODE_DG != null ? new DOCGROUP_CL_Ref(DUE_NODE_DG) : null;

    /// <summary>
    /// The owner is the file category, not the document group, even though the record also points
    /// to a group.
    /// </summary>
    public override EntityBaseRef OwnerRef => FILE_CATEGORY_CL_Ref;

    #endregion

    #region Свойства

    public long ISN_FILE_CATEGORY
    {
        // Unboxing a null slot to long throws. A boxed value of another numeric type, such as an
        // int, throws InvalidCastException even though it would fit.
        get => (long)_values[(int)Fld.ISN_FILE_CATEGORY];
        set => SetVal((int)Fld.ISN_FILE_CATEGORY, value);
    }

    public string DUE_NODE_DG
    {
        get => (string)_values[(int)Fld.DUE_NODE_DG];
        set => SetVal((int)Fld.DUE_NODE_DG, value);
    }

    public long ISN_NODE_DG
    {
        get => (long)_values[(int)Fld.ISN_NODE_DG];
        set => SetVal((int)Fld.ISN_NODE_DG, value);
    }

    #endregion
}

/// <summary>
/// Канонический тип для ссылки на запись таблицы DG_FILE_CONSTRAINT
/// </summary>
[Serializable]
public class DG_FILE_CONSTRAINT_Ref : CompositePKEntityBaseRef
{
    public DG_FILE_CONSTRAINT_Ref(string DUE, string CATEGORY)
    {
        // The key names "DUE" and "CATEGORY" must match the names the DUE and CATEGORY getters
        // read. A mismatch makes those getters return null.
        this["DUE"] = DUE;
        this["CATEGORY"] = CATEGORY;
    }

    public string DUE => (string)this["DUE"];

    public string CATEGORY => (string)this["CATEGORY"];

    /// <summary>
    /// Builds the reference from an already composed key string, for example one taken from an
    /// existing reference.
    /// </summary>
    public DG_FILE_CONSTRAINT_Ref(string compositePrimaryKey) : base(compositePrimaryKey)
    {
    }

    /// <summary>
    /// Each read calls LoadEntity again. Keep the result in a local variable when it is used
    /// several times.
    /// </summary>
    public DG_FILE_CONSTRAINT_Entity Entity => LoadEntity<DG_FILE_CONSTRAINT_Entity>();
}

/// <summary>
/// Правила хранения документов
/// </summary>
/// <remarks>Таблица DG_FILE_CONSTRAINT</remarks>
[Serializable]
public class DG_FILE_CONSTRAINT_Entity : CompositePKEntityBase
{
    // Структура записи таблицы DG_FILE_CONSTRAINT
    private enum Fld
    {
        DUE = 2,
        CATEGORY = 3,
        ISN_DOCGROUP = 4,
        MAX_SIZE = 5,
        ONE_FILE = 6,
        EXTENSIONS = 7
    }

    #region Реализация абстрактных свойств

    /// <summary>
    /// The key is DUE plus CATEGORY. ISN_DOCGROUP and the limit fields are not part of it.
    /// </summary>
    public override EntityBaseRef Ref => new DG_FILE_CONSTRAINT_Ref(DUE, CATEGORY);

    #endregion

    #region Свойства

    public string DUE
    {
        get => (string)_values[(int)Fld.DUE];
        set => SetVal((int)Fld.DUE, value);
    }

    public string CATEGORY
    {
        get => (string)_values[(int)Fld.CATEGORY];
        set => SetVal((int)Fld.CATEGORY, value);
    }

    public long ISN_DOCGROUP
    {
        get => (long)_values[(int)Fld.ISN_DOCGROUP];
        set => SetVal((int)Fld.ISN_DOCGROUP, value);
    }

    /// <summary>
    /// Null means no size limit is stored. Only the record decides whether zero is a valid size.
    /// </summary>
    public int? MAX_SIZE
    {
        get => (int?)_values[(int)Fld.MAX_SIZE];
        set => SetVal((int)Fld.MAX_SIZE, value);
    }

    public int ONE_FILE
    {
        get => (int)_values[(int)Fld.ONE_FILE];
        set => SetVal((int)Fld.ONE_FILE, value);
    }

    public string EXTENSIONS
    {
        get => (string)_values[(int)Fld.EXTENSIONS];
        set => SetVal((int)Fld.EXTENSIONS, value);
    }

    #endregion

    /// <summary>
    /// A file rule belongs to its document group, so it appears in that group's
    /// DG_FILE_CONSTRAINT_List.
    /// </summary>
    public override EntityBaseRef OwnerRef => DOCGROUP_CL_Ref;

    #region Cross-Module References

    /// <summary>
    /// Подсистема учета
    /// </summary>
    /// <remarks>Cross-module reference.</remarks>
    public DOCGROUP_CL_Ref DOCGROUP_CL_Ref => new DOCGROUP_CL_Ref(DUE);

    #endregion
}

/// <summary>
/// Канонический тип для ссылки на запись таблицы DOCGROUP_CL
/// </summary>
[Serializable]
public class DOCGROUP_CL_Ref(string DUE) : EntityDueRef<DOCGROUP_CL_Entity>(DUE)
{
    /// <summary>
    /// The DUE string is both the key and the tree path used by ParentRef.
    /// </summary>
    public string DUE => Value;
}

/// <summary>
/// Подсистемы учета
/// </summary>
/// <remarks>Таблица DOCGROUP_CL</remarks>
[Serializable]
public class DOCGROUP_CL_Entity : ClassifTree
{
    // Структура записи таблицы DOCGROUP_CL
    private enum Fld
    {
        /// <summary>
        /// Numbering starts higher than in the other records because the slots below are used by
        /// the ClassifTree base. New fields must go after the last used number.
        /// </summary>
        IS_COPYCOUNT = 13,
        RC_TYPE = 14,
        DOCGROUP_INDEX = 15,
        DOCNUMBER_FLAG = 16,
        SHABLON = 17,
        EDS_FLAG = 18,
        ENCRYPT_FLAG = 19,
        TEST_UNIQ_FLAG = 20,
        PRJ_NUM_FLAG = 21,
        PRJ_SHABLON = 22,
        PRJ_WEIGHT = 23,
        PRJ_AUTO_REG = 24,
        PRJ_APPLY_EDS = 25,
        PRJ_APPLY2_EDS = 26,
        PRJ_APPLY_EXEC_EDS = 27,
        PRJ_DEL_AFTER_REG = 28,
        PRJ_TEST_UNIQ_FLAG = 29,
        ACCESS_MODE = 30,
        ACCESS_MODE_FIXED = 31,
        INITIATIVE_RESOLUTION = 32,
        FULLNAME = 33,
        CODE = 34,
        PROTECT_DEL_PRJ_STATUS = 35,
        E_DOCUMENT = 36,
        COPY_NUMBER_FLAG = 37,
        REG_DATE_PROTECTED = 38,
        COPY_NUMBER_FLAG_PRJ = 39,
        ISN_DOCVID = 40,
        RES_PROLONGATION = 41,
        DELETED_STORE_TERM = 42,

        /// <summary>
        /// List slots follow the scalar fields. The indexer reads them by the member name as a
        /// string, so renaming a member here breaks the list property that uses the old name.
        /// </summary>
        SHABLON_DETAIL_List = 43,   // LIST SHABLON_DETAIL_Entity
        DOC_DEFAULT_VALUE_List = 44,    // LIST DOC_DEFAULT_VALUE_Entity
        PRJ_DEFAULT_VALUE_List = 45,    // LIST PRJ_DEFAULT_VALUE_Entity
        AR_DOCGROUP_List = 46,  // LIST AR_DOCGROUP_Entity
        DG_FILE_CONSTRAINT_List = 47    // LIST DG_FILE_CONSTRAINT_Entity
    }

    #region Реализация абстрактных свойств

    /// <summary>
    /// The group is keyed only by its DUE string.
    /// </summary>
    public override EntityBaseRef Ref => new DOCGROUP_CL_Ref(DUE);

    /// <summary>
    /// Null for a root node, where PARENT_DUE is null.
    /// </summary>
    public override EntityBaseRef ParentRef => PARENT_DUE != null ? new DOCGROUP_CL_Ref(PARENT_DUE) : null;

    /// <summary>
    /// Groups have no owner. They are top-level records.
    /// </summary>
    public override EntityBaseRef OwnerRef => null;

    #endregion

    #region Свойства

    /// <remarks>Количество дополнительных экземпляров</remarks>
    public int IS_COPYCOUNT
    {
        // A non-nullable getter: reading it before the slot is filled throws on unboxing.
        get => (int)_values[(int)Fld.IS_COPYCOUNT];
        set => SetVal((int)Fld.IS_COPYCOUNT, value);
    }

    public int? RC_TYPE
    {
        get => (int?)_values[(int)Fld.RC_TYPE];
        set => SetVal((int)Fld.RC_TYPE, value);
    }

    public string DOCGROUP_INDEX
    {
        get => (string)_values[(int)Fld.DOCGROUP_INDEX];
        set => SetVal((int)Fld.DOCGROUP_INDEX, value);
    }

    public int? DOCNUMBER_FLAG
    {
        get => (int?)_values[(int)Fld.DOCNUMBER_FLAG];
        set => SetVal((int)Fld.DOCNUMBER_FLAG, value);
    }

    public string SHABLON
    {
        get => (string)_values[(int)Fld.SHABLON];
        set => SetVal((int)Fld.SHABLON, value);
    }

    public int? EDS_FLAG
    {
        get => (int?)_values[(int)Fld.EDS_FLAG];
        set => SetVal((int)Fld.EDS_FLAG, value);
    }

    public int? ENCRYPT_FLAG
    {
        get => (int?)_values[(int)Fld.ENCRYPT_FLAG];
        set => SetVal((int)Fld.ENCRYPT_FLAG, value);
    }

    /// <summary>
    /// Флаг, показывающий, проводить ли проверку уникальности при автоматической регистрации документов.(0 - проверять, 1 - не проверять)
    /// </summary>
    /// <remarks>По умолчанию 0.</remarks>
    public int TEST_UNIQ_FLAG
    {
        // The value is an int flag where 0 means check and 1 means skip the check. The getter
        // throws if the slot is empty.
        get => (int)_values[(int)Fld.TEST_UNIQ_FLAG];
        set => SetVal((int)Fld.TEST_UNIQ_FLAG, value);
    }

    public int? PRJ_NUM_FLAG
    {
        get => (int?)_values[(int)Fld.PRJ_NUM_FLAG];
        set => SetVal((int)Fld.PRJ_NUM_FLAG, value);
    }

    public string PRJ_SHABLON
    {
        get => (string)_values[(int)Fld.PRJ_SHABLON];
        set => SetVal((int)Fld.PRJ_SHABLON, value);
    }

    public long? PRJ_WEIGHT
    {
        get => (long?)_values[(int)Fld.PRJ_WEIGHT];
        set => SetVal((int)Fld.PRJ_WEIGHT, value);
    }

    public int? PRJ_AUTO_REG
    {
        get => (int?)_values[(int)Fld.PRJ_AUTO_REG];
        set => SetVal((int)Fld.PRJ_AUTO_REG, value);
    }

    public int? PRJ_APPLY_EDS
    {
        get => (int?)_values[(int)Fld.PRJ_APPLY_EDS];
        set => SetVal((int)Fld.PRJ_APPLY_EDS, value);
    }

    /// <remarks>Без ЭЦП</remarks>
    public int? PRJ_APPLY2_EDS
    {
        get => (int?)_values[(int)Fld.PRJ_APPLY2_EDS];
        set => SetVal((int)Fld.PRJ_APPLY2_EDS, value);
    }

    /// <remarks>Установить вместе с ЭЦП</remarks>
    public int PRJ_APPLY_EXEC_EDS
    {
        get => (int)_values[(int)Fld.PRJ_APPLY_EXEC_EDS];
        set => SetVal((int)Fld.PRJ_APPLY_EXEC_EDS, value);
    }

    public int? PRJ_DEL_AFTER_REG
    {
        get => (int?)_values[(int)Fld.PRJ_DEL_AFTER_REG];
        set => SetVal((int)Fld.PRJ_DEL_AFTER_REG, value);
    }

    /// <summary>
    /// Флаг, показывающий, проводить ли проверку уникальности при автоматической регистрации проектов документов.(0 - проверять, 1 - не проверять)
    /// </summary>
    /// <remarks>По умолчанию 0.</remarks>
    public int? PRJ_TEST_UNIQ_FLAG
    {
        // Nullable, unlike TEST_UNIQ_FLAG. A null value must be handled by callers, who may not
        // treat it the same as 0.
        get => (int?)_values[(int)Fld.PRJ_TEST_UNIQ_FLAG];
        set => SetVal((int)Fld.PRJ_TEST_UNIQ_FLAG, value);
    }

    /// <remarks>По умолчанию 0.</remarks>
    public int ACCESS_MODE
    {
        get => (int)_values[(int)Fld.ACCESS_MODE];
        set => SetVal((int)Fld.ACCESS_MODE, value);
    }

    public int ACCESS_MODE_FIXED
    {
        get => (int)_values[(int)Fld.ACCESS_MODE_FIXED];
        set => SetVal((int)Fld.ACCESS_MODE_FIXED, value);
    }

    /// <remarks>По умолчанию 0.</remarks>
    public int INITIATIVE_RESOLUTION
    {
        get => (int)_values[(int)Fld.INITIATIVE_RESOLUTION];
        set => SetVal((int)Fld.INITIATIVE_RESOLUTION, value);
    }

    public string FULLNAME
    {
        get => (string)_values[(int)Fld.FULLNAME];
        set => SetVal((int)Fld.FULLNAME, value);
    }

    public string CODE
    {
        get => (string)_values[(int)Fld.CODE];
        set => SetVal((int)Fld.CODE, value);
    }

    public int? PROTECT_DEL_PRJ_STATUS
    {
        get => (int?)_values[(int)Fld.PROTECT_DEL_PRJ_STATUS];
        set => SetVal((int)Fld.PROTECT_DEL_PRJ_STATUS, value);
    }

    /// <summary>
    /// Признак электронного документа
    /// </summary>
    /// <remarks>По умолчанию 0.</remarks>
    public int E_DOCUMENT
    {
        get => (int)_values[(int)Fld.E_DOCUMENT];
        set => SetVal((int)Fld.E_DOCUMENT, value);
    }

    public int COPY_NUMBER_FLAG
    {
        get => (int)_values[(int)Fld.COPY_NUMBER_FLAG];
        set => SetVal((int)Fld.COPY_NUMBER_FLAG, value);
    }

    public int REG_DATE_PROTECTED
    {
        get => (int)_values[(int)Fld.REG_DATE_PROTECTED];
        set => SetVal((int)Fld.REG_DATE_PROTECTED, value);
    }

    public int COPY_NUMBER_FLAG_PRJ
    {
        get => (int)_values[(int)Fld.COPY_NUMBER_FLAG_PRJ];
        set => SetVal((int)Fld.COPY_NUMBER_FLAG_PRJ, value);
    }

    /// <remarks>По умолчанию null.</remarks>
    public long? ISN_DOCVID
    {
        // Null means no default document kind. Both DOCVID references then return null.
        get => (long?)_values[(int)Fld.ISN_DOCVID];
        set => SetVal((int)Fld.ISN_DOCVID, value);
    }

    public int RES_PROLONGATION
    {
        get => (int)_values[(int)Fld.RES_PROLONGATION];
        set => SetVal((int)Fld.RES_PROLONGATION, value);
    }

    public int? DELETED_STORE_TERM
    {
        get => (int?)_values[(int)Fld.DELETED_STORE_TERM];
        set => SetVal((int)Fld.DELETED_STORE_TERM, value);
    }

    #endregion

    #region Cross-Module References

    /// <summary>
    /// Ссылка на запись таблицы DOCVID_CL
    /// </summary>
    /// <remarks>Cross-module reference.</remarks>
    public DOCVID_CL_Ref DOCVID_CL_Ref => ISN_DOCVID == null ? null : new DOCVID_CL_Ref(ISN_DOCVID.Value);

    #endregion

    #region Списки детейлов

    /// <remarks>Таблица SHABLON_DETAIL, поле DUE_DOCGROUP</remarks>
    public List<SHABLON_DETAIL_Entity> SHABLON_DETAIL_List => (List<SHABLON_DETAIL_Entity>)this["SHABLON_DETAIL_List"];
    /// <remarks>Список параметров по категориям документов для конкретной подсистемы учета.</remarks>
    public List<DOC_DEFAULT_VALUE_Entity> DOC_DEFAULT_VALUE_List => (List<DOC_DEFAULT_VALUE_Entity>)this["DOC_DEFAULT_VALUE_List"];
    /// <remarks>Список параметров по категориям проектов документов для конкретной подсистемы учета.</remarks>
    public List<PRJ_DEFAULT_VALUE_Entity> PRJ_DEFAULT_VALUE_List => (List<PRJ_DEFAULT_VALUE_Entity>)this["PRJ_DEFAULT_VALUE_List"];
    /// <remarks>Таблица AR_DOCGROUP, поле DUE_DOCGROUP</remarks>
    public List<AR_DOCGROUP_Entity> AR_DOCGROUP_List => (List<AR_DOCGROUP_Entity>)this["AR_DOCGROUP_List"];
    /// <remarks>Правила хранения файлов для подсистемы учета.</remarks>
    public List<DG_FILE_CONSTRAINT_Entity> DG_FILE_CONSTRAINT_List => (List<DG_FILE_CONSTRAINT_Entity>)this["DG_FILE_CONSTRAINT_List"];

    #endregion

    #region Ссылки на собственные одиночные свойства
    /// <summary>
    /// The helper is excluded from serialization. After a copy is deserialized, the field is null
    /// and DocRules builds the helper again from the list.
    /// </summary>
    [NonSerialized]
    private Helpers.DOC_DEFAULT_VALUE_Helper _docValuesHelper;

    /// <summary>
    /// Ссылка на запись таблицы DOCVID_CL
    /// </summary>
    public DOCVID_CL_Ref DOCVID_Ref => ISN_DOCVID.HasValue ? new DOCVID_CL_Ref(ISN_DOCVID.Value) : null;

    /// <summary>
    /// Правила по умолчанию для документов
    /// </summary>
    /// <value>При получении экземпляра класса выполняет инициализацию полей (если это еще не было сделано).
    /// </value>
    public Helpers.DOC_DEFAULT_VALUE_Helper DocRules => _docValuesHelper ?? (_docValuesHelper = new Helpers.DOC_DEFAULT_VALUE_Helper(DOC_DEFAULT_VALUE_List));

    /// <summary>
    /// Excluded from serialization for the same reason as _docValuesHelper. PrjRules rebuilds it on
    /// the next access.
    /// </summary>
    [NonSerialized]
    private Helpers.PRJ_DEFAULT_VALUE_Helper _prjValuesHelper;
    /// <summary>
    /// Правила по умолчанию для проектов документов
    /// </summary>
    /// <value>При получении экземпляра класса выполняет инициализацию полей (если это еще не было сделано).
    /// </value>
    public Helpers.PRJ_DEFAULT_VALUE_Helper PrjRules => _prjValuesHelper ?? (_prjValuesHelper = new Helpers.PRJ_DEFAULT_VALUE_Helper(PRJ_DEFAULT_VALUE_List));
    #endregion
}

/// <summary>
/// Канонический тип для ссылки на запись таблицы DOCVID_CL
/// </summary>
[Serializable]
public class DOCVID_CL_Ref(long ISN_LCLASSIF) : EntityLongRef<DOCVID_CL_Entity>(ISN_LCLASSIF)
{
    /// <summary>
    /// The key is a single long value.
    /// </summary>
    public long ISN_LCLASSIF => Value;
}

/// <summary>
/// Виды документов
/// </summary>
/// <remarks>Таблица DOCVID_CL</remarks>
[Serializable]
public class DOCVID_CL_Entity : ClassifEntity
{
    // Структура записи таблицы DOCVID_CL
    private enum Fld
    {
        /// <summary>
        /// Numbering starts at 8 because the lower slots belong to the ClassifEntity base.
        /// </summary>
        FULLNAME = 8,
        DOCVID_INDEX = 9,
        AP_FLAG = 10
    }

    #region Реализация абстрактных свойств

    /// <summary>
    /// The key is ISN_LCLASSIF, which comes from the base class.
    /// </summary>
    public override EntityBaseRef Ref => new DOCVID_CL_Ref(ISN_LCLASSIF);

    /// <summary>
    /// Document kinds have no owner.
    /// </summary>
    public override EntityBaseRef OwnerRef => null;

    #endregion

    #region Свойства

    /// <remarks>По умолчанию null.</remarks>
    public string FULLNAME
    {
        get => (string)_values[(int)Fld.FULLNAME];
        set => SetVal((int)Fld.FULLNAME, value);
    }

    /// <remarks>По умолчанию null.</remarks>
    public string DOCVID_INDEX
    {
        get => (string)_values[(int)Fld.DOCVID_INDEX];
        set => SetVal((int)Fld.DOCVID_INDEX, value);
    }

    /// <summary>
    /// Non-nullable. Reading it throws if the slot holds null.
    /// </summary>
    public int AP_FLAG
    {
        get => (int)_values[(int)Fld.AP_FLAG];
        set => SetVal((int)Fld.AP_FLAG, value);
    }

    #endregion
}

/// <summary>
/// Канонический тип для ссылки на запись таблицы DOC_DEFAULT
/// </summary>
[Serializable]
public class DOC_DEFAULT_Ref(string DEFAULT_ID) : EntityStringRef<DOC_DEFAULT_Entity>(DEFAULT_ID)
{
    /// <summary>
    /// The key is the DEFAULT_ID string.
    /// </summary>
    public string DEFAULT_ID => Value;
}

/// <summary>
/// Доступные свойства для документов
/// </summary>
/// <remarks>Таблица DOC_DEFAULT</remarks>
[Serializable]
public class DOC_DEFAULT_Entity : EntityBase
{
    // Структура записи таблицы DOC_DEFAULT
    private enum Fld
    {
        /// <summary>
        /// These are slot positions in _values. Keep them in step with the record layout.
        /// </summary>
        DEFAULT_ID = 2,
        DEFAULT_TYPE = 3,
        KIND_DOC = 4,
        DESCRIPTION = 5,
        CLASSIF_ID = 6
    }

    #region Реализация абстрактных свойств

    /// <summary>
    /// Properties are identified by DEFAULT_ID. The DOC_DEFAULT_VALUE records refer to them by the
    /// same string.
    /// </summary>
    public override EntityBaseRef Ref => new DOC_DEFAULT_Ref(DEFAULT_ID);

    public override EntityBaseRef OwnerRef => null;

    #endregion

    #region Свойства

    public string DEFAULT_ID
    {
        get => (string)_values[(int)Fld.DEFAULT_ID];
        set => SetVal((int)Fld.DEFAULT_ID, value);
    }

    public string DEFAULT_TYPE
    {
        get => (string)_values[(int)Fld.DEFAULT_TYPE];
        set => SetVal((int)Fld.DEFAULT_TYPE, value);
    }

    public string KIND_DOC
    {
        get => (string)_values[(int)Fld.KIND_DOC];
        set => SetVal((int)Fld.KIND_DOC, value);
    }

    public string DESCRIPTION
    {
        get => (string)_values[(int)Fld.DESCRIPTION];
        set => SetVal((int)Fld.DESCRIPTION, value);
    }

    /// <summary>
    /// Null when the property has no linked classifier.
    /// </summary>
    public int? CLASSIF_ID
    {
        get => (int?)_values[(int)Fld.CLASSIF_ID];
        set => SetVal((int)Fld.CLASSIF_ID, value);
    }

    #endregion
}

/// <summary>
/// Канонический тип для ссылки на запись таблицы DOC_DEFAULT_VALUE
/// </summary>
[Serializable]
public class DOC_DEFAULT_VALUE_Ref : CompositePKEntityBaseRef
{
    /// <summary>
    /// The key names "DUE" and "DEFAULT_ID" must match the getters below.
    /// </summary>
    public DOC_DEFAULT_VALUE_Ref(string DUE, string DEFAULT_ID)
    {
        this["DUE"] = DUE;
        this["DEFAULT_ID"] = DEFAULT_ID;
    }

    public string DUE => (string)this["DUE"];

    public string DEFAULT_ID => (string)this["DEFAULT_ID"];

    /// <summary>
    /// Builds the reference from a composed key string instead of its two parts.
    /// </summary>
    public DOC_DEFAULT_VALUE_Ref(string compositePrimaryKey) : base(compositePrimaryKey)
    {
    }

    /// <summary>
    /// Each read calls LoadEntity again.
    /// </summary>
    public DOC_DEFAULT_VALUE_Entity Entity => LoadEntity<DOC_DEFAULT_VALUE_Entity>();
}

/// <summary>
/// Параметры хранения для подсистем
/// </summary>
/// <remarks>Таблица DOC_DEFAULT_VALUE</remarks>
[Serializable]
public class DOC_DEFAULT_VALUE_Entity : CompositePKEntityBase
{
    // Структура записи таблицы DOC_DEFAULT_VALUE
    private enum Fld
    {
        /// <summary>
        /// These are slot positions in _values and must match the record layout.
        /// </summary>
        DUE = 2,
        DEFAULT_ID = 3,
        ISN_DOCGROUP = 4,
        VALUE = 5
    }

    #region Реализация абстрактных свойств

    /// <summary>
    /// One value per group and property: the key is DUE plus DEFAULT_ID.
    /// </summary>
    public override EntityBaseRef Ref => new DOC_DEFAULT_VALUE_Ref(DUE, DEFAULT_ID);

    /// <summary>
    /// Null when DUE is null, leaving the value without an owner group.
    /// </summary>
    public override EntityBaseRef OwnerRef => DOCGROUP_CL_Ref;

    #endregion

    #region Свойства

    public string DUE
    {
        get => (string)_values[(int)Fld.DUE];
        set => SetVal((int)Fld.DUE, value);
    }

    public string DEFAULT_ID
    {
        get => (string)_values[(int)Fld.DEFAULT_ID];
        // DEFAULT_ID also feeds DEFAULT_Ref. Changing it both re-keys the record and retargets
        // that reference.
        set => SetVal((int)Fld.DEFAULT_ID, value);
    }

    /// <remarks>Обратите внимание, что данное свойство только для чтения. Оно будет задано автоматически в процессе выполнения изменений в таблице.</remarks>
    public long ISN_DOCGROUP => (long)_values[(int)Fld.ISN_DOCGROUP];

    /// <summary>
    /// The value is stored as a string whatever the property type. Any conversion is up to the
    /// reader.
    /// </summary>
    public string VALUE
    {
        get => (string)_values[(int)Fld.VALUE];
        set => SetVal((int)Fld.VALUE, value);
    }

    #endregion

    #region Собственные ссылки на сущности

    /// <summary>
    /// Null when DUE is null.
    /// </summary>
    public DOCGROUP_CL_Ref DOCGROUP_CL_Ref => DUE != null ? new DOCGROUP_CL_Ref(DUE) : null;

    /// <summary>
    /// Always built, even when DEFAULT_ID is null.
    /// </summary>
    public DOC_DEFAULT_Ref DEFAULT_Ref => new DOC_DEFAULT_Ref(DEFAULT_ID);

    #endregion
}

/// <summary>
/// Канонический тип для ссылки на запись таблицы DOC_DELETED
/// </summary>
[Serializable]
public class DOC_DELETED_Ref(long ISN_DOC) : EntityLongRef<DOC_DELETED_Entity>(ISN_DOC)
{
    /// <summary>
    /// The key is the ISN of the deleted document.
    /// </summary>
    public long ISN_DOC => Value;
}

/// <summary>
/// Удаляемые документы
/// </summary>
/// <remarks>Таблица DOC_DELETED</remarks>
[Serializable]
public class DOC_DELETED_Entity : EntityBase
{
    // Структура записи таблицы DOC_DELETED
    private enum Fld
    {
        /// <summary>
        /// These are slot positions in _values. The list slots after DEL_DATE are read by name.
        /// </summary>
        ISN_DOC = 2,
        ORIGINAL_KIND_DOC = 3,
        FREE_NUM = 4,
        DOC_DATE = 5,
        ANNOTAT = 6,
        FILE_COUNT = 7,
        REASON = 8,
        DUE_DOCGROUP = 9,
        DEL_WHO = 10,
        DEL_DATE = 11,

        /// <summary>
        /// The indexer finds these list slots by the member name as a string. Renaming a member
        /// breaks the matching list property.
        /// </summary>
        REF_CORRESP_List = 12,  // LIST REF_CORRESP_Entity
        DOC_SIGN_List = 13, // LIST DOC_SIGN_Entity
        REF_LETTER_List = 14    // LIST REF_LETTER_Entity
    }

    #region Реализация абстрактных свойств

    /// <summary>
    /// The key is ISN_DOC.
    /// </summary>
    public override EntityBaseRef Ref => new DOC_DELETED_Ref(ISN_DOC);

    /// <summary>
    /// Deleted documents have no owner record.
    /// </summary>
    public override EntityBaseRef OwnerRef => null;

    #endregion

    #region Свойства

    public long ISN_DOC
    {
        get => (long)_values[(int)Fld.ISN_DOC];
        set => SetVal((int)Fld.ISN_DOC, value);
    }

    /// <remarks>Вид документа  0- для проекта документа, 1 для учетного, 2 для ответа, 3 для обращения гражданина,4 для заявки в офис</remarks>
    public int ORIGINAL_KIND_DOC
    {
        // Non-nullable: reading it throws if the slot is empty.
        get => (int)_values[(int)Fld.ORIGINAL_KIND_DOC];
        set => SetVal((int)Fld.ORIGINAL_KIND_DOC, value);
    }

    public string FREE_NUM
    {
        get => (string)_values[(int)Fld.FREE_NUM];
        set => SetVal((int)Fld.FREE_NUM, value);
    }

    public System.DateTime DOC_DATE
    {
        // Non-nullable DateTime. It throws if the slot holds null.
        get => (System.DateTime)_values[(int)Fld.DOC_DATE];
        set => SetVal((int)Fld.DOC_DATE, value);
    }

    public string ANNOTAT
    {
        get => (string)_values[(int)Fld.ANNOTAT];
        set => SetVal((int)Fld.ANNOTAT, value);
    }

    /// <summary>
    /// Non-nullable count. The getter throws if the slot is empty.
    /// </summary>
    public int FILE_COUNT
    {
        get => (int)_values[(int)Fld.FILE_COUNT];
        set => SetVal((int)Fld.FILE_COUNT, value);
    }

    /// <remarks>Причина удаления документа</remarks>
    public string REASON
    {
        get => (string)_values[(int)Fld.REASON];
        set => SetVal((int)Fld.REASON, value);
    }

    /// <summary>
    /// A null value makes DOCGROUP_Ref return null.
    /// </summary>
    public string DUE_DOCGROUP
    {
        get => (string)_values[(int)Fld.DUE_DOCGROUP];
        set => SetVal((int)Fld.DUE_DOCGROUP, value);
    }

    /// <remarks>Обратите внимание, что данное свойство только для чтения. Оно будет задано автоматически в процессе выполнения изменений в таблице.</remarks>
    public long? DEL_WHO => (long?)_values[(int)Fld.DEL_WHO];

    /// <remarks>Обратите внимание, что данное свойство только для чтения. Оно будет задано автоматически в процессе выполнения изменений в таблице.</remarks>
    public System.DateTime? DEL_DATE => (System.DateTime?)_values[(int)Fld.DEL_DATE];

    #endregion

    #region Cross-Module References

    /// <summary>
    /// Подсистема учета
    /// </summary>
    /// <remarks>Cross-module reference.</remarks>
    public DOCGROUP_CL_Ref DOCGROUP_Ref => DUE_DOCGROUP != null ? new DOCGROUP_CL_Ref(DUE_DOCGROUP) : null;

    /// <summary>
    /// Пользователь системы
    /// </summary>
    /// <remarks>Cross-module reference.</remarks>
    public USER_CL_Ref USER_Ref => DEL_WHO == null ? null : new USER_CL_Ref(DEL_WHO.Value);

    #endregion

    #region Списки детейлов

    /// <remarks>Таблица REF_CORRESP, поле ISN_DOC</remarks>
    public List<REF_CORRESP_Entity> REF_CORRESP_List => (List<REF_CORRESP_Entity>)this["REF_CORRESP_List"];
    /// <remarks>Таблица DOC_SIGN, поле ISN_DOC</remarks>
    public List<DOC_SIGN_Entity> DOC_SIGN_List => (List<DOC_SIGN_Entity>)this["DOC_SIGN_List"];
    /// <remarks>Таблица REF_LETTER, поле ISN_DOC</remarks>
    public List<REF_LETTER_Entity> REF_LETTER_List => (List<REF_LETTER_Entity>)this["REF_LETTER_List"];

    #endregion
}

/// <summary>
/// Канонический тип для ссылки на запись таблицы DOC_EXE
/// </summary>
[Serializable]
public class DOC_EXE_Ref(long ISN_DOC_EXE) : EntityLongRef<DOC_EXE_Entity>(ISN_DOC_EXE)
{
    public long ISN_DOC_EXE => Value;
}

/// <summary>
/// Исполнители
/// </summary>
/// <remarks>Таблица DOC_EXE</remarks>
[Serializable]
public class DOC_EXE_Entity : EntityBase
{
    // Структура записи таблицы DOC_EXE
    private enum Fld
    {
        /// <summary>
        /// These are slot positions in _values and must match the record layout.
        /// </summary>
        ISN_DOC_EXE = 2,
        ISN_DOC = 3,
        KIND_DOC = 4,
        ORDERNUM = 5,
        DUE_PERSON = 6,
        INS_DATE = 7,
        UPD_DATE = 8,
        INS_WHO = 9,
        UPD_WHO = 10
    }

    #region Реализация абстрактных свойств

    /// <summary>
    /// The key is ISN_DOC_EXE, not the document.
    /// </summary>
    public override EntityBaseRef Ref => new DOC_EXE_Ref(ISN_DOC_EXE);

    /// <summary>
    /// An executor is owned by its document, found through ISN_DOC.
    /// </summary>
    public override EntityBaseRef OwnerRef => DOC_Ref;

    #endregion

    #region Свойства

    public long ISN_DOC_EXE
    {
        get => (long)_values[(int)Fld.ISN_DOC_EXE];
        set => SetVal((int)Fld.ISN_DOC_EXE, value);
    }

    public long ISN_DOC
    {
        get => (long)_values[(int)Fld.ISN_DOC];
        set => SetVal((int)Fld.ISN_DOC, value);
    }

    public KIND_DOC KIND_DOC
    {
        // Unboxing to the enum also accepts a boxed value of the enum's underlying type. Any other
        // boxed type throws.
        get => (KIND_DOC)_values[(int)Fld.KIND_DOC];
        set => SetVal((int)Fld.KIND_DOC, value);
    }

    /// <summary>
    /// The executor's position within the document. Its meaning is kept by the record, not by this
    /// class.
    /// </summary>
    public int ORDERNUM
    {
        get => (int)_values[(int)Fld.ORDERNUM];
        set => SetVal((int)Fld.ORDERNUM, value);
    }

    public string DUE_PERSON
    {
        get => (string)_values[(int)Fld.DUE_PERSON];
        set => SetVal((int)Fld.DUE_PERSON, value);
    }

    /// <remarks>Обратите внимание, что данное свойство только для чтения. Оно будет задано автоматически в процессе выполнения изменений в таблице.</remarks>
    public System.DateTime? INS_DATE => (System.DateTime?)_values[(int)Fld.INS_DATE];

    /// <remarks>Обратите внимание, что данное свойство только для чтения. Оно будет задано автоматически в процессе выполнения изменений в таблице.</remarks>
    public System.DateTime? UPD_DATE => (System.DateTime?)_values[(int)Fld.UPD_DATE];

    /// <remarks>Обратите внимание, что данное свойство только для чтения. Оно будет задано автоматически в процессе выполнения изменений в таблице.</remarks>
    public long? INS_WHO => (long?)_values[(int)Fld.INS_WHO];

    /// <remarks>Обратите внимание, что данное свойство только для чтения. Оно будет задано автоматически в процессе выполнения изменений в таблице.</remarks>
    public long? UPD_WHO => (long?)_values[(int)Fld.UPD_WHO];

    #endregion

    #region Собственные ссылки на сущности

    /// <summary>
    /// Always built, because ISN_DOC is a non-nullable long.
    /// </summary>
    public DOC_RC_Ref DOC_Ref => new DOC_RC_Ref(ISN_DOC);

    /// <summary>
    /// Null when DUE_PERSON is null.
    /// </summary>
    public DEPARTMENT_Ref PERSON_Ref => DUE_PERSON != null ? new DEPARTMENT_Ref(DUE_PERSON) : null;

    #endregion
}

/// <summary>
/// Канонический тип для ссылки на запись таблицы DOC_FOLDER_ITEM
/// </summary>
[Serializable]
public class DOC_FOLDER_ITEM_Ref(long ISN_FOLDER_ITEM) : EntityLongRef<DOC_FOLDER_ITEM_Entity>(ISN_FOLDER_ITEM)
{
    /// <summary>
    /// The key is a single long value.
    /// </summary>
    public long ISN_FOLDER_ITEM => Value;
}

/// <summary>
/// Включения документов в дела архива подразделения (помещения в папки)
/// </summary>
/// <remarks>Таблица DOC_FOLDER_ITEM</remarks>
[Serializable]
public class DOC_FOLDER_ITEM_Entity : EntityBase
{
    // Структура записи таблицы DOC_FOLDER_ITEM
    private enum Fld
    {
        /// <summary>
        /// These are slot positions in _values and must match the record layout.
        /// </summary>
        ISN_FOLDER_ITEM = 2,
        ISN_CABINET = 3,
        ISN_FOLDER = 4,
        ISN_DOC = 5,
        ISN_RESOLUTION = 6,
        ISN_REPLY = 7,
        GREEN_FLAG = 8,
        REMINDER = 9,
        INS_DATE = 10,
        INS_WHO = 11,
        HOLD = 12,
        ACCEPT_FOR_EXEC_WHO = 13,
        ACCEPT_FOR_EXEC_DATE = 14
    }

    #region Реализация абстрактных свойств

    /// <summary>
    /// The key is ISN_FOLDER_ITEM, not the document or the folder.
    /// </summary>
    public override EntityBaseRef Ref => new DOC_FOLDER_ITEM_Ref(ISN_FOLDER_ITEM);

    /// <summary>
    /// Folder placements have no owner record.
    /// </summary>
    public override EntityBaseRef OwnerRef => null;

    #endregion

    #region Свойства

    public long ISN_FOLDER_ITEM
    {
        // Non-nullable long. The getter throws if the slot holds null.
        get => (long)_values[(int)Fld.ISN_FOLDER_ITEM];
        set => SetVal((int)Fld.ISN_FOLDER_ITEM, value);
    }

    public long ISN_CABINET
    {
        get => (long)_values[(int)Fld.ISN_CABINET];
        set => SetVal((int)Fld.ISN_CABINET, value);
    }

    public long ISN_FOLDER
    {
        get => (long)_values[(int)Fld.ISN_FOLDER];
        set => SetVal((int)Fld.ISN_FOLDER, value);
    }

    public long ISN_DOC
    {
        get => (long)_values[(int)Fld.ISN_DOC];
        set => SetVal((int)Fld.ISN_DOC, value);
    }

    public long? ISN_RESOLUTION
    {
        get => (long?)_values[(int)Fld.ISN_RESOLUTION];
        set => SetVal((int)Fld.ISN_RESOLUTION, value);
    }

    public long? ISN_REPLY
    {
        get => (long?)_values[(int)Fld.ISN_REPLY];
        set => SetVal((int)Fld.ISN_REPLY, value);
    }

    public int GREEN_FLAG
    {
        get => (int)_values[(int)Fld.GREEN_FLAG];
        set => SetVal((int)Fld.GREEN_FLAG, value);
    }

    public int? REMINDER
    {
        // Nullable: null means no reminder value is stored.
        get => (int?)_values[(int)Fld.REMINDER];
        set => SetVal((int)Fld.REMINDER, value);
    }

    /// <summary>
    /// Read-only and non-nullable. Reading it before the slot is filled throws.
    /// </summary>
    public System.DateTime INS_DATE => (System.DateTime)_values[(int)Fld.INS_DATE];

    /// <summary>
    /// Read-only and nullable: null until the slot is filled.
    /// </summary>
    public long? INS_WHO => (long?)_values[(int)Fld.INS_WHO];

    public int HOLD
    {
        get => (int)_values[(int)Fld.HOLD];
        set => SetVal((int)Fld.HOLD, value);
    }

    /// <summary>
    /// Set together with ACCEPT_FOR_EXEC_DATE. ACCEPT_FOR_EXEC_Ref returns null while this is null.
    /// </summary>
    public long? ACCEPT_FOR_EXEC_WHO
    {
        get => (long?)_values[(int)Fld.ACCEPT_FOR_EXEC_WHO];
        set => SetVal((int)Fld.ACCEPT_FOR_EXEC_WHO, value);
    }

    public System.DateTime? ACCEPT_FOR_EXEC_DATE
    {
        get => (System.DateTime?)_values[(int)Fld.ACCEPT_FOR_EXEC_DATE];
        set => SetVal((int)Fld.ACCEPT_FOR_EXEC_DATE, value);
    }

    #endregion

    #region Собственные ссылки на сущности

    /// <summary>
    /// Always built, because ISN_CABINET is non-nullable.
    /// </summary>
    public CABINET_Ref CABINET_Ref => new CABINET_Ref(ISN_CABINET);

    /// <summary>
    /// Пользователь системы
    /// </summary>
    public USER_CL_Ref ACCEPT_FOR_EXEC_Ref => ACCEPT_FOR_EXEC_WHO == null
        ? null
        : new USER_CL_Ref(ACCEPT_FOR_EXEC_WHO.Value);

    /// <summary>
    /// Ссылка на запись таблицы REPLY
    /// </summary>
    public REPLY_Ref REPLY_Ref => ISN_REPLY == null ? null : new REPLY_Ref(ISN_REPLY.Value);

    /// <summary>
    /// Документ, включаемый в дело
    /// </summary>
    public DOC_RC_Ref DOC_Ref => new DOC_RC_Ref(ISN_DOC);

    /// <summary>
    /// Ссылка на запись таблицы RESOLUTION
    /// </summary>
    public RESOLUTION_Ref RESOLUTION_Ref => ISN_RESOLUTION == null ? null : new RESOLUTION_Ref(ISN_RESOLUTION.Value);

    #endregion
}
