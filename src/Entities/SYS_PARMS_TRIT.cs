/*
 * Guards saves of the system parameters record: the record itself must stay unchanged, so only its
 * child lists of parameters (USER_PARMS_List) and password stop words (PASS_STOP_LIST_List) can be
 * edited. BeforeSave first checks the fixed technical fields. It then walks the changed parameter
 * rows, rejecting reserved names and sorting each other name into one of several change flags.
 * After the deletion and stop-word checks, those flags decide which rights are demanded when
 * rights checking is on. Last, it validates the INDEXKIND and INDEX_URL pair.
 */
using System;
using System.Linq;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// The <see cref="BrirariaEntity"/> methods processor.  
	/// </summary>
	/// <seealso cref="Briraria.Delo.Common.Core.BaseEntity" />
	internal class SYS_PARMS_TRIT : Delo96ApiTRIT
	{
		#region -----------------------------  Конструкторы  --------------------------------
		/// <summary>
		/// Инициализирует новый экземпляр класса.
		/// </summary>
		/// <param name="entity">Экземпляр объекта, записи базы данных, сформированный по словарю данных.</param>
		/// <param name="original">Сохраняемый объект, состояние которого на момент загрузки из БД</param>
		public SYS_PARMS_TRIT(SYS_PARMS_Entity entity, SYS_PARMS_Entity original)
			: base(entity, original) { }
		#endregion Конструкторы

		//-------------------------------------------------------------------------------------
		#region Публичные свойства доступа к реквизитам entity

		/// <summary>Основная запись параметров системы</summary>
		private SYS_PARMS_Entity SysParms
		{
			get { return (SYS_PARMS_Entity)Entity; }
		}
		#endregion Публичные свойства доступа к реквизитам entity

		//-------------------------------------------------------------------------------------
		#region Обработчики промежуточных событий
		/// <summary>
		/// Имена системных параметров, зарезервированных для автоматического обслуживания системы Дело.
		/// </summary>
		public static readonly string[] readonlyParmNames =
			{
				"RC_CTRL",
				"EDMSNAME",
				"EDMSPARM",
				"ELNPATH",
				"INDEXTIMEOUT",
				"PRJ_RC_SECURLEVEL_CONSIDER",
				"ALLOWED_EXTERNAL_AUTH"
			};
		/// <summary>
		/// Имена системных параметров, защищённых правом "Ведение справочника \"Дополнительные параметры авторизации\"".
		/// </summary>
		public static readonly string[] authParmNames = new[]
		                                                {"CHANGE_PASS", "PASS_MINLEN", "PASS_ALF", "PASS_CASE", "PASS_NUM", "PASS_SPEC", "PASS_LIST",
		                                                 "PASS_LIST_SUBSTR", "PASS_OLD", "PASS_DATE", "MAX_LOGIN_ATTEMPTS"};

		/// <summary>
		/// Обработка события перед сохранением данных.
		/// </summary>
		public override void BeforeSave()
		{
			base.BeforeSave();

			// тех. поля:
			// если ISN_USER_OWNER = null, устанавливаем значение (-99) в контексте работы в многопользовательском режиме:
			SetDefaultVal(SysParms, "ISN_USER_OWNER", (long)-99, false);
			// The owner is defaulted to -99 just above, so a null owner passes this check; a value
			// of -99 is the only one passed to the enum check below.
			ValidateValueRequired(SysParms["ISN_USER_OWNER"], "Внутренний код пользователя");
			ValidateValueNotChanged(SysParms, "ISN_USER_OWNER", "Внутренний код пользователя");
			ValidateValueEnum(SysParms.ISN_USER_OWNER, "Внутренний код пользователя", null, -99L);
			ValidateValueRequired(SysParms["DBMS"], "СУБД");
			ValidateValueNotChanged(SysParms, "DBMS", "СУБД");

			// Runs after the field checks, so any change to the main record fails here even when
			// those checks pass; only the child lists may differ from what was loaded.
			if (!SysParms.IsState(EntityStateEnum.Unchanged))
			{
				throw LogicTrace.Err("Нельзя модифицировать основную запись параметров системы.");
			}

			if (Context.VerifyRights)
			{
				if (!ContextUser.Rights.HasAdmin)
				{
					throw LogicTrace.Err("Нет права \"Системный технолог\".");
				}
			}

			//Валидация динамических параметров (фиктивного реквизита USER_PARMS_List)
			bool hasAuthParmChanged = false;
			bool hasSysParmChanged = false;
			bool hasUniqRubric = false;
			bool hasViewProtParmChanged = false;
			bool hasUserEditAuditChanged = false;
			bool hasSaveFormatParmChanged = false;
			// Unchanged rows are skipped, so the flags reflect only rows being added, modified or
			// deleted in this save.
			foreach (USER_PARMS_Entity parm in SysParms.USER_PARMS_List.Where(e => e._State != EntityStateEnum.Unchanged))
			{
				SetDefaultVal(parm, "ISN_USER_OWNER", (long)-99, false);
				ValidateValueRequired(parm["ISN_USER_OWNER"], "Внутренний код пользователя", "Настройки (параметры) пользователя");
				ValidateValueNotChanged(parm, "ISN_USER_OWNER", "Внутренний код пользователя", "Настройки (параметры) пользователя");
				ValidateValueEnum(parm.ISN_USER_OWNER, "Внутренний код пользователя", "Настройки (параметры) пользователя", -99L);
				ValidateValueRequired(parm["PARM_NAME"], "Внутреннее наименование параметра", "Настройки (параметры) пользователя");
				ValidateValueNotChanged(parm, "PARM_NAME", "Внутреннее наименование параметра", "Настройки (параметры) пользователя");

				// Reserved names are rejected before any flag is set, so a save touching one of
				// them fails whatever rights the user has.
				if (readonlyParmNames.Contains(parm.PARM_NAME))
				{ throw LogicTrace.Err("Среди изменённых параметров присутствуют параметры, модификация которых запрещена."); }

				// Each changed row sets exactly one flag; any name outside the named groups counts
				// as a general system parameter and needs the SystemParms right below.
				if (authParmNames.Contains(parm.PARM_NAME)) { hasAuthParmChanged = true; }
				else if (parm.PARM_NAME == "UNIQ_RUBRIC_CL") { hasUniqRubric = true; }
				else if (parm.PARM_NAME == "VIEWPROT") { hasViewProtParmChanged = true; }
				else if (parm.PARM_NAME == "USER_EDIT_AUDIT") { hasUserEditAuditChanged = true; }
				else if (parm.PARM_NAME == "SAVEFORMAT") { hasSaveFormatParmChanged = true; }
				else { hasSysParmChanged = true; }
			}

			// A deleted row passes only if a row with the same name is added in the same save, as
			// when a parameter row is replaced. Example: deleted "X" plus added "X" passes, while
			// a deleted "Y" with no added "Y" throws.
			var addedNames = SysParms.USER_PARMS_List.Where(e => e._State == EntityStateEnum.Added).Select(e => e.PARM_NAME);
			if (SysParms.USER_PARMS_List.Where(e => e._State == EntityStateEnum.Deleted).Select(e => e.PARM_NAME).Any(name => !addedNames.Contains(name)))
			{
				throw LogicTrace.Err("Запрещено удалять параметры системы.");
			}

			//Validate PASS_STOP_LIST_List
			foreach (PASS_STOP_LIST_Entity parm in SysParms.PASS_STOP_LIST_List.Where(e => e._State != EntityStateEnum.Unchanged))
			{
				ValidateValueRequired(parm["CLASSIF_NAME"], "Название", "Стоп слова для паролей пользователей");
			}

			if (Context.VerifyRights)
			{
				// контроль прав для общих S_11,S_12:
				if (!ContextUser.Rights.HasTechRight(TechRight.SystemParms))
				{
					// Since & binds tighter than ||, this reads hasSysParmChanged || (!CBFunctions
					// & hasAuthParmChanged): authorization parameters need the SystemParms right
					// only when CBFunctions is false.
					if (hasSysParmChanged || !(CBFunctions) & hasAuthParmChanged)
					{
						throw LogicTrace.Err("Нет доступа к ведению справочника \"Системные параметры\".");
					}
				}


				//Контроль наследуемого параметра CB_FUNCTIONS - Права доступа к функциям СЭД на уровне системы
				if (CBFunctions)
				{
					// When CBFunctions is true, authorization parameters and the stop-word list
					// instead need rights over all users.
					if (hasAuthParmChanged || HasChanged(SysParms.PASS_STOP_LIST_List))
					{
						if (!ContextUser.Rights.HasTechRightForAllUsers)
						{
							throw LogicTrace.Err("Нет доступа к ведению справочника \"Пользователи\".");
						}
					}
				}
				// Changing UNIQ_RUBRIC_CL needs the Rubrics right, and that right must also cover
				// every element.
				if (hasUniqRubric)
				{
					if (!ContextUser.Rights.HasTechRight(TechRight.Rubrics))
					{
						throw LogicTrace.Err("Нет права редактирования справочника \"Рубрикатор\".");
					}
					if (!ContextUser.Rights.HasTechRightForAll(TechRight.Rubrics))
					{
						throw LogicTrace.Err("Нет права редактирования всех элементов справочника \"Рубрикатор\".");
					}
				}
				if (hasViewProtParmChanged)
				{
					if (!ContextUser.Rights.HasTechRight(TechRight.ViewProtSettings))
					{
						throw LogicTrace.Err("Нет права редактирования справочника \"Настройка протокола просмотра\".");
					}
				}

				if (hasUserEditAuditChanged)
				{
					if (!ContextUser.Rights.HasTechRightForAllUsers) //У пользователя нету прав на последние 2 справочника. "Системные пользователи" и "Группы"
					{
						throw LogicTrace.Err("Нет доступа к ведению справочника \"Пользователи\".");
					}
				}

				if (hasSaveFormatParmChanged)
				{
					if (!ContextUserRights.HasStreamScanRight(StreamScanRight.Adm))
					{
						throw LogicTrace.Err("Нет права \"Настройка параметров поточное сканирования\".");
					}
				}
			}

			//Validate USER_PARMS_List
			foreach (USER_PARMS_Entity parm in SysParms.USER_PARMS_List.Where(e => e._State != EntityStateEnum.Unchanged))
			{
				// This pass runs after all rights checks, so a user without rights gets the rights
				// error rather than a value error.
				switch (parm.PARM_NAME)
				{
					case "INDEXKIND":
						ValidateValueRequired(parm.PARM_VALUE, "Значение параметра INDEXKIND", "Настройки (параметры) пользователя");
						ValidateValueEnum(parm.PARM_VALUE, "Значение параметра", "Настройки (параметры) пользователя", "DBMS", "MSINDEXSERVER", "ES");
						break;
					case "INDEX_URL":
						// Only a non-deleted INDEXKIND row counts; if none exists the kind is an
						// empty string and any change to INDEX_URL is rejected, as it also is for
						// kind DBMS.
						string indexKind = SysParms.USER_PARMS_List.FirstOrDefault(e => e.PARM_NAME == "INDEXKIND" && e._State != EntityStateEnum.Deleted)?.PARM_VALUE ?? string.Empty;
						if (indexKind != "MSINDEXSERVER" && indexKind != "ES")
						{
							throw LogicTrace.Err("Среди изменённых параметров присутствуют параметры, модификация которых запрещена.");
						}
						break;
				}
			}
		}
		#endregion Обработчики промежуточных событий
	}
}
