/*
 * Adds the "Delivery types" tech right to the admin check required before delivery-type classifier
 * records are saved.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities;
public class DELIVERY_CL_TRIT : ClassifTRIT<DELIVERY_CL_Entity>
{
    public DELIVERY_CL_TRIT(DELIVERY_CL_Entity entity, DELIVERY_CL_Entity original) : base(entity, original) { }

    /// <summary>
    /// Both admin rights and the DeliveryTypes tech right are required; the admin check runs first.
    /// </summary>
    protected override void VerifyRights()
    {
        base.VerifyRights();
        if (!Context.User().Rights.HasTechRight(TechRight.DeliveryTypes))
            throw LogicTrace.Err("Нет права редактирования справочника \"Виды доставки\".");
    }
}
