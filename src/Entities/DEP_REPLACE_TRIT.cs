/*
 * Checks a replacement record before it is saved. It runs rights checks when the context asks for
 * them and keeps DUE and HISTORY fixed. It then requires either a full start/end/reason set or a
 * record that is empty apart from its key. Clearing a modified record that had a substitute adds
 * the past period to the front of HISTORY, capped at HISTORY_MAX_LENGTH characters.
 */
using System;
using System.Text;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities;

class DEP_REPLACE_TRIT : Delo96ApiTRIT {
	/// <summary>
	/// Upper bound on HISTORY length in characters; both the copied older history and the final
	/// string are cut to fit it.
	/// </summary>
	const int HISTORY_MAX_LENGTH = 2000;

	public DEP_REPLACE_TRIT(DEP_REPLACE_Entity entity, DEP_REPLACE_Entity original) 
		: base(entity, original) {
	}

	DEP_REPLACE_Entity Replace { get => (DEP_REPLACE_Entity)Entity; }
	DEP_REPLACE_Entity ReplaceOrig { get => (DEP_REPLACE_Entity)Original; }

	public override void BeforeSave() {
		base.BeforeSave();

		if (Context.VerifyRights) {
			VerifyRights();
		}

		// DUE
		ValidateValueRequired(Entity["DUE"], "Внутренний код DUE подразделения", "Отсутствие и замещение ДЛ");
		// DUE and HISTORY cannot be changed by a client; HISTORY is written only by the logging
		// step below.
		ValidateValueNotChanged(Entity, "DUE", "Внутренний код DUE подразделения", "Отсутствие и замещение ДЛ");
		ValidateValueNotChanged(Entity, "HISTORY", "История замещений", "Отсутствие и замещение ДЛ");

		//START_DATE END_DATE REASON
		if (Entity["START_DATE"] != null || Entity["END_DATE"] != null || (Entity["REASON"] != null && !string.IsNullOrEmpty(Replace.REASON))) {
			// START_DATE END_DATE REASON
			ValidateValueRequired(Entity["START_DATE"], "Дата с", "Отсутствие и замещение ДЛ");
			ValidateValueRequired(Entity["END_DATE"], "Дата по", "Отсутствие и замещение ДЛ");
			ValidateValueRequired(Entity["REASON"], "Причина", "Отсутствие и замещение ДЛ");
			if (Replace.START_DATE.Value > Replace.END_DATE.Value) {
				throw AppTrace.Err($"Начальная дата замены ДЛ больше конечной.");
			}

			// DUE_REPLACE
			if (Entity["DUE_REPLACE"] != null && !string.IsNullOrEmpty(Replace.DUE_REPLACE)) {
				if (Replace.REPLACE_Ref.Entity == null) {
					throw AppTrace.Err($"ДЛ замены не существует.");
				}
			}
		} else {
			// All non-key properties must be empty if START_DATE and END_DATE and REASON are empty
			ValidateValueIsEmpty(Entity["START_DATE"], "Дата с", "Отсутствие и замещение ДЛ");
			ValidateValueIsEmpty(Entity["END_DATE"], "Дата по", "Отсутствие и замещение ДЛ");
			ValidateValueIsEmpty(Entity["REASON"], "Причина", "Отсутствие и замещение ДЛ");
			ValidateValueIsEmpty(Entity["DUE_REPLACE"], "Внутренний код DUE ДЛ замены", "Отсутствие и замещение ДЛ");

			// История
			if (Replace._State == EntityStateEnum.Modified) {
				if (!string.IsNullOrEmpty(ReplaceOrig.DUE_REPLACE)) {
					if (ReplaceOrig.START_DATE.HasValue) {
						var today = DateTime.Today;
						if (today > ReplaceOrig.START_DATE.Value) {
							var replace = ReplaceOrig.REPLACE_Ref.Entity;
							var hist = new StringBuilder(HISTORY_MAX_LENGTH + 1);
							if (!string.IsNullOrEmpty(replace.SURNAME)) {
								hist.Append(replace.SURNAME);
							}
							hist
								.Append(" с ")
								.Append(ReplaceOrig.START_DATE.Value.ToString("dd/MM/yyyy"))
								.Append(" по ")
								.Append((ReplaceOrig.END_DATE.HasValue && today > ReplaceOrig.END_DATE.Value ? ReplaceOrig.END_DATE.Value : today).ToString("dd/MM/yyyy"));
							if (!string.IsNullOrEmpty(ReplaceOrig.REASON)) {
								hist.Append("(").Append(ReplaceOrig.REASON).Append(")");
							}
							if (!string.IsNullOrEmpty(ReplaceOrig.HISTORY)) {
								// Room left for older history after the new segment and one
								// separating space; e.g. a 40-character segment and 3000
								// characters of old history keep 1959, giving exactly 2000.
								var len = Math.Min(ReplaceOrig.HISTORY.Length, HISTORY_MAX_LENGTH - 1 - hist.Length);
								hist.Append(" ").Append(ReplaceOrig.HISTORY, 0, len);
							}
							// Covers a new segment that alone exceeds the cap.
							Replace.HISTORY = hist.Length > HISTORY_MAX_LENGTH ? hist.ToString(0, HISTORY_MAX_LENGTH) : hist.ToString();
						}
					}
				}
			}
		}
	}

	void VerifyRights() {
		if (!ContextUser.Rights.HasAdmin)
			throw LogicTrace.Err("Нет права \"Системный технолог\".");
		if (!ContextUser.Rights.HasTechRight(TechRight.Departments))
			throw LogicTrace.Err($"Нет права редактирования справочника \"{"Подразделения"}\".");
		// A new record has no original, so its own DUE is checked; otherwise the stored DUE is
		// used.
		var due = Replace._State == EntityStateEnum.Created
			? (string)Entity["DUE"]
			: ReplaceOrig.DUE;
		if (!ContextUser.Rights.HasTechRightFor(TechRight.Departments, due))
			throw LogicTrace.Err($"Нет права редактирования данного элемента справочника \"{"Подразделения"}\".");
		// The substitute's department must also be editable by the user.
		if (Entity.TryGetValue("DUE_REPLACE", out object s) && s is string tech && !string.IsNullOrEmpty(tech) && !ContextUser.Rights.HasTechRightFor(TechRight.Departments, tech))
			throw LogicTrace.Err($"Нет права редактирования элемента справочника \"{"Подразделения"}\", используемого в качестве замены.");
	}


}
