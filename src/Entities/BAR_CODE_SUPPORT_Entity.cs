using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities;

/// <summary>
/// Идентификатор настроек автоматических номеров ШПИ
/// </summary>
[System.Serializable]
public class BAR_CODE_SUPPORT_Ref : EntityLongRef<BAR_CODE_SUPPORT_Entity>
{
    /// <summary>
    /// Конструктор ссылки
    /// </summary>
    /// <param name="ISN_BAR_CODE_SUPPORT">Указатель на настройки автоматических номеров ШПИ</param>
	public BAR_CODE_SUPPORT_Ref(long ISN_BAR_CODE_SUPPORT) : base(ISN_BAR_CODE_SUPPORT)
    {
    }

    public long ISN_BAR_CODE_SUPPORT { get { return Value; } }
}

/// <summary>
/// Настройки автоматических номеров ШПИ
/// </summary>
[System.Serializable]
public class BAR_CODE_SUPPORT_Entity : EntityBase
{
    public override EntityBaseRef Ref
    {
        get
        {
            // The identity is ISN_BAR_CODE_SUPPORT.
            return new BAR_CODE_SUPPORT_Ref(ISN_BAR_CODE_SUPPORT);
        }
    }
    /// <summary>
    /// A null owner makes these settings top-level records.
    /// </summary>
    public override EntityBaseRef OwnerRef { get => null; }

    /// <summary>
    /// Указатель на настройки автоматических номеров ШПИ
    /// </summary>
    public long ISN_BAR_CODE_SUPPORT
    {
        set { SetVal((int)Fld.ISN_BAR_CODE_SUPPORT, value); }
        get
        {
            return (long)_values[(int)Fld.ISN_BAR_CODE_SUPPORT];
        }
    }

    /// <summary>
    /// Почтовый индекс
    /// </summary>
    public string POST_INDEX
    {
        set { SetVal((int)Fld.POST_INDEX, value); }
        get
        {
            return (string)_values[(int)Fld.POST_INDEX];
        }
    }

    /// <summary>
    /// Первый день
    /// </summary>
    public System.DateTime FIRST_DAY
    {
        set { SetVal((int)Fld.FIRST_DAY, value); }
        get
        {
            // FIRST_DAY is non-nullable, so an empty slot throws on read.
            return (System.DateTime)_values[(int)Fld.FIRST_DAY];
        }
    }

    /// <summary>
    /// Текущая посылка
    /// </summary>
    public int? CURR_PACKAGE
    {
        set { SetVal((int)Fld.CURR_PACKAGE, value); }
        get
        {
            // The package counters are nullable; null means not set, not zero. The code does not
            // enforce MIN_PACKAGE ≤ CURR_PACKAGE ≤ MAX_PACKAGE.
            return (int?)_values[(int)Fld.CURR_PACKAGE];
        }
    }

    /// <summary>
    /// Номер месяца
    /// </summary>
    public int? MONTH_NUMBER
    {
        set { SetVal((int)Fld.MONTH_NUMBER, value); }
        get
        {
            return (int?)_values[(int)Fld.MONTH_NUMBER];
        }
    }

    /// <summary>
    /// Минимальная посылка
    /// </summary>
    public int? MIN_PACKAGE
    {
        set { SetVal((int)Fld.MIN_PACKAGE, value); }
        get
        {
            return (int?)_values[(int)Fld.MIN_PACKAGE];
        }
    }

    /// <summary>
    /// Максимальная посылка
    /// </summary>
    public int? MAX_PACKAGE
    {
        set { SetVal((int)Fld.MAX_PACKAGE, value); }
        get
        {
            return (int?)_values[(int)Fld.MAX_PACKAGE];
        }
    }

    /// <summary>
    /// Текстовое обозначение отделения почты
    /// </summary>
    public string POST_OFFICE
    {
        set { SetVal((int)Fld.POST_OFFICE, value); }
        get
        {
            return (string)_values[(int)Fld.POST_OFFICE];
        }
    }

    /// <summary>
    /// Дата изменения
    /// </summary>
    public System.Nullable<System.DateTime> UPD_DATE
    {
        // The private empty setter discards any value, so UPD_DATE can only be filled when the row
        // is loaded.
        private set { }
        get
        {
            return (System.Nullable<System.DateTime>)_values[(int)Fld.UPD_DATE];
        }
    }

    /// <summary>
    /// Сотрудник изменивший запись
    /// </summary>
    public System.Nullable<long> UPD_WHO
    {
        // The same applies here: UPD_WHO is never written through this property.
        private set { }
        get
        {
            return (System.Nullable<long>)_values[(int)Fld.UPD_WHO];
        }
    }

    /// <summary>
    /// Slot indexes must follow the base-class column order.
    /// </summary>
    private enum Fld
    {
        ISN_BAR_CODE_SUPPORT = 2,
        POST_INDEX = 3,
        FIRST_DAY = 4,
        CURR_PACKAGE = 5,
        MONTH_NUMBER = 6,
        MIN_PACKAGE = 7,
        MAX_PACKAGE = 8,
        POST_OFFICE = 9,
        UPD_DATE = 10,
        UPD_WHO = 11,
    }
}
