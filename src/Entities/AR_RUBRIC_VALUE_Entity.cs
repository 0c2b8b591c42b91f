/*
 * Stores a rubric attribute value keyed by ISN_REF_RUBRIC, and that same number builds both Ref
 * and the REF_RUBRIC_Ref used as OwnerRef. REAL_ISN_REF_RUBRIC is kept by name through the indexer
 * below, not in a Fld slot.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities;

/// <summary>
/// Ссылка на значение рубрики в проекте
/// </summary>
[System.Serializable]
public class AR_RUBRIC_VALUE_Ref : EntityLongRef<AR_RUBRIC_VALUE_Entity>
{
    /// <summary>
    /// Конструктор ссылки
    /// </summary>
    /// <param name="ISN_REF_RUBRIC">Идентификатор рубрики</param>
	public AR_RUBRIC_VALUE_Ref(long ISN_REF_RUBRIC) : base(ISN_REF_RUBRIC)
    {
    }

    public long ISN_REF_RUBRIC { get { return Value; } }
}

/// <summary>
/// Хранение значений атрибута Рубрика
/// </summary>
[System.Serializable]
public class AR_RUBRIC_VALUE_Entity : EntityBase
{
    public override EntityBaseRef Ref
    {
        get
        {
            return new AR_RUBRIC_VALUE_Ref(ISN_REF_RUBRIC);
        }
    }
    public REF_RUBRIC_Ref REF_RUBRIC_Ref { get => new REF_RUBRIC_Ref(ISN_REF_RUBRIC); }
    public override EntityBaseRef OwnerRef { get => this.REF_RUBRIC_Ref; }

    /// <summary>
    /// Идентификатор рубрики
    /// </summary>
    public long ISN_REF_RUBRIC
    {
        set { SetVal((int)Fld.ISN_REF_RUBRIC, value); }
        get
        {
            return (long)_values[(int)Fld.ISN_REF_RUBRIC];
        }
    }

    /// <summary>
    /// ссылка на значение Шаблона
    /// </summary>
    public long REAL_ISN_REF_RUBRIC
    {
        set { SetVal("REAL_ISN_REF_RUBRIC", value); }
        get
        {
            // This read goes through the hiding indexer, so a missing attribute yields null and
            // the cast to long then throws a NullReferenceException.
            return (long)this["REAL_ISN_REF_RUBRIC"];
        }
    }

    /// <summary>
    /// Hides the base indexer with a read-only lookup that returns the stored value when
    /// TryGetValue finds the name and null otherwise. Code that holds the object as EntityBase
    /// still reaches the base indexer.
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
    private enum Fld
    {
        ISN_REF_RUBRIC = 2,
    }
}
