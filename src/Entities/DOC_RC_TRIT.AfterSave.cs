/*
 * Runs after a registration card is saved. It calls the base step and, when CBFunctions is set,
 * writes export data. For a card that is not deleted and whose rubric attributes include the SSTU
 * status, it walks the live rubrics. Where tracked SSTU fields changed, it records a
 * decision-history snapshot. For outgoing cards, it copies status, actions and organization into
 * related rubric values and saves each changed one with its own snapshot. It then re-saves each
 * affected document once. AfterCommit deletes removed files, and EntitiesForSave queues rubric
 * values last.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo.Entities;
using Briraria.Delo96.Api.Entities.Helpers;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Справочник "Регистрационно-контрольная карточка"
	/// </summary>
	internal partial class DOC_RC_TRIT : Delo96ApiTRIT
	{
		/// <summary>
		/// Flag values are powers of two so they combine, for example Citizen | Inner gives 5.
		/// </summary>
		[Flags]
		private enum Addressee
		{
			None = 0,
			/// <summary>
			/// Адресаты-граждане
			/// </summary>
			Citizen = 1,
			/// <summary>
			/// Внешние адресаты - источники
			/// </summary>
			Outer = 2,
			/// <summary>
			/// Внутренние адресаты - получатели
			/// </summary>
			Inner = 4

		}

		public override void AfterSave()
		{
			base.AfterSave();

			// начало записи в экспортные данные случая
			if (CBFunctions)
				SaveExportdata();

			if (Doc._State != EntityStateEnum.Deleted && RubricArNames.Contains("BRIRARIA_SSTU_STATUS"))
			{
				// Both flags stay null until the first rubric with a live value, then keep that
				// computed answer for the rest of the loop.
				bool? b5811 = null;
				bool? sendSstuReply = null;
				// Collects (document, kind) pairs so a document touched by several rubrics is
				// re-saved only once, after the loop.
				var ProjectsSaved = new HashSet<(long doc, int kindDoc)>();
				foreach (REF_RUBRIC_Entity rub in Doc.REF_RUBRIC_List.Where(e => e._State != EntityStateEnum.Deleted))
				{
					// Only the first value that is neither deleted nor undefined counts, and a
					// rubric without one is skipped entirely.
					var rubValue = rub.AR_RUBRIC_VALUE_List.FirstOrDefault(e => e._State != EntityStateEnum.Deleted && e._State != EntityStateEnum.Undefined);
					if (rubValue != null)
					{
						// A newly added rubric has no original, so oldRubValue stays null and
						// IsFieldModified compares against null.
						var oldRub = rub._State == EntityStateEnum.Added ? null : DocOrig.REF_RUBRIC_List.Where(e => e.ISN_REF_RUBRIC == rub.ISN_REF_RUBRIC).FirstOrDefault();
						var oldRubValue = oldRub?.AR_RUBRIC_VALUE_List?.FirstOrDefault();
						// b5811 is true only when every name in SstuNeededArNames is present in
						// RubricArNames.
						b5811 ??= SstuHelper.SstuNeededArNames.All(a => RubricArNames.Contains(a));
						if (b5811.Value && (rubValue._State == EntityStateEnum.Added || IsFieldModified(rubValue, oldRubValue, SstuHelper.SstuArNames)))
						{
							var decisionHist = SstuHelper.GetSstuShot(rub, rubValue);
							if (decisionHist._State != EntityStateEnum.Undefined)
							{
								decisionHist.UPD_WHO = ContextUser.ISN_LCLASSIF;
								// The command name joins the entity type name with "$Added" or
								// "$Modified", matching the snapshot's state.
								WorkContext.Current.Head.Execute($"{nameof(SSTU_DECISION_HISTORY_Entity)}${(decisionHist._State == EntityStateEnum.Added ? "Added" : "Modified")}", CommandArgsFromEntity(decisionHist));
							}
						}
						// Propagation to related rubrics applies only to outgoing cards whose
						// attributes include the actions field.
						sendSstuReply ??= Doc.KIND_DOC == KIND_DOC.OUT && RubricArNames.Contains("BRIRARIA_SSTU_ACTIONS");
						if (sendSstuReply.Value && !string.IsNullOrEmpty((string)rubValue["BRIRARIA_SSTU_STATUS"]))
						{
							if (rubValue._State == EntityStateEnum.Added || IsFieldModified(rubValue, oldRubValue, SstuHelper.SstuArNames))
							{
								var fill = "REF_RUBRIC_for_Sstu";
								var created = new List<EntityBase>();
								// The fill runs with this card's ISN and the rubric's DUE, and
								// DfaFillHelper gathers the returned rubrics into created.
								WorkContext.Current.Head.Fill(fill, new DfaFillHelper(created, typeof(REF_RUBRIC_Entity), fill).TakeResult, Doc.ISN_DOC, rub.DUE_RUBRIC);
								foreach (REF_RUBRIC_Entity relRub in created.OfType<REF_RUBRIC_Entity>())
								{
									AR_RUBRIC_VALUE_Entity relRubValue = null;
									AR_RUBRIC_VALUE_Entity relRubValueOrig = null;
									var rfRef = relRub.DOC_Ref;
									// A fresh reload from the database; when nothing exists yet, a
									// new value bound to the related rubric is built instead.
									relRubValue = EntityHelper.Load<AR_RUBRIC_VALUE_Entity>(new AR_RUBRIC_VALUE_Ref(relRub.ISN_REF_RUBRIC), LoadOptions.Reload);
									if (relRubValue == null)
									{
										relRubValue = new AR_RUBRIC_VALUE_Entity() { ISN_REF_RUBRIC = relRub.ISN_REF_RUBRIC };
									}
									else
									{
										// Чтобы HasChanged лучше работал, т.к. иначе будут проблемы с происходящим вокруг Numeric, Date и прочими, где null != 0 и в базе все равно это одно и то же.
										relRubValue._State = EntityStateEnum.Undefined;
										relRubValueOrig = (AR_RUBRIC_VALUE_Entity)relRubValue.Clone();
									}
									object val = null;

									var noReplyStatus = "Оставлено без ответа автору";

									// Stamps the current time only when the source turns to the
									// no-reply status, the target does not already hold it, and
									// the target has the no-reply attribute.
									if (noReplyStatus.Equals(rubValue["BRIRARIA_SSTU_STATUS"]) &&
										!noReplyStatus.Equals(relRubValue["BRIRARIA_SSTU_STATUS"]) &&
										relRubValue.TryGetValue("BRIRARIA_SSTU_NO_REPLY", out val))
										relRubValue.SetVal("BRIRARIA_SSTU_NO_REPLY", DbDateTime.Now);

									val = null;
									if (rubValue.TryGetValue("BRIRARIA_SSTU_ACTIONS", out val))
										relRubValue.SetVal("BRIRARIA_SSTU_ACTIONS", val);

									val = null;
									if (rubValue.TryGetValue("BRIRARIA_SSTU_ORGANIZ", out val))
										relRubValue.SetVal("BRIRARIA_SSTU_ORGANIZ", val);

									val = null;
									// The link is overwritten with this card's ISN only when the
									// target already carries the link attribute.
									if (relRubValue.TryGetValue("BRIRARIA_SSTU_LINK", out val))
										relRubValue.SetVal("BRIRARIA_SSTU_LINK", Doc.ISN_DOC.ToString());

									val = null;
									if (rubValue.TryGetValue("BRIRARIA_SSTU_STATUS", out val))
										relRubValue.SetVal("BRIRARIA_SSTU_STATUS", val);

									// The helpers get the clone as baseline, which is null for a
									// newly built value.
									SstuHelper.AdjustSstuLink(relRubValue, relRubValueOrig);
									SstuHelper.AdjustSstuRequisites(relRubValue, relRubValueOrig);
									SstuHelper.AdjustSstuNeedReport(relRubValue, relRubValueOrig);

									// Only values that end up added or modified are saved, get a
									// snapshot and mark their document for re-save.
									if (relRubValue.IsState(EntityStateEnum.Added, EntityStateEnum.Modified))
									{
										WorkContext.Current.Head.Execute($"{nameof(AR_RUBRIC_VALUE_Entity)}${(relRubValue._State == EntityStateEnum.Added ? "Added" : "Modified")}", CommandArgsFromEntity(relRubValue));

										var decisionHist = SstuHelper.GetSstuShot(relRub, relRubValue);
										if (decisionHist._State != EntityStateEnum.Undefined)
										{
											decisionHist.UPD_WHO = ContextUser.ISN_LCLASSIF;
											WorkContext.Current.Head.Execute($"{nameof(SSTU_DECISION_HISTORY_Entity)}${(decisionHist._State == EntityStateEnum.Added ? "Added" : "Modified")}", CommandArgsFromEntity(decisionHist));
										}
										ProjectsSaved.Add((rfRef.ISN_DOC, (int)((REF_RUBRIC_Entity)relRub).KIND_DOC));
									}
								}
							}
						}
					}
				}

				foreach (var doc in ProjectsSaved)
				{
					// Each collected document is re-saved with the current card and cabinet from
					// the view context.
					WorkContext.Current.Head.Execute("rc_save", doc.doc, doc.kindDoc, Context.ViewContext().CURRENT_CARD, Context.ViewContext().CURRENT_CAB, null);
				}

			}
		}
		/// <summary>
		/// Files are deleted on commit when their link is marked deleted, or, if the whole card is
		/// deleted, for every link not added in this save.
		/// </summary>
		public override EventHandler AfterCommit => RefFileHelper.GetDeleteOnCommit(Doc.REF_FILE_List.Where(rf => rf._State == EntityStateEnum.Deleted || (Doc._State == EntityStateEnum.Deleted && rf._State != EntityStateEnum.Added)));

		/// <summary>
		/// Дополняет помещение карточки в определённые папки на основе данных правила.
		/// </summary>
		/// <param name="rule">Правило.</param>
		void ApplyPutCabRule(DOC_DEFAULT_VALUE_Helper rule)
		{
			// Folders are added only when a current cabinet is set, and the rule flags pick folder
			// 2, folder 6 or both.
			if (Helper.ViewContext.CURRENT_CAB != 0)
			{
				if (rule.FOLDER2_DEST_W)
					Helper.PutCab(2);
				if (rule.FOLDER6_DEST_W)
					Helper.PutCab(6);
			}
		}

		/// <summary>
		/// Drops SEV_REPORT entities, then yields everything else in its original order before all
		/// rubric values.
		/// </summary>
		protected override IEnumerable<EntityBase> EntitiesForSave(EntityBase entity)
		{
			var entities = base.EntitiesForSave(entity)
				.Where(e => e is not SEV_REPORT_Entity);
			// Ставим AR_RUBRIC_VALUE_Entity для всех REF_RUBRIC_Entity в конец очереди сохранения,
			// Поскольку сохранение AR_RUBRIC_VALUE_Entity может приводить к перезачитыванию REF_RUBRIC_Entity из базы,
			// что может затереть с таким трудом заполненные доп. атрибуты.
			foreach (var e in entities)
			{
				if (e is not AR_RUBRIC_VALUE_Entity)
					yield return e;
			}
			foreach (var e in entities)
			{
				if (e is AR_RUBRIC_VALUE_Entity)
					yield return e;
			}
		}
	}
}
