/*
 * Validates and stores user audit records, each with at most one attached file. BeforeSave first
 * loads the save rule, because its WriteUserAuditSop flag decides whether the technologist rights
 * check is skipped. It then runs the base checks, fills in the author and date of new records,
 * locks the key fields and validates the file. Save writes file contents after the base save.
 * AfterCommit hands back a handler built from the files that are deleted.
 */
using System;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo.Common.Ddl;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// The <see cref="BrirariaEntity"/> methods processor.
	/// </summary>
	/// <seealso cref="Briraria.Delo.Common.Core.BaseEntity" />
	internal class USER_AUDIT_TRIT : Delo96ApiTRIT
	{
		#region -----------------------------  Конструкторы  --------------------------------
		/// <summary>
		/// Инициализирует новый экземпляр класса.
		/// </summary>
		/// <param name="entity">Экземпляр объекта, записи базы данных, сформированный по словарю данных.</param>
		/// <param name="original">Сохраняемый объект, состояние которого на момент загрузки из БД</param>
		public USER_AUDIT_TRIT(USER_AUDIT_Entity entity, USER_AUDIT_Entity original)
			: base(entity, original) { }
		#endregion Конструкторы

		//-------------------------------------------------------------------------------------
		#region Публичные свойства доступа к реквизитам entity
		/// <summary>Запись Протокола пользователя</summary>
		private USER_AUDIT_Entity Audit
		{
			get { return (USER_AUDIT_Entity)Entity; }
		}

		/// <summary>
		/// Processing order key built from the entity reference with a "U" prefix.
		/// </summary>
		public override string OrderKey
		{
			get { return "U" + Entity.Ref; }
		}

		private const int KIND_AUDIT = 587;

		#endregion Публичные свойства доступа к реквизитам entity

		//-------------------------------------------------------------------------------------
		#region Обработчики промежуточных событий
		/// <summary>
		/// Обработка события перед сохранением данных.
		/// </summary>
		public override void BeforeSave()
		{
			// Must be loaded before the rights check, which reads Trule.WriteUserAuditSop.
			_trule = GetRule<USER_AUDIT_TRule>(Audit);
			if (Context.VerifyRights)
			{
				// Rights are checked only when the record or its file list changed, so an
				// untouched record passes through.
				if (Audit._State != EntityStateEnum.Unchanged
				    || HasChanged(Audit.REF_FILE_List))
				{
					//Если в правиле WriteUserAuditSop не установлен флаг true, то для правил обработки,
					//сохраняющих протокол от имени вошедшего пользователя запись протокола не обрабатывается см. исходники ДЕЛО\ДОКБД для ошибок
					//UserEditAuditEventHandler и UserEditAuditInterEventHandler (301 и 302 версии)
					if (!Trule.WriteUserAuditSop || Audit._State != EntityStateEnum.Added || Audit.ISN_USER != ContextUser.ISN_LCLASSIF)
					{
						VerifyUserHasTechRight_Users();
					}
				}
			}

			// Runs after the rights check, so a user without rights fails before any base
			// validation.
			base.BeforeSave();

			ValidateChildKeys(null, Audit, "Протокол пользователя", "ISN_EVENT", null);

			if (Audit._State == EntityStateEnum.Added)
			{
				// Convert.ToInt64 turns null into 0, so a missing or zero author is filled with
				// the current user; any other value must already be the current user.
				if (Convert.ToInt64(Audit["ISN_WHO"]) == 0)
				{
					Audit.SetVal("ISN_WHO", Context.User().ISN_LCLASSIF);
				}
				else if (Audit.ISN_WHO != Context.User().ISN_LCLASSIF)
				{
					throw AppTrace.Err("Попытка записи протокола пользователя от чужого имени.");
				}
				// The event date of a new record always comes from the server clock, overwriting
				// any value sent in.
				Audit.SetVal("EVENT_DATE", DbDateTime.Now);
			}

			ValidateValueRequired(Audit["ISN_EVENT"], "Внутренний код");
			ValidateValueNotChanged(Audit, "ISN_EVENT", "Внутренний код");

			// ISN_USER is required with 0 passed as an extra argument, unlike the other required
			// fields.
			ValidateValueRequired(Audit["ISN_USER"], "Внутренний код редактируемого пользователя", null, 0);
			ValidateValueNotChanged(Audit, "ISN_USER", "Внутренний код редактируемого пользователя");

			ValidateValueRequired(Audit["ISN_WHO"], "Внутренний код редактирующего пользователя");
			ValidateValueNotChanged(Audit, "ISN_WHO", "Внутренний код редактирующего пользователя");

			ValidateValueRequired(Audit["EVENT_DATE"], "Дата события аудита");
			ValidateValueNotChanged(Audit, "EVENT_DATE", "Дата события аудита");

			ValidateValueRequired(Audit["EVENT_KIND"], "Вид события аудита");
			ValidateValueNotChanged(Audit, "EVENT_KIND", "Вид события аудита");
			// The allowed kinds are every value of UserAuditEventKindEnum, gathered once in
			// AuditEventsConstArray.
			ValidateValueEnum(Audit.EVENT_KIND, "Вид события аудита", null, AuditEventsConstArray);

			// A record may carry no file or one; two or more are rejected before any file is
			// validated.
			if (Audit.REF_FILE_List.Count > 1)
			{
				throw AppTrace.Err("Попытка записи более одного файла в протокол пользователя.");
			}
			Validate_REF_FILE();
		}

		private void VerifyUserHasTechRight_Users()
		{
			// A security administrator skips both checks; anyone else needs the absolute
			// administrator right and the Users right.
			if (ContextUser.IS_SECUR_ADM > 0)
			{
				return;
			}
			if (!ContextUser.Rights.HasDeloRight(AbsoluteRight.Admin))
			{
				throw LogicTrace.Err("Нет абсолютного права \"Системный технолог\".");
			}
			if (!ContextUser.Rights.HasTechRight(TechRight.Users))
			{
				throw LogicTrace.Err("Нет доступа к ведению справочника \"Пользователи\".");
			}
		}

		private void Validate_REF_FILE()
		{
			EntityTRIT.AdjustOrdernumNull(Audit.REF_FILE_List, "ORDERNUM");

			foreach (var rf in Audit.REF_FILE_List)
			{
				//ВИД ДОКУМЕНТА
				EntityTRIT.SetDefaultVal(rf, RefFileEntity.Names.KIND_DOC, KIND_AUDIT, true);
				ValidateValueRequired(rf["KIND_DOC"], "Вид РК", "Файлы");
				// After the default, the file's document kind must equal KIND_AUDIT.
				ValidateValueEnum(rf["KIND_DOC"], "Вид РК", "Файлы", KIND_AUDIT);

				ValidateChildKeys(Audit, rf, "Файлы", "ISN_REF_FILE", "ISN_REF_DOC");

				if (!rf.IsState(EntityStateEnum.Deleted))
				{
					RefFileHelper.Validate_REF_FILE_Common(rf, Original != null ? ((USER_AUDIT_Entity)Original).REF_FILE_List.FirstOrDefault(e => e.ISN_REF_FILE == rf.ISN_REF_FILE) : null);

					if (rf.IsState(EntityStateEnum.Added, EntityStateEnum.Modified))
					{
						ValidateValueRequired(rf.NAME, "Название файла", "Файлы");
						ValidateValueRequired(rf.DESCRIPTION, "Описание", "Файлы");
						if (rf["KIND_DOC"] == null)
						{
							rf.SetVal("KIND_DOC", KIND_AUDIT);
						}
						else if ((int)rf["KIND_DOC"] != KIND_AUDIT)
						{
							throw AppTrace.Err(
								"Не допустимое значение поля \"Вид РК\" в реквизите \"Файлы\"."); //Не конкретизировано, какое значение неверно
						}

						if (rf.IsDirty(RefFileEntity.Names.SECURLEVEL))
						{
							if (rf.SECURLEVEL != null)
							{
								throw AppTrace.Err(
									"Поле \"Гриф доступа\" в реквизите \"Файлы\" не должно быть заполнено.");
							}
						}

						//Разблокировать для редактирования
						if (rf.IsDirty(RefFileEntity.Names.LOCK_FLAG) && rf.LOCK_FLAG != 0)
						{
							throw AppTrace.Err(
								"Поле \"Запрещено редактировать\" в реквизите \"Файлы\" не должно быть заполнено.");
						}
						rf.SetVal("ISN_USER_LOCK", null);


						//Запретить удаление файла
						if (rf.IsDirty(RefFileEntity.Names.DONTDEL_FLAG) && rf.DONTDEL_FLAG != 0)
						{
							throw AppTrace.Err(
								"Поле \"Запрещено удалять\" в реквизите \"Файлы\" не должно быть заполнено.");
						}
						rf.SetVal("ISN_USER_DONTDEL", null);


						//СКРЫТЫЙ
						if (rf.IsDirty(RefFileEntity.Names.IS_HIDDEN))
						{
							if (rf.IS_HIDDEN != null)
							{
								throw AppTrace.Err(
									"Не допустимое значение поля \"Скрытый\" в реквизите \"Файлы\"."); //Не конкретизировано, какое значение неверно
							}
						}

						//ПРИМЕНЯТЬ ЭП
						if (rf.IsDirty(RefFileEntity.Names.APPLY_EDS))
						{
							if (rf.APPLY_EDS != null)
							{
								throw AppTrace.Err(
									"Не допустимое значение поля \"Применять ЭП\" в реквизите \"Файлы\"."); //Не конкретизировано, какое значение неверно
							}
						}

						//РАССЫЛАТЬ
						if (rf.IsDirty(RefFileEntity.Names.SEND_ENABLED))
						{
							if (rf.SEND_ENABLED != null)
							{
								throw AppTrace.Err(
									"Не допустимое значение поля \"Рассылать\" в реквизите \"Файлы\"."); //Не конкретизировано, какое значение неверно
							}
						}
					}
					// These lists must be empty for any file that is not deleted, whatever its
					// state.
					if (rf.REF_FILE_EDS_List.Count > 0)
					{
						throw AppTrace.Err(
							"Реквизит \"ЭП Файла\" в реквизите \"Файлы\" не должно быть заполнено.");
					}

					#region ACCESS, которых не должно быть
					if (rf.REF_FILE_ACCESS_List.Count > 0)
					{
						throw AppTrace.Err(
							"Реквизит \"Список доступа к файлу\" в реквизите \"Файлы\" не должно быть заполнено.");
					}
					#endregion ACCESS
				}
			}
		}

		/// <summary>
		/// Сохранение сущности в базе данных.
		/// </summary>
		public override void Save()
		{
			// Contents are written after the base save, for each file in the list.
			base.Save();

			foreach (REF_FILE_Entity rf in Audit.REF_FILE_List)
			{
				RefFileHelper.WriteContents(rf);
			}
		}

		/// <summary>
		/// Обработка события завершения транзакции коммита
		/// </summary>
		public override EventHandler AfterCommit
		{
			get
			{
				// Selects files deleted on their own, or, when the whole record is deleted, each
				// file not added in this save.
				return RefFileHelper.GetDeleteOnCommit(
									Audit.REF_FILE_List.Where(
									rf => rf._State == EntityStateEnum.Deleted || (Audit._State == EntityStateEnum.Deleted && rf._State != EntityStateEnum.Added)));
			}
		}
		#endregion Обработчики промежуточных событий

		//-------------------------------------------------------------------------------------

		#region Вспомогательные штуки
		private static readonly object[] AuditEventsConstArray = Enum.GetValues(typeof(UserAuditEventKindEnum)).Cast<object>().ToArray();
		/// <summary>
		/// Set at the start of each BeforeSave and read through Trule.
		/// </summary>
		private USER_AUDIT_TRule _trule;

		private USER_AUDIT_TRule Trule
		{
			get { return _trule; }
		}
		#endregion Вспомогательные штуки
		//-------------------------------------------------------------------------------------
	}

	/// <summary>
	/// This interface defines rules that control specific behavior of processing USER_AUDIT family classes
	/// </summary>
	[Serializable]
	public class USER_AUDIT_TRule : SaveRule
	{
		#region Properties
		/// <summary>Флаг: нужно ли ДОКУМЕНТОМ с включенной опцией "Протоколировать изменения активных реквизитов от имени:" записывать протокол от имени вошедшего пользователя</summary>
		public bool WriteUserAuditSop { get; set; }
		#endregion Properties
	}
}
