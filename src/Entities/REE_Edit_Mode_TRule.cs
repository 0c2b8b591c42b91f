/*
 * Save rule that checks whether the current user may work with external-send registries. It does
 * nothing when rights checking is off or when ISN_REESTR or ISN_REF_SEND is 0.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities;

[Serializable]
public class REE_Edit_Mode_TRule : SaveRule
{
	public long ISN_REESTR { get; set; }

	public long ISN_REF_SEND { get; set; }

	public override void BeforeSave()
	{
		base.BeforeSave();
		if (!base.Context.VerifyRights || ISN_REESTR == 0L || ISN_REF_SEND == 0L)
		{
			return;
		}
		USER_CL_Entity user = base.Context.User();
		if (string.IsNullOrEmpty(user.DUE_DEP))
		{
			throw LogicTrace.Err("Текущий пользователь не имеет ассоциации с ДЛ.");
		}
		Update.Context_Entity current_card = ((RequestContextBase)base.Context).ViewContext();
		// The check passes with the MARKSEND card right on the current card, or with the
		// CB_FUNCTIONS option available plus the SendRegistry right.
		if (!user.Rights.HasCardRight(CardRight.MARKSEND, current_card.CURRENT_CARD) && (!((RequestContextBase)base.Context).SYS_PARAMS().IsOptionAvailable("CB_FUNCTIONS") || !user.Rights.HasDeloRight(AbsoluteRight.SendRegistry)))
		{
			throw LogicTrace.Err("Текущий пользователь не имеет прав для работы с реестрами внешней отправки.");
		}
	}
}
