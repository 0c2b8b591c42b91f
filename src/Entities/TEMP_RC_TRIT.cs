using System;
using System.Linq;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// The <see cref="BrirariaEntity"/> methods processor.
	/// </summary>
	/// <seealso cref="Briraria.Delo.Common.Core.BaseEntity" />
	public class TEMP_RC_TRIT : Delo96ApiTRIT
	{
		/// <summary>Временная РК</summary>
		private TEMP_RC_Entity TEMP_RC
		{
			get { return (TEMP_RC_Entity)Entity; }
		}

		#region -----------------------------  Конструкторы  --------------------------------
		/// <summary>
		/// Инициализирует новый экземпляр класса.
		/// </summary>
		/// <param name="entity">Экземпляр объекта, записи базы данных, сформированный по словарю данных.</param>
		/// <param name="original">Сохраняемый объект, состояние которого на момент загрузки из БД</param>
		public TEMP_RC_TRIT(TEMP_RC_Entity entity, TEMP_RC_Entity original)
			: base(entity, original) { }
		#endregion Конструкторы

		//-------------------------------------------------------------------------------------
		#region Публичные методы
		/// <summary>
		/// Обработка события перед сохранением данных.
		/// </summary>
		public override void BeforeSave()
		{
			base.BeforeSave();

			// Only new cards get a session code, and only when the given one is missing or not
			// positive. Modified cards keep theirs and must already pass the check below.
			if (TEMP_RC.IsState(EntityStateEnum.Added))
			{
				if (!TEMP_RC.ISL_SID.HasValue || TEMP_RC.ISL_SID.Value <= 0)
					TEMP_RC.ISL_SID = WorkContext.Current.ISL_SID; //sic!
			}
			if (TEMP_RC.IsState(EntityStateEnum.Added, EntityStateEnum.Modified))
			{
				ValidateValueRequired(TEMP_RC.ISL_SID, "Код сессии", "Временная РК", 0L);
			}
			// Runs after the session code is set, so file checks see the final card state.
			Validate_REF_FILE();
		}

		/// <summary>
		/// Сохранение сущности в базе данных.
		/// </summary>
		public override void Save()
		{
			base.Save();

			// File contents are written after the base save, once the rows exist; signature
			// contents are written for each file too.
			foreach (REF_FILE_Entity rf in TEMP_RC.REF_FILE_List)
			{
				RefFileHelper.WriteContents(rf);
				foreach (REF_FILE_EDS_Entity rfeds in rf.REF_FILE_EDS_List)
				{
					RefFileHelper.WriteContents(rfeds);
				}
			}
		}

		/// <summary>
		/// Обработка события завершения транзакции коммита
		/// </summary>
		public override EventHandler AfterCommit
		{
			get
			{
				// Files are deleted only after commit, so a rollback keeps them. When the whole
				// card is deleted every file is removed except ones added in this same save.
				return RefFileHelper.GetDeleteOnCommit(
									TEMP_RC.REF_FILE_List.Where(
										rf => rf._State == EntityStateEnum.Deleted || (TEMP_RC._State == EntityStateEnum.Deleted && rf._State != EntityStateEnum.Added)));
			}
		}

		/// <summary>
		/// Ключ порядка обработки.
		/// </summary>
		public override string OrderKey
		{
			// "zzz" sorts this processor after the others in the same save.
			get { return "zzz"; }
		}
		#endregion Публичные методы

		//-------------------------------------------------------------------------------------
		#region Закрытые методы, свойства, переменные
		private void Validate_REF_FILE()
		{
			//Удалять физический файл при состоии записи РК "Удалена" запрещено в связи с тем, что в данный момент физ. файл
			//может блокироваться процессом Обработки документов, который производит шифрование в данный момент либо
			//получение из БД файла, который должен быть зашифрован.
			foreach (var rf in TEMP_RC.REF_FILE_List)
			{
				//установим прежние значения полей:
				if (!rf.IsState(EntityStateEnum.Unchanged))
				{
					//ВИД ДОКУМЕНТА: временная РК (701)
					rf.KIND_DOC = KIND_DOC.TEMP_RC;
				}

				// Keys are checked for every file, deleted ones included, before the
				// state-dependent checks.
				ValidateChildKeys(TEMP_RC, rf, "Файлы", "ISN_REF_FILE", "ISN_REF_DOC");

				if (!rf.IsState(EntityStateEnum.Deleted))
				{
					// The original file is matched by ISN_REF_FILE; a new card or file gets null.
					RefFileHelper.Validate_REF_FILE_Common(rf, Original != null ? ((TEMP_RC_Entity)Original).REF_FILE_List.FirstOrDefault(e => e.ISN_REF_FILE == rf.ISN_REF_FILE) : null);

					if (rf.IsState(EntityStateEnum.Added, EntityStateEnum.Modified))
					{
						ValidateValueRequired(rf.NAME, "Название файла", "Файлы");
						ValidateValueRequired(rf.DESCRIPTION, "Описание", "Файлы");

						// Temporary card files must have no category; any non-empty value fails.
						if (!string.IsNullOrEmpty(rf.CATEGORY))
						{
							throw AppTrace.Err(
								"Не допустимое значение поля \"Категория\" в реквизите \"Файлы\"."); //Не конкретизировано, какое значение неверно
						}

						//Заблокировать для редактирования
						if (rf.LOCK_FLAG == 0)
						{
							rf.SetVal("ISN_USER_LOCK", null);
							rf.LOCK_DATE = null;
						}
						else if (rf.IsState(EntityStateEnum.Added) || rf.IsDirty(REF_FILE_Entity.Names.LOCK_FLAG))
						{
							rf.SetVal("ISN_USER_LOCK", ContextUser.ISN_LCLASSIF); //sic!
							rf.LOCK_DATE = DbDateTime.Now; //sic!
						}

						//Запретить удаление файла
						if (rf.DONTDEL_FLAG == 0)
						{
							rf.SetVal("ISN_USER_DONTDEL", null);
						}
						else
						{
							rf.SetVal("ISN_USER_DONTDEL", Context.User().ISN_LCLASSIF);
						}

						//СКРЫТЫЙ
						if (rf.IsDirty(REF_FILE_Entity.Names.IS_HIDDEN))
						{
							if (rf.IS_HIDDEN != null)
							{
								throw AppTrace.Err(
									"Не допустимое значение поля \"Скрытый\" в реквизите \"Файлы\"."); //Не конкретизировано, какое значение неверно
							}
						}

						//ПРИМЕНЯТЬ ЭП
						if (rf.IsDirty(REF_FILE_Entity.Names.APPLY_EDS))
						{
							if (rf.APPLY_EDS != null)
							{
								throw AppTrace.Err(
									"Не допустимое значение поля \"Применять ЭП\" в реквизите \"Файлы\"."); //Не конкретизировано, какое значение неверно
							}
						}

						//РАССЫЛАТЬ
						if (rf.IsDirty(REF_FILE_Entity.Names.SEND_ENABLED))
						{
							if (rf.SEND_ENABLED != null)
							{
								throw AppTrace.Err(
									"Не допустимое значение поля \"Рассылать\" в реквизите \"Файлы\"."); //Не конкретизировано, какое значение неверно
							}
						}
					}

					foreach (REF_FILE_EDS_Entity ds in rf.REF_FILE_EDS_List)
					{
						ValidateChildKeys(rf, ds, "ЭП Файла", "ISN_REF_FILE_EDS", "ISN_REF_FILE");
					}
				}
			}
		}
		#endregion Закрытые методы, свойства, переменные
	}
}
