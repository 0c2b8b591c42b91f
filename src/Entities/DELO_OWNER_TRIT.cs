/*
 * Saves the current-organisation record, which may only be modified, never created or deleted.
 * When the organisation link changes through DUE_ORGANIZ or ISN_ORGANIZ, it resolves the
 * organisation, checks that it can be chosen, and keeps both keys and the name in step with it.
 * Rights are checked first, and a name is required in every case.
 */
using System.Linq;

using Briraria.Delo.Common;

using EntityUtils = Briraria.Delo.Common.EntityHelper;

namespace Briraria.Delo96.Api.Entities;
internal class DELO_OWNER_TRIT : Delo96ApiTRIT
{
    public DELO_OWNER_TRIT(DELO_OWNER_Entity entity, DELO_OWNER_Entity original) : base(entity, original) { }

    private DELO_OWNER_Entity Owner => (DELO_OWNER_Entity)this.Entity;
    private DELO_OWNER_Entity OwnerOrig => (DELO_OWNER_Entity)this.Original;

    public override void BeforeSave()
    {
        base.BeforeSave();
        if (this.Context.VerifyRights)
            this.VerifyRights();
        // New and Deleted states are rejected, so only modification reaches the checks below.
        if (this.Owner.IsState(EntityStateEnum.New, EntityStateEnum.Deleted))
            throw AppTrace.Err("Запись справочника \"Текущая организация\" может лишь изменяться.");
        ORGANIZ_CL_Entity org = null;
        var fldChanged = false;
        // DUE_ORGANIZ takes precedence: if both keys changed, the organisation comes from the DUE
        // reference and ISN_ORGANIZ is overwritten to match it.
        if (this.IsFieldModified(this.Owner, "DUE_ORGANIZ"))
        {
            fldChanged = true;
            if (this.Owner.ORGANIZ_Ref != null)
                org = this.Owner.ORGANIZ_Ref.Entity;
        }
        else if (this.IsFieldModified(this.Owner, "ISN_ORGANIZ"))
        {
            fldChanged = true;
            if (this.Owner.ISN_ORGANIZ != null)
            {
                // Looks up the organisation by ISN_NODE; a key that matches nothing leaves org
                // null, which clears both links below.
                var query = new Query<ORGANIZ_CL_Entity>();
                query.SetCriterion(e => e.ISN_NODE, this.Owner.ISN_ORGANIZ.Value);
                org = EntityUtils.Search(query).FirstOrDefault();
            }
        }
        if (fldChanged)
        {
            if (org != null)
            {
                // Only records with IS_NODE equal to 1 are accepted.
                if (org.IS_NODE != 1)
                    throw LogicTrace.Err("Текущей организацией не может быть выбрана вершина.");
                // Searches departments linked to this organisation's DUE with a further DUE
                // filter; any hit rejects the choice.
                var query2 = new Query<DEPARTMENT_Entity>(LoadMode.UseLocalSearchWithoutData);
                query2.SetCriterion(e => e.DUE_LINK_ORGANIZ, org.DUE);
                query2.SetCriterion(e => e.DUE, "^0.");
                EntityUtils.Search(query2);
                if (query2.SA.TotalRecords > 0)
                    throw LogicTrace.Err("Текущей организацией не может быть выбрана та, на которую уже ссылаются элементы справочника \"Подразделения\".");
                // The name is filled from the organisation only when it is empty, so an existing
                // name is kept.
                if (String.IsNullOrEmpty(this.Owner.NAME))
                    this.Owner.NAME = org.CLASSIF_NAME;
                if (this.Owner.DUE_ORGANIZ != org.DUE)
                    this.Owner.DUE_ORGANIZ = org.DUE;
                if (this.Owner.ISN_ORGANIZ != org.ISN_NODE)
                    this.Owner.ISN_ORGANIZ = org.ISN_NODE;
            }
            else
            {
                // Clearing either key, or an ISN with no match, nulls both, and the NAME check
                // below still applies.
                this.Owner.DUE_ORGANIZ = null;
                this.Owner.ISN_ORGANIZ = null;
            }
        }
        EntityTRIT.ValidateValueRequired(this.Owner.NAME, "Наименование", "Текущая организация");
    }

    /// <summary>
    /// Requires admin rights and the CurrOrganiz tech right, in that order.
    /// </summary>
    private void VerifyRights()
    {
        if (!ContextUser.Rights.HasAdmin)
            throw LogicTrace.Err("Нет права \"Системный технолог\".");
        if (!ContextUser.Rights.HasTechRight(TechRight.CurrOrganiz))
            throw LogicTrace.Err("Нет права редактирования справочника \"Текущая организация\".");
    }

    public override void Save()
    {
        base.Save();
    }
}
