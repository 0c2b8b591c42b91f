using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities;

/// <summary>
/// Идентификатор значения списка
/// </summary>
[System.Serializable]
public class AR_VALUE_LIST_Ref : EntityLongRef<AR_VALUE_LIST_Entity>
{
    /// <summary>
    /// Конструктор ссылки
    /// </summary>
    /// <param name="ISN_AR_VALUE_LIST">Указатель на значение списка</param>
	public AR_VALUE_LIST_Ref(long ISN_AR_VALUE_LIST) : base(ISN_AR_VALUE_LIST)
    {
    }

    public long ISN_AR_VALUE_LIST { get { return Value; } }
}

/// <summary>
/// Хранение значений списка атрибута
/// </summary>
[System.Serializable]
public class AR_VALUE_LIST_Entity : EntityBase
{
    public override EntityBaseRef Ref
    {
        get
        {
            // The identity is ISN_AR_VALUE_LIST.
            return new AR_VALUE_LIST_Ref(ISN_AR_VALUE_LIST);
        }
    }
    /// <summary>
    /// Always built, since ISN_AR_DESCRIPT is non-nullable; an unset slot throws on read.
    /// </summary>
    public AR_DESCRIPT_Ref AR_DESCRIPT_Ref { get => new AR_DESCRIPT_Ref(ISN_AR_DESCRIPT); }
    /// <summary>
    /// Each list value is owned by its attribute description, the same one whose AR_VALUE_LIST_List
    /// holds these entries.
    /// </summary>
    public override EntityBaseRef OwnerRef { get => this.AR_DESCRIPT_Ref; }

    /// <summary>
    /// Указатель на значение списка
    /// </summary>
    public long ISN_AR_VALUE_LIST
    {
        set { SetVal((int)Fld.ISN_AR_VALUE_LIST, value); }
        get
        {
            return (long)_values[(int)Fld.ISN_AR_VALUE_LIST];
        }
    }

    /// <summary>
    /// Указатель на дополнительный атрибут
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
    /// Значение атрибута на форме
    /// </summary>
    public string VALUE
    {
        set { SetVal((int)Fld.VALUE, value); }
        get
        {
            return (string)_values[(int)Fld.VALUE];
        }
    }

    /// <summary>
    /// Порядок вывода
    /// </summary>
    public long? WEIGHT
    {
        set { SetVal((int)Fld.WEIGHT, value); }
        get
        {
            // A null WEIGHT means no explicit order was given.
            return (long?)_values[(int)Fld.WEIGHT];
        }
    }

    /// <summary>
    /// Slot indexes must follow the base-class column order.
    /// </summary>
    private enum Fld
    {
        ISN_AR_VALUE_LIST = 2,
        ISN_AR_DESCRIPT = 3,
        VALUE = 4,
        WEIGHT = 5,
    }
}
