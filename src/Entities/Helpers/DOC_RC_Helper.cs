/*
 * Gathers the permission checks, default filling, mandatory-field validation and creation of child
 * rows for one registration card (DOC_RC_Entity). The permission methods combine User.Rights,
 * SecurityHelper and the ViewContext's current card. Many of them first look an answer up with
 * Known under a string key and afterwards store it with RegisterAnswer, so later calls on the same
 * helper reuse it. Create builds a new card, and ApplyDefaultRules then fills it from the document
 * group's DocRules through the Append_* methods; most of these add a child to one of the card's
 * lists and stamp it with a new ISN and the card's ISN_DOC. DocRc must be set before nearly every
 * member is used, and ViewContext must be set for the members that read the current card or
 * cabinet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections;
using System.Text.RegularExpressions;
using Briraria.Delo.Common;
using Briraria.Delo.WebControls;
using Briraria.Delo.Utils;
using Briraria.Delo.Model;

namespace Briraria.Delo96.Api.Entities.Helpers
{
	/// <summary>
	/// Класс для функционала по работе с РК
	/// </summary>
	public class DOC_RC_Helper : TypedHelper<DOC_RC_Entity>, IFileHelper
	{
		/// <summary>
		/// Максимальная длина атрибута "Кто рассмотрел" резолюции
		/// </summary>
		public static readonly int SEND_PERSON_MAX_LENGTH = 255;
		#region Обязательные правила
		/// <summary>
		/// Правила обязательности для настройки обязательныхправил
		/// </summary>
		public static class MandatoryRule
		{
			/// <summary>
			/// Each constant's value is its own name. These are the keys that
			/// ValidateMandatoryRules(IEnumerable&lt;string&gt;, ...) compares against, and the
			/// DocMandatoryRules overload builds its key list from the same literals.
			/// </summary>
			public const string ANNOTAT_M = "ANNOTAT_M";
			public const string CONSISTS_M = "CONSISTS_M";
			public const string CORRESP_M = "CORRESP_M";
			public const string DOCSIGN_M = "DOCSIGN_M";
			public const string DOCWHO_M = "DOCWHO_M";
			public const string ISN_DELIVERY_M = "ISN_DELIVERY_M";
			public const string ISN_PERSON_EXE_M = "ISN_PERSON_EXE_M";
			public const string SND_M = "SND_M";
			public const string TERM_EXEC_M = "TERM_EXEC_M";
			public const string FILE_M = "FILE_M";
			public const string RUB_M = "RUB_M";
			public const string AR_M = "AR_M";

			/// <summary>
			/// All holds the twelve keys in a read-only wrapper. Passing it to
			/// ValidateMandatoryRules(IEnumerable&lt;string&gt;, ...) turns on every check that
			/// method knows.
			/// </summary>
			public static IEnumerable<string> All = new ReadOnlyCollection<string>(new string[]
					{
						ANNOTAT_M,
						CONSISTS_M,
						CORRESP_M,
						DOCSIGN_M,
						DOCWHO_M,
						ISN_DELIVERY_M,
						ISN_PERSON_EXE_M,
						SND_M,
						TERM_EXEC_M,
						FILE_M,
						RUB_M,
						AR_M
					});
		}
		#endregion
		/// <summary>
		/// Backing field for the ResolutionTreeHelper property. It stays null until the property is
		/// first read.
		/// </summary>
		private ResolutionTreeHelper _ResolutionTreeHelper;
		#region Конструкторы
		/// <summary>
		/// Parameterless constructor. CreateHelper uses it and then assigns Context and Entity
		/// through an object initializer.
		/// </summary>
		public DOC_RC_Helper() { }
		/// <summary>
		/// Passes the context and the optional entity to TypedHelper. With entity null, DocRc stays
		/// null until it is assigned or Create is called.
		/// </summary>
		public DOC_RC_Helper(RequestContextBase context, DOC_RC_Entity entity = null)
			: base(context, entity) { }
		#endregion

		/// <summary>
		/// Адаптер(сущность) данных РК
		/// </summary>
		public DOC_RC_Entity DocRc
		{
			// DocRc is another name for the base Entity, so setting either one changes the card
			// that every check and every Append_* method works on.
			get { return Entity; }
			set { Entity = value; }
		}
		#region Справочник резолюций
		/// <summary>
		/// Помощник для доступа к резолюциям в контексте  обрабатываемого документа
		/// </summary>
		public ResolutionTreeHelper ResolutionTreeHelper
		{
			get
			{
				// The helper is created on first read and then kept for this helper's lifetime, so
				// all callers share one tree helper bound to this card helper. Replacing DocRc
				// later does not reset the field.
				if (_ResolutionTreeHelper == null)
				{
					_ResolutionTreeHelper = new ResolutionTreeHelper(this);
				}
				return _ResolutionTreeHelper;
			}
		}

		public RESOLUTION_Helper CreateResolutionHelper(RESOLUTION_Entity resolution)
		{
			// The resolution helper is built with this card helper as its parent and is then given
			// the resolution. The parameterless overload passes null, which sets Res to null for
			// the caller to fill.
			var result = new RESOLUTION_Helper(this);
			result.Res = resolution;
			return result;
		}
		public RESOLUTION_Helper CreateResolutionHelper()
		{
			return CreateResolutionHelper(null);
		}
		#endregion
		#region Обработка строки поиска по атрибуту "Кто рассмотрел" резолюции
		public List<RESOLUTION_Entity> GetResolutions()
		{
			// Searches RESOLUTION rows whose document ISN equals the current card's ISN_DOC,
			// passing the ISN as its decimal string. DocRc must be set.
			SearchArguments searchArguments = new SearchArguments();
			searchArguments.Result = "RESOLUTION";
			searchArguments.Criteria.Add("RESOLUTION.DOC.ISN_DOC", DocRc.ISN_DOC.ToString());
			return EntityHelper.Search<RESOLUTION_Entity>(searchArguments);
		}

		/// <summary>
		/// Filters in memory after loading every resolution of the document. A resolution is kept
		/// when any of its RESOLUTION_CARD rows has a DUE exactly equal to cardDue, so a cardDue
		/// that matches no row gives an empty list.
		/// </summary>
		public List<RESOLUTION_Entity> GetResolutions(string cardDue)
		{
			//поиск с условием sendperdon like 'разрез%' работает медленно, поэтому ищем все резолюции и отбираем их после поиска
			return GetResolutions().Where(
						res => res.RESOLUTION_CARD_List.Any(
							resCard => resCard.DUE == cardDue)).ToList();
		}
		#endregion

		#region Дублирование
		public DuplicateEnumerator GetDuplicator()
		{
			// Each call returns a new enumerator over this helper. Callers call Init on it and
			// then take copies with GetNext, so separate callers get independent positions.
			return new DuplicateEnumerator(this);
		}
		#endregion

		#region Regular rights methods
		/// <summary>
		/// Проверка права вставки РК с заданным классификатором типа
		/// </summary>
		/// <returns></returns>
		public bool CanRegister()
		{
			// Valid only for a card that is not yet saved: a null DocRc, or any state other than
			// New, throws. Otherwise the two-argument overload runs with the card's own group and
			// registration card.
			if (DocRc == null)
			{
				throw AppTrace.Err("Не задана РК для проверки права регистрации РК.");
			}
			if (DocRc._State != EntityStateEnum.New)
			{
				throw AppTrace.Err("Задана существующая РК для проверки права регистрации РК.");
			}
			return this.CanRegister(DocRc.DOCGROUP_Ref, DocRc.CARD_REG_Ref);
		}

		/// <summary>
		/// All three SecurityHelper conditions must hold. The last one is met either when the
		/// current user registered the card or when the user has the right to register this group
		/// in the card's registration card; that right comes from CanRegister and its registered
		/// answer.
		/// </summary>
		public bool CanEditRegister()
		{
			//Признак равенства даты регистрации с текущей датой
			return SecurityHelper.RegisteredToday(User, DocRc)
				//Признак отсутствия изменений в журнал регистрации
				&& SecurityHelper.RegisteredAndNotChanged(User, DocRc)
				//Признак регистрации данного документа данным пользователем
				&& (SecurityHelper.RegisteredByUser(User, DocRc)
					//признак разрешения на внесение документов данного типа в данную картотеку
					|| CanRegister(DocRc.DOCGROUP_Ref, DocRc.CARD_REG_Ref));
		}
		/// <summary>
		/// Признак разрешения внесения документов с заданной группой документов в контексте обработки данного документа
		/// </summary>
		/// <param name="dgRef">Ссылка на класификатор группы документов</param>
		/// <returns></returns>
		public bool CanRegister(DOCGROUP_CL_Ref dgRef)
		{
			// Uses the registration card of the current view context rather than the one stored on
			// the document, so a group can be tested before a card exists.
			if (ViewContext == null)
			{
				throw AppTrace.Err("Не задан контекст для проверки права регистрации РК.");
			}
			return CanRegister(dgRef, ViewContext.CardRef);
		}
		/// <summary>
		/// Проверка права вставки РК с заданным классификатором типа в заданную картотеку регистации
		/// </summary>
		/// <param name="dgRef">Ссылка на классификатор типа документа</param>
		/// <param name="cardRef">Ссылка на картотеку регистрации</param>
		/// <returns></returns>
		public bool CanRegister(DOCGROUP_CL_Ref dgRef, DEPARTMENT_Ref cardRef)
		{
			bool result;
			// The key joins both DUE strings, with empty text for a null reference, and is built
			// before the arguments are validated. For example, DUEs G and C give CanRegisterGC. A
			// stored answer for that key is returned without checking the arguments again.
			var key = "CanRegister" + dgRef?.DUE + cardRef?.DUE;
			if (Known(key, out result))
			{
				return result;
			}
			// A missing reference or an empty DUE on either argument throws instead of returning
			// false, and no answer is registered.
			if (dgRef == null || String.IsNullOrEmpty(dgRef.DUE))
			{
				throw AppTrace.Err("Не задана группа документов для проверки права регистрации РК.");
			}
			if (cardRef == null || String.IsNullOrEmpty(cardRef.DUE))
			{
				throw AppTrace.Err("Не задана картотека регистрации для проверки права регистрации РК.");
			}
			// The right lookup takes the card DUE first and the group DUE second.
			result = User.Rights.HasRegDocInCard(cardRef.DUE, dgRef.DUE);
			RegisterAnswer(key, result);
			return result;
		}

		/// <summary>
		/// Признак доступа к РК
		/// </summary>
		/// <returns></returns>
		public override bool CanView()
		{
			bool result;
			// A stored answer is returned before DocRc is checked, so a null card throws only on a
			// call where no answer is stored yet.
			if (Known("CanView", out result))
			{
				return result;
			}

			if (DocRc == null)
			{
				throw AppTrace.Err("Не задана РК для проверки права просмотра РК.");
			}
			// An unsaved card is always viewable. This true is returned directly and never
			// registered, so it is worked out again on each call while the state is New.
			if (DocRc.IsState(EntityStateEnum.New))
			{
				return true;
			}

			// For a saved card the decision comes from SecurityHelper, which receives the request
			// context, the user and the card. The answer is then registered under CanView.
			result = SecurityHelper.CanView(Context, User, DocRc);
			RegisterAnswer("CanView", result);
			return result;
		}

		#endregion

		#region Права на редактирование

		/// <summary>
		/// Запоминает, что пользователь видел документ в текущей сессии (для проверок на доступ)
		/// </summary>
		/// <param name="isn_rc">Идентификатор документа</param>
		[Obsolete("Зачем запоминать вне SecurityHElper?")]
		public void RememberVisitedDuringSession(long isn_rc)
		{
			// Hands the card id to SecurityHelper together with this helper's Context. DocRc is
			// not consulted.
			SecurityHelper.RememberVisitedDuringSession(Context, isn_rc);
		}
		/// <summary>
		/// Признак того, что РК связана с картотекой регистрации текущего пользователя
		/// </summary>
		/// <returns></returns>
		public bool RcInCurrentCard()
		{
			// A new card counts as belonging to the current card. A saved card needs an
			// access-card row whose DUE equals ViewContext.CURRENT_CARD, so ViewContext must be
			// set for saved cards.
			return DocRc.IsState(EntityStateEnum.New)
				|| DocRc.REF_ACCESS_CARD_List.Exists(rac => rac.DUE == ViewContext.CURRENT_CARD);
		}

		private bool CanEdit(CardRight right, string description)
		{
			bool result;
			// The key is the CardRight name, for example EDITRC for CanEdit(). Each public wrapper
			// therefore keeps its own answer while sharing this body.
			if (Known(right.ToString(), out result))
			{
				return result;
			}
			if (DocRc == null)
			{
				throw AppTrace.Err("Не задана РК для проверки права редактирования {0}.", description);
			}
			// A new card is editable for any right passed here. As in CanView, this early true is
			// not registered.
			if (DocRc.IsState(EntityStateEnum.New))
			{
				return true;
			}
			if (ViewContext == null)
			{
				throw AppTrace.Err("Не задан контекст для проверки права редактирования {0}.", description);
			}
			//Признак возможности просмотра РК после регистрации
			result = this.CanView();
			if (result)
			{
				//Связан с текущей картотекой регистрации пользователя
				// Проверка наличия прав на редактирование заданного типа в заданной картотеке зарегистрирующей и/или связанной с регистрируемым РК
				result = RcInCurrentCard() && User.Rights.HasEditDocInCard(
					ViewContext.CURRENT_CARD, DocRc.DUE_DOCGROUP, DocRc.DUE_CARD_REG, right);
			}
			RegisterAnswer(right.ToString(), result);
			return result;
		}

		/// <summary>
		/// The whole-card edit right. CanEditSend and CanEditFileWeight also rely on it.
		/// </summary>
		public bool CanEdit()
		{
			//Перенесен код из Common_User_Protected_Unsafe.cs
			return this.CanEdit(CardRight.EDITRC, "РК");
		}

		public bool CanEdit_AR_RC_VALUE()
		{
			//Перенесен код из Common_User_Protected_Unsafe.cs
			var vcMode = ViewContext.VCmode;
			// When ViewContext.VCmode is set and SecurityHelper.vcMode_Acord_CanView accepts it,
			// additional attributes are editable whatever the card rights are, and that answer is
			// not registered. ViewContext must not be null here.
			if (vcMode != null && SecurityHelper.vcMode_Acord_CanView(User, DocRc, vcMode))
				return true;
			return this.CanEdit(CardRight.EDIT_AR_RC_VALUE, "дополнительных реквизитов РК");
		}

		/// <summary>
		/// Follows the same chain as CanEdit() but with the EDIT_REF_RUBRIC right. The description
		/// text only appears in error messages.
		/// </summary>
		public bool CanEdit_REF_RUBRIC()
		{
			//Перенесен код из Common_User_Protected_Unsafe.cs
			return this.CanEdit(CardRight.EDIT_REF_RUBRIC, "рубрик РК");
		}

		/// <summary>
		/// Follows the same chain with EDIT_REF_LINK, and its answer is stored under that right's
		/// own key.
		/// </summary>
		public bool CanEdit_REF_LINK()
		{
			//Перенесен код из Common_User_Protected_Unsafe.cs
			return this.CanEdit(CardRight.EDIT_REF_LINK, "связок РК");
		}

		public bool CanDelete()
		{
			//Перенесен код из Common_User_Protected_Unsafe.cs
			bool result;
			// Unlike CanEdit, a new card gets no shortcut here. ViewContext is also validated
			// before DocRc, so a missing context is the error reported first.
			if (Known("CanDelete", out result))
			{
				return result;
			}
			if (ViewContext == null)
			{
				throw AppTrace.Err("Не задан контекст для проверки права редактирования РК.");
			}
			if (DocRc == null)
			{
				throw AppTrace.Err("Не задана РК для проверки права редактирования РК.");
			}

			// Deletion needs three things, all true before the answer is registered: view access,
			// a link to the current card, and the DELRC right for the current card, the group and
			// the registration card.
			result = this.CanView();
			result = result
				//Связан с текущей картотекой регистрации пользователя
				&& RcInCurrentCard()
				&& User.Rights.HasCardRight(CardRight.DELRC,
					ViewContext.CURRENT_CARD, DocRc.DUE_DOCGROUP, DocRc.DUE_CARD_REG);
			RegisterAnswer("CanDelete", result);
			return result;
		}

		public bool CanEditAbsolute()
		{
			//Перенесен код из Common_User_Protected_Unsafe.cs
			bool result;
			// Checks edit rights in every access card of the document, not only the current one.
			// The answer is true if the user can edit in at least one linked card after view
			// access is confirmed. No CardRight is passed, and a new card gets no shortcut.
			if (Known("CanEditAbsolute", out result))
			{
				return result;
			}
			if (DocRc == null)
			{
				throw AppTrace.Err("Не задана РК для проверки права редактирования РК.");
			}
			result = this.CanView();
			if (result)
			{
				result = DocRc.REF_ACCESS_CARD_List
					.Where(rac => User.Rights.HasEditDocInCard(
						rac.DUE, DocRc.DUE_DOCGROUP, DocRc.DUE_CARD_REG))
					.FirstOrDefault() != null;
			}
			RegisterAnswer("CanEditAbsolute", result);
			return result;
		}
		#endregion
		#region Регистрация отправки
		public bool HasSendRight()
		{
			bool result;
			if (Known("HasSendRight", out result))
			{
				return result;
			}
			// Sending can be marked only from the current card, and only with MARKSEND there. The
			// card's group plays no part in this check.
			result = RcInCurrentCard()
					&& User.Rights.HasCardRight(CardRight.MARKSEND,
					ViewContext.CURRENT_CARD);
			RegisterAnswer("HasSendRight", result);
			return result;
		}

		public bool CanMarkSend()
		{
			bool result;
			if (Known("CanMarkSend", out result))
			{
				return result;
			}
			// The general right is either the card-level send right, or, when the CB_FUNCTIONS
			// option is on, the user's send-registry right on its own. HasSendRight's stored
			// answer is reused.
			result =
				HasSendRight()
					|| (SysContext.Current.SYS_PARMS.IsOptionAvailable("CB_FUNCTIONS")
						&& (User.Rights.HasSendRegistry));
			RegisterAnswer("CanMarkSend", result);
			return result;
		}

		public bool CanEditSend(REF_SEND_Ref r)
		{
			// The recipient is found by comparing the reference with each REF_SEND row, and an
			// unknown reference gives false. A row is editable only while ISN_REESTR is 0 or
			// ReadyWithCardInReestrCabinet, and only with the whole-card edit right.
			var snd = DocRc.REF_SEND_List.FirstOrDefault(s => r.SameAs(s));
			if (snd == null) return false;
			return (snd.ISN_REESTR == 0 || snd.ISN_REESTR == (long)SendingState.ReadyWithCardInReestrCabinet) && CanEdit();
		}

		public bool CanMarkSend(REF_SEND_Ref r)
		{
			var snd = DocRc.REF_SEND_List.FirstOrDefault(s => r.SameAs(s));
			if (snd == null) return false;
			// A positive ISN_REESTR, or the WasSent state, blocks marking.
			if (snd.ISN_REESTR > 0 || snd.ISN_REESTR == (long)SendingState.WasSent) return false;

			// With CB_FUNCTIONS on and the row still at 0, a send-registry user passes at once;
			// anyone else needs both the send right and the current-card link. In all other cases
			// the general CanMarkSend decides. After that, an external recipient (no DUE_DEP) can
			// be marked only at 0 and an internal one only in ReadyWithCardInReestrCabinet, the
			// starting states that Fill_REF_SEND assigns.
			if (SysContext.Current.SYS_PARMS.IsOptionAvailable("CB_FUNCTIONS")
				&& snd.ISN_REESTR == 0)
			{
				if (!User.Rights.HasSendRegistry //Администратор может отмечать адресата в любом случае.
					&& !(HasSendRight() && RcInCurrentCard()))//Пользователю разрешено направлять РК
					return false;
			}
			else if (!CanMarkSend())
				return false;

			// Пока возможность внутр./внешней отправки совпадает, проверка вынесена сюда
			// Внешняя рассылка
			if (snd.DUE_DEP == null)
				return snd.ISN_REESTR == 0;
			//Внутренняя рассылка
			return snd.ISN_REESTR == (long)SendingState.ReadyWithCardInReestrCabinet;
		}

		public bool CanUnMarkSend(REF_SEND_Ref r)
		{
			// The row is found by comparing each row's Ref with the argument, the reverse
			// direction of the lookup in CanMarkSend(REF_SEND_Ref).
			var snd = DocRc.REF_SEND_List.FirstOrDefault(s => s.Ref.SameAs(r));
			if (snd == null) return false;

			if (SysContext.Current.SYS_PARMS.IsOptionAvailable("CB_FUNCTIONS")
				&& snd.ISN_REESTR == 0)//Не выводим стрелочку
			{
				// The row is rejected only when both clauses fail. The first clause excuses only a
				// send-registry user on a row with SENDING_TYPE 1. The second excuses only a user
				// who can mark sends in the current card, and only on a row whose type is not 1.
				// For example, a send-registry user on a type 2 row still needs CanMarkSend and
				// the current-card link.
				if ((!User.Rights.HasSendRegistry || snd.SENDING_TYPE != 1) //Администратор может снимать отметку при категории отправки 1
					&& (!(CanMarkSend() && RcInCurrentCard()) //Пользователю разрешено направлять РК
						|| snd.SENDING_TYPE == 1))//при этом категория отправки не 1
					return false;
			}
			else if (!CanMarkSend())
				return false;

			// A row already in a registry or already sent cannot be unmarked. Otherwise the answer
			// is true only in the NoMark state.
			if (snd.ISN_REESTR > 0 || snd.ISN_REESTR == (long)SendingState.WasSent) return false;

			return (snd.ISN_REESTR == (long)SendingState.NoMark);
		}
		/// <summary>
		/// Наличие адресатов для отправки
		/// </summary>
		/// <returns></returns>
		public bool HasAnythingToSend()
		{
			// The general right is tested once first. The scan then stops at the first row that
			// CanMarkSend(REF_SEND_Ref) accepts, with each row's Ref cast to REF_SEND_Ref for that
			// call.
			if (!CanMarkSend())
				return false;
			return DocRc.REF_SEND_List.FirstOrDefault(s => CanMarkSend((REF_SEND_Ref)s.Ref)) != null;
		}
		public bool HasAnythingToUnSend()
		{
			if (!CanMarkSend())
				return false;
			// Mirrors HasAnythingToSend, asking CanUnMarkSend about each recipient row.
			return DocRc.REF_SEND_List.FirstOrDefault(s => CanUnMarkSend((REF_SEND_Ref)s.Ref)) != null;
		}

		public bool CanSevSend()
		{
			bool result;
			if (Known("CanSevSend", out result))
			{
				return result;
			}
			// Looks up the organization tied to the current card and requires a SEV association
			// entity for that organization's DUE. With no linked organization, sev stays null and
			// the answer is false.
			ORGANIZ_CL_Ref org = ClassifHelper.GetOrganizationLinkFromDepartment(ViewContext.CURRENT_CARD); 
			SEV_ASSOCIATION_Entity sev = org == null ? null :
				new SEV_ASSOCIATION_Ref(org.DUE, "ORGANIZ_CL").Entity;
			// All three must hold: the card belongs to the current card, the association exists,
			// and HasSevSend is granted for the current card and the document's group.
			result = RcInCurrentCard() && sev != null
					&& User.Rights.HasSevSend(ViewContext.CURRENT_CARD, DocRc.DUE_DOCGROUP);
			RegisterAnswer("CanSevSend", result);
			return result;
		}
		#endregion
		#region Regular Journal Rights
		/// <summary>
		/// Признак права вести  журнал
		/// </summary>
		/// <returns></returns>
		public bool CanJournal()
		{
			bool result;
			if (Known("CanJournal", out result))
			{
				return result;
			}
			// The base rule is a link to the current card plus REMARKDOC there.
			result = RcInCurrentCard()
					&& User.Rights.HasCardRight(CardRight.REMARKDOC, ViewContext.CURRENT_CARD);
			//Проверка на перемещённый документ
			if (!result && ViewContext.VCmode != null)
			{
				// This branch runs only when the base rule failed and a view mode is set. Because
				// && binds tighter than ||, vcMode_Acord_CanView alone is enough; otherwise
				// vcMode_Repeat_InMode is needed together with REMARKDOC in the current card.
				result = SecurityHelper.vcMode_Acord_CanView(User, DocRc, ViewContext.VCmode) ||
					SecurityHelper.vcMode_Repeat_InMode(User, DocRc, ViewContext.VCmode)
					&& User.Rights.HasCardRight(CardRight.REMARKDOC,
						ViewContext.CURRENT_CARD);
			}
			RegisterAnswer("CanJournal", result);
			return result;
		}
		/// <summary>
		/// Признак права вести дело
		/// </summary>
		/// <returns></returns>
		public bool CanJournalWDelo()
		{
			bool result;
			if (Known("CanJournalWDelo", out result))
			{
				return result;
			}
			// Same shape as the base journal rule, but with the W_DELO right and no view-mode
			// fallback.
			result = RcInCurrentCard()
					&& User.Rights.HasCardRight(CardRight.W_DELO,
						ViewContext.CURRENT_CARD);
			RegisterAnswer("CanJournalWDelo", result);
			return result;
		}
		/// <summary>
		/// Признак права вести Рассылку
		/// </summary>
		/// <returns></returns>
		public bool CanAcquaintance()
		{
			bool result;
			if (Known("CanAcquaintance", out result))
			{
				return result;
			}
			// Uses ACQUAINTANCERC in the current card, with no view-mode fallback.
			result = RcInCurrentCard()
					&& User.Rights.HasCardRight(CardRight.ACQUAINTANCERC,
						ViewContext.CURRENT_CARD);
			RegisterAnswer("CanAcquaintance", result);
			return result;
		}
		#endregion

		#region Regular Forward Rights
		/// <summary>
		/// Признак права отсылки РК
		/// </summary>
		/// <returns></returns>
		public bool CanForward()
		{
			// No answer is stored, so each call queries the rights again. The base rule needs the
			// current-card link plus FORWARDRC there.
			var result = RcInCurrentCard()
					&& User.Rights.HasCardRight(CardRight.FORWARDRC,
						ViewContext.CURRENT_CARD);
			//Проверка на перемещённый документ
			if (!result && ViewContext.VCmode != null)
			{
				// When a view mode is set, the current-card link is waived. FORWARDRC in the
				// current card is still required, together with either of the view-mode checks.
				result = User.Rights.HasCardRight(CardRight.FORWARDRC,
						ViewContext.CURRENT_CARD)
						&& (SecurityHelper.vcMode_Acord_CanView(User, DocRc, ViewContext.VCmode)
						|| SecurityHelper.vcMode_Repeat_InMode(User, DocRc, ViewContext.VCmode));
			}
			return result;
		}
		public bool CanDeleteForward(FORWARD_Entity fwd)
		{
			// An administrator may remove any forward record; anyone else may remove only a record
			// whose ISN_USER is their own ISN_LCLASSIF, the value AddChild(FORWARD_Entity) stamps.
			return User.Rights.HasAdmin
				|| fwd.ISN_USER == User.ISN_LCLASSIF;
		}
		#endregion
		/// <summary>
		/// Первоначальное заполнение полей документа 
		/// </summary>
		public void ApplyDefaultRules()
		{
			// The steps run in a fixed order because later ones read fields that earlier ones
			// fill. KIND_DOC decides which person lists and which delivery rule apply, and
			// E_DOCUMENT decides SPECIMEN. SPECIMEN is compared inside the journal and send rules,
			// and SECURLEVEL feeds the confidentiality check and the file security step. The group
			// entity and its DocRules are read once at the start.
			DOCGROUP_CL_Entity dg = DocRc.DOCGROUP_Ref.Entity;
			DOC_DEFAULT_VALUE_Helper rule = dg.DocRules;
			//правило для KIND_DOC := IIF(isnull(KIND_DOC), $KIND_DOC_RULE, KIND_DOC);
			if (SysContext.Current.SYS_PARMS.SystemParms.RcControlRule == 1)// Правило контрольности
			{	//контрольность
				// Control state is filled in only when the system parameter RcControlRule is 1 and
				// the card has no value yet.
				if (!DocRc.CONTROL_STATE.HasValue)
				{
					DocRc.CONTROL_STATE = rule.CONTROL_STATE;
				}
			}
			// The indexer reads the raw field value, so a card whose KIND_DOC was never assigned
			// takes the group's RC_TYPE.
			if (DocRc["KIND_DOC"] == null)//по умолчанию вид РК
			{
				DocRc.KIND_DOC = (KIND_DOC)dg.RC_TYPE;
			}
			//вид доступа
			if (dg.ACCESS_MODE_FIXED == 1 || !DocRc.IsDirty("ACCESS_MODE"))
			{
				// A group with ACCESS_MODE_FIXED 1 always overrides the card. Otherwise the group
				// value applies only when ACCESS_MODE is not dirty. The confidentiality override
				// further down can still replace it.
				DocRc.ACCESS_MODE = dg.ACCESS_MODE;
			}
			if (!DocRc.E_DOCUMENT.HasValue)
			{
				DocRc.E_DOCUMENT = DocRc.DOCGROUP_Ref.Entity.E_DOCUMENT;
			}
			// A card with E_DOCUMENT 1 gets no specimen list. For other cards, a SPECIMEN that is
			// not dirty takes the rule value, or "1" when the rule value is null or empty.
			if (DocRc.E_DOCUMENT == 1)
			{
				DocRc.SPECIMEN = null;
			}
			else if (!DocRc.IsDirty("SPECIMEN"))
			{
				DocRc.SPECIMEN = (string.IsNullOrEmpty(rule.SPECIMEN)) ? "1" : rule.SPECIMEN;
			}

			if (DocRc.ISN_DOCVID == 0)
			{
				// The group's document kind is copied only when the card has none (0), the group
				// defines one, and that kind is not deleted.
				if (dg.ISN_DOCVID.HasValue && dg.DOCVID_Ref.Entity.DELETED == 0)
				{
					DocRc.ISN_DOCVID = dg.ISN_DOCVID.Value;
				}
			}

			//правило для PLAN_DATE := IIF(isnull(PLAN_DATE), addDate(DOC_DATE, $TERM_EXEC_RULE$, $TERM_EXEC_RULE_TYPE$), @PLAN_DATE);
			if (!DocRc.PLAN_DATE.HasValue)
			{
				if (rule.TERM_EXEC.HasValue && rule.TERM_EXEC_TYPE.HasValue)
				{
					// TERM_EXEC_TYPE 1 adds calendar days, so TERM_EXEC 10 sets PLAN_DATE ten days
					// after DOC_DATE. Any other type goes to ClassifHelper.DateAddDays with the
					// same count. Both rule parts must be present, and an existing PLAN_DATE is
					// never replaced.
					if(rule.TERM_EXEC_TYPE == 1)
					{
						DocRc.PLAN_DATE = DocRc.DOC_DATE.AddDays(rule.TERM_EXEC.Value);
					}
					else
					{
						DocRc.PLAN_DATE = ClassifHelper.DateAddDays(DocRc.DOC_DATE, rule.TERM_EXEC.Value, rule.TERM_EXEC_TYPE.Value);
					}
				}
			}

			//правило для SECURLEVEL := IIF(isnull(SECURLEVEL), if($SECURITY_MIN_TYPE == 0,0,$SECURITY_LEVEL_RULE), @SECURLEVEL);
			if (DocRc.SECURLEVEL == 0)
			{
				//Нет такого элемента - обязательный не проходит проверку информационной безопасности
				DocRc.SECURLEVEL = rule.SECURLEVEL.HasValue
					? rule.SECURLEVEL.Value : ClassifHelper.UsedOrNonDeleted<SECURITY_CL_Entity>(null).First().SECURLEVEL;
			}
            // This runs after SECURLEVEL has been filled in. A level of 0 counts as unset and was
            // replaced by the rule value or, failing that, by the first used-or-non-deleted
            // security entry; First throws if there is none. If the chosen security classifier is
            // confidential, ACCESS_MODE is forced to CONFIDENTIONAL, overriding the group default
            // set above.
            if (DocRc.SECURITY_CL_Ref.Entity.CONFIDENTIONAL == 1)
            {
                DocRc.ACCESS_MODE = (int)KIND_ACCESS_MODE.CONFIDENTIONAL;
            }

			// Outgoing cards skip delivery. For other kinds, an empty ISN_DELIVERY takes the rule
			// value or else the first used-or-non-deleted delivery entry; First throws when that
			// list is empty.
			if (DocRc.KIND_DOC != KIND_DOC.OUT)
			{
				//правило для ISN_DELIVERY := IIF(isnull(ISN_DELIVERY), if($DELIVERY_TYPE == 0, query(list, "delivery_cl"), $DELIVERY_CL_ISN_LIST), @ISN_DELIVERY);
				if (!DocRc.ISN_DELIVERY.HasValue)
				{
					//Нет такого элемента - обязательный не проходит проверку ДЕЛО-96
					DocRc.ISN_DELIVERY = rule.ISN_DELIVERY.HasValue
						? rule.ISN_DELIVERY.Value : ClassifHelper.UsedOrNonDeleted<DELIVERY_CL_Entity>(null).First().ISN_LCLASSIF;
				}
			}
			//правило для ANNOTAT := IIF(isnull(ANNOTAT),common() = 0000 ? DOCGROUP.ANNOTAT : rule.ANNOTAT, ANNOTAT); COMMON                              = 0
			if (String.IsNullOrEmpty(DocRc.ANNOTAT) && rule.ANNOTAT != null)
			{
				// The annotation and the note are filled only when they are empty and the rule
				// value is not null.
				DocRc.ANNOTAT = rule.ANNOTAT;
			}
			//правило для NOTE := IIF(isnull(NOTE), $NOTE_RULE, NOTE);
			if (String.IsNullOrEmpty(DocRc.NOTE) && rule.NOTE != null)
			{
				DocRc.NOTE = rule.NOTE;
			}
			//правило для CONSISTS := IIF(isnull(CONSISTS), $CONSISTS_RULE, CONSISTS);
			if (!StringHasValue.HasValue(DocRc.CONSISTS))
			{
				// CONSISTS is replaced whenever StringHasValue finds no value, even if the rule
				// has no value either.
				DocRc.CONSISTS = rule.CONSISTS;
			}
			// Default rubrics come from a user list and are added only to a card with no rubric
			// rows. Append_REF_RUBRIC returns an existing non-deleted row for the same rubric, so
			// a rubric listed twice is added once.
			if (DocRc.REF_RUBRIC_List.Count == 0)
			{
				if (rule.RUBRIC_LIST != null)
				{
					// $RUBRIC := select(entry, split($RUBRIC_LIST, ';'));
					var rubrics = ClassifHelper.GetClassifRefsFromUserList<RUBRIC_CL_Ref>(new USER_LISTS_Ref(rule.RUBRIC_LIST.Value), true, true);
					foreach (var rubric in rubrics)
					{
						Append_REF_RUBRIC(rubric);
					}
				}
			}
			// Addressees (DOC_WHO) are defaulted for INP and LET cards, and signers and executors
			// for OUT cards, each only while its list is empty.
			if (DocRc.KIND_DOC == KIND_DOC.INP || DocRc.KIND_DOC == KIND_DOC.LET)
			{
				if (DocRc.DOC_WHO_List.Count == 0)
				{
					if (rule.WHO_ISN_LIST != null)
					{
						var deps = ClassifHelper.GetClassifRefsFromUserList<DEPARTMENT_Ref>(new USER_LISTS_Ref(rule.WHO_ISN_LIST.Value), true, true);
						foreach (var dep in deps)
						{
							Append_DOC_WHO(dep);
						}
					}
				}
			}
			if (DocRc.KIND_DOC == KIND_DOC.OUT)
			{
				if (DocRc.DOC_SIGN_List.Count == 0)
				{
					if (rule.SIGN_ISN_LIST != null)
					{
						var deps = ClassifHelper.GetClassifRefsFromUserList<DEPARTMENT_Ref>(new USER_LISTS_Ref(rule.SIGN_ISN_LIST.Value));
						foreach (var dep in deps)
						{
							Append_DOC_SIGN(dep);
						}
					}
				}
			}
			// After the rule list, signers from previous documents are tried.
			// ApplyDefaultPreviousSigners returns at once if the step above already added signers.
			if (DocRc.KIND_DOC == KIND_DOC.OUT)
			{
				ApplyDefaultPreviousSigners();
			}
			//правило для DOC_EXE
			if (DocRc.KIND_DOC == KIND_DOC.OUT && DocRc.DOC_EXE_List.Count == 0 && rule.EXE_ISN_LIST.HasValue)
			{
				var deps = ClassifHelper.GetClassifRefsFromUserList<DEPARTMENT_Ref>(new USER_LISTS_Ref(rule.EXE_ISN_LIST.Value), true, true);
				foreach (var dep in deps)
				{
					Append_DOC_EXE(dep);
				}
			}
			if (DocRc.KIND_DOC == KIND_DOC.OUT)
			{
				// Executors work the same way: the previous-document list is used only when the
				// rule left DOC_EXE empty.
				ApplyDefaultPreviousExecutors();
			}
			//правило для номенклатуры в ЖПД
			ApplyDefaultNomenklRule(rule);
			//правила для журнала
			ApplyDefaultJournalRules(rule);
			//правило для отправки
			ApplyDefaultSendRules(rule);
			//правило для файла
			DocRc.REF_FILE_List.ForEach(rf => ApplyDefaultRefFileRules(rf));

			// Defaults for additional attributes. The group's attribute links are joined with the
			// descriptors that ClassifHelper.GetARDescriptList returns for this group, and only
			// links with a non-empty DEF_VALUE are kept. Each value is converted by its AR_TYPE
			// and written into the card's first AR_RC_VALUE row, which is created if missing,
			// unless that attribute is already dirty.
			var adsList = (from adg in dg.AR_DOCGROUP_List
						   join adsc in ClassifHelper.GetARDescriptList(dg) //Область соответствует dg
						   on adg.ISN_AR_DESCRIPT equals adsc.ISN_AR_DESCRIPT
						   where !String.IsNullOrEmpty(adg.DEF_VALUE)
						   select new { adg, adsc }).Select(a => new { a.adg.DEF_VALUE, a.adsc.API_NAME, a.adsc.AR_TYPE });
			foreach (var i in adsList)
			{
				if (!DocRc.AR_RC_VALUE_List.Any())
				{
					DocRc.AR_RC_VALUE_List.Add(new AR_RC_VALUE_Entity());
				}
				if (!DocRc.AR_RC_VALUE_List[0].IsDirty(i.API_NAME))
				{
					DocRc.AR_RC_VALUE_List[0].SetVal(i.API_NAME, ClassifHelper.ConvertArDefValue(i.DEF_VALUE, i.AR_TYPE));
				}
			}
		}

		public void ApplyDeliveryRule(long prev_delivery)
		{
			// Outgoing cards have no delivery reference, and a card that already has a delivery
			// keeps it.
			if (DocRc.KIND_DOC == KIND_DOC.OUT)//иначе нет DELIVERY_CL_Ref
				return;
			if (DocRc.ISN_DELIVERY.HasValue)
				return;

			var rule = DocRc.DOCGROUP_Ref.Entity.DocRules;
			// A group rule always wins. The user's previous choice matters only when the rule has
			// no value.
			if (rule.ISN_DELIVERY.HasValue)
			{
				DocRc.ISN_DELIVERY = rule.ISN_DELIVERY.Value;
				return;
			}

			//правило для ISN_DELIVERY := IIF(isnull(ISN_DELIVERY), if($DELIVERY_TYPE == 0, query(list, "delivery_cl"), $DELIVERY_CL_ISN_LIST), @ISN_DELIVERY);
			var deliveryes = ClassifHelper.UsedOrNonDeleted<DELIVERY_CL_Entity>(null);
			// With the user's deliveryType 0, the previous delivery is reused if it is still among
			// the used-or-non-deleted entries. For example, a prev_delivery of 7 that is not in
			// that list falls through to the first entry. First throws on an empty list.
			if ((User.Parms.deliveryType == 0)
				&& deliveryes.FirstOrDefault(d => d.ISN_LCLASSIF == prev_delivery) != null)
				DocRc.ISN_DELIVERY = prev_delivery;
			if (!DocRc.ISN_DELIVERY.HasValue)
				DocRc.ISN_DELIVERY = deliveryes.First().ISN_LCLASSIF;
		}

		public void ApplySecurlevelRule(long prev_secur)
		{
			// A level of 0 means none is set yet; any other level is kept.
			if (DocRc.SECURLEVEL != 0)//Уже есть
				return;

			var rule = DocRc.DOCGROUP_Ref.Entity.DocRules;
			if (rule.SECURLEVEL.HasValue)
			{
				DocRc.SECURLEVEL = rule.SECURLEVEL.Value;
				return;
			}

			//правило для SECURLEVEL := IIF(isnull(SECURLEVEL), if($SECURITY_MIN_TYPE == 0,0,$SECURITY_LEVEL_RULE), @SECURLEVEL);
			var securities = ClassifHelper.UsedOrNonDeleted<SECURITY_CL_Entity>(null);
			// With securlevelType 0, the previous level is reused when some entry has that
			// SECURLEVEL. Otherwise the fallback assigns the ISN_LCLASSIF of the first
			// used-or-non-deleted security entry.
			if ((User.Parms.securlevelType == 0)
				&& securities.FirstOrDefault(d => d.SECURLEVEL == prev_secur) != null)
				DocRc.SECURLEVEL = prev_secur;
			if (DocRc.SECURLEVEL == 0)
				DocRc.SECURLEVEL = securities.First().ISN_LCLASSIF;
		}
		public void ApplyDefaultJournalRules(DOC_DEFAULT_VALUE_Helper rule)
		{
			//правила для журнала
			//Правила должны применяться, только если ЖПД-поля < 2 не изменены пользователем
			if (DocRc.JOURNAL_List.Exists(j => j.REC_TYPE < 2))
				return;
			// Новое поведение игнорирует существование экземпляра
			if (!rule.JOURNAL_ISN_LIST.HasValue)
				return;
			// В процедуре is_journalButton проверяется, что для обычных экземпляров в настройке "Добавление в ЖРПД для обычных экземпляров" задано значение.
			if (String.IsNullOrEmpty(DocRc.SPECIMEN) != String.IsNullOrEmpty(rule.SPECIMEN))
			{
				return;	//Для обычных экземпляров должна быть задана outRcDefRule(JOURNAL_PARM), для бланков - outRcDefRule(JOURNAL_NOMENC_PARM)
			}
			// The specimen test above passes only when the card and the rule agree on whether
			// SPECIMEN is present, so a card with "1" and an empty rule value stops there. Each
			// department from JOURNAL_ISN_LIST then gets a type 1 journal row. One duplicator, set
			// up from JOURNAL_PARM, is shared by all of them, so each row takes the next copy;
			// once it runs out, Append_JOURNAL records the row without copy data.
			var dupl = GetDuplicator();
			dupl.Init((MarkKind)rule.JOURNAL_PARM);
			foreach (var dep in ClassifHelper.GetClassifRefsFromUserList<DEPARTMENT_Ref>(new USER_LISTS_Ref(rule.JOURNAL_ISN_LIST.Value), true, true))
			{
				Append_JOURNAL(1, dep, dupl);
			}
		}
		public void ApplyDefaultNomenklRule(DOC_DEFAULT_VALUE_Helper rule)
		{
			//правило для номенклатуры в ЖПД
			if (rule.JOURNAL_ISN_NOMENC.HasValue
				&& !DocRc.JOURNAL_List.Exists(j => j.REC_TYPE == (int)JournalRecordTypeEnum.Dispatch))
			{
				// The method does nothing when no default case is set or a Dispatch row already
				// exists. It also skips an ordinary copy (empty SPECIMEN) when JOURNAL_NOMENC_PARM
				// is 0.
				if (String.IsNullOrEmpty(DocRc.SPECIMEN)
					&& rule.JOURNAL_NOMENC_PARM == 0)
				{	//Для обычного экземпляра тип учета должен быть=2
					return;
				}
				// The case entity is loaded by ISN. A closed case (CLOSED not 0) adds nothing and
				// leaves ISN_NOMENC as it was.
				NOMENKL_CL_Entity nom = new NOMENKL_CL_Ref(rule.JOURNAL_ISN_NOMENC.Value).Entity;
				if (nom.CLOSED != 0)//Если дело закрыто, не применяем
					return;
				if (!DocRc.ISN_NOMENC.HasValue)
				{
					DocRc.ISN_NOMENC = nom.ISN_LCLASSIF;
				}
				// The card's own ISN_NOMENC is set only if it is empty, but the journal row always
				// points at the rule's case. The row is appended as type 2 with a new duplicator
				// set up from JOURNAL_NOMENC_PARM.
				var dupl = GetDuplicator();
				dupl.Init((MarkKind)rule.JOURNAL_NOMENC_PARM);
				Append_JOURNAL(2, nom.Ref, dupl);
			}
		}
		private void ApplyDefaultSendRules(DOC_DEFAULT_VALUE_Helper rule)
		{
			//правило для отправки
			if (DocRc.REF_SEND_List.Count != 0)
				return;
			// Defaults apply only to a card without recipients. External contacts are appended
			// before internal departments.
			ApplyDefaultSendRulesOuter(rule);//При этом автоматически проставится SEND_DATE при SEND_OUTER_MARKSEND
			ApplyDefaultSendRulesInner(rule);
		}
		private void ApplyDefaultSendRulesOuter(DOC_DEFAULT_VALUE_Helper rule)
		{
			if (rule.SEND_ISN_LIST_ORGANIZ.HasValue)
			{
				// Each contact from the organization user list becomes a recipient through
				// Append_REF_SEND(CONTACT_Ref). The rule's delivery is attached only if that
				// delivery entity exists and is not deleted, and the send date can be stamped only
				// in that case. SENDING_TYPE is copied from the rule for every row.
				foreach (var org in
					ClassifHelper.GetClassifRefsFromUserList<CONTACT_Ref>(new USER_LISTS_Ref(rule.SEND_ISN_LIST_ORGANIZ.Value), true))
				{
					var send = Append_REF_SEND(org);
					if (rule.SEND_ISN_DELIVERY.HasValue)
					{
						var deliveryEnt = new DELIVERY_CL_Ref(rule.SEND_ISN_DELIVERY.Value).Entity;
						if (deliveryEnt != null && deliveryEnt.DELETED != 1)
						{
							send.ISN_DELIVERY = rule.SEND_ISN_DELIVERY.Value;
							// если выбрана внешняя возможность отправки , то проставляем дату отправки.
							if (rule.SEND_OUTER_MARKSEND)
							{
								send.SEND_DATE = DbDateTime.TruncateToMin(DbDateTime.Now); //Установка обрезанной до минут даты, т.к. SVN_DATE хранить не требуется
							}
						}
					}
					send.SENDING_TYPE = rule.SEND_CB_SENDING_TYPE;
				}
			}
		}
		private void ApplyDefaultSendRulesInner(DOC_DEFAULT_VALUE_Helper rule)
		{
			if (rule.SEND_ISN_LIST_DEP.HasValue)
			{
				DuplicateEnumerator dupl = null;
				// A duplicator is created only when internal sends are marked and SEND_DEP_PARM is
				// given. Otherwise dupl stays null, and the rows get no copy data.
				if (rule.SEND_MARKSEND)
				{
					if (rule.SEND_DEP_PARM.HasValue)
					{
						// This return drops the whole internal default list, not only the marking.
						// A blank-based rule (non-empty rule SPECIMEN) on an ordinary copy allows
						// only Copies or OriginalFirst.
						if (!String.IsNullOrEmpty(rule.SPECIMEN) && //бланк
							String.IsNullOrEmpty(DocRc.SPECIMEN) && //обычный экземпляр
							((MarkKind)rule.SEND_DEP_PARM.Value != MarkKind.Copies) && //Для обычных экземпляров значение не должно быть EOE/OriginalFirst
							((MarkKind)rule.SEND_DEP_PARM.Value != MarkKind.OriginalFirst)) //Для обычных экземпляров значение не должно быть EOE/OriginalFirst
						{
							return;
						}
						dupl = GetDuplicator();
						dupl.Init((MarkKind)rule.SEND_DEP_PARM.Value);
					}
				}
				foreach (var dep in
					ClassifHelper.GetClassifRefsFromUserList<DEPARTMENT_Ref>(new USER_LISTS_Ref(rule.SEND_ISN_LIST_DEP.Value), true, true))
				{
					var send = Append_REF_SEND(dep, dupl);
					// SEND_DATE is stamped only when marking is on and the duplicator supplied a
					// copy, which is the only case in which Append_REF_SEND sets FLAG_ORIGINAL.
					if (rule.SEND_MARKSEND && send.FLAG_ORIGINAL.HasValue)
					{
						send.SEND_DATE = DbDateTime.TruncateToMin(DbDateTime.Now); //Установка обрезанной до минут даты, т.к. SVN_DATE хранить не требуется
					}
					// This overwrites the SENDING_TYPE that Fill_REF_SEND chose: Fragment when
					// CB_FUNCTIONS is on, otherwise null.
					send.SENDING_TYPE = SysContext.Current.SYS_PARMS.IsOptionAvailable("CB_FUNCTIONS") ? (int?)SendingKind.Fragment : null;
				}
			}
		}
		/// <summary>
		/// Заполняем данные об исполнителях по данным предыдущих документов.
		/// </summary>
		public void ApplyDefaultPreviousExecutors()
		{
			// Executors come from the previous document only when the list is empty and the user
			// parameter DOC_EXE_FROM_PREVIOUS_RC is set.
			if (DocRc.DOC_EXE_List.Count > 0)
				return;

			if (!User.Parms.DOC_EXE_FROM_PREVIOUS_RC)
				return;

			// The stored value is read from custom storage under a key that ends with the user's
			// ISN. A missing value becomes empty text, and then nothing is added.
			String filial = CUSTOM_STORAGE_Helper.LoadSingle("PreviousRc.Executors#" + User.ISN_LCLASSIF) ?? "";

			if (!String.IsNullOrEmpty(filial))
			{
				// Departments are searched using the stored text as the DUE criterion, limited to
				// the DELETED state RECORD_USED_OR_USUAL. The results are then sorted by their
				// position in the pipe-separated text, so for a stored value B|A the B department
				// is appended first. A returned DUE that is not in the text gets index -1 and
				// sorts first.
				Query<DEPARTMENT_Entity> q = new Query<DEPARTMENT_Entity>();
				q.SetCriterion(d => d.DUE, filial);
				q.SetCriterion(d => d.DELETED, (int)DeleteKind.RECORD_USED_OR_USUAL);
				var deps = EntityHelper.SearchRef<DEPARTMENT_Ref>(q.SA);
				var ids = filial.Split('|');
				deps = deps.OrderBy(d => Array.IndexOf(ids, d.DUE)).ToList();
				foreach (var dep in deps)
					Append_DOC_EXE(dep);
			}
		}
		/// <summary>
		/// Заполняем данные об подписантах по данным предыдущих документов.
		/// </summary>
		public void ApplyDefaultPreviousSigners()
		{
			if (DocRc.DOC_SIGN_List.Count > 0)
				return;

			if (!User.Parms.DOC_SIGN_FROM_PREVIOUS_RC)
				return;

			// Same procedure as ApplyDefaultPreviousExecutors, but with the Signers storage key,
			// the DOC_SIGN_FROM_PREVIOUS_RC parameter and Append_DOC_SIGN.
			String filial = CUSTOM_STORAGE_Helper.LoadSingle("PreviousRc.Signers#" + User.ISN_LCLASSIF) ?? "";

			if (!String.IsNullOrEmpty(filial))
			{
				Query<DEPARTMENT_Entity> q = new Query<DEPARTMENT_Entity>();
				q.SetCriterion(d => d.DUE, filial);
				q.SetCriterion(d => d.DELETED, (int)DeleteKind.RECORD_USED_OR_USUAL);
				var deps = EntityHelper.SearchRef<DEPARTMENT_Ref>(q.SA);
				var ids = filial.Split('|');
				deps = deps.OrderBy(d => Array.IndexOf(ids, d.DUE)).ToList();
				foreach (var dep in deps)
					Append_DOC_SIGN(dep);
			}
		}

		public void ApplyDefaultRefFileRules(REF_FILE_Entity rf)
		{
			// Security is set from the card's current SECURLEVEL, so this must run after the level
			// is chosen. The other flags are filled only if not dirty: DONTDEL_FLAG and LOCK_FLAG
			// from user parameters (1 when the parameter is true, else 0), IS_HIDDEN set to 0, and
			// APPLY_EDS and SEND_ENABLED set to 1.
			FileSecurityHelper.SetFileSecurity(rf, this, DocRc.SECURLEVEL);
			if (!rf.IsDirty("DONTDEL_FLAG"))
				rf.DONTDEL_FLAG = (User.Parms.FileDontDel == true ? 1 : 0);
			if (!rf.IsDirty("LOCK_FLAG"))
				rf.LOCK_FLAG = (User.Parms.FileLock == true ? 1 : 0);
			if (!rf.IsDirty("IS_HIDDEN"))
				rf.IS_HIDDEN = 0;
			if (!rf.IsDirty("APPLY_EDS"))
				rf.APPLY_EDS = 1;
			if (!rf.IsDirty("SEND_ENABLED"))
				rf.SEND_ENABLED = 1;
		}
		#region Обязательные правила
		/// <summary>
		/// A bitwise subset test. For example, rules RC|FILE pass the FILE test, because RC|FILE
		/// &amp; FILE equals FILE.
		/// </summary>
		private static bool TestMandatoryRule(DocMandatoryRules rules, DocMandatoryRules rule)
		{
			// ALL means check everything: an empty flag set passes every rule test.
			return rules == DocMandatoryRules.ALL
				|| (rules & rule) == rule;
		}

		/// <summary>
		/// Проверяет РК на выполнения обязательных правил
		/// </summary>
		/// <param name="validateRules"> Что проверять </param>
		/// <param name="errors">Список незаполненных обязательных полей</param>
		/// <returns>true - незаполненных обязательных полей не обнаружено</returns>
		public bool ValidateMandatoryRules(DocMandatoryRules validateRules, List<string> errors)
		{
			// Turns flag groups into the string keys of the other overload; the RC flag alone
			// enables four keys. With validateRules ALL every branch passes, giving all twelve
			// keys.
			List<string> keys = new List<string>();
			if (TestMandatoryRule(validateRules, DocMandatoryRules.RC))
			{
				keys.Add("ANNOTAT_M");
				keys.Add("CONSISTS_M");
				keys.Add("ISN_DELIVERY_M");
				keys.Add("TERM_EXEC_M");
			}
			if (TestMandatoryRule(validateRules, DocMandatoryRules.CORRESP))
				keys.Add("CORRESP_M");
			if (TestMandatoryRule(validateRules, DocMandatoryRules.FILE))
				keys.Add("FILE_M");
			if (TestMandatoryRule(validateRules, DocMandatoryRules.SEND))
				keys.Add("SND_M");
			if (TestMandatoryRule(validateRules, DocMandatoryRules.SIGN))
				keys.Add("DOCSIGN_M");
			if (TestMandatoryRule(validateRules, DocMandatoryRules.WHO))
				keys.Add("DOCWHO_M");
			if (TestMandatoryRule(validateRules, DocMandatoryRules.EXE))
				keys.Add("ISN_PERSON_EXE_M");
			if (TestMandatoryRule(validateRules, DocMandatoryRules.AR))
				keys.Add("AR_M");
			if (TestMandatoryRule(validateRules, DocMandatoryRules.RUBRIC))
				keys.Add("RUB_M");
			return this.ValidateMandatoryRules(keys, errors);
		}
		/// <summary>
		/// Проверяет РК на выполнения обязательных правил
		/// </summary>
		/// <param name="validateRules"> Что проверять </param>
		/// <param name="errors">Список незаполненных обязательных полей</param>
		/// <returns>true - незаполненных обязательных полей не обнаружено</returns>
		public bool ValidateMandatoryRules(IEnumerable<string> validateRules, List<string> errors)
		{
			// Success is measured against the count on entry, so the caller can pass a list that
			// already holds messages and still get true when this call adds none.
			int count = errors.Count;

			// Rule flags come from the group's DocRules. A requested key whose rule flag is off is
			// skipped, except in the cases noted below.
			DOC_DEFAULT_VALUE_Helper rule = DocRc.DOCGROUP_Ref.Entity.DocRules;
			if (validateRules.Any(s => s == "ANNOTAT_M")
				&& rule.ANNOTAT_M && String.IsNullOrEmpty(DocRc.ANNOTAT))
			{
				errors.Add("Содержание");
			}

			if (validateRules.Any(s => s == "CONSISTS_M")
				&& rule.CONSISTS_M && String.IsNullOrEmpty(DocRc.CONSISTS))
			{
				errors.Add("Состав");
			}

			if (validateRules.Any(s => s == "ISN_DELIVERY_M"))
			{
				// Delivery is required for every card that is not outgoing, whatever the rule
				// says. For outgoing cards it is required only when ISN_DELIVERY_M is set.
				if ((DocRc.KIND_DOC != KIND_DOC.OUT || rule.ISN_DELIVERY_M) && !DocRc.ISN_DELIVERY.HasValue)
				{
					errors.Add("Вид доставки");
				}
			}
			if (validateRules.Any(s => s == "TERM_EXEC_M") && rule.TERM_EXEC_M)
			{
				if (!DocRc.PLAN_DATE.HasValue)
					errors.Add("Срок исп. (План.дата)");
			}
			if (validateRules.Any(s => s == "CORRESP_M"))
			{
				// An incoming card always needs a correspondent; other kinds need one only under
				// CORRESP_M. Only non-deleted rows of kind Correspondent count.
				if (DocRc.KIND_DOC == KIND_DOC.INP || rule.CORRESP_M)
				{
					REF_CORRESP_Entity corr = DocRc.REF_CORRESP_List.FirstOrDefault(corresp => corresp.CORRESP_KIND == (int)KindOfCorresp.Correspondent
							&& (corresp._State != EntityStateEnum.Deleted));
					if (corr == null)
					{
						errors.Add("Корреспондент");
					}
				}
			}
			if (validateRules.Any(s => s == "FILE_M") && rule.FILE_M)
			{
				// Rows marked Deleted still sit in the lists, so the checks for files, recipients,
				// signers, addressees, executors and rubrics look for a row that is not Deleted.
				REF_FILE_Entity file = DocRc.REF_FILE_List.FirstOrDefault(f => f._State != EntityStateEnum.Deleted);
				if (file == null)
				{
					errors.Add("Файл");
				}
			}
			if (validateRules.Any(s => s == "SND_M") && rule.SND_M)
			{
				REF_SEND_Entity send = DocRc.REF_SEND_List.FirstOrDefault(s => s._State != EntityStateEnum.Deleted);
				if (send == null)
				{
					errors.Add("Адресат");
				}
			}
			if (validateRules.Any(s => s == "DOCSIGN_M"))
			{
				// Signers and executors are checked only on outgoing cards, and addressees only on
				// cards that are not outgoing.
				if (DocRc.KIND_DOC == KIND_DOC.OUT && rule.DOCSIGN_M)
				{
					DOC_SIGN_Entity sign = DocRc.DOC_SIGN_List.FirstOrDefault(s => s._State != EntityStateEnum.Deleted);
					if (sign == null)
					{
						errors.Add("Подписал");
					}
				}
			}
			if (validateRules.Any(s => s == "DOCWHO_M"))
			{
				if (DocRc.KIND_DOC != KIND_DOC.OUT && rule.DOCWHO_M)
				{
					DOC_WHO_Entity who = DocRc.DOC_WHO_List.FirstOrDefault(s => s._State != EntityStateEnum.Deleted);
					if (who == null)
					{
						errors.Add("Кому");
					}
				}
			}
			if (validateRules.Any(s => s == "ISN_PERSON_EXE_M"))
			{
				if (DocRc.KIND_DOC == KIND_DOC.OUT && rule.ISN_PERSON_EXE_M)
				{
					DOC_EXE_Entity exe = DocRc.DOC_EXE_List.FirstOrDefault(s => s._State != EntityStateEnum.Deleted);
					if (exe == null)
					{
						errors.Add("Исполнитель");
					}
				}
			}
			if (validateRules.Any(s => s == "AR_M"))
			{
				// AR_M ignores the DocRules flag and instead goes through the group's attributes
				// with AR_MANDATORY 1. Each one is looked up by API_NAME in the card's first
				// AR_RC_VALUE row. A missing row, a missing key, a null value or an empty string
				// adds the attribute's UI_NAME with a suffix to the errors.
				foreach (var i in DocRc.DOCGROUP_Ref.Entity.AR_DOCGROUP_List.Where(ard => ard.AR_MANDATORY == 1))
				{
					object val = null;
					var desc = i.AR_DESCRIPT_Ref.Entity;
					var arValue = DocRc.AR_RC_VALUE_List.FirstOrDefault();
					bool res = arValue == null ? false : arValue.TryGetValue(desc.API_NAME, out val);
					if (!res || val == null || (val is string && String.IsNullOrEmpty((string)val)))
						errors.Add(desc.UI_NAME + " (доп.реквизит)");
				}
			}
			if (validateRules.Any(s => s == "RUB_M") && rule.RUB_M)
			{
				REF_RUBRIC_Entity rub = DocRc.REF_RUBRIC_List.FirstOrDefault(rb => rb._State != EntityStateEnum.Deleted);
				if (rub == null)
				{
					errors.Add("Рубрики");
				}
			}
			return errors.Count == count;
		}
		/// <summary>
		/// Проверка корректности экземпляров, указанных пользователем
		/// </summary>
		/// <param name="errors">Ошибки проверки, которые выводим пользователю</param>
		/// <returns>true - ошибок нет,false ошибки есть</returns>
		public bool ValidateSpecimen(List<string> errors)
		{
			// The duplicator parses SPECIMEN itself, and an empty Duplicates sequence marks input
			// it could not parse; in that case only the format message is added. The result is
			// errors.Count == 0, so a list that already holds messages gives false.
			DuplicateEnumerator dupl = GetDuplicator();
			bool wasEarlier = false;
			//Невозможно учесть все проверки из outDelValue
			//Проверки реализуются Дуплекатором
			//Дуплекатор при неверно введенных исходных значениях возвращает пустую коллекцию
			if (dupl.Duplicates.Count() == 0)
			{
				errors.Add("Укажите номера экземпляров (числа от 1 до 9999) или диапазоны номеров, разделённые запятыми. Например: 1,3, 4-6.");
			}
			else
			{
				string specimen = DocRc.SPECIMEN;
				if (!string.IsNullOrEmpty(specimen))
				{
					//Если 1 элемент запятая, возвращаем ошибку
					if (specimen[0] == ',')
					{
						// A leading comma is reported at once, and wasEarlier is set so the scan
						// below does not add the same message again.
						errors.Add("Укажите номера экземпляров (числа от 1 до 9999) или диапазоны номеров, разделённые запятыми. Например: 1,3, 4-6.");
						wasEarlier = true;
					}
					//Если запятая не после цифры - это ошибка
					for (int i = 1; i < specimen.Length; i++)
					{
						// The scan starts at index 1 and flags any comma whose preceding character
						// is not a digit. For example, "1,,2" fails at index 2, and so does
						// "1-,3". wasEarlier makes sure the format message is added only once.
						if (specimen[i] == ',' && !Char.IsDigit(specimen[i - 1]))
						{
							if (!wasEarlier)
							{
								errors.Add("Укажите номера экземпляров (числа от 1 до 9999) или диапазоны номеров, разделённые запятыми. Например: 1,3, 4-6.");
							}
							wasEarlier = true;
						}
					}
				}
				// Collects original numbers used by live journal rows (ORIGINAL_NUM above 0) that
				// the duplicator does not list as originals. Where is lazy and its lambda captures
				// notFounded, so each test already sees the numbers appended earlier in the loop
				// and a number already listed is not appended again.
				string notFounded = "";
				//Формируем список не существующих в списке дубликаций экземпляров
				foreach (
					JOURNAL_Entity j in DocRc.JOURNAL_List.Where(
						j =>
							!j.IsState(EntityStateEnum.Deleted) && j.ORIGINAL_NUM > 0 &&
							!dupl.Duplicates.Exists(d => d.IsOriginal && d.OriginalNum == j.ORIGINAL_NUM) &&
							!notFounded.Contains(j.ORIGINAL_NUM + ",")))
					notFounded += j.ORIGINAL_NUM + ",";
				if (notFounded != "")
				{
					errors.Add(
						String.Format(
							"В журнале использованы несуществующие экземпляры: {0}.\n",
							notFounded.TrimEnd(',')));
				}
				// Reports unsent, non-deleted recipients whose CONSISTS the duplicator cannot
				// mark. A FLAG_ORIGINAL 1 row contributes its CONSISTS text, and a FLAG_ORIGINAL 0
				// row contributes the number before its first slash. Rows with other flag values
				// are not reported.
				string s = "";
				//формируем список не существующих в дуплекаторе экземпляров
				foreach (
					REF_SEND_Entity snd in
						DocRc.REF_SEND_List.Where(
							j => !j.IsState(EntityStateEnum.Deleted) && j.SEND_DATE.HasValue == false && !dupl.CanMark(j.CONSISTS)))
				{
					//если экземпляры задавать не в формате "экземпляр/копия", то получается, что отмечен оригинал/копия экземпляра №1
					if (snd.FLAG_ORIGINAL == 1) s = s + snd.CONSISTS + ",";

					if (snd.FLAG_ORIGINAL == 0)
					{
						// The appended slashes make the split always return several parts. For
						// example, "3/экз" gives "3" at index 0, and if that part fails to parse
						// nothing is added.
						var parms = (snd.CONSISTS + "////").Split('/'); // могут быть доп.поля
						int q = 0;
						if (DuplicateEnumerator.TryParseOrigNum(parms[0], out q, false))
						{
							s = s + q + ",";
						}
					}
				}
				if (s != "")
				{
					errors.Add(String.Format("В адресатах использованы несуществующие экземпляры: {0}.", s.TrimEnd(',')));
				}
			}
			return errors.Count == 0;
		}
		/// <summary>
		/// Проверка уникальности номера документа исходя из вида номера, типа документа и года регистрации документа
		/// </summary>
		/// <returns>true номер в заданном контексте уникальный</returns>
		public bool IsFreeNumUnique()
		{
			// The year comes from DOC_DATE, and the card's own ISN is passed to the search. If a
			// match exists, the user-facing message gives its number and date, and WarnIfNot turns
			// the comparison into the result.
			DOC_RC_Entity duplicateRc = GetFreeNumDuplicate(DocRc.FREE_NUM, DocRc.DUE_DOCGROUP, DocRc.DOC_DATE.Year, DocRc.ISN_DOC);
			string duplicateMessage = duplicateRc == null ? "" : String.Format(
							"Документ с № {0} от {1:dd.MM.yyyy} уже зарегистрирован в системе.",
							duplicateRc.FREE_NUM, duplicateRc.DOC_DATE);
			return WarnIfNot(duplicateRc == null, duplicateMessage);
		}

		/// <summary>
		/// Поиск РК с тем же вручную введённым номером, годом и типом РК
		/// </summary>
		/// <remarks>
		/// Код основан на методе GetDoubleFreeNumCountPerYearPerTypeValue из Common_User_Protected_Unsafe.cs
		/// </remarks>
		/// <param name="freeNum">Свободный номер документа</param>
		/// <param name="dueDocGroup">Внутренний код группы документа</param>
		/// <param name="year">Год документа</param>
		/// <param name="isn">ИД документа</param>
		/// <returns>Это или первое вхождение списка найденных РК</returns>
		private static DOC_RC_Entity GetFreeNumDuplicate(string freeNum, string dueDocGroup, int year, long isn)
		{
			//Запрашиваем из базы данных РК, попадающие под выбранные условия.
			Query<DOC_RC_Entity> duplicates = new Query<DOC_RC_Entity>();
			duplicates.LoadMode = LoadMode.ForView;
			// freeNum is upper-cased and each apostrophe doubled inside the quoted exact-match
			// criterion, so O'1 becomes ='O''1'. A null freeNum throws NullReferenceException.
			duplicates.SA.Criteria["Rc.RegFreeNumExact"] = "='" + freeNum.ToUpper().Replace("'", "''")
				+ "'";
			duplicates.SetCriterion(d => d.ISN_DOC, "^" + isn);//Проверяем ИД, чтобы убрать РК без нумерации 
			duplicates.SetCriterion(d => d.DUE_DOCGROUP, dueDocGroup);
			// For year Y the range runs from 01/01/Y to 31/12/Y in day/month/year order. Only the
			// first hit is returned, and no sort order is set on the query.
			duplicates.SetCriterion(d => d.DOC_DATE, String.Format("01/01/{0}:31/12/{0}", year));
			var dupls = EntityHelper.Search<DOC_RC_Entity>(duplicates);
			if (dupls.Count > 0)
			{
				return dupls[0];
			}
			return null;
		}

		/// <summary>
		/// Поиск РК с тем же вручную введённым номером, годом и типом РК
		/// </summary>
		/// <remarks>
		/// Код основан на методе GetDoubleFreeNumCountPerYearPerTypeValue из Common_User_Protected_Unsafe.cs
		/// </remarks>
		/// <param name="freeNum">Свободный номер документа</param>
		/// <param name="dueDocGroup">Внутренний код группы документа</param>
		/// <param name="year">Год документа</param>
		/// <param name="isn">ИД документа</param>
		/// <returns>true - номер уникален</returns>
		public static bool IsFreeNumUnique(string freeNum, string dueDocGroup, int year, long isn)
		{
			// Static variant for callers without a helper. It runs the same query but produces no
			// warning message.
			return GetFreeNumDuplicate(freeNum, dueDocGroup, year, isn) == null;
		}

		//Метод расчета числового поля сортировки по значению свободного номера
		public int CalcOrderNum(String freeNum)
		{
			// Delegates to a Numcreation built on the current card with a null second argument.
			return new Numcreation(this.DocRc, null).CalcOrderNum(freeNum);
		}

		/// <summary>
		/// Проверяет РК на выполнение обязательных правил
		/// </summary>
		/// <param name="validateRules">Обязательные правила</param>
		/// <returns>true - незаполненных обязательных полей не обнаружено</returns>
		public bool ValidateMandatoryRules(DocMandatoryRules validateRules)
		{
			// Convenience overload that throws the messages away and returns only whether none
			// were produced.
			var errors = new List<string>();
			return (ValidateMandatoryRules(validateRules, errors));
		}

		#endregion
		#region Loaders

		public DOC_RC_Entity Create(DOCGROUP_CL_Ref dgRef)
		{
			// Only leaf groups take documents; a group node throws before anything is created.
			DOCGROUP_CL_Entity dg = dgRef.Entity;
			if (!dg.IsLeaf())
			{
				throw LogicTrace.Err("Нельзя регистрировать документы данной группы(вершина)");
			}
			// The new card replaces DocRc, and therefore Entity. It takes an ISN from
			// SEQ_DOCPRJ_RC, its kind from the group's RC_TYPE, ORDER_NUM 0, and its registration
			// card and cabinet from ViewContext, which must be set. The card is then queued in
			// Changes.
			DocRc = EntityUpdateHelper.CreateEmpty<DOC_RC_Entity>();
			DocRc.ISN_DOC = this.CreateISN("SEQ_DOCPRJ_RC");
			DocRc.KIND_DOC = (KIND_DOC)dg.RC_TYPE;
			DocRc.DUE_DOCGROUP = dg.DUE;
			DocRc.ORDER_NUM = 0;
			DocRc.DUE_CARD_REG = ViewContext.CardRef.DUE;
			DocRc.ISN_CABINET_REG = ViewContext.CURRENT_CAB;
			this.Changes.Put(DocRc);

			// One empty AR_RC_VALUE row is attached. Clearing its _DirtyFields afterwards means
			// the ISN_RC and RC_KIND values written by AddChild are not listed there.
			AR_RC_VALUE_Entity ar = this.AddChild(EntityUpdateHelper.CreateEmpty<AR_RC_VALUE_Entity>());
			ar._DirtyFields.Clear();

			return DocRc;
		}

		private AR_RC_VALUE_Entity AddChild(AR_RC_VALUE_Entity result)
		{
			if (DocRc.AR_RC_VALUE_List.Count != 0)
			{
				AppTrace.Err("Повторное добавление дополнительных реквизитов");
			}
			// Puts the card ISN in ISN_RC and the card kind under RC_KIND on the attribute row.
			DocRc.AR_RC_VALUE_List.Add(result);
			result.ISN_RC = DocRc.ISN_DOC;
			result.SetVal("RC_KIND", DocRc.KIND_DOC);

			return result;
		}

		public ACQUAINTANCE_Entity Append_ACQUAINTANCE(DEPARTMENT_Ref clRef)
		{
			var result = EntityUpdateHelper.CreateEmpty<ACQUAINTANCE_Entity>();
			result.DUE_ADRESAT = clRef.DUE;
			return AddChild(result);
		}

		private ACQUAINTANCE_Entity AddChild(ACQUAINTANCE_Entity result)
		{
			// The row is added to the list before ORDERNUM is worked out, so GetOrdernum sees the
			// new row too. ORDERNUM is filled only while it is still null, so a value supplied by
			// the caller is kept.
			DocRc.ACQUAINTANCE_List.Add(result);
			result.ISN_ACQUAINTANCE = this.CreateISN("SEQ_ACQUAINTANCE");
			result.ISN_DOC = DocRc.ISN_DOC;
			result.KIND_DOC = DocRc.KIND_DOC;
			if (result.ORDERNUM == null)
			{
				result.ORDERNUM = EntityUpdateHelper.GetOrdernum<ACQUAINTANCE_Entity, int?>(DocRc.ACQUAINTANCE_List, r => r.ORDERNUM);
			}
			return result;
		}

		public DOC_WHO_Entity Append_DOC_WHO(DEPARTMENT_Ref depRef)
		{
			var result = EntityUpdateHelper.CreateEmpty<DOC_WHO_Entity>();
			result.DUE_PERSON = depRef.DUE;
			return AddChild(result);
		}

		private DOC_WHO_Entity AddChild(DOC_WHO_Entity result)
		{
			DocRc.DOC_WHO_List.Add(result);
			result.ISN_DOC_WHO = this.CreateISN("SEQ_DOC_WHO");
			result.ISN_DOC = DocRc.ISN_DOC;
			result.KIND_DOC = DocRc.KIND_DOC;
			// Here ORDERNUM is a plain int, so 0 and 1 count as unset and are worked out again,
			// while a caller value above 1 is kept.
			if (result.ORDERNUM <= 1)
			{
				result.ORDERNUM = EntityUpdateHelper.GetOrdernum<DOC_WHO_Entity, int>(DocRc.DOC_WHO_List, r => r.ORDERNUM);
			}
			return result;
		}

		public DOC_EXE_Entity Append_DOC_EXE(DEPARTMENT_Ref depRef)
		{
			var result = EntityUpdateHelper.CreateEmpty<DOC_EXE_Entity>();
			result.DUE_PERSON = depRef.DUE;
			return AddChild(result);
		}

		private DOC_EXE_Entity AddChild(DOC_EXE_Entity result)
		{
			DocRc.DOC_EXE_List.Add(result);
			result.ISN_DOC_EXE = this.CreateISN("SEQ_DOC_EXE");
			result.ISN_DOC = DocRc.ISN_DOC;
			result.KIND_DOC = DocRc.KIND_DOC;
			// Same numbering rule as DOC_WHO: a value of 1 or less is worked out again from the
			// list.
			if (result.ORDERNUM <= 1)
			{
				result.ORDERNUM = EntityUpdateHelper.GetOrdernum<DOC_EXE_Entity, int>(DocRc.DOC_EXE_List, r => r.ORDERNUM);
			}
			return result;
		}

		public DOC_SIGN_Entity Append_DOC_SIGN(DEPARTMENT_Ref depRef)
		{
			var result = EntityUpdateHelper.CreateEmpty<DOC_SIGN_Entity>();
			result.DUE_PERSON = depRef.DUE;
			return AddChild(result);
		}

		private DOC_SIGN_Entity AddChild(DOC_SIGN_Entity result)
		{
			DocRc.DOC_SIGN_List.Add(result);
			result.ISN_DOC_SIGN = this.CreateISN("SEQ_DOC_SIGN");
			result.ISN_DOC = DocRc.ISN_DOC;
			result.KIND_DOC = DocRc.KIND_DOC;
			// Signers follow the same rule: added first, then given an ISN from SEQ_DOC_SIGN and a
			// number when ORDERNUM is 1 or less.
			if (result.ORDERNUM <= 1)
			{
				result.ORDERNUM = EntityUpdateHelper.GetOrdernum<DOC_SIGN_Entity, int>(DocRc.DOC_SIGN_List, r => r.ORDERNUM);
			}
			return result;
		}
		//новый из RC_DOC_FORWSEND_ADDDEP.frm
		public FORWARD_Entity Append_FORWARD(DEPARTMENT_Ref depRef)
		{
			var result = EntityUpdateHelper.CreateEmpty<FORWARD_Entity>();
			result.DUE_ADRESAT = depRef.DUE;
			return AddChild(result);
		}

		private FORWARD_Entity AddChild(FORWARD_Entity result)
		{
			// A forward row records the sending side from context: the current card, the current
			// cabinet and the acting user. SEND_DATE is cleared and no ORDERNUM is assigned.
			DocRc.FORWARD_List.Add(result);
			result.ISN_FORWARD = this.CreateISN("SEQ_FORWARD");
			result.ISN_DOC = DocRc.ISN_DOC;
			result.KIND_DOC = DocRc.KIND_DOC;
			result.DUE_CORRESP = ViewContext.CURRENT_CARD;
			result.ISN_CABINET = ViewContext.CURRENT_CAB;
			result.SEND_DATE = null;
			result.ISN_USER = User.ISN_LCLASSIF;
			return result;
		}
		//новый из RC_DOC_FORWSEND_ADDCARD.frm
		public FORWARD_Entity Append_ForwardToCard(DEPARTMENT_Ref depRef)
		{
			var result = EntityUpdateHelper.CreateEmpty<FORWARD_Entity>();
			result.DUE_ADRESAT = depRef.DUE;
			// Same as Append_FORWARD, but SEND_CARD_ONLY is set to 1 on the row.
			result.SEND_CARD_ONLY = 1;
			return AddChild(result);
		}
		private string GetCardDep(string dep_due)
		{
			// Walks up PARENT_DUE until it finds a department with CARD_FLAG 1 and returns that
			// DUE. A root without the flag gives empty text. Each step loads the department
			// entity.
			DEPARTMENT_Entity dep = new DEPARTMENT_Ref(dep_due).Entity;
			if (String.IsNullOrEmpty(dep.PARENT_DUE))
			{
				return dep.CARD_FLAG != 1 ? "" : dep.DUE;
			}

			return (dep.CARD_FLAG == 1) ? dep.DUE : GetCardDep(dep.PARENT_DUE);
		}

		public REF_ACCESS_CARD_Entity Append_REF_ACCESS_CARD(DEPARTMENT_Ref cardRef)
		{
			// Uses EntityUpdateHelper.AppendChild instead of a local AddChild, so no ISN is
			// generated here. DATE_CARD takes the local clock and HOLD is set to 1.
			var result = EntityUpdateHelper.AppendChild<REF_ACCESS_CARD_Entity>(DocRc);
			result.ISN_REF_DOC = DocRc.ISN_DOC;
			result.KIND_DOC = DocRc.KIND_DOC;
			result.DUE = cardRef.DUE;

			result.DATE_CARD = DateTime.Now;
			result.HOLD = 1;

			return result;
		}
		public JOURNAL_Entity Append_JOURNAL(int recType, EntityBaseRef clRef, DuplicateEnumerator duplicator)
		{
			var result = EntityUpdateHelper.AppendChild<JOURNAL_Entity>(DocRc);
			result.ISN_JOURNAL = this.CreateISN("SEQ_JOURNAL");
			result.ISN_DOC = DocRc.ISN_DOC;
			result.KIND_DOC = DocRc.KIND_DOC;
			result.DUE_CORRESP = ViewContext.CURRENT_CARD;
			result.ISN_CABINET = ViewContext.CURRENT_CAB;
			result.REC_TYPE = recType;
			// A row counts as an electronic case only when it is type 2, has a non-null case, and
			// that case's E_DOCUMENT is YES. The recType test comes first, so other types never
			// cast clRef to NOMENKL_CL_Ref.
			bool getSendDateAndNonOriginal = clRef != null && recType == 2 && ((NOMENKL_CL_Ref)clRef).Entity.E_DOCUMENT == (int)E_Document.YES;

			switch (recType)
			{
				case 0://Пользователь
				case 1://РАССЫЛКА "строки документа"
				case 3://РАССЫЛКА "дополнительные строки"
					// Types 0, 1 and 3 expect a department reference, and any other reference type
					// throws InvalidCastException. Any other recType throws the AppTrace error.
					result.DUE_ADRESAT = ((DEPARTMENT_Ref)clRef).DUE;
					break;
				case 2://дело
					if (clRef != null)
					{
						// For a case, the notes hold the number, the year number in brackets, and
						// the case security in brackets if present. Number N, year Y and security
						// S give "N (Y) (S)"; without security the result is "N (Y) " with a
						// trailing space.
						NOMENKL_CL_Entity nmnkl = ((NOMENKL_CL_Ref)clRef).Entity;
						result.ISN_NOMENC = nmnkl.ISN_LCLASSIF;
						result.DUE_ADRESAT = nmnkl.DUE;
						result.NOTES = String.Format("{0} ({1}) {2}",
							nmnkl.NOM_NUMBER, nmnkl.YEAR_NUMBER,
							((StringHasValue.HasValue(nmnkl.SECURITY)) ? ("(" + nmnkl.SECURITY + ")") : ""));
						// The volume and page position, and the page count taken from CONSISTS,
						// are filled only when the VOL_FLAG user parameter is on and the case is
						// not electronic. STR_DOC is set even when clRef is null.
						if (!getSendDateAndNonOriginal && User.Parms.VOL_FLAG)
						{
							SetJournalVolStr(result);
						}
					}
					if (!getSendDateAndNonOriginal && User.Parms.VOL_FLAG)
					{
						result.STR_DOC = GetPageCountFromConsists(DocRc.CONSISTS);
					}
					break;
				default:
					throw AppTrace.Err("Недопустимый тип записи {0} в ЖПД", recType);
			}
			result.OWNER_FLAG = 0;
			result.REESTR_NUM = 0;
			result.ORIGINAL_NUM = 0;
			result.ORIG_FLAG = 0;
			// An electronic case gets a send date, ORIG_FLAG 4, ownership and no copy name, and
			// takes nothing from the duplicator.
			if (getSendDateAndNonOriginal)
			{
				result.SEND_DATE = DbDateTime.Now; //Для согласованных дел задана дата создания ЖРПД
				result.ORIG_FLAG = 4; //То есть устанавливается качество не оригинал
				result.OWNER_FLAG = 1;
				result.ORIGINAL_NUM = 0; //вместо NULL
				result.COPY_NAME = null;
			}
			else
			{
				// Type 0 rows, and calls without a duplicator, get no copy. Otherwise the next
				// duplicate is taken, so the order of Append_JOURNAL calls decides which row gets
				// which copy.
				Duplicate dupl = (recType == 0 || duplicator == null) ? null : duplicator.GetNext();
				//Если дуплекатор InitFromArm
				if (dupl == null)
				{
					// Without a copy, a row whose REC_TYPE equals the Sending value becomes type
					// 0.
					if (result.REC_TYPE == (int)JournalRecordTypeEnum.Sending)
					{
						result.REC_TYPE = 0;
					}
				}
				else
				{
					result.SEND_DATE = DbDateTime.TruncateToMin(DbDateTime.Now); //Установка обрезанной до минут даты, т.к. SVN_DATE хранить не требуется
					result.ORIG_FLAG = (dupl.OrigFlag());
					// ORIG_FLAG comes from the duplicate, and a value of 3 also makes this row the
					// owner.
					if (result.ORIG_FLAG == 3)
					{
						result.OWNER_FLAG = 1;
					}
					result.ORIGINAL_NUM = dupl.OriginalNum;
					result.COPY_NAME = dupl.CopyName;
				}
			}
			return result;
		}

		public int GetPageCountFromConsists(string consists)
		{
			//регулярка на поиск цифры, значения 0 < n < 999
			string val = "";
			if (String.IsNullOrEmpty(consists))
			{
				return 1;
			}
			// Takes the first run of digits that starts with 1–9. "2 листа" gives 2 and "на 007"
			// gives 7. "0" has no match and gives 1, and "1500" is above 999 and also gives 1. A
			// run too long for Int32 fails TryParse, which also gives 1.
			Match match = Regex.Match(consists, @"[1-9]\d*");
			if (match.Success)
			{
				val = match.Groups[0].Value;
			}
			int res;
			if (Int32.TryParse(val, out res))
			{

				if (res > 999)
				{
					res = 1; 
				}
				if (res < 1)
				{
					res = 1;
				}
			}
			else
			{
				res = 1; //Если не смогли превратить в число, то ставим 1
			}
			return res;
		}

		public void SetJournalVolStr(JOURNAL_Entity jou)
		{
			if (!User.Parms.VOL_FLAG) return;

			int vol = 0, str = 0;
			// jou.ISN_NOMENC must be set before the call. The method reads all owner journal rows
			// of that case that already have a volume. The highest VOL_NUM is the current volume,
			// and the page start is the largest VOL_STR + STR_DOC among rows of that volume; rows
			// (vol 2, 10+5) and (vol 2, 1+3) give volume 2, page 15. With no such rows, both
			// values become 1.
			Query<JOURNAL_Entity> q = new Query<JOURNAL_Entity>();
			q.SA.Criteria["ISN_NOMENC"] = jou.ISN_NOMENC.ToString();
			q.SA.Criteria["VOL_NUM"] = "isnotnull"; //Только занятые записи в ЖРПД
			q.SA.Criteria["OWNER_FLAG"] = "1"; //Только владельцы
			var cur = EntityHelper.Search<JOURNAL_Entity>(q);
			vol = cur.Max(j => j.VOL_NUM) ?? 0;
			if (vol == 0)
			{
				str = 0;
			}
			else
			{
				str = cur.Where(j => j.VOL_NUM == vol).Max(j => (j.VOL_STR ?? 0) + (j.STR_DOC ?? 0));
			}

			if (vol == 0) vol = 1;
			if (str == 0) str = 1;

			jou.VOL_NUM = vol;
			jou.VOL_STR = str;
		}

		public JOURNAL_Entity Append_JOURNAL(JOURNAL_Entity jou)
		{
			// Copies the addressee, case, notes and page count from a template row, but not its
			// copy data. Ownership, registry number, original number and ORIG_FLAG start at 0, and
			// any REC_TYPE other than 0 gets a send date truncated to minutes.
			var result = EntityUpdateHelper.AppendChild<JOURNAL_Entity>(DocRc);
			result.ISN_JOURNAL = this.CreateISN("SEQ_JOURNAL");
			result.ISN_DOC = DocRc.ISN_DOC;
			result.KIND_DOC = DocRc.KIND_DOC;
			result.DUE_CORRESP = ViewContext.CURRENT_CARD;
			result.ISN_CABINET = ViewContext.CURRENT_CAB;
			result.REC_TYPE = jou.REC_TYPE;
			result.DUE_ADRESAT = jou.DUE_ADRESAT;
			result.ISN_NOMENC = jou.ISN_NOMENC;
			result.OWNER_FLAG = 0;
			result.REESTR_NUM = 0;//Запись не в реестре
			result.ORIGINAL_NUM = 0;
			result.ORIG_FLAG = 0;
			if (result.REC_TYPE != 0)
			{
				//так в ARM.
				result.SEND_DATE = DbDateTime.TruncateToMin(DbDateTime.Now);
			}
			//Перенесен код из метода Common_User_Journal_DefServer p007
			result.NOTES = jou.NOTES;
			result.STR_DOC = jou.STR_DOC;
			return result;
		}
		public JOURNAL_Entity Append_JOURNAL(REF_SEND_Entity snd)
		{
			if (snd.DUE_DEP == null)
			{
				AppTrace.Err("Невозможно добавить в ЖПД внешнего адресата.");
			}
			var result = EntityUpdateHelper.AppendChild<JOURNAL_Entity>(DocRc);
			result.ISN_JOURNAL = this.CreateISN("SEQ_JOURNAL");
			result.ISN_DOC = DocRc.ISN_DOC;
			result.KIND_DOC = DocRc.KIND_DOC;
			result.DUE_CORRESP = ViewContext.CURRENT_CARD;
			result.ISN_CABINET = ViewContext.CURRENT_CAB;
			// Builds a Sending row for an internal recipient, copying its send date and its note.
			result.REC_TYPE = (int)JournalRecordTypeEnum.Sending;
			result.DUE_ADRESAT = snd.DUE_DEP;
			result.OWNER_FLAG = 0;
			result.REESTR_NUM = 0;//Запись не в реестре
			result.SEND_DATE = snd.SEND_DATE;
			result.NOTES = snd.NOTE;
			DOCGROUP_CL_Entity dg = Load<DOCGROUP_CL_Entity>(DocRc.DOCGROUP_Ref);
			bool isCopyCount = dg.IS_COPYCOUNT == 1;
			// FLAG_ORIGINAL maps to ORIG_FLAG as follows: null is read as 3 and gives 0; 0 gives
			// 3, or 2 when the group counts copies; 1 gives 1. Other values leave ORIG_FLAG at its
			// default. ORIG_FLAG 3 makes the row the owner.
			switch (snd.FLAG_ORIGINAL ?? 3)
			{
				case 0://Original
					result.ORIG_FLAG = 3;
					if (isCopyCount)
					{
						result.ORIG_FLAG = 2;
					}
					break;
				case 1://Копия
					result.ORIG_FLAG = 1;
					break;
				case 3:
					result.ORIG_FLAG = 0;
					break;
			}
			if (result.ORIG_FLAG == 3)
			{
				result.OWNER_FLAG = 1; //устанавливаем владельца
			}
			if (String.IsNullOrEmpty(snd.CONSISTS))
			{
				result.ORIGINAL_NUM = 0;//"вместо NULL";
				result.COPY_NAME = null;
			}
			else
			{
				// CONSISTS is split on slashes and empty parts are dropped. "2/экз. А" gives
				// ORIGINAL_NUM 2 and COPY_NAME "экз. А"; "5" gives 5 with no copy name; "/3" gives
				// 3 with no copy name; "2/a/b" gives copy name "a/b". A non-numeric first part
				// makes Convert.ToInt32 throw FormatException.
				string[] parms = snd.CONSISTS.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
				result.ORIGINAL_NUM = Convert.ToInt32(parms[0]);
				if (parms.Count() > 1)
				{
					string consists = snd.CONSISTS ?? "";
					int index = consists.IndexOf('/');
					if (index >= 0 && index < consists.Length - 1)
					{
						//Индекс не первый и не последний
						result.COPY_NAME = snd.CONSISTS.Substring(snd.CONSISTS.IndexOf('/') + 1);
					}
				}
				else
				{
					result.COPY_NAME = null;
				}
			}
			//Устанавливаем владельца
			if (result.ORIG_FLAG == 3)
			{
				result.OWNER_FLAG = 1;
			}
			return result;
		}

		public REF_CORRESP_Entity Append_REF_CORRESP(CONTACT_Ref clRef, int correspKind)
		{
			var result = EntityUpdateHelper.CreateEmpty<REF_CORRESP_Entity>();
			result.CORRESP_KIND = correspKind;
			// Stores the contact's ISN. AddChild then loads the contact to fill in the
			// organization DUE and the signer name.
			result.ISN_CONTACT = clRef.ISN_CONTACT;
			AddChild(result);
			return result;
		}

		private REF_CORRESP_Entity AddChild(REF_CORRESP_Entity result)
		{
			DocRc.REF_CORRESP_List.Add(result);
			result.ISN_REF_CORRESP = this.CreateISN("SEQ_REF_CORRESP");
			result.ISN_DOC_INP = DocRc.ISN_DOC;
			result.KIND_DOC = DocRc.KIND_DOC;
			CONTACT_Entity contact = result.CONTACT_Ref.Entity;
			result.DUE_ORGANIZ = contact.DUE;
			if (!result.IsDirty("CORRESP_SIGN"))
			{
				// With the CorrSign user parameter on and an organization-level contact
				// (ISN_ORGANIZ equal to ISN_CONTACT), the signer is the surname of that
				// organization's first non-deleted person contact by ORDERNUM, or null if there is
				// none. Otherwise it is the contact's own surname. A value already set (dirty) is
				// kept.
				result.CORRESP_SIGN = User.Parms.CorrSign && contact.ISN_ORGANIZ == contact.ISN_CONTACT
					? contact.ORGANIZ_CL_Ref.Entity.CONTACT_List.Where(c => c.ISN_CONTACT != c.ISN_ORGANIZ && c.DELETED == 0)
						.OrderBy(c => c.ORDERNUM).Select(c => c.SURNAME).FirstOrDefault()
					: contact.SURNAME;
			}
			if (result.ORDERNUM == null || result.ORDERNUM <= 1)
			{
				// Numbering runs within the same CORRESP_KIND, so correspondents and accompanying
				// documents are numbered separately. A value of 1 or less is worked out again.
				result.ORDERNUM = EntityUpdateHelper.GetOrdernum(DocRc.REF_CORRESP_List.Where(r => r.CORRESP_KIND == result.CORRESP_KIND), r => r.ORDERNUM);
			}
			return result;
		}
		public REF_FILE_Entity Append_REF_FILE(string fileNameWithExtension, string category)
		{
			var result = EntityUpdateHelper.AppendChild<REF_FILE_Entity>(DocRc);
			result.ISN_REF_FILE = this.CreateISN("SEQ_REF_FILE");
			result.ISN_REF_DOC = DocRc.ISN_DOC;
			result.KIND_DOC = DocRc.KIND_DOC;
			// For report.pdf, DESCRIPTION is report.pdf and NAME is the literal -?irf? followed by
			// .pdf.
			result.ORDERNUM = EntityUpdateHelper.GetOrdernum<REF_FILE_Entity, int?>(DocRc.REF_FILE_List, r => r.ORDERNUM);
			result.DESCRIPTION = System.IO.Path.GetFileName(fileNameWithExtension);//вместо ""
			result.NAME = String.Format("-?irf?{0}", System.IO.Path.GetExtension(fileNameWithExtension));

			return result;
		}
		/// <summary>
		/// Добавление подписи к файлу РК
		/// </summary>
		/// <param name="fileRef">Описание подписываемого файла</param>
		/// <returns>Описание добавленной подписи</returns>
		public REF_FILE_EDS_Entity Append_REF_FILE_EDS(REF_FILE_Ref fileRef)
		{
			// The file must already be in the card's list, otherwise an error is thrown. The
			// signature row records only the file ISN, a new ISN and a certificate id of -1.
			REF_FILE_Entity rf = (REF_FILE_Entity)DocRc.REF_FILE_List.FirstOrDefault(f => fileRef.SameAs(f));
			if (rf == null)
			{
				throw AppTrace.Err("Не найдена запись о прикрепленном файле.");
			}
			REF_FILE_EDS_Entity rfe = EntityUpdateHelper.AppendChild<REF_FILE_EDS_Entity>(rf);
			rfe.ISN_REF_FILE = fileRef.ISN_REF_FILE;
			rfe.ISN_REF_FILE_EDS = this.CreateISN("SEQ_REF_FILE_EDS");
			rfe.ID_CERTIFICATE = "-1";
			//Физическое добавление ЭП на стороне клиента не производится, поэтому поля TIME_STAMP и SIGNARETURE устанавливаются пустыми
			return rfe;
		}

		public REF_FILE_ACCESS_Entity Append_REF_FILE_ACCESS(REF_FILE_Ref fileRef, DEPARTMENT_Ref clRef)
		{
			// Gives a department access to an attached file. Like Append_REF_FILE_EDS, it throws
			// for an unknown file.
			REF_FILE_Entity rf = (REF_FILE_Entity)DocRc.REF_FILE_List.FirstOrDefault(f => fileRef.SameAs(f));
			if (rf == null)
			{
				throw AppTrace.Err("Не найдена запись о прикрепленном файле.");
			}
			REF_FILE_ACCESS_Entity rfa = EntityUpdateHelper.AppendChild<REF_FILE_ACCESS_Entity>(rf);
			rfa.ISN_REF_FILE = fileRef.ISN_REF_FILE;
			rfa.ISN_REF_FILE_ACCESS = this.CreateISN("SEQ_REF_FILE_ACCESS");
			rfa.DUE_DEP = clRef.DUE;
			return rfa;
		}
		public static string GetLinkDescription(string freeNum, DateTime docDate, DOCGROUP_CL_Ref dgRef)
		{
			// Produces the number, the word от, the date as dd/MM/yyyy and the group name,
			// separated by spaces. In a .NET custom format "/" is the culture's date separator, so
			// the separator shown follows the current culture.
			return String.Format("{0} от {1:dd/MM/yyyy} {2}", freeNum, docDate, dgRef.Entity.CLASSIF_NAME);
		}

		public REF_LINK_Entity Append_REF_LINK(LINK_CL_Ref linkRef, EntityBaseRef linkedRef)
		{
			// A card cannot be linked to itself. A null linkedRef still creates a link row that
			// carries only the link type.
			if (linkedRef != null && linkedRef.SameAs(DocRc))
			{
				throw LogicTrace.Err("Нельзя связывать РК с самой собой");
			}
			REF_LINK_Entity link = AddChild(EntityUpdateHelper.CreateEmpty<REF_LINK_Entity>());
			link.ISN_CLLINK = linkRef.ISN_LCLASSIF;
			if (linkedRef != null)
			{
				// TRANSPARENT is copied from the link type, and TRANSPARENT_PARE from its paired
				// type, or null when there is no paired entity.
				link.TRANSPARENT = linkRef.Entity.TRANSPARENT;
				link.TRANSPARENT_PARE = linkRef.Entity.PARE_LINK_Ref.Entity?.TRANSPARENT;

				switch (linkedRef.GetEntityName())
				{
					// For a registration card, the linked ISN and kind come from that card. For a
					// project, the kind is fixed to PRJ and the project date goes into the
					// description.
					case "DOC_RC":
						DOC_RC_Entity lrc = Load<DOC_RC_Entity>(linkedRef);
						link.ISN_LINKED_DOC = lrc.ISN_DOC;
						link.KIND_LINKED_DOC = lrc.KIND_DOC;
						link.LINKED_NUM = GetLinkDescription(lrc.FREE_NUM, lrc.DOC_DATE, lrc.DOCGROUP_Ref);
						break;
					case "PRJ_RC":
						PRJ_RC_Entity lprj = Load<PRJ_RC_Entity>(linkedRef);
						link.ISN_LINKED_DOC = lprj.ISN_PRJ;
						link.KIND_LINKED_DOC = KIND_DOC.PRJ;
						link.LINKED_NUM = GetLinkDescription(lprj.FREE_NUM, lprj.PRJ_DATE, lprj.DOCGROUP_Ref);
						break;
					default:
						throw AppTrace.Err("Недопустимый тип объекта для добавления связки к РК. {0}", linkedRef);
				}
			}
			return link;
		}

		private REF_LINK_Entity AddChild(REF_LINK_Entity result)
		{
			DocRc.REF_LINK_List.Add(result);
			result.ISN_REF_LINK = this.CreateISN("SEQ_REF_LINK");
			result.ISN_REF_DOC = DocRc.ISN_DOC;
			result.KIND_DOC = DocRc.KIND_DOC;
			if (result.ORDERNUM == null)
			{
				result.ORDERNUM = EntityUpdateHelper.GetOrdernum<REF_LINK_Entity, int?>(DocRc.REF_LINK_List, r => r.ORDERNUM);
			}
			return result;
		}

		public REF_LETTER_Entity Append_REF_LETTER(CITIZEN_Ref clRef)
		{
			var result = EntityUpdateHelper.CreateEmpty<REF_LETTER_Entity>();
			result.ISN_CITIZEN = clRef.ISN_CITIZEN;
			return AddChild(result);
		}

		private REF_LETTER_Entity AddChild(REF_LETTER_Entity result)
		{
			DocRc.REF_LETTER_List.Add(result);
			result.ISN_REF_LETTER = this.CreateISN("SEQ_REF_LETTER");
			result.ISN_DOC_INP = DocRc.ISN_DOC;
			if (result.ORDERNUM == null)
			{
				result.ORDERNUM = EntityUpdateHelper.GetOrdernum<REF_LETTER_Entity, int?>(DocRc.REF_LETTER_List, r => r.ORDERNUM);
			}
			return result;
		}

		public REF_RUBRIC_Entity Append_REF_RUBRIC(RUBRIC_CL_Ref clRef)
		{
			// A non-deleted row for the same rubric is returned unchanged, so adding a rubric
			// twice returns the existing row and does not apply the defaults again.
			REF_RUBRIC_Entity result = DocRc.REF_RUBRIC_List.FirstOrDefault(r => r._State != EntityStateEnum.Deleted && r.DUE_RUBRIC == clRef.DUE);
			if (result != null)
			{
				return result;
			}

			result = EntityUpdateHelper.CreateEmpty<REF_RUBRIC_Entity>();
			// The rubric row starts with one attribute row, so AddChild's defaults and
			// DefaultSSTUValues can rely on index 0. DUE_RUBRIC is set after AddChild, and the new
			// ISN is then copied into each attribute row.
			AR_RUBRIC_VALUE_Entity child = EntityUpdateHelper.CreateEmpty<AR_RUBRIC_VALUE_Entity>();
			result.AR_RUBRIC_VALUE_List.Add(child);
			REF_RUBRIC_Entity rubric = this.AddChild(result);
			rubric.DUE_RUBRIC = clRef.DUE;
			
			foreach (AR_RUBRIC_VALUE_Entity arRubric in rubric.AR_RUBRIC_VALUE_List)
			{
				arRubric.ISN_REF_RUBRIC = rubric.ISN_REF_RUBRIC;
			}

			this.DefaultSSTUValues(rubric);
			return rubric;
		}

		private REF_RUBRIC_Entity AddChild(REF_RUBRIC_Entity result)
		{
			if (DocRc.REF_RUBRIC_List.Any(r => !r.IsState(EntityStateEnum.Deleted) && r.DUE_RUBRIC == result.DUE_RUBRIC))
			{
				throw LogicTrace.Err("Дублирование рубрики в Рубриках");
			}
			DocRc.REF_RUBRIC_List.Add(result);
			result.ISN_REF_RUBRIC = this.CreateISN("SEQ_REF_RUBRIC");
			result.ISN_REF_DOC = DocRc.ISN_DOC;
			result.KIND_DOC = DocRc.KIND_DOC;
			if (result.ORDERNUM == null)
			{
				result.ORDERNUM = EntityUpdateHelper.GetOrdernum<REF_RUBRIC_Entity, int?>(DocRc.REF_RUBRIC_List, r => r.ORDERNUM);
			}
			DOCGROUP_CL_Entity dg = DocRc.DOCGROUP_Ref.Entity;
			// Rubric attribute defaults follow the card-level ones in ApplyDefaultRules but use
			// GetRubricARDescriptList. The first attribute row's ISN_REF_RUBRIC is set on every
			// pass, and dirty attributes are left alone.
			var adsList = (from adg in dg.AR_DOCGROUP_List
						   join adsc in ClassifHelper.GetRubricARDescriptList(dg) //Область соответствует dg
							on adg.ISN_AR_DESCRIPT equals adsc.ISN_AR_DESCRIPT
						   where !String.IsNullOrEmpty(adg.DEF_VALUE)
						   select new { adg, adsc }).Select(a => new { a.adg.DEF_VALUE, a.adsc.API_NAME, a.adsc.AR_TYPE });
			foreach (var i in adsList)
			{
				if (!result.AR_RUBRIC_VALUE_List.Any())
				{
					result.AR_RUBRIC_VALUE_List.Add(new AR_RUBRIC_VALUE_Entity());
				}
				result.AR_RUBRIC_VALUE_List[0].ISN_REF_RUBRIC = result.ISN_REF_RUBRIC;
				if (!result.AR_RUBRIC_VALUE_List[0].IsDirty(i.API_NAME))
				{
					result.AR_RUBRIC_VALUE_List[0].SetVal(i.API_NAME, ClassifHelper.ConvertArDefValue(i.DEF_VALUE, i.AR_TYPE));
				}
			}

			return result;
		}

		private void DefaultSSTUValues(REF_RUBRIC_Entity result)
		{
			if (result.DUE_RUBRIC == null)
				return;

			DOCGROUP_CL_Entity docGroup = DocRc.DOCGROUP_Ref.Entity;
			List<AR_DESCRIPT_Entity> descriptions = ClassifHelper.GetRubricARDescriptList(docGroup);
			// The status block applies only to LET and INP cards whose rubric NOTE contains the
			// marker text, matched without regard to case via ToUpper, and only when the group
			// defines all three SSTU attributes. If any of these fails, the method returns, which
			// skips the organization step as well.
			if (DocRc.KIND_DOC == KIND_DOC.LET || DocRc.KIND_DOC == KIND_DOC.INP)
			{
				// если вопрос в работе ССТУ и есть группа атрибутов "для вопросов работы ССТУ" с определенным набором атрибутов, то устанавливается регистр вопроса
				RUBRIC_CL_Entity rubric = result.RUBRIC_Ref.Entity;
				if (String.IsNullOrEmpty(rubric.NOTE) || !rubric.NOTE.ToUpper().Contains("ВОПРОС ССТУ"))
					return;

				if (descriptions.FirstOrDefault(d => d.API_NAME == "BRIRARIA_SSTU_STATUS") == null)
					return;
				if (descriptions.FirstOrDefault(d => d.API_NAME == "BRIRARIA_SSTU_NEED_REPORT") == null)
					return;
				if (descriptions.FirstOrDefault(d => d.API_NAME == "BRIRARIA_SSTU_ITEM") == null)
					return;

				if (!result.AR_RUBRIC_VALUE_List.Any())
				{
					result.AR_RUBRIC_VALUE_List.Add(new AR_RUBRIC_VALUE_Entity());
					result.AR_RUBRIC_VALUE_List[0].ISN_REF_RUBRIC = result.ISN_REF_RUBRIC;
				}
				// Defaults the item to 1, the status to the fixed text and need-report to 1, each
				// only if that attribute is not dirty.
				if (!result.AR_RUBRIC_VALUE_List[0].IsDirty("BRIRARIA_SSTU_ITEM"))
				{
					result.AR_RUBRIC_VALUE_List[0].SetVal("BRIRARIA_SSTU_ITEM", (1));
				}
				if (!result.AR_RUBRIC_VALUE_List[0].IsDirty("BRIRARIA_SSTU_STATUS"))
				{
					result.AR_RUBRIC_VALUE_List[0].SetVal("BRIRARIA_SSTU_STATUS", ("Находится на рассмотрении"));
				}
				if (!result.AR_RUBRIC_VALUE_List[0].IsDirty("BRIRARIA_SSTU_NEED_REPORT"))
				{
					result.AR_RUBRIC_VALUE_List[0].SetVal("BRIRARIA_SSTU_NEED_REPORT", (1));
				}
			}

			// Когда определен лишь цель заполняется
			if (descriptions.FirstOrDefault(d => d.API_NAME == "BRIRARIA_SSTU_ORGANIZ") != null &&
				!result.AR_RUBRIC_VALUE_List[0].IsDirty("BRIRARIA_SSTU_ORGANIZ"))
			{
				// Organization default: for LET and INP cards, the organization linked to the
				// user's department is tried first, then the one linked to the registration card,
				// and its classifier name is written whenever one is found. This step runs for
				// every kind once the descriptor exists and the value is untouched. It reads
				// AR_RUBRIC_VALUE_List[0], which Append_REF_RUBRIC always seeds.
				ORGANIZ_CL_Entity linkedOrganiz = null;
				if (!String.IsNullOrEmpty(User.DUE_DEP))
				{
					if (DocRc.KIND_DOC == KIND_DOC.LET || DocRc.KIND_DOC == KIND_DOC.INP)
					{
						linkedOrganiz = ClassifHelper.GetLinkedOrganizForDep(User.DUE_DEP);
					}
				}
				if (linkedOrganiz == null)
				{
					linkedOrganiz = ClassifHelper.GetLinkedOrganizForDep(DocRc.DUE_CARD_REG);
				}
				if (linkedOrganiz != null)
				{
					result.AR_RUBRIC_VALUE_List[0].SetVal("BRIRARIA_SSTU_ORGANIZ", (linkedOrganiz.CLASSIF_NAME));
				}
			}
		}

		private REF_SEND_Entity AddChild(REF_SEND_Entity result, bool FillContact = true)
		{
			// Passes the flag on to Fill_REF_SEND unchanged.
			return Fill_REF_SEND(result, FillContact);
		}

		public REF_SEND_Entity Fill_REF_SEND(REF_SEND_Entity result, bool FillContact)
		{
			// Public, so rows built elsewhere can be attached. It adds the row, assigns the ISN,
			// the document ISN and the kind, and numbers the row when ORDERNUM is null.
			DocRc.REF_SEND_List.Add(result);
			result.ISN_REF_SEND = this.CreateISN("SEQ_REF_SEND");
			result.ISN_REF_DOC = DocRc.ISN_DOC;
			result.KIND_DOC = DocRc.KIND_DOC;
			if (result.ORDERNUM == null)
			{
				result.ORDERNUM = EntityUpdateHelper.GetOrdernum<REF_SEND_Entity, int?>(DocRc.REF_SEND_List, r => r.ORDERNUM);
			}
			// An internal recipient starts in ReadyWithCardInReestrCabinet. Its SENDING_TYPE
			// becomes Fragment when the field is not dirty and CB_FUNCTIONS is on, and null
			// otherwise.
			if (result.DUE_DEP != null)
			{
				result.ISN_REESTR = (long)SendingState.ReadyWithCardInReestrCabinet;
				//уже установлен DbValues.ConfigParamName.CB_FUNCTIONS, если выполнение кода идёт на клиенте
				if (!result.IsDirty("SENDING_TYPE") && SysContext.Current.SYS_PARMS.IsOptionAvailable("CB_FUNCTIONS"))
					result.SENDING_TYPE = (int)SendingKind.Fragment;
				else
					result.SENDING_TYPE = null;
			}
			else
			{
				// An external recipient starts at 0. For a contact, the organization DUE is copied
				// and, unless the contact is deleted, SEND_PERSON is filled by GetSendPersone.
				result.ISN_REESTR = 0;
				if (result.ISN_CONTACT != null)
				{
					CONTACT_Entity contact = result.CONTACT_Ref.Entity;
					result.DUE_ORGANIZ = contact.DUE;
					if (contact.DELETED != 1)
					{
						result.SEND_PERSON = GetSendPersone(contact);
					}
				}
			}
            // SEND_PERSON is cut to SEND_PERSON_MAX_LENGTH characters whichever branch filled it,
            // so a 300-character name keeps its first 255 characters.
            if(result.SEND_PERSON != null && result.SEND_PERSON.Length > SEND_PERSON_MAX_LENGTH)
            {
                result.SEND_PERSON = result.SEND_PERSON.Substring(0, SEND_PERSON_MAX_LENGTH);
            }
			return result;
		}

		internal static string GetSendPersone(CONTACT_Entity contact)
		{
			// Reads the current user's ADDR_WHOUM parameter. When it is NO and the contact is the
			// organization itself with no surname, the result is empty text.
			USER_PARMS_Entity UserParm = UserContext.Current.USER_CL.USER_PARMS_List.Find(x => x.PARM_NAME == "ADDR_WHOUM");

			// Name order: the surname first; then the duty, prefixed with the department and a
			// hyphen when a department exists (department D and duty P give D-P); then the
			// department alone, which may be null.
			string GetContactName(CONTACT_Entity contactEntity)
			{
				if (!String.IsNullOrWhiteSpace(contactEntity.SURNAME))
				{
					return contactEntity.SURNAME;
				}

				if (!String.IsNullOrWhiteSpace(contact.DUTY))
				{
					if (String.IsNullOrWhiteSpace(contact.DEPARTMENT))
					{
						return contact.DUTY;
					}
					else
					{
						return contact.DEPARTMENT + "-" + contact.DUTY;
					}
				}
				return contact.DEPARTMENT;
			}

			if (UserParm != null && UserParm.PARM_VALUE == "NO" && contact.ISN_CONTACT == contact.ISN_ORGANIZ && String.IsNullOrEmpty(contact.SURNAME))
			{
				return "";
			}

			if (!String.IsNullOrWhiteSpace(contact.SURNAME))
			{
				return contact.SURNAME;
			}

			// For an organization-level contact without a surname, the organization is loaded and
			// its contact list is scanned from index 1, so index 0 is skipped. The first
			// non-deleted contact found supplies the name.
			if (String.IsNullOrWhiteSpace(contact.SURNAME) && contact.ISN_CONTACT == contact.ISN_ORGANIZ)
			{
				ORGANIZ_CL_Entity organiz = EntityHelper.Load<ORGANIZ_CL_Entity>(contact.ORGANIZ_CL_Ref);
				if (organiz.CONTACT_List.Count > 1)
				{
					for (int i = 1; i < organiz.CONTACT_List.Count(); i++)
					{
						contact = organiz.CONTACT_List[i];
						if (contact.DELETED != 1)
						{
							return GetContactName(contact);
						}
					}
				}
			}

			return GetContactName(contact);
		}

		public REF_SEND_Entity Append_REF_SEND(CONTACT_Ref clRef, bool FillContact = false)
		{
			var result = EntityUpdateHelper.CreateEmpty<REF_SEND_Entity>();
			result.ISN_CONTACT = clRef.ISN_CONTACT;
			// If the contact's organization has addresses, the ISN of the first address is
			// attached, and the caller's FillContact value is passed on.
			if (clRef.Entity.ORGANIZ_CL_Ref.Entity.ADDRESS_List.Count() != 0)
			{
				//для проверки уникальности на сервере при сохранении
				result.ISN_ADDRESS = ((ORGANIZ_CL_Ref)clRef.Entity.ORGANIZ_CL_Ref).Entity.ADDRESS_List[0].ISN_ADDRESS;
			}
			return AddChild(result, FillContact);
		}

		public REF_SEND_Entity Append_REF_SEND(CONTACT_Ref clRef)
		{
			// With a single contact argument, C# overload resolution picks this overload rather
			// than the one with the optional parameter, so that call passes true.
			return Append_REF_SEND(clRef, true);
		}

		public REF_SEND_Entity Append_REF_SEND(CITIZEN_Ref clRef)
		{
			var result = EntityUpdateHelper.CreateEmpty<REF_SEND_Entity>();
			result.ISN_CITIZEN = clRef.ISN_CITIZEN;
			// A citizen gets their first postal address and their first e-mail when these exist.
			if (clRef.Entity.ADDRESS_List.Count() != 0)
			{
				result.ISN_ADDRESS = ((CITIZEN_Ref)clRef).Entity.ADDRESS_List[0].ISN_ADDRESS;
			}
			if (clRef.Entity.CITIZEN_EMAIL_List.Count() != 0)
			{
				result.E_ADDRESS = ((CITIZEN_Ref)clRef).Entity.CITIZEN_EMAIL_List[0].EMAIL;
			}
			return AddChild(result, true);
		}

		public REF_SEND_Entity Append_REF_SEND(DEPARTMENT_Ref clRef, DuplicateEnumerator duplicator)
		{
			var result = EntityUpdateHelper.CreateEmpty<REF_SEND_Entity>();
			result.DUE_DEP = clRef.DUE;
			// The row is attached before the duplicator is asked. The next duplicate fills
			// CONSISTS and FLAG_ORIGINAL: 1 when IsOriginal, 4 when IsEOriginal, otherwise 0. A
			// duplicator with nothing left leaves both fields unset.
			AddChild(result);
			if (duplicator != null)
			{
				Duplicate dupl = duplicator.GetNext();
				if (dupl != null)
				{
					result.CONSISTS = dupl.ToConsist();
					result.FLAG_ORIGINAL = (dupl.IsOriginal ? 1 : dupl.IsEOriginal ? 4 : 0);
				}
			}
			return result;
		}

		public REF_SEND_Entity Append_REF_SEND(PRJ_REF_SEND_Entity rs)
		{
			var result = EntityUpdateHelper.CreateEmpty<REF_SEND_Entity>();
			// Copies a project recipient, with SENDING_TYPE copied only when CB_FUNCTIONS is on.
			// DUE_DEP is not copied, so Fill_REF_SEND takes the external branch.
			result.ISN_CITIZEN = rs.ISN_CITIZEN;
			result.ISN_CONTACT = rs.ISN_CONTACT;
			result.ISN_DELIVERY = rs.ISN_DELIVERY;
			result.CONSISTS = rs.CONSISTS;
			if (SysContext.Current.SYS_PARMS.IsOptionAvailable("CB_FUNCTIONS"))
				result.SENDING_TYPE = rs.SENDING_TYPE;

			return AddChild(result, true);
		}

		public REF_SOISP_Entity Append_REF_SOISP(CONTACT_Ref clRef)
		{
			var result = EntityUpdateHelper.CreateEmpty<REF_SOISP_Entity>();
			result.ISN_CONTACT = clRef.ISN_CONTACT;
			return AddChild(result);
		}

		private REF_SOISP_Entity AddChild(REF_SOISP_Entity result)
		{
			// The contact's surname becomes SOISP_PERSON unless that field is already dirty.
			// ORDERNUM values of 1 or less are worked out again.
			DocRc.REF_SOISP_List.Add(result);
			result.ISN_REF_SOISP = this.CreateISN("SEQ_REF_SOISP");
			result.ISN_DOC_OUT = DocRc.ISN_DOC;
			CONTACT_Entity contact = result.CONTACT_Ref.Entity;
			result.DUE_ORGANIZ = contact.DUE;
			if (!result.IsDirty("SOISP_PERSON"))
			{
				result.SOISP_PERSON = contact.SURNAME;
			}
			if (result.ORDERNUM == null || result.ORDERNUM <= 1)
			{
				result.ORDERNUM = EntityUpdateHelper.GetOrdernum<REF_SOISP_Entity, int?>(DocRc.REF_SOISP_List, r => r.ORDERNUM);
			}
			return result;
		}

		public REF_VISA_Entity Append_REF_VISA(DEPARTMENT_Ref depRef)
		{
			var result = EntityUpdateHelper.CreateEmpty<REF_VISA_Entity>();
			result.DUE_PERSON = depRef.DUE;
			return AddChild(result);
		}

		private REF_VISA_Entity AddChild(REF_VISA_Entity result)
		{
			DocRc.REF_VISA_List.Add(result);
			result.ISN_REF_VISA = this.CreateISN("SEQ_REF_VISA");
			result.ISN_DOC_OUT = DocRc.ISN_DOC;
			if (result.ORDERNUM == null)
			{
				// Max over the list already includes the new row, whose null ORDERNUM is ignored;
				// with no numbered visa yet Max returns null, and the first visa gets 1.
				result.ORDERNUM = (DocRc.REF_VISA_List.Max(r => r.ORDERNUM) ?? 0) + 1;
			}
			return result;
		}
		public SEV_REPORT_Entity Append_SEV_REPORT(ORGANIZ_CL_Ref orgRef)
		{
			// SEV reports are not attached to any list of the card. They go straight into Changes
			// with the card's ISN and kind.
			var result = EntityUpdateHelper.CreateEmpty<SEV_REPORT_Entity>();
			result.ISN_DOC = DocRc.ISN_DOC;
			result.DUE_ORGANIZ = orgRef.DUE;
			result.KIND_DOC = DocRc.KIND_DOC;
			Changes.Put(result);
			return result;
		}

		public SEV_REPORT_Entity Append_SEV_REPORT(CITIZEN_Ref citRef)
		{
			var result = EntityUpdateHelper.CreateEmpty<SEV_REPORT_Entity>();
			result.ISN_DOC = DocRc.ISN_DOC;
			result.ISN_CITIZEN = citRef.ISN_CITIZEN;
			// A citizen report uses the fixed DUE "0." together with the citizen ISN.
			result.DUE_ORGANIZ = "0.";
			result.KIND_DOC = DocRc.KIND_DOC;
			Changes.Put(result);
			return result;
		}
		#endregion
		#region Filters

		public bool Filter_Correspondent(object entity, Arguments args)
		{
			// Filters receive untyped entities and cast them, so a list of another type throws
			// InvalidCastException. args is used only by Filter_FilesBySend.
			return ((REF_CORRESP_Entity)entity).CORRESP_KIND == (int)KindOfCorresp.Correspondent;
		}

		public bool Filter_AccompanyingDoc(object entity, Arguments args)
		{
			return ((REF_CORRESP_Entity)entity).CORRESP_KIND == (int)KindOfCorresp.AccompanyingDoc;
		}

		public bool Filter_UserCanReadFile(object entity, Arguments args)
		{
			return CanViewFile((REF_FILE_Ref)((REF_FILE_Entity)entity).Ref);
		}
		/// <summary>
		/// Проверка на то, что файл виден пользователю
		/// </summary>
		/// <param name="entity"> файл</param>
		/// <param name="args"></param>
		/// <returns></returns>
		public bool Filter_IsVisibleFile(object entity, Arguments args)
		{
			return RefFileHelper.IsVisible((REF_FILE_Entity)entity);
		}
		/// <summary>
		/// Получение всех файлов для заданного вида отправки
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		public bool Filter_FilesBySend(object entity, Arguments args)
		{
			if (args == null)
			{
				return false;
			}
			// Nullable<int>.Equals compares against the boxed argument, so only a boxed int with
			// the same value matches; a string "3" or a long 3 does not. A null ORDERNUM matches
			// only a null argument.
			return ((REF_FILE_Entity)entity).ORDERNUM.Equals(args["ORDERNUM"]);
		}

		public bool Filter_JournalCard(object entity, Arguments args)
		{
			// The journal filters select by current card, by current cabinet, or by REC_TYPE
			// range. Filter_Journal01 matches types 0 and 1, and Filter_Journal123 matches every
			// type above 0.
			return ((JOURNAL_Entity)entity).DUE_CORRESP == ViewContext.CURRENT_CARD;
		}

		public bool Filter_JournalCab(object entity, Arguments args)
		{
			return ((JOURNAL_Entity)entity).ISN_CABINET == ViewContext.CURRENT_CAB;
		}

		public bool Filter_Journal01(object entity, Arguments args)
		{
			return ((JOURNAL_Entity)entity).REC_TYPE < 2;
		}

		public bool Filter_Journal2(object entity, Arguments args)
		{
			return ((JOURNAL_Entity)entity).REC_TYPE == (int)JournalRecordTypeEnum.Dispatch;
		}

		public bool Filter_Journal3(object entity, Arguments args)
		{
			return ((JOURNAL_Entity)entity).REC_TYPE == (int)JournalRecordTypeEnum.Destruction;
		}

		public bool Filter_Journal123(object entity, Arguments args)
		{
			return ((JOURNAL_Entity)entity).REC_TYPE > 0;
		}
		#endregion
		#region SortKeyProcs
		/// <summary>
		/// Ключ сортировки журнала РК
		/// REC_TYPE != state, чтобы она была первая в группе сортировки
		/// 2147483647 максимальное целое число. Для этого мы и вычисляем.
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="expression"></param>
		/// <returns></returns>
		public object SortKey_Journal(object entity, string expression)
		{
			// The key has three parts separated by spaces. The first is A for unsaved rows and O
			// for saved ones, which puts new rows first in an ordinal comparison. The second is 0
			// for type 0 rows; for other types it is the minutes from SEND_DATE up to a fixed
			// far-future date, so later dates give smaller numbers and a missing date gives 0. The
			// third is Int32.MaxValue minus ISN_JOURNAL, which is smaller for larger ISNs.
			JOURNAL_Entity jou = (JOURNAL_Entity)entity;
			DateTime dt = jou.SEND_DATE ?? new DateTime(2100, 1, 1);
			return String.Format("{0} {1} {2}",
				jou._State == EntityStateEnum.New ? "A" : "O",
				jou.REC_TYPE == 0 ? 0 : (new DateTime(2100, 1, 1) - dt).TotalMinutes,
				Int32.MaxValue - jou.ISN_JOURNAL);

		}
		/// <summary>
		/// Ключ сортировки журнала отсылок РК
		/// 2147483647 максимальное целое число. Для этого мы и вычисляем.
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="expression"></param>
		/// <returns></returns>
		public object SortKey_Forward(object entity, string expression)
		{
			// Same scheme without the state prefix or the type rule: the minutes up to the fixed
			// far-future date, then Int32.MaxValue minus ISN_FORWARD.
			FORWARD_Entity jou = (FORWARD_Entity)entity;
			DateTime dt = jou.SEND_DATE ?? new DateTime(2100, 1, 1);
			return String.Format("{0} {1}",
				(new DateTime(2100, 1, 1) - dt).TotalMinutes,
				Int32.MaxValue - jou.ISN_FORWARD);

		}
		#endregion
		#region Права
		/// <summary>
		/// Расчёт значения для отображения контрольности документа
		/// </summary>
		/// <returns>контрольность</returns>
		public int? DisplayControlState()
		{
			//Перенесен код из Common_User_Control_View.p005
			if (SysContext.Current.SYS_PARMS.SystemParms.RcAbsoluteControl == 1)//CONTROL
				return DocRc.CONTROL_STATE;

			// When absolute control is on, the card's own CONTROL_STATE is returned before
			// ViewContext is needed. Otherwise the value comes from the access-card row for the
			// current card, and a card not linked there shows null.
			if (ViewContext == null)
			{
				throw AppTrace.Err("Не задан контекст для отображения контрольности РК.");
			}
			if (!DocRc.REF_ACCESS_CARD_List.Exists(rac => rac.DUE == ViewContext.CURRENT_CARD))
			{
				return null;
			}
			return DocRc.REF_ACCESS_CARD_List.First(rac =>
					rac.DUE == ViewContext.CURRENT_CARD)
					.CONTROL_STATE;
		}
		#endregion
		#region Utilities
		public bool IsCopyCount
		{
			get
			{
				bool result;
				if (Known("IS_COPYCOUNT", out result))
				{
					return result;
				}
				// The group's IS_COPYCOUNT is compared with 1, and RegisterAnswer returns the
				// value it stores.
				return RegisterAnswer("IS_COPYCOUNT", DocRc.DOCGROUP_Ref.Entity.IS_COPYCOUNT == 1);
			}
		}

		/// <summary>
		/// Получение значения свободного номера для текущего документа
		/// </summary>
		/// <returns></returns>
		public string CalcFreeNum()
		{
			// Delegates to a Numcreation built on the current card.
			return new Numcreation(DocRc, null).CalcFreeNum();
		}

		#endregion

		#region FilesAccess
		/// <summary>
		/// Признак доступа пользователя к файлу для чтения по грифу доступа и ACCESS_MODE
		/// </summary>
		/// <param name="fileRef"></param>
		/// <returns></returns>
		[Obsolete]
		public bool CanViewFileAbsolute(REF_FILE_Ref fileRef)
		{
			// Gives the same answer as CanViewFile.
			return CanViewFile(fileRef);
		}

		/// <summary>
		/// Опрос прав доступа к файлу по полям нашей базы.
		/// let cli_entries := {acordRc ? SEV_RESOLUTION_CONTACT_OWN : NULL} & user.holder 
		///		& user.concurrent_access_depts & user.client_accessrc(isn);
		/// </summary>
		/// <param name="fileRef"></param>
		/// <returns></returns>
		private bool HasFileSecurAccess(REF_FILE_Ref fileRef)
		{
			bool result;
			// The key is per file ISN. The file must be in the card's list, because First throws
			// otherwise. The clearance test uses the file's SECURLEVEL, with 0 when it is null.
			string key = "HasFileSecurAccess" + fileRef.ISN_REF_FILE.ToString();
			if (Known(key, out result))
			{
				return result;
			}

			REF_FILE_Entity rf = DocRc.REF_FILE_List.First(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);
			result = User.Rights.HasFileSecurAccess(rf.SECURLEVEL.GetValueOrDefault());
			if (result)
			{
				// Confidential and strict files need the matching general right. Holding that
				// right for DUE "0." is enough; otherwise the user needs it for some department on
				// the file's access list. If that fails, the CONFIDENTIONAL and STRICTACCESS
				// modes, but not the FULL ones, still allow reading when the
				// ref_file_read_short_view scalar for this file and user is neither null nor
				// DBNull.
				if (rf.ACCESS_MODE == (int)FileAccess.FULLCONFIDENTIONAL
					|| rf.ACCESS_MODE == (int)FileAccess.CONFIDENTIONAL)
				{
					if (!User.Rights.HasViewConfidentionalFile)
					{
						result = false;
					}
					else if (User.Rights.HasViewConfidentionalFileFor("0.")) // KICR_ALLOWED_FILE := CHECK_RIGHTS("rc.scrt-allowed", NA_VAL,0,'0.') : ...
					{
						result = true;
					}
					else
					{
						result = rf.REF_FILE_ACCESS_List.Any(rfa =>
							User.Rights.HasViewConfidentionalFileFor(rfa.DUE_DEP));
						//Показывать документ для чтения.
						if (!result && rf.ACCESS_MODE == (int)FileAccess.CONFIDENTIONAL)
						{
							object IS_READ_SHORT = WorkContext.Current.Head.FetchScalar("ref_file_read_short_view",
								rf.ISN_REF_FILE,
								User.ISN_LCLASSIF);

							result = (IS_READ_SHORT != null) && !(IS_READ_SHORT is System.DBNull);

						}
					}
				}
				else if (rf.ACCESS_MODE == (int)FileAccess.FULLSTRICTACCESS
					|| rf.ACCESS_MODE == (int)FileAccess.STRICTACCESS)
				{
					if (!User.Rights.HasViewStrictAccessFile)
					{
						result = false;
					}
					else if (User.Rights.HasViewStrictAccessFileFor("0."))
					{ //KICR_ALLOWED_FILE_PREMIUM := CHECK_RIGHTS("rc.strict-allowed", NA_VAL,0,'0.') : ...
						result = true;
					}
					else
					{
						result = rf.REF_FILE_ACCESS_List.Any(rfa =>
							User.Rights.HasViewStrictAccessFileFor(rfa.DUE_DEP));

						//Показывать документ для чтения. При доступе по выдаче возможность чтения файла проверяем заново
						if (!result && rf.ACCESS_MODE == (int)FileAccess.STRICTACCESS)
						{
							object IS_READ_SHORT = WorkContext.Current.Head.FetchScalar("ref_file_read_short_view",
								rf.ISN_REF_FILE,
								User.ISN_LCLASSIF);

							result = (IS_READ_SHORT != null) && !(IS_READ_SHORT is System.DBNull);
						}
					}
				}
			}
			return RegisterAnswer(key, result);
		}

		private bool UserHasFileRights(CardRight rights)
		{
			// Checks the card-level file right in the current card for the card's group and
			// registration card, and only for cards linked to the current card.
			return this.RcInCurrentCard()
				&& User.Rights.HasCardRight(rights,
					ViewContext.CURRENT_CARD,
					DocRc.DUE_DOCGROUP, DocRc.DUE_CARD_REG);
		}

		private bool UserHasClearFileFlagRights(REF_FILE_Ref fileRef, long? isnUserFlag)
		{
			// While the card is in registration, any flag may be cleared. Otherwise an
			// administrator, or the user who set the flag and can view the file, may clear it, and
			// in both cases UPDFILES is also required.
			if (this.IsRcInReg())
			{
				return true;
			}
			REF_FILE_Entity rf = DocRc.REF_FILE_List.First(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);
			return (User.Rights.HasAdmin || (isnUserFlag == User.ISN_LCLASSIF && this.CanViewFile(fileRef))) && UserHasFileRights(CardRight.UPDFILES);
		}

		private bool CanEditFile(REF_FILE_Ref fileRef, bool forEncrypt)
		{
			bool result;
			// Encryption checks use their own key because forEncrypt relaxes the lock test, so the
			// two answers can differ for the same file.
			string key = "CanEditFile" + fileRef.ISN_REF_FILE.ToString();
			if (forEncrypt)
				key = "CanEditFileForEncrypt" + fileRef.ISN_REF_FILE.ToString();
			if (!Known(key, out result))
			{
				// Without view access nothing is editable. A missing current card throws, and a
				// card still in registration is editable.
				if (!this.CanView())
				{
					return RegisterAnswer(key, false);
				}
				if (String.IsNullOrEmpty(ViewContext.CURRENT_CARD))
				{
					throw LogicTrace.Err("Не задан контекст текущей картотеки.");
				}

				//Условия взяты из ClientSecurityHelper_User_Protected_Unsafe
				if (this.IsRcInReg())
					return RegisterAnswer(key, true);

				REF_FILE_Entity rf = DocRc.REF_FILE_List.First(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);
				// Outside encryption, when vcMode_Acord_CanView accepts the view mode, the user
				// who both inserted and last updated the file may edit it.
				if (!forEncrypt && this.Context != null && //if (acordRC && (crud.context.readOnly is is_acord_to_recv || is_from_cancelled_review) &&
					SecurityHelper.vcMode_Acord_CanView(this.Context.User(), DocRc, ViewContext.VCmode)
						&& this.Context.User().ISN_LCLASSIF == rf.INS_WHO
						&& rf.INS_WHO == rf.UPD_WHO)
				{
					return RegisterAnswer(key, true);
				}

				// Otherwise the file must be viewable and UPDFILES granted, and the file must be
				// unlocked, or checked for encryption, or the user must be allowed to clear the
				// lock.
				result = CanViewFile(fileRef) && UserHasFileRights(CardRight.UPDFILES)
					&&
					(
					(rf.LOCK_FLAG != 1) || forEncrypt
					|| UserHasClearFileFlagRights(fileRef, rf.ISN_USER_LOCK)
				);
			}
			return RegisterAnswer(key, result);
		}

		private bool CanEditFile(REF_FILE_Ref fileRef)
		{
			return CanEditFile(fileRef, false);
		}

		/// <summary>
		/// Признак наличия права на регистрацию вида отправки "Фрагмент"
		/// </summary>
		public bool SendingRegistryFriendly()
		{
			bool result;
			var key = "SendingRegistryFriendly";
			if (!Known(key, out result))
			{
				// Uses the first signer's DUE_PERSON when there are signers, otherwise the
				// unlimited send-registry right. The key does not depend on any recipient.
				if (DocRc.DOC_SIGN_List.Any())
				{
					result = User.Rights.HasSendRegistryFor(DocRc.DOC_SIGN_List.First().DUE_PERSON);
				}
				else
				{
					result = User.Rights.HasSendRegistryUnlimit();//Право рассылки исключающие "Фрагмент" не равны нулю
				}
			}
			return RegisterAnswer(key, result);
		}
		/// <summary>
		/// Признак наличия права на регистрацию вида отправки "Фрагмент" из Rel48
		/// </summary>
		/// <param name="snd"></param>
		/// <returns></returns>
		public bool SendingRegistryFriendlyForSnd(REF_SEND_Entity snd)
		{
			// For an organization recipient, resolutions whose DUE starts with "0." are kept when
			// a reply department's ISN_CONTACT equals one of that organization's contact ISNs. If
			// any are found, the answer depends only on the send-registry right for one of their
			// DUEs.
			if (snd.DUE_ORGANIZ != null)
			{
				var org = new ORGANIZ_CL_Ref(snd.DUE_ORGANIZ).Entity;
				var resolutions = this.ResolutionTreeHelper.GetItems(ResolutionKind.Resolution, ResolutionFilter.None)
					.Where(r => r.DUE.StartsWith("0.")
						&& r.REPLY_List
							.Join(org.CONTACT_List,
								reply => new DEPARTMENT_Ref(reply.DUE).Entity.ISN_CONTACT,
								contact => (long?)contact.ISN_CONTACT,
								(reply, contact) => new { r1 = reply.RESOLUTION_Ref }).Any());

				if (resolutions.Any())
				{
					return resolutions.Any(r => User.Rights.HasSendRegistryFor(r.DUE));
				}
			}

			// Otherwise the right at DUE "0." is enough. Failing that, a database search finds the
			// BRANCH departments whose DEPARTMENT_DUE is "0." and checks the right for each.
			// Nothing is stored, so the search runs on every call.
			if (User.Rights.HasSendRegistryFor("0."))
			{//KICR_ALL_ALLOWED := client_20026_secr_allowed() & (CHECK_RIGHTS("rc.senders",NA_VAL,0,'0.')
				return true;
			}
			Query<DEPARTMENT_Entity> q = new Query<DEPARTMENT_Entity>();
			q.LoadMode = LoadMode.ForView;
			q.SetCriterion(f => f.IS_NODE, (int)NodeState.BRANCH);
			q.SetCriterion(f => f.DEPARTMENT_DUE, "0.");

			//KICR_ENTRY := CHECK_RIGHTS("rc.senders");
			return EntityHelper.Search<DEPARTMENT_Entity>(q).Any(d => User.Rights.HasSendRegistryFor(d.DUE));
		}

		/// <summary>
		/// Если пользователь авторизовался в режиме кабинета,
		/// установлен признак автоматической загрузки РК на выполнение,
		/// то регистрирует РК на выполнение в данный кабинет.
		/// </summary>
		/// <param name="skipUserParms">AUTOLOAD_TO_EXEC_CURR_CAB если True, то РК не устанавливается на выполнение</param>
		public void ApplyAutoLoad2CabinetUserParms(params string[] skipUserParms)
		{
			// Runs only for a cabinet login (CURRENT_CAB not 0) with AutoLoad2Exec on, and is
			// skipped when the caller lists AUTOLOAD_TO_EXEC_CURR_CAB. Folder kind 2 is used.
			if (ViewContext.CURRENT_CAB != 0
				&& User.Parms.AutoLoad2Exec
				&& !skipUserParms.Contains("AUTOLOAD_TO_EXEC_CURR_CAB"))//Если задан параметр, то выходим
			{
				this.PutCab(2);
			}
		}


		internal void PutCab(int folderKind)
		{
			// Takes the first folder of the given kind with a USER_COUNT other than 0 in the
			// current cabinet. If there is none, nothing happens.
			CABINET_Entity cab = ViewContext.CabinetRef.Entity;
			FOLDER_Entity fold = cab.FOLDER_List.FirstOrDefault(f => f.FOLDER_KIND == folderKind && f.USER_COUNT != 0);
			if (fold == null)
				return;

			// Loads this document's folder items that have no resolution. Items that are not held
			// are set to held, and a new held item is created only when there are none at all. A
			// separate Changes set is saved at once, apart from this helper's Changes.
			var q = new Query<DOC_FOLDER_ITEM_Entity>();
			q.LoadMode = LoadMode.ForView;
			q.SA.UseBindParams = true;
			q.SetCriterion(dfi => dfi.ISN_DOC, DocRc.ISN_DOC);
			q.SetCriterion(dfi => dfi.ISN_FOLDER, fold.ISN_FOLDER);
			q.SetCriterion(dfi => dfi.ISN_RESOLUTION, "isnull");

			var dfiList = EntityHelper.Search<DOC_FOLDER_ITEM_Entity>(q);

			Changes chs = new Changes();

			foreach (var dfi in dfiList.Where(dfi => dfi.HOLD == (int)Hold.No))
			{
				dfi.HOLD = (int)Hold.Yes;
				chs.Put(dfi);
			}

			if (dfiList.Count == 0)
			{
				DOC_FOLDER_ITEM_Entity dfi = EntityUpdateHelper.CreateEmpty<DOC_FOLDER_ITEM_Entity>();
				dfi.ISN_CABINET = fold.ISN_CABINET;
				dfi.ISN_FOLDER = fold.ISN_FOLDER;
				dfi.ISN_DOC = DocRc.ISN_DOC;
				dfi.HOLD = (int)Hold.Yes;
				chs.Put(dfi);
			}

			chs.Save();
		}

		private bool IsRcInReg(bool onlyView = false)
		{
			// Each onlyView setting has its own key. A new card is always in registration. A saved
			// card qualifies only when onlyView is true, the request parameter rc_in_reg is "1",
			// or VCmode is regtoday, and even then only if it was registered today, has not
			// changed and was registered by this user.
			var key = "IsRcInReg" + ((onlyView) ? "1" : "0");
			bool result;
			if (Known(key, out result))
			{
				return result;
			}

			if (DocRc._State == EntityStateEnum.New)
			{
				return RegisterAnswer(key, true);
			}

			if (onlyView || (Context != null && Context.GetParam<string>("rc_in_reg") == "1")
				|| (ViewContext != null && ViewContext.VCmode == "regtoday"))
			{
				if (SecurityHelper.RegisteredToday(User, DocRc)
					&& SecurityHelper.RegisteredAndNotChanged(User, DocRc)
					&& SecurityHelper.RegisteredByUser(User, DocRc))
				{
					return RegisterAnswer(key, true);
				}
			}


			return RegisterAnswer(key, false);
		}


		/// <summary>
		/// Признак доступа пользователя к файлу для чтения по грифу доступа и ACCESS_MODE
		/// </summary>
		/// <param name="fileRef"></param>
		/// <returns></returns>
		public bool CanViewFile(REF_FILE_Ref fileRef)
		{
			bool result;
			string key = "CanViewFile" + fileRef.ISN_REF_FILE.ToString();
			// The key is per file. Every exit goes through RegisterAnswer, and the last one also
			// through WarnIfNot with the user-facing message.
			if (!Known(key, out result))
			{
				if (!this.CanView())
				{
					return RegisterAnswer(key, WarnFalse("Недостаточно прав для просмотра РК"));
				}

				// The lookup uses First, so an ISN not in REF_FILE_List throws before any
				// shortcut. The registration shortcut uses IsRcInReg(true), the onlyView variant.
				REF_FILE_Entity rf = DocRc.REF_FILE_List.First(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);

				//Условия взяты из ClientSecurityHelper_User_Protected_Unsafe
				if (this.IsRcInReg(true))
					return RegisterAnswer(key, true);

				if (ViewContext != null && this.Context != null && //if (acordRC && (crud.context.readOnly is is_acord_to_recv || is_from_cancelled_review) &&
					SecurityHelper.vcMode_Acord_CanView(this.Context.User(), DocRc, ViewContext.VCmode)
						&& this.Context.User().ISN_LCLASSIF == rf.INS_WHO
						&& rf.INS_WHO == rf.UPD_WHO)
				{
					return RegisterAnswer(key, true);
				}

				result = HasFileSecurAccess(fileRef);

				// Once clearance has passed, the confidential and strict modes are already settled
				// by HasFileSecurAccess. SECUR_CARD files also need read access in all cards, or
				// READFILES in some access card of the document. Other modes keep the clearance
				// result.
				if (result)
				{
					//ACCESS_MODE флаг видимости файла
					if (rf.ACCESS_MODE == (int)FileAccess.FULLCONFIDENTIONAL
						|| rf.ACCESS_MODE == (int)FileAccess.FULLSTRICTACCESS
						|| rf.ACCESS_MODE == (int)FileAccess.CONFIDENTIONAL
						|| rf.ACCESS_MODE == (int)FileAccess.STRICTACCESS)
					{
						result = true;
					}
					else if (rf.ACCESS_MODE == (int)FileAccess.SECUR_CARD)
					{
						result = User.Rights.HasReadFileInAllCards
							|| DocRc.REF_ACCESS_CARD_List.Any(rac =>
								User.Rights.HasCardRight(CardRight.READFILES,
									rac.DUE, DocRc.DUE_DOCGROUP, DocRc.DUE_CARD_REG));
					}
				}
			}
			return RegisterAnswer(key, WarnIfNot(result, "Недостаточно прав для просмотра файла"));
		}

		/// <summary>
		/// Проверяет на право удаления
		/// </summary>
		/// <param name="fileRef"></param>
		/// <returns></returns>
		public bool CanDeleteFile(REF_FILE_Ref fileRef)
		{
			bool result;
			string key = "CanDelFile" + fileRef.ISN_REF_FILE.ToString();
			if (!Known(key, out result))
			{
				if (!this.CanView())
				{
					return RegisterAnswer(key, WarnFalse("Недостаточно прав для просмотра РК"));
				}
				if (String.IsNullOrEmpty(ViewContext.CURRENT_CARD))
				{
					throw LogicTrace.Err("Не задан контекст текущей картотеки.");
				}

				if (this.IsRcInReg())
					return RegisterAnswer(key, true);

				REF_FILE_Entity rf = DocRc.REF_FILE_List.First(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);

				if (this.Context != null && //if (acordRC && (crud.context.readOnly is is_acord_to_recv || is_from_cancelled_review) &&
					SecurityHelper.vcMode_Acord_CanView(this.Context.User(), DocRc, ViewContext.VCmode)
						&& this.Context.User().ISN_LCLASSIF == rf.INS_WHO
						&& rf.INS_WHO == rf.UPD_WHO)
				{
					return RegisterAnswer(key, true);
				}

				// The usual path needs view access to the file, DELFILES, and either no
				// DONTDEL_FLAG or the right to clear it.
				result = CanViewFile(fileRef) && UserHasFileRights(CardRight.DELFILES)
					&& ((rf.DONTDEL_FLAG != 1) || UserHasClearFileFlagRights(fileRef, rf.ISN_USER_DONTDEL));
			}
			return RegisterAnswer(key, WarnIfNot(result, "Недостаточно прав для удаления файла {0}"));
		}
		public bool IsRequiredFile(REF_FILE_Ref fileRef)
		{
			REF_FILE_Entity rf = DocRc.REF_FILE_List.First(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);
			DOCGROUP_CL_Entity dg = Load<DOCGROUP_CL_Entity>(DocRc.DOCGROUP_Ref);
			// Returns true, with a warning, when the group's FILE_M default is 1 and
			// GetFiles(false, ...) finds exactly one non-deleted file. An unknown file ISN throws
			// in First.
			DOC_DEFAULT_VALUE_Entity docDefVal = dg.DOC_DEFAULT_VALUE_List.FirstOrDefault(p => p.DEFAULT_ID == "FILE_M");

			var check = docDefVal != null && docDefVal.ValueAsInt() == 1
				&& (GetFiles(false, rf.CATEGORY).Count() == 1);

			return WarnIfNot(check, "Файлы - обязательный параметр. Удаление невозможно.");
		}
		public bool CanAddFile(string category)
		{
			bool result;
			// The key depends on neither file nor category, so the first answer holds for every
			// category on this helper. A view-mode shortcut through vcMode_Acord_CanView comes
			// before the current-card check.
			string key = "CanAddFile";
			if (!Known(key, out result))
			{
				if (!this.CanView())
				{
					return RegisterAnswer(key, WarnFalse("Недостаточно прав для просмотра РК"));
				}

				string vcMode = ViewContext.VCmode;
				if (!String.IsNullOrEmpty(vcMode)
					&& SecurityHelper.vcMode_Acord_CanView(this.User, DocRc, vcMode))
				{
					return RegisterAnswer(key, true);
				}

				if (String.IsNullOrEmpty(ViewContext.CURRENT_CARD))
				{
					throw LogicTrace.Err("Не задан контекст текущей картотеки.");
				}

				if (this.IsRcInReg())
					return RegisterAnswer(key, true);

				result = UserHasFileRights(CardRight.ADDFILES);
			}
			return RegisterAnswer(key, WarnIfNot(result, "Недостаточно прав для добавления файла"));
		}
		/// <summary>
		/// Changing the order of files depends on the whole-card edit right.
		/// </summary>
		public bool CanEditFileWeight(string category)
		{
			return WarnIfNot(
				CanEdit(),
				"Недостаточно прав для изменения порядка следования файлов");
		}

		public bool CanEditFileContent(REF_FILE_Ref fileRef, bool forEncrypt)
		{
			REF_FILE_Entity rf = DocRc.REF_FILE_List.First(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);
			// Content editing also respects FILE_WITH_EDS_PROTECTED: a signed file (EDS_CNT above
			// 0) is blocked unless the check is for encryption.
			bool result = CanEditFile(fileRef, forEncrypt)
				&& ((!SysContext.Current.SYS_PARMS.SystemParms.FILE_WITH_EDS_PROTECTED
					|| rf.EDS_CNT == 0)
				|| forEncrypt);

			return WarnIfNot(result, "Недостаточно прав для редактирования файла");
		}

		public bool CanEditFileContent(REF_FILE_Ref fileRef)
		{
			return CanEditFileContent(fileRef, false);
		}

		public bool CanEditFileDescription(REF_FILE_Ref fileRef)
		{
			// Editing a description follows CanEditFile without the encryption relaxation, plus
			// its own warning text.
			return WarnIfNot(CanEditFile(fileRef), "Недостаточно прав для редактирования описания файла");
		}

		public bool CanSignFile(REF_FILE_Ref fileRef)
		{
			bool result;
			string key = "CanSignFile" + fileRef.ISN_REF_FILE.ToString();
			if (!Known(key, out result))
			{
				if (String.IsNullOrEmpty(ViewContext.CURRENT_CARD))
				{
					throw LogicTrace.Err("Не задан контекст текущей картотеки.");
				}
				REF_FILE_Entity rf = DocRc.REF_FILE_List.First(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);
				// Signing needs only view access to the file and the HasAddEds right. The file
				// lookup still throws for an unknown ISN.
				result = CanViewFile(fileRef) && User.Rights.HasAddEds;
			}
			return RegisterAnswer(key, WarnIfNot(result, "Недостаточно прав для подписи файла {0}"));
		}
		public bool CanCheckSignFile(REF_FILE_Ref fileRef)
		{
			bool result;
			string key = "CanCheckSignFile" + fileRef.ISN_REF_FILE.ToString();
			if (!Known(key, out result))
			{
				if (String.IsNullOrEmpty(ViewContext.CURRENT_CARD))
				{
					throw LogicTrace.Err("Не задан контекст текущей картотеки.");
				}
				REF_FILE_Entity rf = DocRc.REF_FILE_List.First(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);
				// Checking signatures also needs at least one signature on the file and the
				// HasVerifEds right.
				result = CanViewFile(fileRef) && rf.EDS_CNT > 0 && User.Rights.HasVerifEds;
			}
			return RegisterAnswer(key, WarnIfNot(result, "Недостаточно прав для проверки подписи файла {0}"));
		}
		public bool CanEditFileLockFlag(REF_FILE_Ref fileRef)
		{
			bool result;
			string key = "CanEditFileLockFlag" + fileRef.ISN_REF_FILE.ToString();
			if (!Known(key, out result))
			{
				if (String.IsNullOrEmpty(ViewContext.CURRENT_CARD))
				{
					throw LogicTrace.Err("Не задан контекст текущей картотеки.");
				}
				REF_FILE_Entity rf = DocRc.REF_FILE_List.First(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);
				// This reads as (unlocked and editable) or the clear-flag right, so a user who may
				// clear the lock passes even without CanEditFile.
				result = (rf.LOCK_FLAG != 1) && CanEditFile(fileRef)
					|| UserHasClearFileFlagRights(fileRef, rf.ISN_USER_LOCK);
			}
			return RegisterAnswer(key, WarnIfNot(result, "Недостаточно прав для снятия защиты от редактирования файла {0}"));
		}

		public bool CanEditFileDontdelFlag(REF_FILE_Ref fileRef)
		{
			bool result;
			string key = "CanEditFileDontdelFlag" + fileRef.ISN_REF_FILE.ToString();
			if (!Known(key, out result))
			{
				if (String.IsNullOrEmpty(ViewContext.CURRENT_CARD))
				{
					throw LogicTrace.Err("Не задан контекст текущей картотеки.");
				}
				REF_FILE_Entity rf = DocRc.REF_FILE_List.First(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);
				// Same grouping for the no-delete flag: (editable and not protected) or the right
				// to clear that flag.
				result = CanEditFile(fileRef) && (rf.DONTDEL_FLAG != 1)
					|| UserHasClearFileFlagRights(fileRef, rf.ISN_USER_DONTDEL);
			}
			return RegisterAnswer(key, WarnIfNot(result, "Недостаточно прав для снятия защиты от редактирования файла {0}"));
		}

		public bool CanEditFileSecurlevel(REF_FILE_Ref fileRef, bool forEncrypt)
		{
			bool result;
			var key = "CanEditFileSecurlevel" + fileRef.ISN_REF_FILE.ToString();
			if (forEncrypt)
				key = "CanEditFileSecurlevelForEncrypt" + fileRef.ISN_REF_FILE.ToString();
			if (!Known(key, out result))
			{
				if (String.IsNullOrEmpty(ViewContext.CURRENT_CARD))
				{
					throw LogicTrace.Err("Не задан контекст текущей картотеки.");
				}
				if (this.IsRcInReg())
					return RegisterAnswer(key, true);

				REF_FILE_Entity rf = DocRc.REF_FILE_List.First(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);
				// Apart from CanEditFile, an administrator with UPDFILES may change the level of a
				// file that is unlocked or whose lock they may clear.
				result = CanEditFile(fileRef, forEncrypt)
					|| (User.Rights.HasAdmin && UserHasFileRights(CardRight.UPDFILES)
					&& (rf.LOCK_FLAG != 1
						|| UserHasClearFileFlagRights(fileRef, rf.ISN_USER_LOCK)));
			}
			return RegisterAnswer(key, WarnIfNot(result, "Недостаточно прав для изменения грифа доступа файла {0}"));
		}

		public bool CanEditFileSecurlevel(REF_FILE_Ref fileRef)
		{
			return CanEditFileSecurlevel(fileRef, false);
		}

		public bool CanEncryptFile(REF_FILE_Ref fileRef)
		{
			bool result;
			string key = "CanEncryptFile" + fileRef.ISN_REF_FILE.ToString();
			if (!Known(key, out result))
			{
				if (String.IsNullOrEmpty(ViewContext.CURRENT_CARD))
				{
					throw LogicTrace.Err("Не задан контекст текущей картотеки.");
				}
				if (this.IsRcInReg())
					return RegisterAnswer(key, true);

				REF_FILE_Entity rf = DocRc.REF_FILE_List.First(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);
				// Encryption needs view access to the file, UPDFILES and HasAddEds, unless the
				// card is still in registration.
				result = CanViewFile(fileRef) && UserHasFileRights(CardRight.UPDFILES) && User.Rights.HasAddEds;
			}
			return RegisterAnswer(key, WarnIfNot(result, "Недостаточно прав для шифрования/дешифрования файла {0}"));
		}
		#endregion

		#region UtilityMethods
		public IEnumerable<REF_FILE_Entity> GetFiles(bool visibleOnly, params string[] categories)
		{
			// Deleted rows are left out. With visibleOnly the CanViewFile filter is applied
			// lazily, so it runs again on each enumeration.
			var files = DocRc.REF_FILE_List.Where(f => f._State != EntityStateEnum.Deleted);
			if (!visibleOnly)
			{
				return files;
			}
			return files.Where(f => this.CanViewFile((REF_FILE_Ref)f.Ref));
		}
		#endregion

		public override bool BeforeSave()
		{
			// Always returns true, so no card-specific check runs here before saving.
			return true;
		}

		public static IEntityHelper CreateHelper(DOC_RC_Entity entity, RequestContextBase context)
		{
			// Builds a helper with the parameterless constructor and sets Context and Entity.
			return new DOC_RC_Helper() { Context = context, Entity = entity };
		}

		public static bool AppendUserCanViewCritery(SearchArguments searchArguments, RequestContextBase requestContextBase)
		{
			// Sets the UserCanRead criterion to the user's ISN as text, replacing any earlier
			// value under that key, and always returns true.
			searchArguments.Criteria["UserCanRead"] = requestContextBase.User().ISN_LCLASSIF.ToString();
			return true;
		}
	}
}
