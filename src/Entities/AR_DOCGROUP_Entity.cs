using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities;

/// <summary>
/// Идентификатор дополнительного атрибута в КР ГД
/// </summary>
[System.Serializable]
public class AR_DOCGROUP_Ref : EntityLongRef<AR_DOCGROUP_Entity>
{
    /// <summary>
    /// Конструктор ссылки
    /// </summary>
    /// <param name="ISN_AR_DOCGROUP">Признак реквизита в карточке</param>
	public AR_DOCGROUP_Ref(long ISN_AR_DOCGROUP) : base(ISN_AR_DOCGROUP)
    {
    }

    public long ISN_AR_DOCGROUP { get { return Value; } }
}

/// <summary>
/// Расположение доп. атрибутов в карточке ГД
/// </summary>
[System.Serializable]
public class AR_DOCGROUP_Entity : EntityBase
{
    /// <summary>
    /// The identity is ISN_AR_DOCGROUP, a new reference on each read.
    /// </summary>
    public override EntityBaseRef Ref
    {
        get
        {
            return new AR_DOCGROUP_Ref(ISN_AR_DOCGROUP);
        }
    }
    /// <summary>
    /// The group reference is keyed by the DUE string, not by ISN_DOCGROUP; a null DUE gives no
    /// reference.
    /// </summary>
    public DOCGROUP_CL_Ref DOCGROUP_CL_Ref
    {
        get
        {
            // Only null is tested, so an empty DUE still builds a reference.
            if (DUE != null)
                return new DOCGROUP_CL_Ref(DUE);
            return null;
        }
    }
    /// <summary>
    /// Built without a check because ISN_AR_DESCRIPT is a non-nullable long; a null slot throws on
    /// read.
    /// </summary>
    public AR_DESCRIPT_Ref AR_DESCRIPT_Ref { get => new AR_DESCRIPT_Ref(ISN_AR_DESCRIPT); }
    /// <summary>
    /// The owner is the document group, so it is null whenever DUE is null.
    /// </summary>
    public override EntityBaseRef OwnerRef { get => DOCGROUP_CL_Ref; }

    /// <summary>
    /// Признак реквизита в карточке
    /// </summary>
    public long ISN_AR_DOCGROUP
    {
        set { SetVal((int)Fld.ISN_AR_DOCGROUP, value); }
        get
        {
            return (long)_values[(int)Fld.ISN_AR_DOCGROUP];
        }
    }

    /// <summary>
    /// Группа документов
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
    /// Указатель на используемую группу документов
    /// </summary>
    public long ISN_DOCGROUP
    {
        set { SetVal((int)Fld.ISN_DOCGROUP, value); }
        get
        {
            // The numeric group pointer is kept apart from DUE and is not used to build any
            // reference here.
            return (long)_values[(int)Fld.ISN_DOCGROUP];
        }
    }

    /// <summary>
    /// Указатель на атрибут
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
    /// Значение атрибута по умолчанию
    /// </summary>
    public string DEF_VALUE
    {
        set { SetVal((int)Fld.DEF_VALUE, value); }
        get
        {
            return (string)_values[(int)Fld.DEF_VALUE];
        }
    }

    /// <summary>
    /// Обязательность заполнения атрибута
    /// </summary>
    public int? AR_MANDATORY
    {
        set { SetVal((int)Fld.AR_MANDATORY, value); }
        get
        {
            return (int?)_values[(int)Fld.AR_MANDATORY];
        }
    }

    /// <summary>
    /// Указатель на порядок перехода
    /// </summary>
    public int? TAB_ORDER
    {
        set { SetVal((int)Fld.TAB_ORDER, value); }
        get
        {
            // Layout values are all nullable; null means that position or size was never set, not
            // zero.
            return (int?)_values[(int)Fld.TAB_ORDER];
        }
    }

    /// <summary>
    /// X - координата на основной форме
    /// </summary>
    public int? LX_POS
    {
        set { SetVal((int)Fld.LX_POS, value); }
        get
        {
            // L-prefixed values belong to the main form and R-prefixed ones to the auxiliary form;
            // each pair is read on its own.
            return (int?)_values[(int)Fld.LX_POS];
        }
    }

    /// <summary>
    /// Y - координата на основной форме
    /// </summary>
    public int? LY_POS
    {
        set { SetVal((int)Fld.LY_POS, value); }
        get
        {
            return (int?)_values[(int)Fld.LY_POS];
        }
    }

    /// <summary>
    /// X - координата на вспомогательной форме
    /// </summary>
    public int? RX_POS
    {
        set { SetVal((int)Fld.RX_POS, value); }
        get
        {
            return (int?)_values[(int)Fld.RX_POS];
        }
    }

    /// <summary>
    /// Y - координата на вспомогательной форме
    /// </summary>
    public int? RY_POS
    {
        set { SetVal((int)Fld.RY_POS, value); }
        get
        {
            return (int?)_values[(int)Fld.RY_POS];
        }
    }

    /// <summary>
    /// Высота на основной форме
    /// </summary>
    public int? L_HEIGHT
    {
        set { SetVal((int)Fld.L_HEIGHT, value); }
        get
        {
            return (int?)_values[(int)Fld.L_HEIGHT];
        }
    }

    /// <summary>
    /// Ширина на основной форме
    /// </summary>
    public int? L_WIDTH
    {
        set { SetVal((int)Fld.L_WIDTH, value); }
        get
        {
            return (int?)_values[(int)Fld.L_WIDTH];
        }
    }

    /// <summary>
    /// Высота на вспомогательной форме
    /// </summary>
    public int? R_HEIGHT
    {
        set { SetVal((int)Fld.R_HEIGHT, value); }
        get
        {
            return (int?)_values[(int)Fld.R_HEIGHT];
        }
    }

    /// <summary>
    /// Ширина на вспомогательной форме
    /// </summary>
    public int? R_WIDTH
    {
        set { SetVal((int)Fld.R_WIDTH, value); }
        get
        {
            return (int?)_values[(int)Fld.R_WIDTH];
        }
    }
    /// <summary>
    /// R_UOD and L_UOD have no slot in Fld, so they are read and written by name and come back null
    /// when absent.
    /// </summary>
    public string R_UOD
    {
        set { SetVal("R_UOD", value); }
        get
        {
            return (string)this["R_UOD"];
        }
    }

    public string L_UOD
    {
        set { SetVal("L_UOD", value); }
        get
        {
            return (string)this["L_UOD"];
        }
    }


    /// <summary>
    /// Slot indexes must keep the base-class column order; the UOD values are left out on purpose
    /// because they are read by name.
    /// </summary>
    private enum Fld
    {
        ISN_AR_DOCGROUP = 2,
        DUE = 3,
        ISN_DOCGROUP = 4,
        ISN_AR_DESCRIPT = 5,
        DEF_VALUE = 6,
        AR_MANDATORY = 7,
        TAB_ORDER = 8,
        LX_POS = 9,
        LY_POS = 10,
        RX_POS = 11,
        RY_POS = 12,
        L_HEIGHT = 13,
        L_WIDTH = 14,
        R_HEIGHT = 15,
        R_WIDTH = 16,
    }
}
