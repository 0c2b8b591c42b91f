/*
 * Holds an organization's bank details as an entity whose fields live in _values slots addressed
 * by Fld, with setters going through SetVal and getters casting the slot back. Ref comes from
 * ISN_BANK_RECV. The owning organization reference comes from DUE alone, so the record has an
 * owner only when DUE is set.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities;

/// <summary>
/// идентификатор атрибута банковских реквизитов
/// </summary>
[System.Serializable]
public class BANK_RECVISIT_Ref : EntityLongRef<BANK_RECVISIT_Entity>
{
    /// <summary>
    /// Конструктор ссылки
    /// </summary>
    /// <param name="ISN_BANK_RECV">идентификатор атрибута банковских реквизитов</param>
	public BANK_RECVISIT_Ref(long ISN_BANK_RECV) : base(ISN_BANK_RECV)
    {
    }

    public long ISN_BANK_RECV { get { return Value; } }
}

/// <summary>
/// банковские реквизиты организации
/// </summary>
[System.Serializable]
public class BANK_RECVISIT_Entity : EntityBase
{
    public override EntityBaseRef Ref
    {
        get
        {
            return new BANK_RECVISIT_Ref(ISN_BANK_RECV);
        }
    }
    public ORGANIZ_CL_Ref ORGANIZ_CL_Ref
    {
        get
        {
            // Only null is rejected, so an empty DUE still yields an ORGANIZ_CL_Ref.
            // AR_ORGANIZ_VALUE_Entity differs: it also skips empty strings and falls back to a
            // query.
            if (DUE != null)
                return new ORGANIZ_CL_Ref(DUE);
            return null;
        }
    }
    /// <summary>
    /// OwnerRef is null whenever DUE is null, and ISN_ORGANIZ is not consulted here.
    /// </summary>
    public override EntityBaseRef OwnerRef { get => this.ORGANIZ_CL_Ref; }

    /// <summary>
    /// идентификатор атрибута
    /// </summary>
    public long ISN_BANK_RECV
    {
        set { SetVal((int)Fld.ISN_BANK_RECV, value); }
        get
        {
            // Read each time Ref is built, so changing ISN_BANK_RECV changes which record later
            // Ref values point to.
            return (long)_values[(int)Fld.ISN_BANK_RECV];
        }
    }

    /// <summary>
    /// организация
    /// </summary>
    public long ISN_ORGANIZ
    {
        // There is no setter, so ISN_ORGANIZ cannot be assigned through this class. The getter
        // throws on unboxing if the slot holds null.
        get
        {
            return (long)_values[(int)Fld.ISN_ORGANIZ];
        }
    }

    /// <summary>
    /// наименование
    /// </summary>
    public string CLASSIF_NAME
    {
        set { SetVal((int)Fld.CLASSIF_NAME, value); }
        get
        {
            return (string)_values[(int)Fld.CLASSIF_NAME];
        }
    }

    /// <summary>
    /// банк
    /// </summary>
    public string BANK_NAME
    {
        set { SetVal((int)Fld.BANK_NAME, value); }
        get
        {
            return (string)_values[(int)Fld.BANK_NAME];
        }
    }

    /// <summary>
    /// номер счета
    /// </summary>
    public string ACOUNT
    {
        set { SetVal((int)Fld.ACOUNT, value); }
        get
        {
            return (string)_values[(int)Fld.ACOUNT];
        }
    }

    /// <summary>
    /// корреспондентский счет
    /// </summary>
    public string SUBACOUNT
    {
        set { SetVal((int)Fld.SUBACOUNT, value); }
        get
        {
            return (string)_values[(int)Fld.SUBACOUNT];
        }
    }

    /// <summary>
    /// БИК
    /// </summary>
    public string BIK
    {
        set { SetVal((int)Fld.BIK, value); }
        get
        {
            return (string)_values[(int)Fld.BIK];
        }
    }

    /// <summary>
    /// город
    /// </summary>
    public string CITY
    {
        set { SetVal((int)Fld.CITY, value); }
        get
        {
            return (string)_values[(int)Fld.CITY];
        }
    }

    /// <summary>
    /// заметка
    /// </summary>
    public string NOTE
    {
        set { SetVal((int)Fld.NOTE, value); }
        get
        {
            return (string)_values[(int)Fld.NOTE];
        }
    }

    /// <summary>
    /// символьный идентификатор (для 1С)
    /// </summary>
    public string DUE
    {
        set { SetVal((int)Fld.DUE, value); }
        get
        {
            return (string)_values[(int)Fld.DUE];
        }
    }

    /// <summary>
    /// Slots 2 through 11 map one-to-one to the properties. ISN_ORGANIZ keeps slot 3 even though
    /// nothing in this class writes it.
    /// </summary>
    private enum Fld
    {
        ISN_BANK_RECV = 2,
        ISN_ORGANIZ = 3,
        CLASSIF_NAME = 4,
        BANK_NAME = 5,
        ACOUNT = 6,
        SUBACOUNT = 7,
        BIK = 8,
        CITY = 9,
        NOTE = 10,
        DUE = 11,
    }
}
