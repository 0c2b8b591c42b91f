/*
 * Holds one field's visibility settings as an entity whose values sit in the base class's _values
 * slots. Each setter writes through SetVal, and each getter casts the slot at its Fld index back
 * to the property type. Ref and OwnerRef are built fresh on every read, from ISN_FIELD and
 * ISN_CLS_OBJECT.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities;

/// <summary>
/// Настройки видимости полей
/// </summary>
[System.Serializable]
public class AR_CLS_FIELD_Entity : EntityBase
{
    public override EntityBaseRef Ref
    {
        get
        {
            return new AR_CLS_FIELD_Ref(ISN_FIELD);
        }
    }

    public AR_CLS_Ref AR_CLS_Ref
    {
        get
        {
            return new AR_CLS_Ref(ISN_CLS_OBJECT);
        }
    }
    public override EntityBaseRef OwnerRef { get => AR_CLS_Ref; }

    /// <summary>
    /// Атрибут ARM:распределения
    /// </summary>
    public long ISN_FIELD
    {
        set { SetVal((int)Fld.ISN_FIELD, value); }
        get
        {
            // Unboxing to a non-nullable long throws if the slot holds null, so this getter relies
            // on the slot having been filled.
            return (long)_values[(int)Fld.ISN_FIELD];
        }
    }

    /// <summary>
    /// ARM-распределения
    /// </summary>
    public long ISN_CLS_OBJECT
    {
        set { SetVal((int)Fld.ISN_CLS_OBJECT, value); }
        get
        {
            return (long)_values[(int)Fld.ISN_CLS_OBJECT];
        }
    }

    /// <summary>
    /// Системное имя
    /// </summary>
    public string FIELD_NAME
    {
        set { SetVal((int)Fld.FIELD_NAME, value); }
        get
        {
            return (string)_values[(int)Fld.FIELD_NAME];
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
    /// Порядок вывода
    /// </summary>
    public long WEIGHT
    {
        set { SetVal((int)Fld.WEIGHT, value); }
        get
        {
            return (long)_values[(int)Fld.WEIGHT];
        }
    }

    /// <summary>
    /// Each member is the _values index of the property with the same name, so changing a number
    /// changes which slot that property reads and writes.
    /// </summary>
    private enum Fld
    {
        ISN_FIELD = 2,
        ISN_CLS_OBJECT = 3,
        FIELD_NAME = 4,
        UI_NAME = 5,
        WEIGHT = 6,
    }
}
