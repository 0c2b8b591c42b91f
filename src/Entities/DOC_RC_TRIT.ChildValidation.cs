/*
 * Checks and normalizes the child lists of a document record: the transfer journal, the forwarding
 * journal, signers, addressees, executors, extra attribute rows of the record and of a rubric, and
 * the acquaintance journal. Each method walks one list of Doc, checks the row's keys against its
 * parent and sets the row's kind from the document's KIND_DOC. It then fills defaults from the
 * view context and throws AppTrace.Err at the first broken rule. Fields that must not change are
 * compared with the row of the same key in DocOrig. Ordered lists get ORDERNUM filled for new rows
 * before the loop and renumbered after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo.Utils;

namespace Briraria.Delo96.Api.Entities
{
	internal partial class DOC_RC_TRIT : Delo96ApiTRIT
	{
		#region Пересылка документа

		/// <summary>
		/// Валидация сущности "Журнал передачи документа" в рантайме
		/// </summary>
		void Validate_JOURNAL()
		{
			// Only inserted or updated journal rows are checked; unchanged and deleted rows are
			// left as they are.
			foreach (var jou in Doc.JOURNAL_List.Where(j => j.IsState(EntityStateEnum.Inserted, EntityStateEnum.Updated)))
			{
				// ISN_JOURNAL is the row's own key and ISN_DOC is the field that links it to the
				// document.
				ValidateChildKeys(Doc, jou, "Журнал передачи документа", "ISN_JOURNAL", nameof(jou.ISN_DOC));

				// Установка для документа KIND_DOC
				EntityTRIT.SetDefaultVal(jou, nameof(jou.KIND_DOC), Doc.KIND_DOC,
					Doc._State == EntityStateEnum.Updated && Doc.KIND_DOC != DocOrig.KIND_DOC);
				// Runs after SetDefaultVal, so the kind being checked is the one just defaulted
				// from the document.
				ValidateChildKindDoc(jou, nameof(jou.KIND_DOC), "Журнал передачи документа");

				// Валидация обязательного заполнения значения поля
				EntityTRIT.ValidateValueRequired(jou[nameof(jou.REC_TYPE)], "Тип записи", "Журнал передачи документа");
				// The required check comes first, so a missing REC_TYPE gives the required error;
				// a present one must be 0, 1, 2 or 3.
				EntityTRIT.ValidateValueEnum(jou.REC_TYPE, "Тип записи", "Журнал передачи документа", 0, 1, 2, 3);

				// Only new rows are defaulted to the current card of the view context; an updated
				// row with an emptied DUE_CORRESP still fails the required check below.
				if (jou._State == EntityStateEnum.Inserted && string.IsNullOrEmpty(jou.DUE_CORRESP))
					jou.DUE_CORRESP = Context.ViewContext().CURRENT_CARD;
				EntityTRIT.ValidateValueRequired(jou.DUE_CORRESP, "Картотека корреспондента", "Журнал передачи документа");
				// The referenced correspondent entry must have a nonzero CARD_FLAG.
				if (jou.CORRESP_Ref.Entity.CARD_FLAG == 0)
					throw AppTrace.Err("Значение поля \"Картотека корреспондента\" в реквизите \"Журнал передачи документа\" должно указывать на картотеку.");

				// The case number check is tied to REC_TYPE, with 2 as the only record type value
				// passed.
				EntityTRIT.ValidateValueRequiredAndExistsByKind(jou.ISN_NOMENC, "Дело", "Журнал передачи документа", true, false, jou.REC_TYPE, 2);

				EntityTRIT.ValidateValueRequired(jou.DUE_ADRESAT, "Держатель", "Журнал передачи документа");
				// For dispatch and destruction records a holder whose IS_NODE is 1 is rejected.
				if (jou.REC_TYPE == (int)JournalRecordTypeEnum.Dispatch || jou.REC_TYPE == (int)JournalRecordTypeEnum.Destruction)
				{
					if (jou.ADRESAT_Ref.Entity.IS_NODE == 1)
						throw AppTrace.Err("Значение поля \"Держатель\" в реквизите \"Журнал передачи документа\" должно указывать на подразделение.");
				}

				// Для новой записи ISN_CABINET проставляем из видового контекста
				if (jou._State == EntityStateEnum.Inserted && !jou.ISN_CABINET.HasValue)
					jou.ISN_CABINET = Context.ViewContext().CURRENT_CAB;

				// Если в базе (Doc.JOURNAL_List) есть запись с таким ISN_JOURNAL, используем её,
				// иначе - юзаем новую запись, т.п. работаем без разницы
				var origJou = DocOrig?.JOURNAL_List.FirstOrDefault(e => e.ISN_JOURNAL == jou.ISN_JOURNAL);
				// The cabinet is checked against the correspondent card only when DUE_CORRESP or
				// ISN_CABINET differs from the stored row; origJou is null when no stored row has
				// this ISN_JOURNAL.
				if (IsFieldModified(jou, origJou, nameof(jou.DUE_CORRESP), nameof(jou.ISN_CABINET)))
				{
					// An ISN_CABINET of 0 skips the check; otherwise the DEPARTMENT_DUE of the
					// cabinet's department must equal DUE_CORRESP.
					if (jou.ISN_CABINET != 0 &&
						jou.CABINET_Ref.Entity.DEPARTMENT_Ref.Entity.DEPARTMENT_DUE != jou.DUE_CORRESP)
						throw AppTrace.Err("Значение поля \"Кабинет корреспондента\" в реквизите \"Журнал передачи документа\" не соответствует значению поля \"Картотека корреспондента\"");
				}
				// REC_TYPE may not be changed on a row that has a stored counterpart.
				ValidateValueNotChanged(jou, origJou, nameof(jou.REC_TYPE), "Тип записи", "Журнал передачи документа");

				// SEND_DATE and ORIG_FLAG are both tied to REC_TYPE values 1, 2 and 3.
				EntityTRIT.ValidateValueRequiredAndExistsByKind(jou.SEND_DATE, "Дата передачи", "Журнал передачи документа", true, false, jou.REC_TYPE,
					1, 2, 3);
				EntityTRIT.ValidateValueRequiredAndExistsByKind(jou.ORIG_FLAG, "Флаг оригинала", "Журнал передачи документа", true, false, jou.REC_TYPE,
					1, 2, 3);

				// Обнуляем номер оригинала, если значние не указано в реквизите.
				if (jou._State == EntityStateEnum.Inserted && !jou.ORIGINAL_NUM.HasValue)
					jou.ORIGINAL_NUM = 0;
				
				// Tied to ORIG_FLAG: when Doc.SPECIMEN is filled the values are 1 and 2, otherwise
				// only 1. For example, with SPECIMEN empty and ORIG_FLAG 2, ORIGINAL_NUM is not
				// tied to this flag value.
				EntityTRIT.ValidateValueRequiredAndExistsByKind(jou.ORIGINAL_NUM, "Номер оригинала", "Журнал передачи документа", true, false, jou.ORIG_FLAG,
					!string.IsNullOrEmpty(Doc.SPECIMEN) ? new object[] { 1, 2 } : new object[] { 1 });

				// COPY_NAME is tied to ORIG_FLAG value 2.
				EntityTRIT.ValidateValueRequiredAndExistsByKind(jou.COPY_NAME, "Номер копии", "Журнал передачи документа", true, false, jou.ORIG_FLAG, 2);
			}
		}

		/// <summary>
		/// Валидация сущности "Журнал пересылки документа" в рантайме
		/// </summary>
		void Validate_FORWARD()
		{
			// Same state filter as the transfer journal, but with fewer rules.
			foreach (var frw in Doc.FORWARD_List.Where(f => f.IsState(EntityStateEnum.Inserted, EntityStateEnum.Updated)))
			{
				ValidateChildKeys(Doc, frw, "Журнал пересылки документа", "ISN_FORWARD", nameof(frw.ISN_DOC));

				// Установка для документа KIND_DOC
				EntityTRIT.SetDefaultVal(frw, nameof(frw.KIND_DOC), Doc.KIND_DOC,
					Doc._State == EntityStateEnum.Updated && Doc.KIND_DOC != DocOrig.KIND_DOC);
				ValidateChildKindDoc(frw, nameof(frw.KIND_DOC), "Журнал пересылки документа");

				// New forwarding rows take the current card of the view context, just as journal
				// rows do.
				if (frw._State == EntityStateEnum.Inserted && string.IsNullOrEmpty(frw.DUE_CORRESP))
					frw.DUE_CORRESP = Context.ViewContext().CURRENT_CARD;
				EntityTRIT.ValidateValueRequired(frw.DUE_CORRESP, "Картотека корреспондента", "Журнал пересылки документа");
				if (frw.CORRESP_Ref.Entity.CARD_FLAG == 0)
					throw AppTrace.Err("Значение поля \"Картотека корреспондента\" в реквизите \"Журнал пересылки документа\" должно указывать на картотеку.");

				// The recipient only has to be filled; no reference check is made.
				EntityTRIT.ValidateValueRequired(frw.DUE_ADRESAT, "Кому переслано", "Журнал пересылки документа");
			}
		}

		#endregion

		#region Подписант, Адресат и Исполнитель

		/// <summary>
		/// Валидация сущности "Подписал" в рантайме
		/// </summary>
		void Validate_DOC_SIGN()
		{
			// Checks the signer list as a whole against the document kind, with KIND_DOC.OUT as
			// the only kind passed.
			ValidateChildRequiredAndExistsByKind(Doc.DOC_SIGN_List, "Подписал", false, KIND_DOC.OUT);

			// Вызов корректировки Ordernum новых записей, всеголдасно, сделает за нас работу.
			EntityTRIT.AdjustOrdernumNull(Doc.DOC_SIGN_List, "ORDERNUM");
			// Every signer row is visited whatever its state, unlike the journal loops.
			foreach (var item in Doc.DOC_SIGN_List)
			{
				ValidateChildKeys(Doc, item, "Подписал", "ISN_DOC_SIGN", nameof(item.ISN_DOC));

				// Установка для документа KIND_DOC
				EntityTRIT.SetDefaultVal(item, nameof(item.KIND_DOC), Doc.KIND_DOC,
					Doc._State == EntityStateEnum.Updated && Doc.KIND_DOC != DocOrig.KIND_DOC);
				ValidateChildKindDoc(item, nameof(item.KIND_DOC), "Подписал");

				EntityTRIT.ValidateValueRequired(item.DUE_PERSON, "Подписавший", "Подписал");
				// A signer whose IS_NODE is 0 is rejected.
				if (item.PERSON_Ref.Entity.IS_NODE == 0)
					throw AppTrace.Err("Значение поля \"Подписавший\" в реквизите \"Подписал\" не может указывать на подразделение.");
			}
			// Вызов корректировки Ordernum до 1.
			EntityTRIT.AdjustOrdernum1(Doc.DOC_SIGN_List, "ORDERNUM");
		}

		/// <summary>
		/// Валидация сузности "Кому" в рантайме
		/// </summary>
		void Validate_DOC_WHO()
		{
			// The addressee list is checked against kinds INP and LET.
			ValidateChildRequiredAndExistsByKind(Doc.DOC_WHO_List, "Кому", false, KIND_DOC.INP, KIND_DOC.LET);

			// New rows get ORDERNUM before the loop, and AdjustOrdernum1 renumbers the list after
			// it.
			EntityTRIT.AdjustOrdernumNull(Doc.DOC_WHO_List, "ORDERNUM");
			foreach (var item in Doc.DOC_WHO_List)
			{
				ValidateChildKeys(Doc, item, "Кому", "ISN_DOC_WHO", nameof(item.ISN_DOC));

				// Установка для документа KIND_DOC
				EntityTRIT.SetDefaultVal(item, nameof(item.KIND_DOC), Doc.KIND_DOC,
					Doc._State == EntityStateEnum.Updated && Doc.KIND_DOC != DocOrig.KIND_DOC);
				ValidateChildKindDoc(item, nameof(item.KIND_DOC), "Кому");

				// Only presence is checked; the addressee is not resolved through a reference.
				EntityTRIT.ValidateValueRequired(item.DUE_PERSON, "Адресат", "Кому");
			}
			EntityTRIT.AdjustOrdernum1(Doc.DOC_WHO_List, "ORDERNUM");
		}

		/// <summary>
		/// Валидация сущности "Исполнитель" в рантайме
		/// </summary>
		void Validate_DOC_EXE()
		{
			// The executor list is checked against KIND_DOC.OUT only.
			ValidateChildRequiredAndExistsByKind(Doc.DOC_EXE_List, "Исполнитель", false, KIND_DOC.OUT);

			// Вызов корректировки Ordernum новых записей, всеголдасно, сделает за нас работу.
			EntityTRIT.AdjustOrdernumNull(Doc.DOC_EXE_List, "ORDERNUM");
			foreach (var item in Doc.DOC_EXE_List.Where(exe => exe.IsState(EntityStateEnum.Inserted, EntityStateEnum.Updated)))
			{
				ValidateChildKeys(Doc, item, "Исполнитель", "ISN_DOC_EXE", nameof(item.ISN_DOC));

				// Установка для документа KIND_DOC
				EntityTRIT.SetDefaultVal(item, nameof(item.KIND_DOC), Doc.KIND_DOC,
					Doc._State == EntityStateEnum.Updated && Doc.KIND_DOC != DocOrig.KIND_DOC);
				ValidateChildKindDoc(item, nameof(item.KIND_DOC), "Исполнитель");

				// For an updated row, the stored row with the same ISN_DOC_EXE is looked up in
				// DocOrig and its DUE_PERSON must match the new one.
				if (item._State == EntityStateEnum.Updated &&
				    DocOrig.DOC_EXE_List.SingleOrDefault(e => e.ISN_DOC_EXE == item.ISN_DOC_EXE).DUE_PERSON !=
				    item.DUE_PERSON)
					throw AppTrace.Err("Значение поля \"Должностное лицо\" в реквизите \"Исполнитель\" нельзя изменять.");

				EntityTRIT.ValidateValueRequired(item.DUE_PERSON, "Должностное лицо", "Исполнитель");
				// The reference must resolve; a null entity means DUE_PERSON points to nothing in
				// the department directory.
				var departmentEntity = item.PERSON_Ref.Entity;
				if (departmentEntity == null)
					throw AppTrace.Err(
						"Значение поля \"Должностное лицо\" в реквизите \"Исполнитель\" должно быть ссылкой на справочник \"Подразделения\".");
			}
			// Вызов корректировки Ordernum до 1.
			EntityTRIT.AdjustOrdernum1(Doc.DOC_EXE_List, "ORDERNUM");
		}

		#endregion

		#region Дополнительные реквизиты

		/// <summary>
		/// Валидация сущности "Дополнительные реквизиты" в рантайме
		/// </summary>
		void Validate_AR_RC_VALUE()
		{
			// Доп. реквизиты РК можно добавлять, но нельзя удалять.
			if (Doc.AR_RC_VALUE_List.Count > 1)
				throw AppTrace.Err("Раздел дополнительных реквизитов РК не может иметь больше одной записи.");

			// The count check above allows at most one row here.
			foreach (var arrc in Doc.AR_RC_VALUE_List)
			{
				// No own key name is passed; the row links to the document through ISN_RC.
				ValidateChildKeys(Doc, arrc, "Дополнительные реквизиты РК", null, "ISN_RC");

				// Установка для документа KIND_DOC
				EntityTRIT.SetDefaultVal(arrc, nameof(arrc.RC_KIND), (int) Doc.KIND_DOC,
					Doc._State == EntityStateEnum.Updated && Doc.KIND_DOC != DocOrig.KIND_DOC);
				// The kind field of this row is RC_KIND, defaulted from the document kind cast to
				// int.
				ValidateChildKindDoc(arrc, nameof(arrc.RC_KIND), "Дополнительные реквизиты РК");

				// A deleted row is refused only after its keys and kind are processed.
				if (arrc._State == EntityStateEnum.Deleted)
					throw AppTrace.Err("Удаление записи с данными дополнительных реквизитов РК не допустимо.");

				// When an updated document changes DUE_DOCGROUP, values are cleared from fields
				// that DocGroup does not describe. For example, a field kept only by a previous
				// group is set to null, while ISN_RC, REAL_ISN_RC and RC_KIND are kept. Names are
				// compared in upper case.
				if (Doc._State == EntityStateEnum.Updated &&
					IsFieldModified(Doc, DocOrig, nameof(Doc.DUE_DOCGROUP)))
				{
					// очистка значений при смене группы
					var validFieldNames = new List<string> { "ISN_RC", "REAL_ISN_RC", "RC_KIND" };
					foreach (var descript in DocGroup.AR_DOCGROUP_List)
						validFieldNames.Add(descript.AR_DESCRIPT_Ref.Entity.API_NAME.ToUpper());

					foreach (var key in arrc.GetAttributesDictKeys(false))
						if (arrc[key] != null && !validFieldNames.Contains(key.ToUpper()))
							arrc.SetVal(key, null);
				}
			}
		}
		#endregion

		#region Рубрики документа, Ознакомление с документом

		/// <summary>
		/// Валидация сущности "Дополнительные реквизиты" в рантайме
		/// </summary>
		void Validate_AR_RUBRIC_VALUE(REF_RUBRIC_Entity rub)
		{
			// Доп. реквизиты мы можем добавлять, но уже нельзя удалять.
			if (rub.AR_RUBRIC_VALUE_List.Count > 1)
				throw AppTrace.Err("Раздел дополнительных реквизитов рубрики не может иметь больше одной записи.");

			// The same single-row and no-delete rules apply to the extra attributes of the given
			// rubric, with ISN_REF_RUBRIC as the link to it.
			foreach (var arrub in rub.AR_RUBRIC_VALUE_List)
			{
				ValidateChildKeys(rub, arrub, "Дополнительные реквизиты рубрик", null, "ISN_REF_RUBRIC");

				// A deleted row is rejected after its keys have been checked.
				if (arrub._State == EntityStateEnum.Deleted)
					throw AppTrace.Err("Удаление записи с данными дополнительных реквизитов рубрики не допустимо.");
			}
		}

		/// <summary>
		/// Валидация сузности "Журнал ознакомления с документом" в рантайме
		/// </summary>
		void Validate_ACQUAINTANCE()
		{
			// Вызов корректировки Ordernum новых записей, всеголдасно, сделает за нас работу.
			EntityTRIT.AdjustOrdernumNull(Doc.ACQUAINTANCE_List, "ORDERNUM");
			// Only inserted and updated acquaintance rows are checked, but all rows are renumbered
			// before and after.
			foreach (var item in Doc.ACQUAINTANCE_List.Where(acq => acq.IsState(EntityStateEnum.Inserted, EntityStateEnum.Updated)))
			{
				ValidateChildKeys(Doc, item, "Журнал ознакомления с документом", "ISN_ACQUAINTANCE", nameof(item.ISN_DOC));

				// Установка для документа KIND_DOC
				EntityTRIT.SetDefaultVal(item, nameof(item.KIND_DOC), Doc.KIND_DOC,
					Doc._State == EntityStateEnum.Updated && Doc.KIND_DOC != DocOrig.KIND_DOC);
				ValidateChildKindDoc(item, nameof(item.KIND_DOC), "Журнал ознакомления с документом");

				// DUE_ADRESAT of an updated row must match the stored row with the same
				// ISN_ACQUAINTANCE.
				if (item._State == EntityStateEnum.Updated &&
					DocOrig.ACQUAINTANCE_List.SingleOrDefault(e => e.ISN_ACQUAINTANCE == item.ISN_ACQUAINTANCE).DUE_ADRESAT != item.DUE_ADRESAT)
					throw AppTrace.Err("Значение поля \"Ознакомлен\" в реквизите \"Журнал ознакомления с документом\" нельзя изменять.");

				EntityTRIT.ValidateValueRequired(item.DUE_ADRESAT, "Ознакомлен", "Журнал ознакомления с документом");
				// The reference is resolved once and used for both checks below.
				var departmentEntity = item.ADRESAT_REF.Entity;
				if (departmentEntity == null)
					throw AppTrace.Err("Значение поля \"Ознакомлен\" в реквизите \"Журнал ознакомления с документом\" должно быть ссылкой на справочник \"Подразделения\".");
				// An entry whose IS_NODE is 0 is rejected.
				if (departmentEntity.IS_NODE == 0)
					throw AppTrace.Err("Значение поля \"Ознакомлен\" в реквизите \"Журнал ознакомления с документом\" не может указывать на подразделение.");

				// Делим на минимальный интервал - минуту.
				if (item.SEND_DATE != null)
					item.SEND_DATE = DbDateTime.TruncateToMin(item.SEND_DATE.Value);
			}
			// Вызов корректировки Ordernum до 1.
			EntityTRIT.AdjustOrdernum1(Doc.ACQUAINTANCE_List, "ORDERNUM");
		}

		#endregion
	}
}
