using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities;

/// <summary>
/// Ссылка на значение РК в проекте
/// </summary>
[System.Serializable]
public class AR_PRJ_VALUE_Ref : EntityLongRef<AR_PRJ_VALUE_Entity>
{
    /// <summary>
    /// Конструктор ссылки
    /// </summary>
    /// <param name="ISN_PRJ">индекс проекта</param>
	public AR_PRJ_VALUE_Ref(long ISN_PRJ) : base(ISN_PRJ)
    {
    }

    public long ISN_PRJ { get { return Value; } }
}

/// <summary>
/// Хранение значений атрибута рассылочного шаблона
/// </summary>
[System.Serializable]
public class AR_PRJ_VALUE_Entity : EntityBase
{
    public override EntityBaseRef Ref
    {
        get
        {
            return new AR_PRJ_VALUE_Ref(ISN_PRJ);
        }
    }
    /// <summary>
    /// The project reference is built from ISN_PRJ itself, so the value record and its project
    /// share one id.
    /// </summary>
    public PRJ_RC_Ref PRJ_RC_Ref { get => new PRJ_RC_Ref(ISN_PRJ); }
    public override EntityBaseRef OwnerRef { get => this.PRJ_RC_Ref; }

    /// <summary>
    /// индекс проекта
    /// </summary>
    public long ISN_PRJ
    {
        set { SetVal((int)Fld.ISN_PRJ, value); }
        get
        {
            return (long)_values[(int)Fld.ISN_PRJ];
        }
    }

    /// <summary>
    /// ссылка на значение Шаблона
    /// </summary>
    public long REAL_ISN_PRJ
    {
        set { SetVal("REAL_ISN_PRJ", value); }
        get
        {
            // The unboxing cast throws when REAL_ISN_PRJ is absent, because the indexer below
            // returns null.
            return (long)this["REAL_ISN_PRJ"];
        }
    }

    /// <summary>
    /// Hides the base indexer so that a missing name gives null instead of whatever the base does;
    /// this applies only when the static type is this class.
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
    /// Only ISN_PRJ has a fixed slot; the other values are read by name.
    /// </summary>
    private enum Fld
    {
        ISN_PRJ = 2,
    }
}
