/*
 * Validates a print-info record attached to a department, an organization, a citizen or an
 * organization contact. BeforeSave checks that the owner key and kind are set, unchanged, and one
 * of four allowed kinds. FindOwner then looks for the owner, first among entities in the same TIL
 * and then in the database, and stores it in OwnerEntity and BaseOwnerEntity. VerifyRights reads
 * those two properties, so it must run after FindOwner. It applies different right rules to each
 * owner type.
 */
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo96.Api.Entities
{
	internal class CB_PRINT_INFO_TRIT : Delo96ApiTRIT
	{
		public CB_PRINT_INFO_TRIT(CB_PRINT_INFO_Entity entity, CB_PRINT_INFO_Entity original)
		  : base((EntityBase)entity, (EntityBase)original)
		{

		}

		private CB_PRINT_INFO_Entity Info => (CB_PRINT_INFO_Entity)base.Entity;

		private CB_PRINT_INFO_Entity InfoOrig => (CB_PRINT_INFO_Entity)base.Original;

		/// <summary>
		/// The entity the record belongs to. For a contact owner this is the contact itself.
		/// </summary>
		protected EntityBase OwnerEntity { get; set; }

		/// <summary>
		/// The top-level entity whose rights govern the record. For a contact this is its
		/// organization; otherwise it is the same as OwnerEntity.
		/// </summary>
		protected EntityBase BaseOwnerEntity { get; set; }

		protected void FindOwner()
		{
			Type baseOwnerType;
			string err = "Не найден родительский объект.";
			Type charType = null;
			switch (Info.OWNER_KIND)
			{
				case 104:
					charType = typeof(DEPARTMENT_Entity);
					break;
				case 106:
					charType = typeof(ORGANIZ_CL_Entity);
					break;
				case 109:
					charType = typeof(CITIZEN_Entity);
					break;
				case 630:
					charType = typeof(CONTACT_Entity);
					break;
			}
			// A contact lives under an organization, so organizations are the type searched for at
			// the top level.
			if (charType == typeof(CONTACT_Entity))
			{
				baseOwnerType = typeof(ORGANIZ_CL_Entity);
			}
			else
			{
				baseOwnerType = charType;
			}
			// Entities from the TIL's IEntityTRIT items whose type matches the top-level owner
			// type.
			IEnumerable<EntityBase> entities =
				from e in base.TIL.OfType<IEntityTRIT>().Select<IEntityTRIT, EntityBase>((Func<IEntityTRIT, EntityBase>)(e => e.Entity))
				where baseOwnerType.IsInstanceOfType(e)
				select e;
			SequenceMap sm = this.GetSequenceMap();
			if (charType == typeof(CONTACT_Entity))
			{
				// Keys are compared with EqualsAsTempOrFixed, so a temporary key and its fixed
				// counterpart in the sequence map count as equal.
				this.BaseOwnerEntity = entities.FirstOrDefault<EntityBase>((Func<EntityBase, bool>)(e => e.Children<CONTACT_Entity>(false).Any<CONTACT_Entity>((Func<CONTACT_Entity, bool>)(contact => sm.EqualsAsTempOrFixed((object)contact.ISN_CONTACT, (object)this.Info.ISN_OWNER)))));
				if (this.BaseOwnerEntity != null)
					this.OwnerEntity = this.BaseOwnerEntity.Children<CONTACT_Entity>(false).FirstOrDefault<CONTACT_Entity>((Func<CONTACT_Entity, bool>)(contact => sm.EqualsAsTempOrFixed((object)contact.ISN_CONTACT, (object)this.Info.ISN_OWNER)));
			}
			else if (charType.IsSubclassOf(typeof(ClassifEntity)))
			{
				// Only owner types derived from ClassifEntity are matched here, by ISN_LCLASSIF.
				// Any other type is left for the database search below.
				this.BaseOwnerEntity = (EntityBase)entities.OfType<ClassifEntity>().FirstOrDefault<ClassifEntity>((Func<ClassifEntity, bool>)(e => sm.EqualsAsTempOrFixed((object)e.ISN_LCLASSIF, (object)this.Info.ISN_OWNER)));
				this.OwnerEntity = this.BaseOwnerEntity;
			}
			if (this.BaseOwnerEntity == null)
			{
				// The owner was not found in memory. A temporary key must first be translated to
				// its fixed value, and if it has none the lookup fails at once with the same
				// error.
				long isn = this.Info.ISN_OWNER;
				if (sm.IsTemp((object)isn))
				{
					object fixedKey;
					if (!sm.TryGetFixed((object)isn, out fixedKey))
						throw AppTrace.Err(err, Array.Empty<object>());
					isn = (long)fixedKey;
				}
				if (baseOwnerType == typeof(DEPARTMENT_Entity))
				{
					Query<DEPARTMENT_Entity> query = new Query<DEPARTMENT_Entity>(LoadMode.Full);
					query.SetCriterion<long>((System.Linq.Expressions.Expression<Func<DEPARTMENT_Entity, long>>)(e => e.ISN_NODE), (object)isn);
					this.BaseOwnerEntity = (EntityBase)EntityHelper.Search<DEPARTMENT_Entity>(query).FirstOrDefault<DEPARTMENT_Entity>();
				}
				else if (baseOwnerType == typeof(CITIZEN_Entity))
				{
					Query<CITIZEN_Entity> query = new Query<CITIZEN_Entity>(LoadMode.Full);
					query.SetCriterion<long>((System.Linq.Expressions.Expression<Func<CITIZEN_Entity, long>>)(e => e.ISN_CITIZEN), (object)isn);
					this.BaseOwnerEntity = (EntityBase)EntityHelper.Search<CITIZEN_Entity>(query).FirstOrDefault<CITIZEN_Entity>();
				}
				else if (baseOwnerType == typeof(ORGANIZ_CL_Entity))
				{
					Query<ORGANIZ_CL_Entity> query = new Query<ORGANIZ_CL_Entity>(LoadMode.Full);
					if (charType == typeof(CONTACT_Entity))
					{
						// A contact's organization is found by a contact key in its CONTACT_List.
						query.SetCriterion<long>((System.Linq.Expressions.Expression<Func<ORGANIZ_CL_Entity, long>>)(e => e.CONTACT_List[0].ISN_CONTACT), (object)isn);
					}
					else
					{
						query.SetCriterion<long>((System.Linq.Expressions.Expression<Func<ORGANIZ_CL_Entity, long>>)(e => e.ISN_NODE), (object)isn);
					}
					this.BaseOwnerEntity = (EntityBase)EntityHelper.Search<ORGANIZ_CL_Entity>(query).FirstOrDefault<ORGANIZ_CL_Entity>();
				}
				if (this.BaseOwnerEntity != null)
				{
					if (charType == typeof(CONTACT_Entity))
					{
						// First rather than FirstOrDefault: the organization was found by this
						// contact, so its contacts, loaded here, hold it.
						this.OwnerEntity = this.BaseOwnerEntity.Children<CONTACT_Entity>(false, true).First<CONTACT_Entity>((Func<CONTACT_Entity, bool>)(e => e.ISN_CONTACT == isn));
					}
					else
					{
						this.OwnerEntity = this.BaseOwnerEntity;
					}
				}
			}
			if (this.BaseOwnerEntity == null)
				throw AppTrace.Err(err, Array.Empty<object>());
			if (this.OwnerEntity == null)
				throw AppTrace.Err(err, Array.Empty<object>());
		}

		public override void BeforeSave()
		{
			base.BeforeSave();
			EntityTRIT.ValidateValueRequired(((EntityBase)this.Info)["ISN_OWNER"], "Внутренний код", "Дополнительные сведения");
			this.ValidateValueNotChanged((EntityBase)this.Info, "ISN_OWNER", "Внутренний код", "Дополнительные сведения");
			EntityTRIT.ValidateValueRequired(((EntityBase)this.Info)["OWNER_KIND"], "Тип записи", "Дополнительные сведения");
			this.ValidateValueNotChanged((EntityBase)this.Info, "OWNER_KIND", "Тип записи", "Дополнительные сведения");
			// The kind is checked against OwnerKinds before FindOwner runs, because FindOwner's
			// switch maps only these four values to a type.
			EntityTRIT.ValidateValueEnum(((EntityBase)this.Info)["OWNER_KIND"], "Тип записи", "Дополнительные сведения", CB_PRINT_INFO_TRIT.OwnerKinds);
			this.FindOwner();
			if (this.Context.VerifyRights)
				this.VerifyRights();

		}

		private void VerifyRights()
		{
			// Rights are checked only when the owner is unchanged or modified. For an owner in any
			// other state, such as a new one, this returns without checks.
			if (!this.BaseOwnerEntity.IsState(EntityStateEnum.Unchanged, EntityStateEnum.Modified))
				return;
			// Each owner-specific check below applies only when the print info itself is not
			// unchanged.
			if (this.Info._State != EntityStateEnum.Unchanged && this.BaseOwnerEntity is DEPARTMENT_Entity)
			{
				if (!this.ContextUser.Rights.HasAdmin)
					throw LogicTrace.Err("Нет права \"Системный технолог\".", Array.Empty<object>());
				if (!this.ContextUser.Rights.HasTechRight(TechRight.Departments))
					throw LogicTrace.Err("Нет права редактирования справочника \"Подразделения\".", Array.Empty<object>());
				// The department right is checked against the parent unit's DUE.
				if (!this.ContextUser.Rights.HasTechRightFor(TechRight.Departments, ((DEPARTMENT_Entity)this.BaseOwnerEntity).PARENT_DUE))
					throw LogicTrace.Err("Нет права редактирования данного элемента справочника \"Подразделения\".", Array.Empty<object>());
			}
			if (this.Info._State != EntityStateEnum.Unchanged && this.BaseOwnerEntity is CITIZEN_Entity)
			{
				CITIZEN_Entity baseOwnerEntity = (CITIZEN_Entity)this.BaseOwnerEntity;
				USER_CL_Entity current = this.Context.User();
				USER_Rights_Helper rights = current.Rights;
				bool hasAdmin = rights.HasAdmin;
				bool hasTechRight = rights.HasTechRight(TechRight.Citizens);
				bool hasDeloRight = rights.HasDeloRight(AbsoluteRight.AddCitizen);
				bool editAll = rights.GetDeloRightFlag(AbsoluteRight.EditCitizen) == '1';
				bool editFilled = rights.GetDeloRightFlag(AbsoluteRight.EditCitizen) == '2';
				// Full rights mean admin plus the citizens tech right. A user who lacks them and
				// the edit-all flag, but has the add-citizen right, still gets edit-all for a
				// citizen they both inserted and last updated. For example, if INS_WHO and UPD_WHO
				// both equal the user's ISN_LCLASSIF, ownCitizen is true and the checks below
				// pass.
				if (!(hasAdmin & hasTechRight) && !editAll && hasDeloRight)
				{
					long? insWho = baseOwnerEntity.INS_WHO;
					long isnLclassif = current.ISN_LCLASSIF;
					bool ownCitizen;
					if (!(insWho.GetValueOrDefault() == isnLclassif & insWho.HasValue))
					{
						ownCitizen = false;
					}
					else
					{
						insWho = baseOwnerEntity.UPD_WHO;
						long isnLclassif2 = current.ISN_LCLASSIF;
						ownCitizen = insWho.GetValueOrDefault() == isnLclassif2 & insWho.HasValue;
					}
					editAll = ownCitizen;
				}
				if (!(hasAdmin & hasTechRight) && !editAll && !editFilled)
					throw LogicTrace.Err("Для выполнения запрошенной операции необходимо право \"Редактирование граждан\" или \"Системный технолог\" с правом редактирования справочника \"Граждане\".", Array.Empty<object>());
				// With only flag '2', the change is passed to TestNotEmptyChanging with the
				// narrower message.
				if (!(hasAdmin & hasTechRight) && !editAll && editFilled)
				{
					string msgErr = "Для выполнения запрошенной операции необходимо право \"Редактирование граждан\" \"Всех реквизитов\" или \"Системный технолог\" с правом редактирования справочника \"Граждане\".";
					CitOrgTRITHelper.TestNotEmptyChanging<CB_PRINT_INFO_Entity>(this.Info, this.InfoOrig, msgErr, (string[])null);
				}
			}
			if (this.Info._State != EntityStateEnum.Unchanged && this.BaseOwnerEntity is ORGANIZ_CL_Entity)
			{
				ORGANIZ_CL_Entity b = (ORGANIZ_CL_Entity)this.BaseOwnerEntity;
				CONTACT_Entity c = this.OwnerEntity as CONTACT_Entity;
				USER_CL_Entity currentUser = this.Context.User();
				USER_Rights_Helper rights = currentUser.Rights;
				bool adm = rights.HasAdmin;
				bool right = rights.HasTechRight(TechRight.OrganizList);
				bool add = rights.HasDeloRight(AbsoluteRight.AddOrganization);
				bool editAll = rights.GetDeloRightFlag(AbsoluteRight.EditOrganization) == '1';
				bool editFilled = rights.GetDeloRightFlag(AbsoluteRight.EditOrganization) == '2';
				// Admin plus the organization-list tech right skips every further check.
				if (adm && right)
					return;
				bool ownOrganiz;
				// With the add-organization right, an organization counts as the user's own when
				// it is new. It also counts when its SpecContact was both inserted and last
				// updated by the user. A missing SpecContact means it is not their own.
				if (add)
				{
					if (b._State == EntityStateEnum.New)
					{
						ownOrganiz = true;
					}
					else
					{
						long? insWho;
						int specContactInsertedByUser;
						if (b.SpecContact != null)
						{
							insWho = b.SpecContact.INS_WHO;
							long isnLclassif = ContextUser.ISN_LCLASSIF;
							specContactInsertedByUser = insWho.GetValueOrDefault() == isnLclassif & insWho.HasValue ? 1 : 0;
						}
						else
						{
							specContactInsertedByUser = 0;
						}
						if (specContactInsertedByUser == 0)
						{
							ownOrganiz = false;
						}
						else
						{
							insWho = b.SpecContact.UPD_WHO;
							long isnLclassif = ContextUser.ISN_LCLASSIF;
							ownOrganiz = insWho.GetValueOrDefault() == isnLclassif & insWho.HasValue;
						}
					}
				}
				else
				{
					ownOrganiz = false;
				}
				bool ownContact;
				// The same ownership rule applies to a contact owner, again only when the user has
				// the add right.
				if (c != null && add)
				{
					if (c._State == EntityStateEnum.New)
					{
						ownContact = true;
					}
					else
					{
						long? insWho = c.INS_WHO;
						long isnLclassif = ContextUser.ISN_LCLASSIF;
						if (insWho.GetValueOrDefault() == isnLclassif & insWho.HasValue)
						{
							insWho = c.UPD_WHO;
							long isnLclassif2 = ContextUser.ISN_LCLASSIF;
							ownContact = insWho.GetValueOrDefault() == isnLclassif2 & insWho.HasValue;
						}
						else
						{
							ownContact = false;
						}
					}
				}
				else
				{
					ownContact = false;
				}
				// Passes when there is no contact and the organization is the user's own, or when
				// there is a contact and the contact is their own. With a contact, the
				// organization's ownership does not matter. For example, a contact in state New
				// passes if the user has the add right, even when the organization was made by
				// someone else.
				if ((c != null || ownOrganiz) && (c == null || ownContact))
					return;
				// Otherwise the edit flag decides: '1' allows the change, '2' limits it through
				// TestNotEmptyChanging, and anything else is refused.
				if (!editAll && !editFilled)
					throw LogicTrace.Err("Для выполнения запрошенной операции необходимо право \"Редактирование организаций\" или \"Системный технолог\" с правом редактирования справочника \"Список организаций\".", Array.Empty<object>());
				if (!editAll && editFilled)
				{
					string msgErr = "Для выполнения запрошенной операции необходимо право \"Редактирование организаций\" \"Всех реквизитов\" или \"Системный технолог\" с правом редактирования справочника \"Список организаций\".";
					CitOrgTRITHelper.TestNotEmptyChanging<CB_PRINT_INFO_Entity>(this.Info, this.InfoOrig, msgErr, (string[])null);
				}
			}

		}

		/// <summary>
		/// The allowed OWNER_KIND values, the same four that the switch in FindOwner maps to types.
		/// </summary>
		private static object[] OwnerKinds = new object[4] { 104, 106, 109, 630 };
	}
}
