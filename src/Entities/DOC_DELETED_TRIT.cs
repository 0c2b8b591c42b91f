/*
 * Handles saving a logically deleted document card, where only deletion is allowed. BeforeSave
 * rejects any other state. For a deletion, Save reads the order number when the rule asks for it,
 * writes a deletion-reason annotation, and physically deletes the card. It then returns the number
 * to the group unless the group template contains "{E}".
 */
using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
  class DOC_DELETED_TRIT : Delo96ApiTRIT
  {
    public DOC_DELETED_TRIT(DOC_DELETED_Entity entity, DOC_DELETED_Entity original) : base(entity, original)
    {
    }

    private DOC_DELETED_Entity Doc
    {
      get
      {
        return (DOC_DELETED_Entity)Entity;
      }
    }

    private DOC_DELETED_Entity DocOrig
    {
      get
      {
        return (DOC_DELETED_Entity)Original;
      }
    }

    private DOC_RC_TRule _trule;
    /// <summary>
    /// Loaded from Doc on first use and cached in _trule for later reads.
    /// </summary>
    public DOC_RC_TRule Trule
    {
      get
      {
        if (_trule == null)
        {
          _trule = GetRule<DOC_RC_TRule>(Doc);
        }
        return _trule;
      }
    }

    public override void BeforeSave()
    {
      base.BeforeSave();

      if (Entity._State != EntityStateEnum.Deleted)
      {
        throw LogicTrace.Err("Нельзя изменять логически удалённую РК.");
      }

      var verifyRights = Context.VerifyRights;
    }

    public override void Save()
    {
      if (Entity._State != EntityStateEnum.Deleted)
      {
        base.Save();
      }

      if (Entity._State == EntityStateEnum.Deleted)
      {
        var order_num = 0;

        if (Trule.return_num)
        {
          // Read before the delete call. A null or DBNull result leaves order_num at 0, which
          // later skips returning the number.
          var order_num_obj = WorkContext.Current.Head.FetchScalar("GetOrderNum", Doc.ISN_DOC);
          if (order_num_obj != null && !(order_num_obj is System.DBNull))
          {
            order_num = Convert.ToInt32(order_num_obj);
          }
        }

        if (!string.IsNullOrEmpty(Trule.DeletionReason))
        {
          WorkContext.Current.Head.Execute("DeletionReason_SetAnnotat", Doc.ISN_DOC, Trule.GetSpecialAnnotat(Doc.ANNOTAT));
        }

        WorkContext.Current.Head.Execute("DOC_RC_RealDelete", Doc.ISN_DOC);

        if (Trule.return_num && order_num != 0)
        {
          // Group settings come from DocOrig. A missing group reference gives an empty template,
          // so the number is still returned.
          var shablon = DocOrig.DOCGROUP_Ref?.Entity.SHABLON ?? string.Empty;

          if (!shablon.Contains("{E}"))
          {
            WorkContext.Current.Head.Execute("RETURN_NUM", "R", DocOrig.DUE_DOCGROUP, DocOrig.DOC_DATE.Year, order_num, "0", -1);
          }
        }
      }
    }
  }
}
