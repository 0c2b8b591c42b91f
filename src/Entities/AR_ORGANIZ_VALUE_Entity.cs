/*
 * Stores a value of an organization attribute keyed by ISN_NODE, with DUE as the organization
 * code. Both sit in _values slots indexed by Fld, while REAL_ISN_NODE is kept by name through the
 * indexer. OwnerRef resolves through ORGANIZ_CL_Ref, so reading it may run a query.
 */
using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities;

/// <summary>
/// Идентификатор значения организации
/// </summary>
[System.Serializable]
public class AR_ORGANIZ_VALUE_Ref : EntityLongRef<AR_ORGANIZ_VALUE_Entity>
{
    /// <summary>
    /// Конструктор ссылки
    /// </summary>
    /// <param name="ISN_NODE">указатель на организацию</param>
	public AR_ORGANIZ_VALUE_Ref(long ISN_NODE) : base(ISN_NODE)
    {
    }

    public long ISN_NODE { get { return Value; } }
}

/// <summary>
/// Хранение значений атрибута Организация
/// </summary>
[System.Serializable]
public class AR_ORGANIZ_VALUE_Entity : EntityBase
{
    public override EntityBaseRef Ref
    {
        get
        {
            return new AR_ORGANIZ_VALUE_Ref(ISN_NODE);
        }
    }

    /// <summary>
    /// указатель на организацию
    /// </summary>
    public long ISN_NODE
    {
        set { SetVal((int)Fld.ISN_NODE, value); }
        get
        {
            return (long)_values[(int)Fld.ISN_NODE];
        }
    }

    /// <summary>
    /// организация
    /// </summary>
    public string DUE
    {
        set { SetVal((int)Fld.DUE, value); }
        get
        {
            return (string)_values[(int)Fld.DUE];
        }
    }

    public override EntityBaseRef OwnerRef { get => this.ORGANIZ_CL_Ref; }

    /// <summary>
    /// Возвращает ссылку на ORGANIZ_CL по значению
    /// </summary>
    public ORGANIZ_CL_Ref ORGANIZ_CL_Ref
    {
        get
        {
            // A non-empty DUE is used directly; otherwise a non-negative ISN_NODE is looked up.
            // For example, an empty DUE with ISN_NODE 5 runs the query, while ISN_NODE -1 returns
            // null at once.
            if (!string.IsNullOrEmpty(DUE))
                return new ORGANIZ_CL_Ref(DUE);
            else if (ISN_NODE >= 0)
            {
                var q = new Query<ORGANIZ_CL_Entity>(LoadMode.IdOnly);
                q.SetCriterion((ORGANIZ_CL_Entity e) => e.ISN_NODE, ISN_NODE);
                // Returns on the first result, so if several organizations share this ISN_NODE,
                // only the first one yielded is used. No match falls through to null.
                foreach (var v in q.Search())
                    return (ORGANIZ_CL_Ref)v.Ref;
            }
            return null;
        }
    }

    public long? REAL_ISN_NODE
    {
        set { SetVal("REAL_ISN_NODE", value); }
        get
        {
            return (long?)this["REAL_ISN_NODE"];
        }
    }

    private enum Fld
    {
        ISN_NODE = 2,
        DUE = 3,
    }
}
