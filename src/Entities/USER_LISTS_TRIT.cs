/*
 * Save-time logic for USER_LISTS records. A record with owner ISN_LCLASSIF -99 is a common list,
 * as the error texts show, and a record whose REF_ISN_LIST names another list is a child record of
 * that parent. BeforeSave first runs VerifyRights when the context asks for it, then fills
 * defaults and validates fields, and checks the items of parent lists. Save skips child records
 * whose parent in the same transaction is deleted or technological, and for parent lists runs
 * server commands to delete, copy or rename children. FixForeignKeys and FixOutput translate the
 * self-referencing REF_ISN_LIST and WEIGHT between temporary and stored keys. Answers stored with
 * RegisterAnswer and read with Known let items of one transaction share decisions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Briraria.Delo;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	internal class USER_LISTS_TRIT : Delo96ApiTRIT
	{
		public USER_LISTS_TRIT(USER_LISTS_Entity entity, USER_LISTS_Entity original)
			: base(entity, original) { }

		public USER_LISTS_Entity UList
		{
			get { return (USER_LISTS_Entity)this.Entity; }
		}

		/// <summary>
		/// Original state of the record, used to tell which flags a Modified record has changed.
		/// </summary>
		public USER_LISTS_Entity UListOrig
		{
			get { return (USER_LISTS_Entity)this.Original; }
		}

		/// <summary>
		/// Throws unless the context user may write this record, and returns as soon as a grant is
		/// found. A common list needs Admin plus CommonLists; a cached admin answer skips the rest;
		/// then records owned by another user are checked, then child records. Per-parent decisions
		/// are cached under USER_LISTS_TRIT_SkipTestRights#&lt;parent&gt;, so sibling child records
		/// in one transaction are checked once.
		/// </summary>
		protected void VerifyRights()
		{
			// listHasDeps is filled only when REF_ISN_LIST is a non-zero long, because the
			// ISN_LIST lookup below sits behind that short-circuit; otherwise it stays null.
			object isnLClassif, refIsnList, listHasDeps = null;
			if (UList.TryGetValue("ISN_LCLASSIF", out isnLClassif) && isnLClassif != null && isnLClassif is long && (long)isnLClassif == -99)
			{
				if (!ContextUser.Rights.HasDeloRight(AbsoluteRight.Admin))
				{
					throw LogicTrace.Err("Нет абсолютного права \"Системный технолог\" для редактирования общего списка.");
				}
				if (!ContextUser.Rights.HasTechRight(TechRight.CommonLists))
				{
					throw LogicTrace.Err("Нет доступа к ведению общих и технологических списков.");
				}
				return;
			}
			if (this.Known("USER_LISTS_TRIT_SkipTestRightsAsAdmin", out bool isSkipTestRightsAsAdmin) && isSkipTestRightsAsAdmin)
			{
				return;
			}

			// Child test: REF_ISN_LIST is a non-zero long that differs from the record's own
			// ISN_LIST. For example, ISN_LIST 50 with REF_ISN_LIST 50 is a parent (false), while
			// REF_ISN_LIST 40 gives true. If ISN_LIST is missing or not a long, any non-zero
			// reference counts as a child.
			bool hasRefIsnList = UList.TryGetValue("REF_ISN_LIST", out refIsnList) && refIsnList != null
				&& refIsnList is long && (long)refIsnList != 0 && (!UList.TryGetValue("ISN_LIST", out listHasDeps) || listHasDeps == null || !(listHasDeps is long) || (long)listHasDeps != (long)refIsnList);

			// Если указан владелец списка и его код отличается от кода пользователя,
			// то проверяем, что это запись дочернего списка и его родительский список не принадлежит данному пользователю
			// в таком случае редактирование разрешено
			// Для этого проверяем, есть ли в транзакции записи с такими же ключевыми полями
			if (isnLClassif != null && isnLClassif is long && (long)isnLClassif != 0 && (long)isnLClassif != ContextUser.ISN_LCLASSIF)
			{
				if (hasRefIsnList)
				{
					// The key names the parent list, so every child of one parent shares the
					// cached answer.
					string knownKey = $"USER_LISTS_TRIT_SkipTestRights#{refIsnList}";
					if (this.Known(knownKey, out bool isSkipTestRight) && isSkipTestRight)
					{
						return;
					}

					// Only Created or Deleted children can be covered by a parent record in the
					// same transaction; Modified children go on to the parent lookup.
					if (UList.IsState(EntityStateEnum.Created, EntityStateEnum.Deleted))
					{
						// Если в транзакции есть список с таким родителем, то это индикатор, что запись добавляется родительским списком, поэтому дополнительно проверять необходимости нет.
						if (TIL.OfType<USER_LISTS_TRIT>().Select(et => et.UList).Any(e => e._State == UList._State && e.TryGetValue("ISN_LIST", out object ownerIsnList) && ownerIsnList != null && ownerIsnList is long && (long)ownerIsnList == (long)refIsnList && (e._State == EntityStateEnum.Deleted || !e.TryGetValue("ISN_LCLASSIF", out object ownerIsnUser) || ownerIsnUser == null || !(ownerIsnUser is long) || (long)ownerIsnUser == ContextUser.ISN_LCLASSIF)))
						{
							this.RegisterAnswer(knownKey, true);
							return;
						}
					}
					// A missing parent, or a parent owned by the current user, lets the change
					// through and caches that for siblings.
					USER_LISTS_Entity parentUList = UList.PARENT_USER_LIST_Ref.Entity;
					if (parentUList == null || parentUList.ISN_LCLASSIF == ContextUser.ISN_LCLASSIF)
					{
						this.RegisterAnswer(knownKey, true);
						return;
					}
					// A child of a common list needs Admin and the Users tech right here, not
					// CommonLists.
					if (parentUList.ISN_LCLASSIF == -99)
					{
						if (!ContextUser.Rights.HasDeloRight(AbsoluteRight.Admin))
						{
							throw LogicTrace.Err("Нет абсолютного права \"Системный технолог\" для редактирования общего списка.");
						}
						if (!ContextUser.Rights.HasTechRight(TechRight.Users))
						{
							throw LogicTrace.Err("Нет доступа к ведению справочника \"Пользователи\" для редактирования общего списка.");
						}
						this.RegisterAnswer(knownKey, true);
						return;
					}
				}
				else if (listHasDeps != null && listHasDeps is long)
				{
					Query<USER_LISTS_Entity> query = new Query<USER_LISTS_Entity>(LoadMode.Head);
					query.SetCriterion(e => e.REF_ISN_LIST, (long)listHasDeps);
					query.SetCriterion(e => e.ISN_LCLASSIF, ContextUser.ISN_LCLASSIF);
					var hasUList = EntityHelper.Search(query).FirstOrDefault();
					if (hasUList != null)
					{
						if ((hasUList.CAN_DELETE == 1 && UList._State == EntityStateEnum.Deleted)
							|| (hasUList.CAN_EDIT == 1 && UList._State == EntityStateEnum.Unchanged))
						{
							return;
						}
					}
				}
				// No grant was found, so editing another user's list needs Admin and the Users
				// tech right.
				if (!ContextUser.Rights.HasDeloRight(AbsoluteRight.Admin))
				{
					throw LogicTrace.Err("Нет абсолютного права \"Системный технолог\" для редактирования списка другого пользователя.");
				}
				if (!ContextUser.Rights.HasTechRight(TechRight.Users))
				{
					throw LogicTrace.Err("Нет доступа к ведению справочника \"Пользователи\" для редактирования списка другого пользователя.");
				}
				// Entered for non-child records and for child records that are neither Created nor
				// Modified with CAN_EDIT or CAN_DELETE changed away from 0. These also need the
				// Users right over the edited user's TECH_DUE_DEP and stop here. New child records
				// and such access-widening edits skip this and go on to the parent-owner check
				// below.
				if (!hasRefIsnList || !(UList._State == EntityStateEnum.Created ||
					(UList._State == EntityStateEnum.Modified &&
						(
						(IsFieldModified(UList, UListOrig, "CAN_EDIT") && UListOrig.CAN_EDIT == 0) ||
						(IsFieldModified(UList, UListOrig, "CAN_DELETE") && UListOrig.CAN_DELETE == 0)
						)
					)))
				{
					USER_CL_Entity uClEdited = new USER_CL_Ref((long)isnLClassif).Entity;
					if (!ContextUser.Rights.HasTechRightFor(TechRight.Users, uClEdited.TECH_DUE_DEP))
					{
						throw LogicTrace.Err("Нет доступа к ведению справочника \"Пользователи\" для редактирования реквизитов данного пользователя.");
					}
					return;
				}
			}

			// Если запись - дочерняя, то проверка таких записей осуществляется в родительской записи.
			if (hasRefIsnList)
			{
				// Same per-parent key as above, so an answer cached in the owner branch also
				// applies here.
				string knownKey = $"USER_LISTS_TRIT_SkipTestRights#{refIsnList}";
				if (this.Known(knownKey, out bool isSkipTestRight) && isSkipTestRight)
				{
					return;
				}
				USER_LISTS_Entity parentUList = UList.PARENT_USER_LIST_Ref.Entity;
				if (parentUList == null)
				{
					// Если родительского списка не существует (child)
					this.RegisterAnswer(knownKey, true);
					return;
				}
				// The owner editing their own child record of a common list needs no further
				// right.
				if (parentUList.ISN_LCLASSIF == -99 && isnLClassif != null && isnLClassif is long && (long)isnLClassif == ContextUser.ISN_LCLASSIF)
				{
					return;
				}
				// Common-list parents, new child records and access-widening edits need the rights
				// below; any other change of a child record passes.
				if (parentUList.ISN_LCLASSIF == -99 || UList._State == EntityStateEnum.Created ||
					(UList._State == EntityStateEnum.Modified &&
						(
						(IsFieldModified(UList, UListOrig, "CAN_EDIT") && UListOrig.CAN_EDIT == 0) ||
						(IsFieldModified(UList, UListOrig, "CAN_DELETE") && UListOrig.CAN_DELETE == 0)
						)
					))
				{
					// The Admin and Users checks run once per transaction. The stored answer
					// records whether the Users right covers all departments, and a true answer
					// waives the per-owner check that follows.
					if (!Known("USER_LISTS_TRIT_SkipTestRightsAsAdmin", out isSkipTestRightsAsAdmin))
					{
						if (!ContextUser.Rights.HasDeloRight(AbsoluteRight.Admin))
						{
							throw LogicTrace.Err("Нет абсолютного права \"Системный технолог\" для редактирования доступа к списку другого пользователя.");
						}
						if (!ContextUser.Rights.HasTechRight(TechRight.Users))
						{
							throw LogicTrace.Err("Нет доступа к ведению справочника \"Пользователи\" для редактирования доступа к списку другого пользователя.");
						}
						isSkipTestRightsAsAdmin = ContextUser.Rights.HasTechRightForAll(TechRight.Users);
						RegisterAnswer("USER_LISTS_TRIT_SkipTestRightsAsAdmin", isSkipTestRightsAsAdmin);
					}
					// Otherwise the Users right must cover the TECH_DUE_DEP of the parent list's
					// owner; common-list parents skip this.
					if (!isSkipTestRightsAsAdmin && parentUList.ISN_LCLASSIF != -99)
					{
						USER_CL_Entity uClParent = new USER_CL_Ref((long)parentUList.ISN_LCLASSIF).Entity;
						if (!ContextUser.Rights.HasTechRightFor(TechRight.Users, uClParent.TECH_DUE_DEP))
						{
							throw LogicTrace.Err("Нет доступа к ведению справочника \"Пользователи\" для редактирования доступа к списку данного пользователя.");
						}
					}
				}
			}
		}

		/// <summary>
		/// Rights are checked first. Keys and defaults are filled next, so later validation sees
		/// them; ISN_LCLASSIF defaults to the current user and must then be set.
		/// </summary>
		public override void BeforeSave()
		{
			base.BeforeSave();
			if (Context.VerifyRights)
			{
				VerifyRights();
			}

			ValidateChildKeys<USER_LISTS_Entity>(null, UList, "Списки пользователей", "ISN_LIST");

			SetDefaultVal<USER_LISTS_Entity>(UList, "ISN_LCLASSIF", ContextUser.ISN_LCLASSIF); // Role 10110123
			EntityTRIT.ValidateValueRequired(UList["ISN_LCLASSIF"], "Внутренний код пользователя", "Пользовательский список", 0L); // Values 10110135

			// Менять ISN_LCLASSIF уже нельзя
			ValidateValueNotChanged(UList, UListOrig, "ISN_LCLASSIF", "Внутренний код пользователя", "Пользовательский список"); // Change 10110136

			#region Branches

			if (UList.IsState(EntityStateEnum.Created))
			{
				// A new record without a parent reference points at itself: new list 12 gets
				// REF_ISN_LIST 12 and WEIGHT 12. FixForeignKeys later turns these self-links into
				// 0 while ISN_LIST is still a temporary key.
				if (!UList.TryGetValue("REF_ISN_LIST", out object refIsnList) || refIsnList == null || !(refIsnList is long) || (long)refIsnList == 0)
				{
					UList.SetVal("REF_ISN_LIST", UList.ISN_LIST); // Values 10110137
				}
				if (!UList.TryGetValue("WEIGHT", out object weight) || weight == null || !(weight is long) || (long)weight == 0)
				{
					UList.SetVal("WEIGHT", Convert.ToInt64(UList.ISN_LIST)); // Values 10110222
				}
			}
			else
			{
				// Existing records must already carry a parent reference and a weight.
				EntityTRIT.ValidateValueRequired(UList["REF_ISN_LIST"], "Внутренний код родительского списка", "Пользовательский список", 0L); // Values 10110138
				// Менять REF_ISN_LIST уже нельзя // Change 10110139
				ValidateValueNotChanged(UList, "REF_ISN_LIST", "Внутренний код родительского списка", "Пользовательский список");
				EntityTRIT.ValidateValueRequired(UList["WEIGHT"], "Вес", "Пользовательский список", 0); // Values 10110223
			}

			#endregion

			// Except for deletes, the three flags default to 0 and are limited to FLAG01.
			if (!UList.IsState(EntityStateEnum.Deleted))
			{
				SetDefaultVal<USER_LISTS_Entity>(UList, "ALL_FLAG", 0); // Role 10110128
				EntityTRIT.ValidateValueRequired(UList["ALL_FLAG"], "Флаг копирования общих списков", "Пользовательский список"); // Values 10110129
				EntityTRIT.ValidateValueEnum(UList["ALL_FLAG"], "Флаг копирования общих списков", "Пользовательский список", FLAG01);

				SetDefaultVal<USER_LISTS_Entity>(UList, "CAN_EDIT", 0); // Default inValues 10110133
				EntityTRIT.ValidateValueRequired(UList["CAN_EDIT"], "Право редактирования", "Пользовательский список"); // Values 10110131
				EntityTRIT.ValidateValueEnum(UList["CAN_EDIT"], "Право редактирования", "Пользовательский список", FLAG01);

				SetDefaultVal<USER_LISTS_Entity>(UList, "CAN_DELETE", 0); // Values 10110134
				EntityTRIT.ValidateValueRequired(UList["CAN_DELETE"], "Право удаления списка", "Пользовательский список"); // Values 10110132
				EntityTRIT.ValidateValueEnum(UList["CAN_DELETE"], "Право удаления списка", "Пользовательский список", FLAG01);

				EntityTRIT.ValidateValueRequired(UList["CLASSIF_ID"], "Тип элементов списка", "Пользовательский список", 0); // Values 10110140

				#region Branches

				// Only parent lists, with no parent or a self-reference, own items. Item weights
				// are adjusted before and after the per-item checks, and each item must keep this
				// list's key and carry REF_ISN.
				if (UList.REF_ISN_LIST == 0 || UList.REF_ISN_LIST == UList.ISN_LIST)
				{
					EntityTRIT.AdjustOrdernumNull<LIST_ITEMS_Entity>(UList.LIST_ITEMS_List, "WEIGHT"); // Mutate 10110130
					foreach (LIST_ITEMS_Entity listItem in UList.LIST_ITEMS_List)
					{
						ValidateChildKeys<LIST_ITEMS_Entity>(UList, listItem, "Состав списка", null, "ISN_LIST");
						EntityTRIT.ValidateValueRequired(listItem["REF_ISN"], "Внутренний код элемента справочника", "Состав списка"); // Values 10682062
					}
					EntityTRIT.AdjustOrdernum1<LIST_ITEMS_Entity>(UList.LIST_ITEMS_List, "WEIGHT"); // Mutate 10110130
				}
				else
				{
					// A child record may not be a common list and carries no items of its own.
					if (UList.ISN_LCLASSIF == -99)
					{
						throw AppTrace.Err("Общий список не может одновременно являться дочерним.");
					}
					if (UList.LIST_ITEMS_List.Any())
					{
						throw AppTrace.Err("В дочерней записи списка не должно быть элементов.");
					}
				}

				#endregion

				// Only a common list may have LIST_KIND 1, and then ALL_FLAG must be 0; for any
				// other record LIST_KIND is checked by ValidateValueEnum against 0.
				if (UList.ISN_LCLASSIF == -99 && Convert.ToInt32(UList["LIST_KIND"]) == 1)
				{
					if (UList.ALL_FLAG != 0)
					{
						throw AppTrace.Err("Пользовательский или копируемый список не может быть иметь признак технологического.");
					}
				}
				else
				{
					EntityTRIT.ValidateValueEnum(UList["LIST_KIND"], "Признак технологического списка", "Пользовательский список", 0); // Mutate 10948742
				}
			}
		}

		/// <summary>
		/// Child records save only their own row and never take the parent delete path. Parent
		/// lists manage their children through server commands.
		/// </summary>
		public override void Save()
		{
			bool isDeleted = Entity.IsState(EntityStateEnum.Deleted);
			bool isListKindChangedToTech = Entity.IsState(EntityStateEnum.Modified) &&
			                               IsFieldModified(Entity, Original, "LIST_KIND") && UList.LIST_KIND == 1;
			bool isChild = UList.REF_ISN_LIST != 0 && UList.REF_ISN_LIST != UList.ISN_LIST;
			// Renaming children applies only to modified, non-deleted, non-technological common
			// parent lists whose NAME changed.
			bool isNameChanged = UList.ISN_LCLASSIF == -99 && !isChild && !isDeleted && Entity.IsState(EntityStateEnum.Modified)
			                     && !(UList.LIST_KIND.HasValue && UList.LIST_KIND.Value == 1) && IsFieldModified(Entity, Original, "NAME");
			bool skipSaveChild = false;
			if (isChild)
			{
				// The parent key may still be temporary, so it is mapped to its fixed key before
				// the cache key is built. For example, REF_ISN_LIST -3 fixed as 1005 gives
				// USER_LISTS_TRIT_SkipSaveChild#1005.
				SequenceMap sequenceMap = GetSequenceMap();
				long? refIsnList = UList.REF_ISN_LIST;
				if (0 > refIsnList && sequenceMap.IsTemp(refIsnList))
				{
					refIsnList = sequenceMap.GetFixed(refIsnList);
				}
				string skipChildKey = $"USER_LISTS_TRIT_SkipSaveChild#{refIsnList}";

				if (Known(skipChildKey, out skipSaveChild))
				{
					if (skipSaveChild)
					{
						return;
					}
				}
				else
				{
					// A child is skipped when its parent in this transaction is Deleted, or
					// Modified with LIST_KIND 1. The answer is cached for siblings. A non-deleted
					// child that is not skipped must point at an existing parent.
					skipSaveChild = TIL.OfType<USER_LISTS_TRIT>().Any(et => et.UList.ISN_LIST == refIsnList &&
					                                                        (et.UList._State == EntityStateEnum.Deleted ||
					                                                         (et.UList._State == EntityStateEnum.Modified &&
					                                                          et.UList.LIST_KIND == 1)));
					RegisterAnswer(skipChildKey, skipSaveChild);
					if (!isDeleted && !skipSaveChild)
					{
						USER_LISTS_Entity parentUList = new USER_LISTS_Ref((long)refIsnList).Entity;
						if (parentUList == null)
						{
							throw AppTrace.Err("Дочерняя запись списка ссылается на несуществующий список.");
						}
					}
				}

				// Clearing isDeleted keeps a deleted child off the parent delete path below; its
				// own row goes through base.Save instead.
				isDeleted = false;
			}

			List<USER_LISTS_Entity> childrenUList = null;
			// Children are loaded before any change so they can be marked changed at the end.
			if (!isChild && (isDeleted || isListKindChangedToTech || isNameChanged))
			{
				Query<USER_LISTS_Entity> queryChildren = new Query<USER_LISTS_Entity>(LoadMode.Childs);
				queryChildren.SetCriterion(e => e.REF_ISN_LIST, UList.ISN_LIST);
				childrenUList = EntityHelper.Search(queryChildren);
			}
			if (isDeleted)
			{
				// Удаляем дочерние записи списков
				WorkContext.Current.Head.Execute("USER_LISTS_Entity$DeleteChildren",
					new CmdArguments { { "ISN_LIST", UList.ISN_LIST } });

				CmdArguments delArgs = new CmdArguments
				{
					{ "aTable", "USER_LISTS" },
					{ "aIsn_Node", UList.ISN_LIST.ToString() },
					{ "aDirect", "ISN,SD,MSG" },
					{ "aAnswer", null },
					{ "aText", null }
				};
				WorkContext.Current.Head.Execute("DELETE_CLASSIF", delArgs);

				// DELETE_CLASSIF reports through the aAnswer output; an answer containing
				// del_logic, in any letter case, makes the delete fail.
				if (((string)delArgs["aAnswer"]).ToLower().IndexOf("del_logic") != -1)
				{
					throw AppTrace.Err("Ошибка удаления списка.");
				}
			}
			else if (!skipSaveChild)
			{
				// Turning a parent technological drops its child records before the parent itself
				// is saved.
				if (isListKindChangedToTech && childrenUList != null)
				{
					WorkContext.Current.Head.Execute("USER_LISTS_Entity$DeleteChildren",
						new CmdArguments { { "ISN_LIST", UList.ISN_LIST } });
				}
				base.Save(); // Сохранение списка и его элементов

				// A common list whose ALL_FLAG is 1 when created, or newly changed to 1, is copied
				// to users through CopyToUsers after its own save.
				if (UList.ISN_LCLASSIF == -99 && (Entity._State == EntityStateEnum.Created || (Entity._State == EntityStateEnum.Modified && IsFieldModified(Entity, Original, "ALL_FLAG"))) && UList.ALL_FLAG == 1)
				{
					var copArgs = new CmdArguments()
					{
						{ "ISN_LIST", UList.ISN_LIST },
						{ "CLASSIF_ID", UList.CLASSIF_ID },
						{ "NAME", UList.NAME }
					};
					WorkContext.Current.Head.Execute("USER_LISTS_Entity$CopyToUsers", copArgs);
				}
				if (!isChild && isNameChanged)
				{
					var uListsArgs = new CmdArguments
					{
						{ "ISN_LIST", UList.ISN_LIST },
						{ "NAME", UList.NAME }
					};
					WorkContext.Current.Head.Execute("USER_LISTS_Entity$RenameChildren", uListsArgs);
				}
			}
			if (childrenUList != null)
			{
				foreach (var child in childrenUList)
				{
					// Дополнительно заставляем перечитать дочернюю запись, чтобы она нашла свою родительскую запись, 
					// и удалилась при удалении (если она была загружена из кэша, то...)
					EntityHelper.RegisterChanged(child.Ref);
				}
			}
		}

		/// <summary>
		/// For new records, a temporary REF_ISN_LIST that equals the record's own ISN_LIST becomes
		/// 0, and any other temporary one is replaced by its fixed key. A temporary WEIGHT becomes
		/// 0 when it equals this item's ISN_LIST and is otherwise fixed and stored as a long.
		/// </summary>
		public override void FixForeignKeys(EntityBase entity, SequenceMap map)
		{
			if (entity is USER_LISTS_Entity && entity._State == EntityStateEnum.Created)
			{
				if (map.IsTemp(entity["REF_ISN_LIST"]))
				{
					if (entity._State == EntityStateEnum.Created && (long)entity["REF_ISN_LIST"] == (long)entity["ISN_LIST"])
					{
						entity.SetVal("REF_ISN_LIST", 0L);
					}
					else
					{
						entity.SetVal("REF_ISN_LIST", map.GetFixed(entity["REF_ISN_LIST"]));
					}
				}
				if (map.IsTemp(entity["WEIGHT"]))
				{
					if (entity._State == EntityStateEnum.Created && UList.ISN_LIST == Convert.ToInt64(UList.WEIGHT))
					{
						entity.SetVal("WEIGHT", 0);
					}
					else
					{
						var weight = map.GetFixed(entity["WEIGHT"]);
						entity.SetVal("WEIGHT", Convert.ToInt64(weight));
					}
				}
			}
			base.FixForeignKeys(entity, map);
		}

		public override void FixOutput(EntityBase entity, SequenceMap map)
		{
			base.FixOutput(entity, map);
			// After the base output mapping, a new record with REF_ISN_LIST null or 0 gets its own
			// ISN_LIST back, restoring the self-reference set in BeforeSave.
			if (entity is USER_LISTS_Entity && entity._State == EntityStateEnum.Created)
			{
				// При сохранении вернется нуль. Нуль - внешний ключ, поэтому подменится на клиенте.
				if (entity["REF_ISN_LIST"] == null || (long)entity["REF_ISN_LIST"] == 0)
				{
					entity.SetVal("REF_ISN_LIST", entity["ISN_LIST"]);
				}
			}
		}

		public override void AfterSave()
		{
			base.AfterSave();
			EntityHelper.RegisterChanged(Entity.Ref); // Чтобы перечитать дочерние, если родительская запись загружена из кэша.
		}
	}
}
