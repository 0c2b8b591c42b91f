using Briraria.Delo.Common;
using System.Collections.Generic;

namespace Briraria.Delo96.Api.Entities;

/// <summary>
/// Идентификатор атрибута
/// </summary>
[System.Serializable]
public class AR_DESCRIPT_Ref : EntityLongRef<AR_DESCRIPT_Entity>
{
    /// <summary>
    /// Конструктор ссылки
    /// </summary>
    /// <param name="ISN_AR_DESCRIPT">Указатель на настройки атрибута</param>
	public AR_DESCRIPT_Ref(long ISN_AR_DESCRIPT) : base(ISN_AR_DESCRIPT)
    {
    }

    public long ISN_AR_DESCRIPT { get { return Value; } }
}

/// <summary>
/// Дополнительные настройки атрибутов
/// </summary>
[System.Serializable]
public class AR_DESCRIPT_Entity : EntityBase
{
    /// <summary>
    /// The identity is ISN_AR_DESCRIPT; a new reference is built on each read.
    /// </summary>
    public override EntityBaseRef Ref
    {
        get
        {
            return new AR_DESCRIPT_Ref(ISN_AR_DESCRIPT);
        }
    }
    /// <summary>
    /// Returns null when the attribute is not tied to an ARM, instead of a reference to a missing
    /// key.
    /// </summary>
    public AR_CLS_Ref AR_CLS_Ref
    {
        get
        {
            if (ISN_CLS_OBJECT.HasValue)
                return new AR_CLS_Ref(ISN_CLS_OBJECT.Value);
            return null;
        }
    }
    /// <summary>
    /// Returns null when no control is linked; callers must check before use.
    /// </summary>
    public AR_CLS_CONTROL_Ref AR_CLS_CONTROL_Ref
    {
        get
        {
            if (ISN_CLS_CONTROL.HasValue)
                return new AR_CLS_CONTROL_Ref(ISN_CLS_CONTROL.Value);
            return null;
        }
    }
    /// <summary>
    /// A null owner marks attribute descriptions as top-level records that belong to no other
    /// entity.
    /// </summary>
    public override EntityBaseRef OwnerRef { get => null; }

    /// <summary>
    /// Указатель на настройки атрибута
    /// </summary>
    public long ISN_AR_DESCRIPT
    {
        set { SetVal((int)Fld.ISN_AR_DESCRIPT, value); }
        get
        {
            return (long)_values[(int)Fld.ISN_AR_DESCRIPT];
        }
    }

    /// <summary>
    /// Владелец
    /// </summary>
    public string OWNER
    {
        set { SetVal((int)Fld.OWNER, value); }
        get
        {
            return (string)_values[(int)Fld.OWNER];
        }
    }

    /// <summary>
    /// Видимое имя
    /// </summary>
    public string UI_NAME
    {
        set { SetVal((int)Fld.UI_NAME, value); }
        get
        {
            return (string)_values[(int)Fld.UI_NAME];
        }
    }

    /// <summary>
    /// Обозначение атрибута
    /// </summary>
    public string API_NAME
    {
        set { SetVal((int)Fld.API_NAME, value); }
        get
        {
            return (string)_values[(int)Fld.API_NAME];
        }
    }

    /// <summary>
    /// Тип атрибута
    /// </summary>
    public string AR_TYPE
    {
        set { SetVal((int)Fld.AR_TYPE, value); }
        get
        {
            return (string)_values[(int)Fld.AR_TYPE];
        }
    }

    /// <summary>
    /// Использует список значений
    /// </summary>
    public int? USE_LIST_FLAG
    {
        set { SetVal((int)Fld.USE_LIST_FLAG, value); }
        get
        {
            // The nullable cast accepts a null slot, unlike the plain int casts used for the flag
            // fields below.
            return (int?)_values[(int)Fld.USE_LIST_FLAG];
        }
    }

    /// <summary>
    /// Многострочный
    /// </summary>
    public int IS_MULTILINE
    {
        set { SetVal((int)Fld.IS_MULTILINE, value); }
        get
        {
            // Declared as int, not int?, so a null slot throws here; the base must always fill
            // this column.
            return (int)_values[(int)Fld.IS_MULTILINE];
        }
    }

    /// <summary>
    /// Максимальная длина атрибута
    /// </summary>
    public int? MAX_LEN
    {
        set { SetVal((int)Fld.MAX_LEN, value); }
        get
        {
            // MAX_LEN, AR_PRECISION, MAX_VAL and MIN_VAL may all be null, meaning that limit is
            // not set.
            return (int?)_values[(int)Fld.MAX_LEN];
        }
    }

    /// <summary>
    /// Точность вещественного числа
    /// </summary>
    public int? AR_PRECISION
    {
        set { SetVal((int)Fld.AR_PRECISION, value); }
        get
        {
            return (int?)_values[(int)Fld.AR_PRECISION];
        }
    }

    /// <summary>
    /// Максимально допустимое значение
    /// </summary>
    public decimal? MAX_VAL
    {
        set { SetVal((int)Fld.MAX_VAL, value); }
        get
        {
            // Stored as decimal so that bounds keep their exact scale, in line with AR_PRECISION.
            return (decimal?)_values[(int)Fld.MAX_VAL];
        }
    }

