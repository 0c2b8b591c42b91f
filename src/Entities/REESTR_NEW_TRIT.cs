/*
 * Save logic for a REESTR_NEW_Entity, its SEND_PACKAGE_List envelopes and their PACK_ITEMS_List
 * items. BeforeSave checks the required fields, derives DUE_EXPEDITION, sends the registry when
 * STATUS first becomes 3, validates the envelopes and items, and recounts PACKAGE_CNT and DOC_CNT.
 * AfterSave loads the entity's REE_TRule into _trule, which CheckSnd then reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities.Helpers;

namespace Briraria.Delo96.Api.Entities;

public class REESTR_NEW_TRIT : Delo96ApiTRIT
{
	/// <summary>
	/// Set only in AfterSave, so CheckSnd depends on AfterSave having assigned it first.
	/// </summary>
	private REE_TRule _trule;

	private REESTR_NEW_Entity ree => (REESTR_NEW_Entity)base.Entity;

	private REESTR_NEW_Entity ree_orig => (REESTR_NEW_Entity)base.Original;

	private REE_TRule Trule => _trule;

	public REESTR_NEW_TRIT(REESTR_NEW_Entity entity, REESTR_NEW_Entity original)
		: base(entity, original)
	{
	}

	public override void BeforeSave()
	{
		base.BeforeSave();
		ValidateChildKeys((EntityBase)null, ree, "Реестр", "ISN_REESTR");
		if (((EntityBase)ree)._State == EntityStateEnum.INSERTED && ((EntityBase)ree)["TAKE_CODES"] == null)
		{
			ree.TAKE_CODES = 0;
		}
		if (ree.IsState(new EntityStateEnum[2]
		{
			EntityStateEnum.INSERTED,
			EntityStateEnum.MODIFIED
		}))
		{
			if (string.IsNullOrEmpty(ree.FREE_NUM))
			{
				throw LogicTrace.Err("Поле \"№\" обязательно для заполнения");
			}
			if (!ree.REESTR_YEAR.HasValue)
			{
				throw LogicTrace.Err("Поле \"Год\" обязательно для заполнения");
			}
		}
		// Filled only when empty, from the user that ISN_USER points to, through
		// REESTR_NEW_Helper.GetExpDep.
		if (ree.ISN_USER.HasValue && string.IsNullOrEmpty(ree.DUE_EXPEDITION))
		{
			USER_CL_Entity usr = EntityHelper.LoadForEdit<USER_CL_Entity>(new USER_CL_Ref(ree.ISN_USER.Value));
			REESTR_NEW_Helper reestr_NEW_Helper = new REESTR_NEW_Helper();
			ree.DUE_EXPEDITION = reestr_NEW_Helper.GetExpDep(usr);
		}
		// Sending runs only on the change into status 3 compared with the original; an existing
		// SEND_DATE is kept, and otherwise the current time is used.
		if (ree.STATUS == 3 && ree_orig.STATUS != 3)
		{
			REESTR_NEW_Helper reestr_NEW_Helper2 = new REESTR_NEW_Helper();
			reestr_NEW_Helper2.Ree = ree;
			reestr_NEW_Helper2.SendReestr();
			ree.SEND_DATE = (ree.SEND_DATE ?? DateTime.Now);
		}
		if (ree.IsState(new EntityStateEnum[2]
		{
			EntityStateEnum.INSERTED,
			EntityStateEnum.MODIFIED
		}))
		{
			EntityTRIT.ValidateValueEnum(ree.TAKE_CODES, "???", null, (object)0, (object)1);
		}
		// For an updated registry whose type has FLAG_TYPE 1, a changed FREE_NUM must contain only
		// digits, so 125 passes and 12-A fails.
		if (ree.IsState(new EntityStateEnum[1] { EntityStateEnum.MODIFIED }) && IsFieldModified((EntityBase)ree, "FREE_NUM") && ree.REESTRTYPE_Ref.Entity.FLAG_TYPE == 1 && !ree.FREE_NUM.All(char.IsDigit))
		{
			throw LogicTrace.Err("В поле \"Номер реестра\" должны быть только цифры");
		}
		Validate_SEND_PACKAGE();
		// The list is not filtered by state; two envelopes with 3 and 4 items give PACKAGE_CNT 2
		// and DOC_CNT 7.
		int pi_cnt = 0;
		ree.SEND_PACKAGE_List.ForEach(delegate(SEND_PACKAGE_Entity x)
		{
			pi_cnt += x.PACK_ITEMS_List.Count;
		});
		ree.PACKAGE_CNT = ree.SEND_PACKAGE_List.Count;
		ree.DOC_CNT = pi_cnt;
	}

	private void Validate_SEND_PACKAGE()
	{
		EntityTRIT.AdjustOrdernumNull(ree.SEND_PACKAGE_List, "ORDER_NUM");
		// Every envelope, including a deleted one, needs a sender through ISN_CITIZEN or
		// DUE_ORGANIZ. An envelope that is not deleted also has its items checked, and its
		// ISN_ADDRESS must appear in the sender's address list.
		foreach (SEND_PACKAGE_Entity sp in ree.SEND_PACKAGE_List)
		{
			if (!sp.ISN_CITIZEN.HasValue && string.IsNullOrEmpty(sp.DUE_ORGANIZ))
			{
				throw AppTrace.Err("Не назначен отправитель пакета.");
			}
			ValidateChildKeys(ree, sp, "Конверты", "ISN_PACKAGE", "ISN_REESTR");
			if (!sp.IsState(new EntityStateEnum[1] { EntityStateEnum.DELETED }))
			{
				Validate_PACK_ITEMS(sp);
				// The citizen's addresses are used when ISN_CITIZEN is set; otherwise the
				// organization's addresses are used.
				List<ADDRESS_Entity> aLIST = (sp.ISN_CITIZEN.HasValue ? sp.CITIZEN_Ref.Entity.ADDRESS_List : ((EntityStringRef<ORGANIZ_CL_Entity>)sp.ORGANIZ_Ref).Entity.ADDRESS_List);
				if (!aLIST.Any((ADDRESS_Entity a) => a.ISN_ADDRESS == sp.ISN_ADDRESS))
				{
					throw AppTrace.Err("Адрес конверта не соответствует адресу отправителя.");
				}
			}
		}
		EntityTRIT.AdjustOrdernum1(ree.SEND_PACKAGE_List, "ORDER_NUM");
	}

	private void Validate_PACK_ITEMS(SEND_PACKAGE_Entity sp)
	{
		EntityTRIT.AdjustOrdernumNull(sp.PACK_ITEMS_List, "ORDER_NUM");
		foreach (PACK_ITEMS_Entity pi_item in sp.PACK_ITEMS_List)
		{
			ValidateChildKeys(sp, pi_item, "Пакеты", "ISN_PACKITEM", "ISN_PACKAGE");
		}
		EntityTRIT.AdjustOrdernum1(sp.PACK_ITEMS_List, "ORDER_NUM");
	}

	public override void AfterSave()
	{
		base.AfterSave();
		_trule = GetRule<REE_TRule>((EntityBase)ree);
		foreach (SEND_PACKAGE_Entity sp in ree.SEND_PACKAGE_List)
		{
			if (!sp.IsState(new EntityStateEnum[1] { EntityStateEnum.DELETED }))
			{
				foreach (PACK_ITEMS_Entity pi in sp.PACK_ITEMS_List)
				{
					CheckSnd(pi);
				}
			}
		}
	}

	private void CheckSnd(PACK_ITEMS_Entity pi)
	{
		// Addresses are updated for inserted items that have ISN_REF_SEND, unless the rule's
		// pi_mode equals IncludeAddr; a null pi_mode leaves the update on.
		bool flag = true;
		if (Trule.pi_mode != null)
		{
			flag = !Trule.pi_mode.Equals("IncludeAddr");
		}
		if (pi.IsState(new EntityStateEnum[1] { EntityStateEnum.INSERTED }) && pi.ISN_REF_SEND.HasValue && flag)
		{
			REESTR_NEW_Helper reestr_NEW_Helper = new REESTR_NEW_Helper();
			reestr_NEW_Helper.Ree = ree;
			reestr_NEW_Helper.UpdAddr(pi.ISN_REF_SEND.Value, ree.ISN_REESTR);
		}
	}
}
