using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities;

/// <summary>
/// Ссылка на значение РК  в документе
/// </summary>
[System.Serializable]
public class AR_RC_VALUE_Ref : EntityLongRef<AR_RC_VALUE_Entity>
{
    /// <summary>
    /// Конструктор ссылки
    /// </summary>
    /// <param name="ISN_RC">Указатель на документ</param>
	public AR_RC_VALUE_Ref(long ISN_RC) : base(ISN_RC)
    {
    }

    public long ISN_RC { get { return Value; } }
}

/// <summary>
/// Хранение значений атрибута рассылочного шаблона
/// </summary>
[System.Serializable]
public class AR_RC_VALUE_Entity : EntityBase
{
    public override EntityBaseRef Ref
    {
        get
        {
            return new AR_RC_VALUE_Ref(ISN_RC);
        }
    }
    /// <summary>
    /// The document reference shares ISN_RC with this record, so the record and its document have
    /// the same id.
    /// </summary>
    public DOC_RC_Ref DOC_RC_Ref { get => new DOC_RC_Ref(ISN_RC); }
    public override EntityBaseRef OwnerRef { get => this.DOC_RC_Ref; }

    /// <summary>
    /// Указатель на документ
    /// </summary>
    public long ISN_RC
    {
        set { SetVal((int)Fld.ISN_RC, value); }
        get
        {
            return (long)_values[(int)Fld.ISN_RC];
        }
    }

    /// <summary>
    /// ссылка на значение Шаблона
    /// </summary>
    public long REAL_ISN_RC
    {
        set { SetVal("REAL_ISN_RC", value); }
        get
        {
            // Throws when REAL_ISN_RC is missing, since the indexer then returns null and cannot
            // unbox to long.
            return (long)this["REAL_ISN_RC"];
        }
    }

    /// <summary>
    /// Вид документа
    /// </summary>
    public KIND_DOC RC_KIND
    {
        // Stored as an int so it matches the raw column; the getter casts it back, and a missing
        // value throws.
        set { SetVal("RC_KIND", (int)value); }
        get
        {
            return (KIND_DOC)this["RC_KIND"];
        }
    }

    /// <summary>
    /// The new indexer returns null for unknown names; it is used only through a reference typed as
    /// this class.
    /// </summary>
    public new object this[string attributeName]
    {
        get
        {
            object res;
            if (base.TryGetValue(attributeName, out res))
                return res;
            return null;
        }
    }
    /// <summary>
    /// Only ISN_RC is slotted; REAL_ISN_RC and RC_KIND are looked up by name.
    /// </summary>
    private enum Fld
    {
        ISN_RC = 2,
    }
}