    /// <summary>
    /// Минимально допустимое значение
    /// </summary>
    public decimal? MIN_VAL
    {
        set { SetVal((int)Fld.MIN_VAL, value); }
        get
        {
            return (decimal?)_values[(int)Fld.MIN_VAL];
        }
    }

    /// <summary>
    /// Значение по умолчанию
    /// </summary>
    public string DEF_VAL
    {
        set { SetVal((int)Fld.DEF_VAL, value); }
        get
        {
            return (string)_values[(int)Fld.DEF_VAL];
        }
    }

    /// <summary>
    /// Строка форматирования
    /// </summary>
    public string FRM_STR
    {
        set { SetVal((int)Fld.FRM_STR, value); }
        get
        {
            return (string)_values[(int)Fld.FRM_STR];
        }
    }

    /// <summary>
    /// Указатель на ARM(Атрибут связан с ARM)
    /// </summary>
    public long? ISN_CLS_OBJECT
    {
        set { SetVal((int)Fld.ISN_CLS_OBJECT, value); }
        get
        {
            return (long?)_values[(int)Fld.ISN_CLS_OBJECT];
        }
    }

    /// <summary>
    /// Выражение, формирующее ссылку на ARM 
    /// </summary>
    public string CLS_EXPRESSION
    {
        set { SetVal((int)Fld.CLS_EXPRESSION, value); }
        get
        {
            return (string)_values[(int)Fld.CLS_EXPRESSION];
        }
    }

    /// <summary>
    /// Указатель на элемент управления с которым связан атрибут
    /// </summary>
    public long? ISN_CLS_CONTROL
    {
        set { SetVal((int)Fld.ISN_CLS_CONTROL, value); }
        get
        {
            return (long?)_values[(int)Fld.ISN_CLS_CONTROL];
        }
    }

    /// <summary>
    /// Запрет на изменение атрибута на форме
    /// </summary>
    public int UI_READONLY
    {
        set { SetVal((int)Fld.UI_READONLY, value); }
        get
        {
            // UI_READONLY, NO_COPY, ADD_PROT_INFO and SEND_ENABLED are non-nullable ints read as
            // flags; a null slot throws.
            return (int)_values[(int)Fld.UI_READONLY];
        }
    }

    /// <summary>
    /// Атрибут не копируется при копировании карточки
    /// </summary>
    public int NO_COPY
    {
        set { SetVal((int)Fld.NO_COPY, value); }
        get
        {
            return (int)_values[(int)Fld.NO_COPY];
        }
    }

    /// <summary>
    /// Не выводить атрибут в информации о документе
    /// </summary>
    public int ADD_PROT_INFO
    {
        set { SetVal((int)Fld.ADD_PROT_INFO, value); }
        get
        {
            return (int)_values[(int)Fld.ADD_PROT_INFO];
        }
    }

    /// <summary>
    /// Атрибут участвует в формировании дела при отправке
    /// </summary>
    public int SEND_ENABLED
    {
        set { SetVal((int)Fld.SEND_ENABLED, value); }
        get
        {
            return (int)_values[(int)Fld.SEND_ENABLED];
        }
    }

    /// <summary>
    /// Имя атрибута в GraphQL запросе
    /// </summary>
    public string GQL_API_NAME
    {
        set { SetVal((int)Fld.GQL_API_NAME, value); }
        get
        {
            return (string)_values[(int)Fld.GQL_API_NAME];
        }
    }

    /// <summary>
    /// Статус
    /// </summary>
    public string STATUS
    {
        set { SetVal((int)Fld.STATUS, value); }
        get
        {
            return (string)_values[(int)Fld.STATUS];
        }
    }

    /// <summary>
    /// Список AR_VALUE_LIST[AR_VALUE_LIST]
    /// </summary>
	public List<AR_VALUE_LIST_Entity> AR_VALUE_LIST_List
    {
        // Read through the string indexer, not _values; the cast gives null when the list was not
        // loaded and throws when the stored object is of another type.
        get { return (List<AR_VALUE_LIST_Entity>)this["AR_VALUE_LIST_List"]; }
    }

    /// <summary>
    /// Slot indexes must keep the base-class column order; AR_VALUE_LIST_List at 24 has an entry
    /// here but is read by name.
    /// </summary>
    private enum Fld
    {
        ISN_AR_DESCRIPT = 2,
        OWNER = 3,
        UI_NAME = 4,
        API_NAME = 5,
        AR_TYPE = 6,
        USE_LIST_FLAG = 7,
        IS_MULTILINE = 8,
        MAX_LEN = 9,
        AR_PRECISION = 10,
        MAX_VAL = 11,
        MIN_VAL = 12,
        DEF_VAL = 13,
        FRM_STR = 14,
        ISN_CLS_OBJECT = 15,
        CLS_EXPRESSION = 16,
        ISN_CLS_CONTROL = 17,
        UI_READONLY = 18,
        NO_COPY = 19,
        ADD_PROT_INFO = 20,
        SEND_ENABLED = 21,
        GQL_API_NAME = 22,
        STATUS = 23,
        AR_VALUE_LIST_List = 24,
    }
}
