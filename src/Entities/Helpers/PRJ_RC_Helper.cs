/*
 * Builds, fills and checks project cards (PRJ_RC entities). Instance methods work on the entity in
 * PrjRc, which must be set through the constructor or the property before any call. Append methods
 * attach executors, addressees, visa and sign rows, rubrics, links and files through private
 * AddChild overloads or EntityUpdateHelper.AppendChild, and most of them give the row a new ISN
 * from a database sequence. Defaults come either from the document group's PrjRules
 * (ApplyDefaultRules) or from a registration card and its resolution (ValuesFromRc), and both go
 * through the Append methods, so the same duplicate rules apply. Permission checks combine
 * IsEditable with a lazily built PRJ_RC_Security, and several of them cache their answer per
 * helper through Known and RegisterAnswer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using Briraria.Delo.Common;
using Briraria.Delo.Entities;
using Briraria.Delo.Model;
using Briraria.Delo.Utils;
using Briraria.Delo.WebControls;
using Briraria.Delo96.Api.Security;

namespace Briraria.Delo96.Api.Entities.Helpers
{
	/// <summary>
	/// Помощник по обработке сущности PRJ_RC - РКПД
	/// </summary>
	public class PRJ_RC_Helper : TypedHelper<PRJ_RC_Entity>, IFileHelper
	{
		/// <summary>
		/// Used by CreateHelper, which sets Context and Entity through an object initializer after
		/// construction.
		/// </summary>
		public PRJ_RC_Helper()
		{
		}

		/// <summary>
		/// The optional entity becomes PrjRc through the base constructor; it may be left null and
		/// set later through PrjRc.
		/// </summary>
		public PRJ_RC_Helper(RequestContextBase context, PRJ_RC_Entity entity = null)
			: base(context, entity)
		{
		}

		/// <summary>
		/// Модель РКПД
		/// </summary>
		public PRJ_RC_Entity PrjRc
		{
			get => Entity;
			// PrjRc is the same storage as Entity. The cached _security and _curVer are built from
			// whatever card is present at first use and this setter does not rebuild them, so set
			// the card before any permission or version call.
			set => Entity = value;
		}

		/// <summary>
		/// Backing field for Security, created on first access from the current PrjRc and User and
		/// then kept for the life of the helper.
		/// </summary>
		private PRJ_RC_Security _security;

		/// <summary>
		/// Службеная информация о доступности действий над ресурсом
		/// </summary>
		private PRJ_RC_Security Security =>
			_security ??= new PRJ_RC_Security(PrjRc, User);

		/// <summary>
		/// Cached answer for CurrentVersion: the card itself when CURRENT_FLAG is 1, otherwise the
		/// entity behind the last entry of PRJ_VERSION_List; an empty version list makes Last
		/// throw.
		/// </summary>
		private PRJ_RC_Entity _curVer;

		/// <summary>
		/// Текущая версия РКПД
		/// </summary>
		public PRJ_RC_Entity CurrentVersion =>
			_curVer ??= IsCurrent()
				? PrjRc
				: PrjRc.PRJ_VERSION_List.Last().PRJ_RC_Ref.Entity;

		#region СОЗДАНИЕ И ДОБАВЛЕНИЕ ДОЧЕРНИХ СУЩНОСТЕЙ

		/// <summary>
		/// Создание РКПД по ссылке на группу
		/// </summary>
		/// <param name="dgRef"></param>
		/// <returns></returns>
		public PRJ_RC_Entity Create(DOCGROUP_CL_Ref dgRef)
		{
			// A card may be created only in a leaf group whose RC_TYPE is 3; any other group stops
			// here with a LogicTrace error before anything is created or registered.
			DOCGROUP_CL_Entity dg = dgRef.Entity;
			if (!dg.IsLeaf())
				throw LogicTrace.Err("Нельзя регистрировать РКПД данной группы: вершина.");
			if (dg.RC_TYPE.Value != 3)
				throw LogicTrace.Err("Нельзя регистрировать РКПД данной группы: не исходящие.");
			// The ISN is taken from the sequence before ISN_PRJ_BATCH is filled, because the new
			// card starts its own batch and copies its own ISN into it.
			PrjRc = EntityUpdateHelper.CreateEmpty<PRJ_RC_Entity>();
			PrjRc.ISN_PRJ = CreateISN("SEQ_DOCPRJ_RC");
			PrjRc.DUE_DOCGROUP = dg.DUE;
			PrjRc.ORDER_NUM = 0;
			PrjRc.SetVal("CURRENT_FLAG", 1);
			// A new card is the first version of its batch, marked current, with stage 1 and
			// version 1; IsEditable depends on CURRENT_FLAG being 1 and the stage staying below 7.
			PrjRc.ISN_PRJ_BATCH = PrjRc.ISN_PRJ;
			PrjRc.PRJ_STAGE = 1;
			PrjRc.PRJ_VERSION = 1;

			// The electronic signature and auto-registration settings are copied from the group
			// once, at creation; later changes to the group do not reach this card.
			PrjRc.APPLY_EDS = dg.PRJ_APPLY_EDS;
			PrjRc.APPLY2_EDS = dg.PRJ_APPLY2_EDS;
			PrjRc.APPLY_EXEC_EDS = dg.PRJ_APPLY_EXEC_EDS;
			PrjRc.AUTO_REG = dg.PRJ_AUTO_REG;
			PrjRc.DEL_AFTER_REG = dg.PRJ_DEL_AFTER_REG;

			// Registering the card in Changes is what gets it saved; child rows are attached to
			// its lists afterwards.
			Changes.Put(PrjRc);

			AR_PRJ_VALUE_Entity av = AddChild(EntityUpdateHelper.CreateEmpty<AR_PRJ_VALUE_Entity>());
			// Clearing _DirtyFields leaves the new additional-attribute row with no field marked
			// as edited, which is what the IsDirty test in ApplyDefaultRules looks for before
			// writing group defaults into it.
			av._DirtyFields.Clear(); // чистка грязи

			return PrjRc;
		}

		/// <summary>
		/// Только для заполнения, logic simple
		/// </summary>
		/// <param name="result"></param>
		/// <returns></returns>
		private AR_PRJ_VALUE_Entity AddChild(AR_PRJ_VALUE_Entity result)
		{
			if (PrjRc.AR_PRJ_VALUE_List.Count != 0)
				AppTrace.Err("Повторное добавление дополнительных реквизитов");

			// The additional-attribute row takes no sequence ISN of its own; it is tied to the
			// card only through ISN_PRJ.
			PrjRc.AR_PRJ_VALUE_List.Add(result);

			result.ISN_PRJ = PrjRc.ISN_PRJ;

			return result;
		}

		[Obsolete("Нужно использовать метод Append_PRJ_EXEC.")]
		public PRJ_EXEC_Entity AppendExec(DEPARTMENT_Ref clRef) => Append_PRJ_EXEC(clRef);

		public PRJ_EXEC_Entity Append_PRJ_EXEC(DEPARTMENT_Ref clRef)
		{
			// A non-deleted executor with the same DUE makes this return null instead of adding a
			// second row; ApplyDefaultExecRules and ValuesFromRc rely on that null to tell an
			// existing executor from a new one.
			var already = PrjRc.PRJ_EXEC_List.FirstOrDefault(r => r._State != EntityStateEnum.Deleted &&
			                                                      r.DUE_PERSON == clRef.DUE);
			if (already != null)
				return null;
			var result = AddChild(EntityUpdateHelper.CreateEmpty<PRJ_EXEC_Entity>());
			result.DUE_PERSON = clRef.DUE;
			result.FOLDER_FLAG = 1;
			return result;
		}

		/// <summary>
		/// Выполняет AddChild(PRJ_EXEC_Entity) для PrjRc.PRJ_EXEC_List.
		/// </summary>
		/// <param name="exec"></param>
		/// <returns></returns>
		private PRJ_EXEC_Entity AddChild(PRJ_EXEC_Entity exec)
		{

			// Throws when any row already in the list, deleted or not, has the DUE_PERSON of the
			// passed row.
			if (PrjRc.PRJ_EXEC_List.Any(r => r.DUE_PERSON == exec.DUE_PERSON))
				throw AppTrace.Err("Дублирование исполнителей недопустимо");

			// The row is added before the order number is computed, so GetOrdernum sees the whole
			// list including the new row.
			PrjRc.PRJ_EXEC_List.Add(exec);

			exec.ISN_PRJ_EXEC = CreateISN("SEQ_PRJ_EXEC");
			exec.ISN_PRJ = PrjRc.ISN_PRJ;

			// An ORDERNUM of zero or below is treated as not set and is replaced from
			// EntityUpdateHelper.GetOrdernum over the executor list.
			if (exec.ORDERNUM <= 0)
				exec.ORDERNUM = EntityUpdateHelper.GetOrdernum(PrjRc.PRJ_EXEC_List, r => r.ORDERNUM);
			return exec;
		}

		private PRJ_REF_SEND_Entity AddChild(PRJ_REF_SEND_Entity result)
		{
			// Unlike executors and rubrics, addressees are not checked for duplicates here; each
			// call adds a new row with its own sequence ISN.
			PrjRc.PRJ_REF_SEND_List.Add(result);
			result.ISN_PRJ_REF_SEND = CreateISN("SEQ_PRJ_REF_SEND");
			// Addressee rows point at the card through ISN_REF_DOC plus KIND_DOC, the same pair
			// used by links and files.
			result.ISN_REF_DOC = PrjRc.ISN_PRJ;
			result.KIND_DOC = (int)KIND_DOC.PRJ;
			if (!result.ORDERNUM.HasValue)
				result.ORDERNUM = EntityUpdateHelper.GetOrdernum(PrjRc.PRJ_REF_SEND_List, r => r.ORDERNUM);

			// A missing SENDING_TYPE becomes 0 here; callers that copy from a registration card
			// overwrite it afterwards with the user's default.
			if (!result.SENDING_TYPE.HasValue)
				result.SENDING_TYPE = 0;

			return result;
		}

		/// <summary>Добавляет адресата проекта РКПД</summary>
		private PRJ_REF_SEND_Entity Append_PRJ_REF_SEND()
		{
			var result = AddChild(EntityUpdateHelper.CreateEmpty<PRJ_REF_SEND_Entity>());
			return result;
		}

		public PRJ_REF_SEND_Entity Append_PRJ_REF_SEND(CONTACT_Ref clRef)
		{
			// The contact is loaded in full so its DUE, ISN and send person can be copied;
			// DUE_ORGANIZ receives the contact's own DUE.
			var contact = EntityHelper.Load<CONTACT_Entity>(clRef);
			var result = Append_PRJ_REF_SEND();
			result.DUE_ORGANIZ = contact.DUE;
			result.ISN_CONTACT = contact.ISN_CONTACT;
			// The send person is looked up only for contacts whose DELETED is not 1; for deleted
			// contacts SEND_PERSON stays empty.
			if (contact.DELETED != 1)
				result.SEND_PERSON = DOC_RC_Helper.GetSendPersone(contact);
			return result;
		}

		public PRJ_REF_SEND_Entity Append_PRJ_REF_SEND(CITIZEN_Ref clRef)
		{
			var citizen = EntityHelper.Load<CITIZEN_Entity>(clRef);
			var result = Append_PRJ_REF_SEND();
			result.ISN_CITIZEN = citizen.ISN_CITIZEN;
			// Only the first address and the first e-mail of the citizen are taken, and each only
			// when its list is not empty.
			if (clRef.Entity.ADDRESS_List.Count() != 0)
				result.ISN_ADDRESS = clRef.Entity.ADDRESS_List[0].ISN_ADDRESS;
			if (clRef.Entity.CITIZEN_EMAIL_List.Count() != 0)
				result.E_ADDRESS = clRef.Entity.CITIZEN_EMAIL_List[0].EMAIL;

			return result;
		}

		public PRJ_REF_SEND_Entity Append_PRJ_REF_SEND(DEPARTMENT_Ref clRef)
		{
			var result = Append_PRJ_REF_SEND();
			result.DUE_DEP = clRef.DUE;
			return result;
		}

		public PRJ_VISA_SIGN_Entity Append_PRJ_VISA_SIGN(DEPARTMENT_Ref clRef, DEPARTMENT_Ref parentRef, int kind)
		{
			// The duplicate check matches on person only and ignores KIND, so a person already
			// present as a signer is not added again as a visa holder and the call returns null.
			var already = PrjRc.PRJ_VISA_SIGN_List.FirstOrDefault(r => r._State != EntityStateEnum.Deleted &&
			                                                           r.DUE_PERSON == clRef.DUE);
			if (already != null)
				return null;

			var result = EntityUpdateHelper.AppendChild<PRJ_VISA_SIGN_Entity>(PrjRc);
			result.ISN_PRJ_VISA_SIGN = CreateISN("SEQ_PRJ_VISA_SIGN");
			result.ISN_PRJ = PrjRc.ISN_PRJ;
			result.DUE_PERSON = clRef.DUE;
			// The parent person is optional; a null parentRef leaves DUE_PERSON_PARENT null.
			result.DUE_PERSON_PARENT = parentRef == null ? null : parentRef.DUE;
			result.KIND = kind;
			result.SIGN_TYPE = 0;
			// WEIGHT orders rows within the whole visa and sign list, so visa and sign rows share
			// one sequence of weights.
			result.WEIGHT =
				EntityUpdateHelper.GetOrdernum(PrjRc.PRJ_VISA_SIGN_List, r => r.WEIGHT);
			return result;
		}

		public REF_FILE_Entity Append_REF_FILE(string fileNameWithExtension, string category)
		{
			// The file row is attached through EntityUpdateHelper.AppendChild and then pointed
			// back at the card through ISN_REF_DOC and KIND_DOC.
			var result = EntityUpdateHelper.AppendChild<REF_FILE_Entity>(PrjRc);
			result.ISN_REF_FILE = CreateISN("SEQ_REF_FILE");
			result.ISN_REF_DOC = PrjRc.ISN_PRJ;
			result.KIND_DOC = KIND_DOC.PRJ;
			// Order numbers run separately per category: only files with the same CATEGORY are
			// passed to GetOrdernum, so main files and files of each category are numbered
			// independently.
			result.ORDERNUM = EntityUpdateHelper.GetOrdernum(
				PrjRc.REF_FILE_List.Where(rf => rf.CATEGORY == category),
				r => r.ORDERNUM);
			result.CATEGORY = category;
			// For "dir/report.docx" DESCRIPTION becomes "report.docx" and NAME becomes the fixed
			// prefix followed by ".docx"; the directory part is dropped from both.
			result.DESCRIPTION = Path.GetFileName(fileNameWithExtension);
			result.NAME =
				string.Format("-?irf?{0}",
					Path.GetExtension(fileNameWithExtension));
			return result;
		}

		public REF_FILE_EDS_Entity Append_REF_FILE_EDS(REF_FILE_Ref fileRef)
		{
			// The signature row can be added only to a file already on this card; an unknown file
			// reference throws before anything is appended.
			var rf = PrjRc.REF_FILE_List.FirstOrDefault(rf=>fileRef.SameAs(rf));
			if (rf == null)
				throw AppTrace.Err("Не найдена запись о прикрепленном файле.");
			var result = EntityUpdateHelper.AppendChild<REF_FILE_EDS_Entity>(rf);
			result.ISN_REF_FILE = fileRef.ISN_REF_FILE;
			result.ISN_REF_FILE_EDS = CreateISN("SEQ_REF_FILE_EDS");
			result.ID_CERTIFICATE = "-1";
			return result;
		}

		public REF_FILE_ACCESS_Entity Append_REF_FILE_ACCESS(REF_FILE_Ref fileRef, DEPARTMENT_Ref clRef)
		{
			// As with signatures, the access row must belong to a file of this card, and the
			// department gets access through DUE_DEP.
			var rf = PrjRc.REF_FILE_List.FirstOrDefault(rf=>fileRef.SameAs(rf));
			if (rf == null)
				throw AppTrace.Err("Не найдена запись о прикрепленном файле.");
			var result = EntityUpdateHelper.AppendChild<REF_FILE_ACCESS_Entity>(rf);
			result.ISN_REF_FILE = fileRef.ISN_REF_FILE;
			result.ISN_REF_FILE_ACCESS = CreateISN("SEQ_REF_FILE_ACCESS");
			result.DUE_DEP = clRef.DUE;
			return result;
		}

		public REF_LINK_Entity Append_REF_LINK(LINK_CL_Ref linkRef, EntityBaseRef linkedRef)
		{
			// Linking the card to itself is rejected; a null linkedRef is allowed and produces a
			// link row with only the link class set.
			if (linkedRef != null && linkedRef.SameAs(PrjRc))
				throw LogicTrace.Err("Нельзя связывать РКПД с самой собой");
			var result = AddChild(EntityUpdateHelper.CreateEmpty<REF_LINK_Entity>());
			result.ISN_CLLINK = linkRef.ISN_LCLASSIF;
			if (linkedRef != null)
			{
				result.TRANSPARENT = linkRef.Entity.TRANSPARENT;
				// The reverse link class's TRANSPARENT is stored as well, so both directions of
				// the link keep their own flag.
				result.TRANSPARENT_PARE = linkRef.Entity.PARE_LINK_Ref.Entity.TRANSPARENT;
				// Only registration cards and project cards can be linked; each branch loads the
				// target and builds LINKED_NUM from its number, date and group, and any other
				// entity type throws.
				switch (linkedRef.GetEntityName())
				{
					case "DOC_RC":
						DOC_RC_Entity rc = EntityHelper.Load<DOC_RC_Entity>(linkedRef);
						result.ISN_LINKED_DOC = rc.ISN_DOC;
						result.KIND_LINKED_DOC = rc.KIND_DOC;
						result.LINKED_NUM = DOC_RC_Helper.GetLinkDescription(rc.FREE_NUM, rc.DOC_DATE, rc.DOCGROUP_Ref);
						break;
					case "PRJ_RC":
						PRJ_RC_Entity prj = EntityHelper.Load<PRJ_RC_Entity>(linkedRef);
						result.ISN_LINKED_DOC = prj.ISN_PRJ;
						result.KIND_LINKED_DOC = KIND_DOC.PRJ;
						result.LINKED_NUM = DOC_RC_Helper.GetLinkDescription(prj.FREE_NUM, prj.PRJ_DATE, prj.DOCGROUP_Ref);
						break;
					default:
						throw AppTrace.Err("Недопустимый тип объекта для добавления связки к РКПД. {0}", linkedRef);
				}
			}
			return result;
		}

		private REF_LINK_Entity AddChild(REF_LINK_Entity result)
		{
			PrjRc.REF_LINK_List.Add(result);
			// Links use their own sequence and, when ORDERNUM is unset, an order number taken over
			// the whole link list.
			result.ISN_REF_LINK = CreateISN("SEQ_REF_LINK");
			result.ISN_REF_DOC = PrjRc.ISN_PRJ;
			result.KIND_DOC = KIND_DOC.PRJ;
			if (!result.ORDERNUM.HasValue)
				result.ORDERNUM = EntityUpdateHelper.GetOrdernum(
					PrjRc.REF_LINK_List,
					r => r.ORDERNUM);
			return result;
		}

		public PRJ_REF_RUBRIC_Entity Append_PRJ_REF_RUBRIC(RUBRIC_CL_Ref clRef)
		{
			// Returns null when a non-deleted row already carries this rubric, so repeated default
			// or copy runs do not add it twice.
			var already = PrjRc.PRJ_REF_RUBRIC_List.FirstOrDefault(r => r._State != EntityStateEnum.Deleted &&
			                                                            r.DUE_RUBRIC == clRef.DUE);
			if (already != null)
				return null;

			var result = AddChild(EntityUpdateHelper.CreateEmpty<PRJ_REF_RUBRIC_Entity>());
			result.DUE_RUBRIC = clRef.DUE;
			return result;
		}

		private PRJ_REF_RUBRIC_Entity AddChild(PRJ_REF_RUBRIC_Entity result)
		{
			// Throws when a non-deleted row already has the DUE_RUBRIC of the passed row; deleted
			// rows do not block a new one.
			if (PrjRc.PRJ_REF_RUBRIC_List.Any(r => !r.IsState(EntityStateEnum.Deleted) && r.DUE_RUBRIC == result.DUE_RUBRIC))
				throw LogicTrace.Err("Дублирование рубрики в Рубриках");

			PrjRc.PRJ_REF_RUBRIC_List.Add(result);

			result.ISN_PRJ_REF_RUBRIC = CreateISN("SEQ_PRJ_REF_RUBRIC");
			result.ISN_REF_PRJ = PrjRc.ISN_PRJ;

			if (!result.ORDERNUM.HasValue)
				result.ORDERNUM = EntityUpdateHelper.GetOrdernum(PrjRc.PRJ_REF_RUBRIC_List, r => r.ORDERNUM);

			return result;
		}

		public PRJ_FORUM_Entity Append_PRJ_FORUM()
		{
			// Forum rows get an ISN from SEQ_FORUM and are otherwise left empty for the caller to
			// fill.
			var result = EntityUpdateHelper.AppendChild<PRJ_FORUM_Entity>(PrjRc);
			result.ISN_PRJ_FORUM = CreateISN("SEQ_FORUM");
			result.ISN_PRJ = PrjRc.ISN_PRJ;
			return result;
		}

		public SEV_REPORT_Entity Append_SEV_REPORT(ORGANIZ_CL_Ref orgRef)
		{
			// The report row is not added to any child list of the card; it is registered directly
			// in Changes and tied to the card by ISN_DOC and KIND_DOC.
			SEV_REPORT_Entity result = EntityUpdateHelper.CreateEmpty<SEV_REPORT_Entity>();
			result.ISN_DOC = PrjRc.ISN_PRJ;
			result.DUE_ORGANIZ = orgRef.DUE;
			result.KIND_DOC = KIND_DOC.PRJ;
			Changes.Put(result);
			return result;
		}

		#endregion

		#region ДОПОЛНИТЕЛЬНЫЕ СВОЙСТВА, ЗНАЧЕНИЯ И ПРАВИЛА

		#region	ПРАВА

		public bool CanSevSend()
		{
			bool value;
			// The answer is cached under a fixed key, so later calls on the same helper return the
			// first result even if the card changes.
			if (this.Known("CanSevSend", out value))
				return value;

			// The owner organization is resolved through its association record; without an owner
			// or its DUE_ORGANIZ, myOrg stays null and sending is refused.
			var owner = new DELO_OWNER_Ref().Entity;
			var myOrg = owner == null || string.IsNullOrEmpty(owner.DUE_ORGANIZ)
				? null
				: new SEV_ASSOCIATION_Ref(owner.DUE_ORGANIZ, "ORGANIZ_CL").Entity;
			// Sending needs a stage below 7, the current version, a resolved owner organization
			// and the user's right for the current card and the card's group.
			value = PrjRc.PRJ_STAGE < 7 &&
					PrjRc.CURRENT_FLAG == 1 &&
					myOrg != null &&
					User.Rights.HasSevSend(ViewContext.CURRENT_CARD, PrjRc.DUE_DOCGROUP);
			this.RegisterAnswer("CanSevSend", value);
			return value;
		}

		public bool CanSignVisaDocECP()
		{
			return true;
		}

		public bool CanExecPrjDocECP()
		{
			// Counts every row in REF_FILE_List, rows in deleted state included.
			return PrjRc.REF_FILE_List.Count() > 0;
		}

		public bool CanEds()
		{
			// Each of these checks first requires IsEditable, then asks the shared Security object
			// for the specific right.
			return IsEditable() && Security.CanAddEds();
		}

		public bool CanAddVisa()
		{
			return IsEditable() && Security.CanAddVisa();
		}

		public bool CanAddSign()
		{
			return IsEditable() && Security.CanAddSign();
		}

		public bool CanSendVisa()
		{
			// At least one visa row must pass Security.CanSendVisa and have no TERM, a TERM_FLAG
			// of zero or below and no REP_DATE; the loop stops at the first such row.
			var availableVisas = false;
			foreach (var visa in PrjRc.PRJ_VISA_SIGN_List.Where(vs => vs.KIND == (int)EnumReferences.KindPrjVisa.VISIROVANIE))
				if (Security.CanSendVisa(visa))
					if (!visa.TERM.HasValue && visa.TERM_FLAG <= 0)
						if (!visa.REP_DATE.HasValue)
						{
							availableVisas = true;
							break;
						}
			// The loop runs before IsEditable is tested, so Security is asked about the rows even
			// for a card that is not editable.
			return availableVisas && IsEditable();
		}

		public bool CanSendSign()
		{
			// Same test as CanSendVisa, applied to sign rows and Security.CanSendSign.
			var availableSigns = false;
			foreach (var sign in PrjRc.PRJ_VISA_SIGN_List.Where(vs => vs.KIND == (int)EnumReferences.KindPrjVisa.PODPISANIE))
				if (Security.CanSendSign(sign))
					if (!sign.TERM.HasValue && sign.TERM_FLAG <= 0)
						if (!sign.REP_DATE.HasValue)
						{
							availableSigns = true;
							break;
						}
			return availableSigns && IsEditable();
		}

		public bool CanManageVisa()
		{
			// True when the user may delete at least one visa row and the card is editable;
			// CanDelVisa returns this same value.
			var available = false;
			foreach (var visa in PrjRc.PRJ_VISA_SIGN_List.Where(vs => vs.KIND == (int)EnumReferences.KindPrjVisa.VISIROVANIE))
				if (Security.CanDeleteVisa(visa))
				{
					available = true;
					break;
				}
			return available && IsEditable();
		}

		public bool CanManageSign()
		{
			var available = false;
			// True when the user may delete at least one sign row and the card is editable;
			// CanDelSign returns this same value.
			foreach (var sign in PrjRc.PRJ_VISA_SIGN_List.Where(vs => vs.KIND == (int)EnumReferences.KindPrjVisa.PODPISANIE))
				if (Security.CanDeleteSign(sign))
				{
					available = true;
					break;
				}
			return available && IsEditable();
		}

		public bool CanDelVisa()
		{
			return CanManageVisa();
		}

		public bool CanEditFiles()
		{
			// Editing files is allowed either with the file management right or with the right to
			// add electronic signatures, and only on an editable card.
			return IsEditable() && (Security.CanManageFiles() || Security.CanAddEds());
		}

		public bool CanEditVisa(string isn_vs)
		{
			// The row is looked up by the string form of its ISN; an unknown value gives false
			// instead of an error.
			var visa = PrjRc.PRJ_VISA_SIGN_List.FirstOrDefault(e => e.ISN_PRJ_VISA_SIGN.ToString() == isn_vs);
			if (visa == null)
				return false;
			return Security.CanVisa(visa) && IsEditable();
		}

		public bool CanViewReport(string isn_vs)
		{
			var vs = PrjRc.PRJ_VISA_SIGN_List.FirstOrDefault(e => e.ISN_PRJ_VISA_SIGN.ToString() == isn_vs);
			// A report can exist only for a person with a contact, so rows whose person has no
			// ISN_CONTACT give false without a query.
			if (vs == null || !vs.PERSON_Ref.Entity.ISN_CONTACT.HasValue)
				return false;

			// The query counts reports of this card for the person's organization.
			var query = new Query<SEV_REPORT_Entity>(LoadMode.CountOnly);
			query.SetCriterion(r => r.ISN_DOC, PrjRc.ISN_PRJ);
			query.SetCriterion(r => r.DUE_ORGANIZ, vs.PERSON_Ref.Entity.DUE_ORGANIZ);
			EntityHelper.Search(query);
			// With LoadMode.CountOnly the number of matches comes back in TotalRecords, so a
			// value above zero means a report exists.
			return query.SA.TotalRecords > 0;
		}

		public bool CanEditSign(string isn_vs)
		{
			var sign = PrjRc.PRJ_VISA_SIGN_List.FirstOrDefault(e => e.ISN_PRJ_VISA_SIGN.ToString() == isn_vs);
			if (sign == null)
				return false;
			return Security.CanSign(sign) && IsEditable();
		}

		public bool CanDelSign()
		{
			return CanManageSign();
		}

		public bool CanEditExec()
		{
			return IsEditable() && Security.CanManageExec();
		}

		public bool CanEditPrj()
		{
			return IsEditable() && Security.CanWorkWithPrj();
		}

		public bool CanDelPrj()
		{
			// Stage 9 skips the group's protection check; for other stages, a set
			// PROTECT_DEL_PRJ_STATUS blocks deletion from that stage on, so with protection 4 a
			// card at stage 5 cannot be deleted.
			if (PrjRc.PRJ_STAGE != 9)
			{
				var protectStatus = PrjRc.DOCGROUP_Ref.Entity.PROTECT_DEL_PRJ_STATUS;
				if (protectStatus.HasValue && PrjRc.PRJ_STAGE >= protectStatus.Value)
					return false;
			}

			// A non-current version is also protected when the system parameter
			// PrjVersionProtected is on and any visa or sign row already has a REP_DATE.
			if (PrjRc.CURRENT_FLAG != 1 &&
			    SysContext.Current.SYS_PARMS.SystemParms.PrjVersionProtected &&
			    PrjRc.PRJ_VISA_SIGN_List.Exists(r => r.REP_DATE.HasValue))
				return false;

			return Security.CanWorkWithPrj();
		}

		public override bool CanView()
		{
			var mode = ViewContext.VCmode;
			// A view context mode beginning with "FromRc." (any case) grants viewing without
			// asking Security; every other mode falls through to Security.CanRead.
			if (mode != null && mode.StartsWith("FromRc.", StringComparison.OrdinalIgnoreCase))
				return true;
			return CanViewPrj();
		}

		public bool CanViewPrj()
		{
			return Security.CanRead();
		}

		public bool CanViewFile(REF_FILE_Ref fileRef)
		{
			bool value;
			// Answers are cached per file ISN, so each file is evaluated once per helper.
			string key = "CanViewFile" + fileRef.ISN_REF_FILE;
			if (!this.Known(key, out value))
			{
				if (!CanView())
					return this.RegisterAnswer(key, WarnFalse("Недостаточно прав для просмотра РКПД"));

				if (ViewContext != null)
				{
					var mode = ViewContext.VCmode;
					// In "regPRJ" mode viewing is granted at once, and that answer is not stored
					// in the cache.
					if (mode != null && mode.Equals("regPRJ", StringComparison.OrdinalIgnoreCase))
						return true;
				}

				// First throws when the file is not on this card, so the access check below only
				// runs for files of this card.
				PrjRc.REF_FILE_List.First(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);
				value = HasFileSecurAccess(fileRef);
			}
			return this.RegisterAnswer(key, WarnIfNot(value, "Недостаточно прав для просмотра файла"));
		}

		public bool CanViewMainFile(REF_FILE_Ref fileRef)
		{
			// The main-file check depends only on viewing the card, not on the file's security
			// level or access mode.
			string key = "CanViewMainFile" + fileRef.ISN_REF_FILE;
			bool value;
			if (!this.Known(key, out value))
				value = CanView();
			return this.RegisterAnswer(key, WarnIfNot(value, "Недостаточно прав для просмотра РКПД"));
		}

		private bool HasFileSecurAccess(REF_FILE_Ref fileRef)
		{
			bool value;
			// Caches the per-file result under its own key, separate from the CanViewFile cache.
			string key = "HasFileSecurAccess" + fileRef.ISN_REF_FILE;
			if (this.Known(key, out value))
				return value;

			var file = PrjRc.REF_FILE_List.First(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);
			value = HasFileSecurAccess(file);
			return this.RegisterAnswer(key, value);
		}

		/// <summary>
		/// Проверка доступа к файлу по грифу и режиму доступа.
		/// </summary>
		protected internal bool HasFileSecurAccess(REF_FILE_Entity rf)
		{
			// The user's clearance for the file's security level is checked first; a missing
			// SECURLEVEL counts as 0.
			if (!User.Rights.HasFileSecurAccess(rf.SECURLEVEL.GetValueOrDefault()))
				return false;

			// Modes 2 and 3 go through the confidential-file rights and modes 4 and 5 through the
			// strict-access rights; every other mode, including a missing one read as 0, passes
			// once the security level is cleared.
			int accessMode = rf.ACCESS_MODE.GetValueOrDefault();
			if (accessMode == 3 || accessMode == 2)
			{
				if (!User.Rights.HasViewConfidentionalFile)
					return false;
				// A right granted for the department "0." covers every file; otherwise one of the
				// file's access departments must match a granted department.
				if (User.Rights.HasViewConfidentionalFileFor("0."))
					return true;
				if (rf.REF_FILE_ACCESS_List.Any(rfa => User.Rights.HasViewConfidentionalFileFor(rfa.DUE_DEP)))
					return true;
				// Mode 3 stops here with false, while mode 2 still allows access when the
				// ref_file_read_short_view lookup returns a non-null, non-DBNull value for this
				// file and user.
				if (accessMode != 2)
					return false;

				object shortView = WorkContext.Current.Head.FetchScalar("ref_file_read_short_view", rf.ISN_REF_FILE, User.ISN_LCLASSIF);
				return shortView != null && !(shortView is DBNull);
			}

			if (accessMode == 5 || accessMode == 4)
			{
				if (!User.Rights.HasViewStrictAccessFile)
					return false;
				if (User.Rights.HasViewStrictAccessFileFor("0."))
					return true;
				if (rf.REF_FILE_ACCESS_List.Any(rfa => User.Rights.HasViewStrictAccessFileFor(rfa.DUE_DEP)))
					return true;
				// Mode 5 stops here with false, while mode 4 gets the same short-view lookup as
				// mode 2.
				if (accessMode != 4)
					return false;

				object shortView = WorkContext.Current.Head.FetchScalar("ref_file_read_short_view", rf.ISN_REF_FILE, User.ISN_LCLASSIF);
				return shortView != null && !(shortView is DBNull);
			}

			return true;
		}

		public bool CanWorkWithPrj()
		{
			return Security.CanWorkWithPrj();
		}

		public bool CanWorkWithFiles()
		{
			return Security.CanWorkWithFiles();
		}

		public bool CanManageExec()
		{
			return Security.CanManageExec();
		}

		public bool CanManageApproval()
		{
			return Security.CanManageApproval();
		}

		public bool CanSendSign(PRJ_VISA_SIGN_Entity vs)
		{
			return Security.CanSendSign(vs);
		}

		public bool CanSendVisa(PRJ_VISA_SIGN_Entity vs)
		{
			return Security.CanSendVisa(vs);
		}

		public bool CanReturnSign(PRJ_VISA_SIGN_Entity vs)
		{
			return Security.CanReturnSign(vs);
		}

		public bool CanReturnVisa(PRJ_VISA_SIGN_Entity vs)
		{
			return Security.CanReturnVisa(vs);
		}

		public bool CanSign(PRJ_VISA_SIGN_Entity vs)
		{
			return Security.CanSign(vs);
		}

		public bool CanVisa(PRJ_VISA_SIGN_Entity vs)
		{
			return Security.CanVisa(vs);
		}

		public bool CanVisaSignFigurant()
		{
			return Security.CanVisaSignFigurant();
		}

		public bool CanDeleteVisa(PRJ_VISA_SIGN_Entity e)
		{
			return Security.CanDeleteVisa(e);
		}

		public bool CanDeleteSign(PRJ_VISA_SIGN_Entity e)
		{
			return Security.CanDeleteSign(e);
		}

		public bool CanDelVisaSign(PRJ_VISA_SIGN_Entity rep)
		{
			return Security.CanDelVisaSign(rep);
		}

		public bool CanExec()
		{
			return Security.CanExec();
		}

		public bool CanFigurant()
		{
			return Security.CanFigurant();
		}

		public bool UserHasVisaSignProject(PRJ_VISA_SIGN_Entity vs)
		{
			return Security.UserHasVisaSignProject(vs);
		}

		public bool UserHasExecProject(DEPARTMENT_Ref depRef)
		{
			return Security.UserHasExecProject(depRef);
		}

		public bool CanVS(PRJ_VISA_SIGN_Entity vs)
		{
			return Security.CanVS(vs);
		}

		public bool IsEditable()
		{
			// GetStatusName names stages 7 and 8 as registration and 9 as registered, so a card is
			// editable only while current and before registration starts.
			return IsCurrent() && PrjRc.PRJ_STAGE < 7;
		}

		public bool IsCurrent()
		{
			return PrjRc.CURRENT_FLAG == 1;
		}

		public bool Filter_PrjFiles(object entity, Arguments args)
		{
			// Grid filters: main files are those with a null CATEGORY, and visa and sign rows are
			// told apart by KIND.
			return ((REF_FILE_Entity)entity).CATEGORY == null;
		}

		public bool Filter_IsVisibleFile(object entity, Arguments args)
		{
			return RefFileHelper.IsVisible((REF_FILE_Entity)entity);
		}

		public bool Filter_PrjVisa(object entity, Arguments args)
		{
			return ((PRJ_VISA_SIGN_Entity)entity).KIND == (int)EnumReferences.KindPrjVisa.VISIROVANIE;
		}

		public bool Filter_PrjSign(object entity, Arguments args)
		{
			return ((PRJ_VISA_SIGN_Entity)entity).KIND == (int)EnumReferences.KindPrjVisa.PODPISANIE;
		}

		/// <summary>
		/// Проверка возможности добавлять, удалять, редактировать файлы в указанной группе файлов.
		/// Используется для случаев, когда нужно дать право добавлять файлы в определенной группы, но в то же 
		/// время запретить на всю папку.
		/// </summary>
		/// <param name="category">Код группы файлов.</param>
		/// <returns>true - разрешено добавлять файлы, false - нельзя добавлять файлы</returns>
		private bool CanWorkWithFile(string category)
		{
			// Any file operation needs the right to view the card and an editable card first.
			if (!CanViewPrj() || !IsEditable())
				return false;

			var rez = false;
			// A null or empty category means main files, which need the general file right and no
			// stage protection from PrjFilesNotProtected.
			if (string.IsNullOrEmpty(category))
				rez = Security.CanWorkWithFiles() && PrjFilesNotProtected();
			else
			{
				//Проверка прав визировать/подписывать в зависимости от того,
				//виза или подпись входит в указанную группу
				var foundVS = PrjRc.PRJ_VISA_SIGN_List.FirstOrDefault(pvs => pvs.DUE_PERSON == category);
				if (foundVS != null)
				{
					// A visa row needs the visa right; a row of any other kind is checked with the
					// sign right.
					if (foundVS.KIND == (int)EnumReferences.KindPrjVisa.VISIROVANIE)
					{
						if (Security.CanVisa(foundVS))
							rez = true;
					}
					else
					{
						if (Security.CanSign(foundVS))
							rez = true;
					}
				}
			}

			return rez;
		}

		public bool PrjFilesNotProtected()
		{
			var delete = true;
			// The group protection list applies only when the CB_FUNCTIONS option is available and
			// PRJ_GROUP_FILE_PROTECTED is a positive int; otherwise delete stays true and the
			// stage mask alone decides.
			if (SysContext.Current.SYS_PARMS.IsOptionAvailable("CB_FUNCTIONS"))
				if (SysContext.Current.SYS_PARMS.SystemParms.PRJ_GROUP_FILE_PROTECTED is int protectedId && protectedId > 0)
				{
					var protectDepList = new USER_LISTS_Ref(protectedId);
					// A configured list that cannot be loaded sets delete to false, which makes
					// the files unprotected.
					if (protectDepList.Entity == null)
						delete = false;
					else
					{
						var depList = ClassifHelper.GetClassifRefsFromUserList<DOCGROUP_CL_Ref>(
							protectDepList,
							true, true, true);
						// The current version's group matches when its DUE starts with the DUE of
						// any group in the list, so subgroups of a listed group are covered.
						delete = depList.Exists(dg => CurrentVersion.DUE_DOCGROUP.StartsWith(dg.DUE));
					}
				}

			// The stage mask holds one character per stage: for stage 3 the third character is
			// read, and "0" there leaves files unprotected; a mask shorter than the stage makes
			// Substring throw.
			return !delete || SysContext.Current.SYS_PARMS.SystemParms.PrjStageFileProtected
				         .Substring(CurrentVersion.PRJ_STAGE - 1, 1) == "0";
		}

		public bool CanAddFile(string category)
		{
			return WarnIfNot(CanWorkWithFile(category), "Недостаточно прав для добавления файла.");
		}

		public bool CanDeleteFile(REF_FILE_Ref file)
		{
			// The file must be on this card; an unknown ISN throws instead of returning false, and
			// the same holds for the edit, description, sign and check-sign variants below.
			var rf = PrjRc.REF_FILE_List.FirstOrDefault(rfile => rfile.ISN_REF_FILE == file.ISN_REF_FILE);
			if (rf == null)
				throw AppTrace.Err("Не удалось получить объект REF_FILE_Entity: " +
				                      "ISN_REF_FILE = " + file.ISN_REF_FILE + ".");
			// Deleting, editing content and editing the description all require viewing the file
			// and the category-level rights of CanWorkWithFile.
			return WarnIfNot(CanViewFile(file) && CanWorkWithFile(rf.CATEGORY), "Недостаточно прав для удаления файла.");
		}

		public bool CanEditFileWeight(string category)
		{
			return WarnIfNot(CanWorkWithFile(category), "Недостаточно прав для изменения порядка следования файлов.");
		}

		public bool CanEditFileContent(REF_FILE_Ref file)
		{
			var rf = PrjRc.REF_FILE_List.FirstOrDefault(rfile => rfile.ISN_REF_FILE == file.ISN_REF_FILE);
			if (rf == null)
				throw AppTrace.Err("Не удалось получить объект REF_FILE_Entity: " +
				                      "ISN_REF_FILE = " + file.ISN_REF_FILE + ".");
			return WarnIfNot(CanViewFile(file) && CanWorkWithFile(rf.CATEGORY), "Недостаточно прав для редактирования файла.");
		}

		public bool CanEditFileDescription(REF_FILE_Ref file)
		{
			var rf = PrjRc.REF_FILE_List.FirstOrDefault(rfile => rfile.ISN_REF_FILE == file.ISN_REF_FILE);
			if (rf == null)
				throw AppTrace.Err("Не удалось получить объект REF_FILE_Entity: " +
				                      "ISN_REF_FILE = " + file.ISN_REF_FILE + ".");
			return WarnIfNot(CanViewFile(file) && CanWorkWithFile(rf.CATEGORY), "Недостаточно прав для редактирования описания файла.");
		}

		public bool CanSignFile(REF_FILE_Ref file)
		{
			var rf = PrjRc.REF_FILE_List.FirstOrDefault(rfile => rfile.ISN_REF_FILE == file.ISN_REF_FILE);
			if (rf == null)
				throw AppTrace.Err("Не удалось получить объект REF_FILE_Entity: " +
				                      "ISN_REF_FILE = " + file.ISN_REF_FILE + ".");
			// Signing a file needs the file view right, an editable card and the user's right to
			// add electronic signatures, regardless of category.
			var value = CanViewFile(file) && IsEditable() && User.Rights.HasAddEds;
			return WarnIfNot(value, "Недостаточно прав для подписи файла");
		}

		public bool CanCheckSignFile(REF_FILE_Ref file)
		{
			var rf = PrjRc.REF_FILE_List.FirstOrDefault(rfile => rfile.ISN_REF_FILE == file.ISN_REF_FILE);
			if (rf == null)
				throw AppTrace.Err("Не удалось получить объект REF_FILE_Entity: " +
				                      "ISN_REF_FILE = " + file.ISN_REF_FILE + ".");
			// Checking a signature requires at least one signature on the file (EDS_CNT above 0)
			// and the verification right; the card need not be editable.
			var value = CanViewFile(file) && rf.EDS_CNT > 0 &&
								  User.Rights.HasVerifEds;
			return WarnIfNot(value, "Недостаточно прав для проверки подписи файла");
		}

		public bool IsRequiredFile(REF_FILE_Ref fileRef)
		{
			// First throws for a file not on the card; the group's FILE_M default must equal 1 and
			// exactly one non-deleted file of any category must remain.
			var file = PrjRc.REF_FILE_List.First(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);
			var dg = EntityHelper.Load<DOCGROUP_CL_Entity>(PrjRc.DOCGROUP_Ref);
			var def = dg.PRJ_DEFAULT_VALUE_List.FirstOrDefault(p => p.DEFAULT_ID == "FILE_M");
			var requiredFile = def != null &&
			                   def.ValueAsInt() == 1 &&
			                   GetFiles(false).Count() == 1;
			return WarnIfNot(requiredFile, "Файлы - обязательный параметр. Удаление невозможно.");
		}

		public IEnumerable<REF_FILE_Entity> GetFiles(bool visibleOnly, params string[] categories)
		{
			// Null or empty categories mean no category filter, and deleted rows are always
			// excluded.
			var res = PrjRc.REF_FILE_List.Where(f =>
				f._State != EntityStateEnum.Deleted &&
				(categories == null || categories.Length == 0 || categories.Contains(f.CATEGORY)));
			if (!visibleOnly)
				return res;
			// With visibleOnly set, each file also passes through CanViewFile, whose per-file
			// answers are cached.
			return res.Where(f => CanViewFile((REF_FILE_Ref)f.Ref));
		}

		#endregion ПРАВА


        #region ПРАВИЛА ПОДСТАНОВКИ ПОЛЕЙ И ЗНАЧЕНИЙ

		/// <summary>
		/// Применение правил по сценарию (в зависимости от типа документа, статуса и т.д.)
		/// </summary>
		public void ApplyDefaultRules()
		{
			// Defaults fill only what is still empty, so running the rules on a partly filled card
			// keeps values the user has already set.
			DOCGROUP_CL_Entity dg = PrjRc.DOCGROUP_Ref.Entity;
			PRJ_DEFAULT_VALUE_Helper rule = dg.PrjRules;

			if (!PrjRc.E_DOCUMENT.HasValue)
				PrjRc.E_DOCUMENT = PrjRc.DOCGROUP_Ref.Entity.E_DOCUMENT;

			if (string.IsNullOrEmpty(PrjRc.ANNOTAT) && rule.ANNOTAT != null)
				PrjRc.ANNOTAT = rule.ANNOTAT;
			if (string.IsNullOrEmpty(PrjRc.NOTE) && rule.NOTE != null)
				PrjRc.NOTE = rule.NOTE;
			if (string.IsNullOrEmpty(PrjRc.CONSISTS) && rule.CONSISTS != null)
				PrjRc.CONSISTS = rule.CONSISTS;

			// A SECURLEVEL of 0 counts as unset and is taken from the rule, or else from the first
			// security level returned by UsedOrNonDeleted.
			if (PrjRc.SECURLEVEL == 0)
				PrjRc.SECURLEVEL = rule.SECURLEVEL.HasValue
					? rule.SECURLEVEL.Value
					: ClassifHelper.UsedOrNonDeleted<SECURITY_CL_Entity>(null).First().SECURLEVEL;

			// The group's document kind is copied only when the card has none and the kind itself
			// is not deleted.
			if (PrjRc.ISN_DOCVID == 0)
			{
				if (dg.ISN_DOCVID.HasValue)
				{
					var docVid = dg.DOCVID_Ref.Entity;
					if (docVid.DELETED == 0)
						PrjRc.ISN_DOCVID = dg.ISN_DOCVID.Value;
				}
			}

			// A TERM_EXEC_TYPE of 1 adds plain days, so a card dated on day 10 with TERM_EXEC 5
			// gets day 15; any other type is passed to ClassifHelper.DateAddDays.
			if (!PrjRc.PLAN_DATE.HasValue)
				if (rule.TERM_EXEC.HasValue)
					if (rule.TERM_EXEC_TYPE.HasValue)
						if (rule.TERM_EXEC_TYPE == 1)
							PrjRc.PLAN_DATE = PrjRc.PRJ_DATE.AddDays(rule.TERM_EXEC.Value);
						else
							PrjRc.PLAN_DATE = ClassifHelper.DateAddDays(PrjRc.PRJ_DATE,
								rule.TERM_EXEC.Value, rule.TERM_EXEC_TYPE.Value);
			// Default rubrics are added only when the card has no rubric rows at all;
			// Append_PRJ_REF_RUBRIC skips any already present.
			if (PrjRc.PRJ_REF_RUBRIC_List.Count == 0)
				if (rule.RUBRIC_LIST.HasValue)
				{
					var rubrics = ClassifHelper.GetClassifRefsFromUserList<RUBRIC_CL_Ref>(
						new USER_LISTS_Ref(rule.RUBRIC_LIST.Value), true, true, true);
					foreach (var cr in rubrics)
						Append_PRJ_REF_RUBRIC(cr);
				}

            // Executors come before file rules, because ApplyDefaultRefFileRules grants file
            // access to executors with manage or file rights.
            ApplyDefaultExecRules(rule);
			ApplyDefaultVisaRules(rule);
			ApplyDefaultSignRules(rule);
			ApplyDefaultSendRules(rule);
			//Применение правил по умолчанию для файлов
			PrjRc.REF_FILE_List.ForEach(rf => ApplyDefaultRefFileRules(rf));

			// Group attributes are joined with their descriptors on ISN_AR_DESCRIPT and only those
			// with a non-empty DEF_VALUE are kept, giving value, API name and type per attribute.
			foreach (var v in from a in dg.AR_DOCGROUP_List.Join(ClassifHelper.GetARDescriptList(dg),
					adg => adg.ISN_AR_DESCRIPT,
					adsc => adsc.ISN_AR_DESCRIPT,
					(adg, adsc) => new {adg, adsc})
				where !string.IsNullOrEmpty(a.adg.DEF_VALUE)
				select new {a.adg.DEF_VALUE, a.adsc.API_NAME, a.adsc.AR_TYPE})
			{
				// A missing attribute row is created on demand, and a value already edited by the
				// user (IsDirty) is never overwritten.
				if (!PrjRc.AR_PRJ_VALUE_List.Any())
					PrjRc.AR_PRJ_VALUE_List.Add(new AR_PRJ_VALUE_Entity());
				if (!PrjRc.AR_PRJ_VALUE_List[0].IsDirty(v.API_NAME))
					PrjRc.AR_PRJ_VALUE_List[0].SetVal(v.API_NAME, ClassifHelper.ConvertArDefValue(v.DEF_VALUE, v.AR_TYPE));
			}
		}

		private void ApplyDefaultExecRules(PRJ_DEFAULT_VALUE_Helper rule)
		{
			// Callers can turn executor defaults off through the SkipDefaultExecRules context
			// parameter.
			if (Context != null && Context.GetParam<bool>("SkipDefaultExecRules"))
				return;

			if (rule.PRJ_EXEC_LIST.HasValue)
			{
				var execList = ClassifHelper.GetClassifRefsFromUserList<DEPARTMENT_Ref>(
					new USER_LISTS_Ref(rule.PRJ_EXEC_LIST.Value), true, false, true);
				foreach (var exec in execList)
				{
					// A null result means the department is already an executor, and then its
					// rights are left unchanged; only new executors receive the rule's rights.
					var rc = Append_PRJ_EXEC(exec);
					if (rc != null)
					{
						if (rule.CAN_MANAGE_APPROVAL.HasValue)
							rc.CAN_MANAGE_APPROVAL = rule.CAN_MANAGE_APPROVAL.Value;
						if (rule.CAN_MANAGE_EXEC.HasValue)
							rc.CAN_MANAGE_EXEC = rule.CAN_MANAGE_EXEC.Value;
						if (rule.CAN_WORK_WITH_FILES.HasValue)
							rc.CAN_WORK_WITH_FILES = rule.CAN_WORK_WITH_FILES.Value;
						if (rule.CAN_WORK_WITH_PRJ.HasValue)
							rc.CAN_WORK_WITH_PRJ = rule.CAN_WORK_WITH_PRJ.Value;
					}
				}
			}
		}

		private void ApplyDefaultSignRules(PRJ_DEFAULT_VALUE_Helper rule)
		{
			// Any existing sign row, deleted rows included, suppresses all sign defaults; inner
			// signers get kind 1, like the outer ones.
			if (PrjRc.PRJ_VISA_SIGN_List.Where(v => v.KIND == (int)EnumReferences.KindPrjVisa.PODPISANIE).Count() != 0)
				return;

			if (rule.SIGN_ISN_LIST.HasValue)
			{
				var signs = ClassifHelper.GetClassifRefsFromUserList<DEPARTMENT_Ref>(
					new USER_LISTS_Ref(rule.SIGN_ISN_LIST.Value), true, false, true);
				foreach (var sign in signs)
					Append_PRJ_VISA_SIGN(sign, null, 1);
			}

			if (rule.SIGN_OUTER_ISN_LIST.HasValue)
			{
				var signs = ClassifHelper.GetClassifRefsFromUserList<CONTACT_Ref>(
					new USER_LISTS_Ref(rule.SIGN_OUTER_ISN_LIST.Value), true, false, true);
				foreach (var sign in signs)
				{
					// Outer signers come from a contact list and are turned into departments
					// before being appended.
					var dep = ClassifHelper.Contact2Department(sign);
					Append_PRJ_VISA_SIGN(dep, null, 1);
				}
			}
		}

		private void ApplyDefaultVisaRules(PRJ_DEFAULT_VALUE_Helper rule)
		{
			// Any existing visa row, deleted rows included, suppresses all visa defaults; inner
			// and outer visa holders both get kind 2.
			if (PrjRc.PRJ_VISA_SIGN_List.Where(v => v.KIND == (int)EnumReferences.KindPrjVisa.VISIROVANIE).Count() != 0)
				return;

			if (rule.VISA_ISN_LIST.HasValue)
			{
				var visas = ClassifHelper.GetClassifRefsFromUserList<DEPARTMENT_Ref>(
					new USER_LISTS_Ref(rule.VISA_ISN_LIST.Value), true, false, true);
				foreach (var visa in visas)
					Append_PRJ_VISA_SIGN(visa, null, 2);
			}

			if (rule.VISA_OUTER_ISN_LIST.HasValue)
			{
				var visas = ClassifHelper.GetClassifRefsFromUserList<CONTACT_Ref>(
					new USER_LISTS_Ref(rule.VISA_OUTER_ISN_LIST.Value), true, false, true);
				foreach (var visa in visas)
				{
					var dep = ClassifHelper.Contact2Department(visa);
					Append_PRJ_VISA_SIGN(dep, null, 2);
				}
			}
		}

		private void ApplyDefaultSendRules(PRJ_DEFAULT_VALUE_Helper rule)
		{
			// Addressee defaults apply only when the card has no addressee rows at all.
			if (PrjRc.PRJ_REF_SEND_List.Count != 0)
				return;

			if (rule.SEND_ISN_LIST_DEP.HasValue)
			{
				var sends = ClassifHelper.GetClassifRefsFromUserList<DEPARTMENT_Ref>(
					new USER_LISTS_Ref(rule.SEND_ISN_LIST_DEP.Value), true, true, true);
				foreach (var send in sends)
				{
					var rc = Append_PRJ_REF_SEND(send);
					if (rule.CONSISTS != null)
						rc.CONSISTS = rule.CONSISTS;
				}
			}

			if (rule.SEND_ISN_LIST_ORGANIZ.HasValue)
			{
				var sends = ClassifHelper.GetClassifRefsFromUserList<CONTACT_Ref>(
					new USER_LISTS_Ref(rule.SEND_ISN_LIST_ORGANIZ.Value), true, false, true);
				foreach (var send in sends)
				{
					var dep = ClassifHelper.Contact2Department(send);
					var rc = Append_PRJ_REF_SEND(new CONTACT_Ref(send.ISN_CONTACT));
					if (rule.CONSISTS != null)
						rc.CONSISTS = rule.CONSISTS;
					// Outer addressees get the user's default sending type, with 0 replaced by 1.
					rc.SENDING_TYPE = User.Parms.RS_OUTER_DEFAULT_SENDING_TYPE == 0
						? 1
						: User.Parms.RS_OUTER_DEFAULT_SENDING_TYPE;
				}
			}
		}

		public void ApplyDefaultRefFileRules(REF_FILE_Entity rf)
		{
			// The file's security is set from the card's security level before the access mode is
			// read below.
			FileSecurityHelper.SetFileSecurity(rf, this, PrjRc.SECURLEVEL);

			if (rf.ACCESS_MODE == RefFileHelper.ACCESS_MODE_SELECTED_DUS ||
			    rf.ACCESS_MODE == RefFileHelper.ACCESS_MODE_SELECTED_DUS_WITHOUT_AUTOGRANT)
			{
				//Если режим доступа конфиденциально или строго, то стоит обеспечить доступ к файлам исполн. 
				var execs = PrjRc.PRJ_EXEC_List.Where(exec =>
					exec.CAN_MANAGE_EXEC == 1 || exec.CAN_WORK_WITH_FILES == 1).Select(exec => exec.DUE_PERSON).ToArray();
				// When no executor with manage or file rights already has access to the file,
				// access is granted to the first such executor only.
				if (execs.Length > 0 &&
				    !rf.REF_FILE_ACCESS_List.Any(rfa => execs.Contains(rfa.DUE_DEP)))
					Append_REF_FILE_ACCESS((REF_FILE_Ref)rf.Ref, new DEPARTMENT_Ref(execs[0]));
			}

			// Main files default to visible, signable and sendable, category files only to
			// sendable, and any field already edited (IsDirty) keeps its value.
			if (rf.CATEGORY == null)
			{
				// обычный файл

				if (!rf.IsDirty("IS_HIDDEN"))
					rf.IS_HIDDEN = 0;
				if (!rf.IsDirty("APPLY_EDS"))
					rf.APPLY_EDS = 1;
				if (!rf.IsDirty("SEND_ENABLED"))
					rf.SEND_ENABLED = 1;
			}
			else
			{
				// файл в категории

				if (!rf.IsDirty("SEND_ENABLED"))
					rf.SEND_ENABLED = 1;
			}
		}

		#endregion ПРАВИЛА ПОДСТАНОВКИ ПОЛЕЙ И ЗНАЧЕНИЙ

        #endregion ДОПОЛНИТЕЛЬНЫЕ СВОЙСТВА, ЗНАЧЕНИЯ И ПРАВИЛА

		#region ДОПОЛНИТЕЛЬНЫЕ ПАРАМЕТРЫ ДЛЯ API-ПОЛЕЙ И ОПЕРАЦИЙ
		public void ApplyMainExecutor()
		{
			// Without a user nothing is done; a user without any department is also not an error.
			if (User == null)
				return;

			//Проверка, что уже есть главный исполнитель из списка подразделений пользователя	
			DEPARTMENT_Entity mainExec = UserDepartments().FirstOrDefault(d => PrjRc.PRJ_EXEC_List.Any(exec => exec.DUE_PERSON == d.DUE));

			//Если не оказалось, то берется первое из списка, который принадлежит кабинету текущей группы
			if (mainExec == null)
			{
				// Department choice order: one already among the executors, then one in the
				// current cabinet, then the first of UserDepartments.
				mainExec = UserDepartments().FirstOrDefault(d => d.ISN_CABINET == ViewContext.CURRENT_CAB);
				//Если не оказалось, то берется первое из списка
				if (mainExec == null)
					mainExec = UserDepartments().FirstOrDefault();
			}

			//Могут быть ситуации, когда у юзера нет объекта "подразделение". Это не критично
			if (mainExec != null)
			{
				//Проверка на то, есть ли уже созданный объект
				PRJ_EXEC_Entity addedProjExec = PrjRc.PRJ_EXEC_List.FirstOrDefault(pe => pe.DUE_PERSON == mainExec.DUE);
				// An existing executor row is reused, so its order number stays; only an empty
				// ADDINFO is replaced with "Автор".
				if (addedProjExec == null)
					addedProjExec = Append_PRJ_EXEC((DEPARTMENT_Ref)mainExec.Ref);

				//Это исполнямые сойства заполняются по-умолчанию у Главного.
				if (string.IsNullOrEmpty(addedProjExec.ADDINFO))
					addedProjExec.ADDINFO = "Автор";
				// The main executor always receives all four rights, even if the row existed with
				// fewer.
				addedProjExec.CAN_MANAGE_APPROVAL = 1;
				addedProjExec.CAN_MANAGE_EXEC = 1;
				addedProjExec.CAN_WORK_WITH_FILES = 1;
				addedProjExec.CAN_WORK_WITH_PRJ = 1;
			}

		}
		#endregion  //  ДОПОЛНИТЕЛЬНЫЕ

		#region CREATE / UPDATE / DELETE / CLONE

		/// <summary>
		/// Резервирование регистрационного номера проекта.
		/// </summary>
		/// <param name="sessionId">Идентификатор сессии</param>
		public void ReserveNum(string sessionId)
		{
			// Arguments are passed as name-value pairs; aFreeNum and aOrderNum go in empty and are
			// read back from args after the call.
			var args = new CmdArguments(new object[]
			{
				"aOper", "N",
				"aDueDocgroup", PrjRc.DUE_DOCGROUP,
				"aYear", PrjRc.PRJ_DATE.Year,
				"aOrderNum", 0,
				"aFreeNum", "",
				"aSessionId", sessionId
			});
			WorkContext.Current.Head.Execute("Reserve_Prj_Num", args);
			// The reserved number is taken from the output arguments and written to the card in
			// memory only; saving remains with the caller.
			PrjRc.FREE_NUM = Convert.ToString(args["aFreeNum"]);
			PrjRc.ORDER_NUM = Convert.ToInt32(args["aOrderNum"]);
		}

		public string CalcFreeNum()
		{
			// Both numbering helpers are built on the current card with a null second argument, so
			// results depend on the card's current fields.
			return new NumcreationPrj(PrjRc, null).CalcFreeNum();
		}

		public int CalcOrderNum(string freeNum)
		{
			return new NumcreationPrj(PrjRc, null).CalcOrderNum(freeNum);
		}

		/// <summary>
		/// Дозаполнение обязательных полей из сессионных переменных
		/// </summary>
		public void FillMandatoryFields()
		{
			//область видимости РКПД из доступных
			if (PrjRc.SECURLEVEL == 0)
				PrjRc.SECURLEVEL = User.USERSECUR_List[0].SECURLEVEL;
		}

		#endregion  //  CREATE / UPDATE / DELETE / CLONE

		#region КЛАССИФИКАТОРЫ - СВЯЗАННЫЕ ПУТЕМ ФИЛЬТРАЦИИ

		/// <summary>
		/// Cached list of the user's departments with the ExecProject right; built once per helper
		/// and shared by ApplyMainExecutor, ValuesFromRc and CanExecAny.
		/// </summary>
		private List<DEPARTMENT_Entity> _userdeps;

		/// <summary>
		/// Список подразделений пользователя, предназначенных для его работы с проектами.
		/// </summary>
		/// <returns></returns>
		public List<DEPARTMENT_Entity> UserDepartments()
		{
			if (_userdeps != null)
				return _userdeps;
			_userdeps = ClassifHelper.DepartmentsForRight(User, AbsoluteRight.ExecProject, true).ToList();
			return _userdeps;
		}

		#endregion  //  КЛАССИФИКАТОРЫ - ПУТЕМ ФИЛЬТРАЦИИ

		/// <summary>
		/// Ссылка на текущую версию проекта.
		/// </summary>
		public PRJ_RC_Ref GetCurrentVersionRef()
		{
			// A current card returns a fresh reference to itself; otherwise the version list is
			// searched for the entry marked current, and null is returned if none is.
			if (PrjRc.CURRENT_FLAG == 1)
				return new PRJ_RC_Ref(PrjRc.ISN_PRJ);

			var current = PrjRc.PRJ_VERSION_List.FirstOrDefault(p => p.CURRENT_FLAG == 1);
			return current?.PRJ_RC_Ref;
		}

		/// <summary>
		/// Текущая версия проекта.
		/// </summary>
		public PRJ_RC_Entity GetCurrentVersion()
		{
			var currentRef = GetCurrentVersionRef();
			if (currentRef == null)
				return null;
			// When the current version is this card, the loaded instance is returned, so edits go
			// to the same object; other versions are loaded for editing.
			if (currentRef.SameAs(PrjRc.Ref))
				return PrjRc;
			return EntityHelper.LoadForEdit<PRJ_RC_Entity>(currentRef);
		}

		#region РЕЗОЛЮЦИЯ

		/// <summary>
		/// Names of the fields that hold a visa or sign row's reply.
		/// </summary>
		public static string[] ViserSignerAttributes =
		{ "REP_DATE", "SIGN_TYPE", "ISN_VISA_TYPE", "REP_TEXT", "RESERVE_FOLDER_FLAG"  };

		public void ValuesFromRc(DOC_RC_Entity rc, RESOLUTION_Entity res, string copy_shablon)
		{
			// The copy_shablon template is read by position, and positions 0 to 13 are read
			// unconditionally, so a template shorter than 14 characters throws; position 14 is
			// optional.
			if (rc == null)
				return;
			//Подразделение пользователя среди исполнителей резолюции, иначе - первое из доступных пользователю.
			DEPARTMENT_Entity mainExec = null;
			// The main executor is the user's department that appears among the resolution's
			// executors, or else the user's first department.
			if (res != null)
				mainExec = UserDepartments()
					.FirstOrDefault(d => res.REPLY_List.Any(dr => dr.DUE == d.DUE));

			if (mainExec == null)
				mainExec = UserDepartments().FirstOrDefault();

			//Могут быть ситуации, когда у юзера нет объекта "подразделение". Это не критично
			if (mainExec != null)
			{
				// Append_PRJ_EXEC returns null when this person is already an executor. The
				// existing executor row is then used for the assignments below.
				var rc_curExec = Append_PRJ_EXEC((DEPARTMENT_Ref)mainExec.Ref)
				                 ?? PrjRc.PRJ_EXEC_List.First(r => r._State != EntityStateEnum.Deleted &&
				                                                   r.DUE_PERSON == mainExec.DUE);

				//Это исполнямые сойства заполняются по-умолчанию у Главного.
				rc_curExec.ADDINFO = "Автор";
				rc_curExec.CAN_MANAGE_APPROVAL = 1;
				rc_curExec.CAN_MANAGE_EXEC = 1;
				rc_curExec.CAN_WORK_WITH_FILES = 1;
				rc_curExec.CAN_WORK_WITH_PRJ = 1;
			}

			// Positions 0, 1, 2, 7 and 10 copy content, composition, security level, note and the
			// resolution's plan date; a null resolution sets PLAN_DATE to null when position 10 is
			// 1.
			var arr = copy_shablon.ToCharArray();

			if (arr[0] == '1')
				PrjRc.ANNOTAT = rc.ANNOTAT;
			if (arr[1] == '1')
				PrjRc.CONSISTS = rc.CONSISTS;
			// The security level is copied only when the source card's level is not deleted.
			if (arr[2] == '1' && rc.SECURITY_CL_Ref.Entity.DELETED == 0)
				PrjRc.SECURLEVEL = rc.SECURLEVEL;
			//Примечание
			if (arr[7] == '1')
				PrjRc.NOTE = rc.NOTE;

			//План.дата исполнения
			if (arr[10] == '1')
				PrjRc.PLAN_DATE = res?.PLAN_DATE;

			// Positions 3 and 5 copy visa holders (kind 2) and signers (kind 1), skipping deleted
			// persons; Append_PRJ_VISA_SIGN drops duplicates.
			if (arr[3] == '1')
			{
				foreach (var visa in rc.REF_VISA_List)
				{
					if (visa.PERSON_Ref.Entity.DELETED == 1)
						continue;
					Append_PRJ_VISA_SIGN(visa.PERSON_Ref,/*parentRef*/null, /*kind*/
						2);
				}
			}

			if (arr[5] == '1')
			{
				foreach (var sign in rc.DOC_SIGN_List)
				{
					if (sign.PERSON_Ref.Entity.DELETED == 1)
						continue;
					Append_PRJ_VISA_SIGN(sign.PERSON_Ref,/*parentRef*/null, /*kind*/
						1);
				}
			}

			// Position 13 copies rubrics, skipping deleted ones and those already on the card.
			if (arr[13] == '1')
			{
				foreach (var rr in rc.REF_RUBRIC_List)
				{
					if (rr.RUBRIC_Ref.Entity.DELETED == 1)
						continue;
					Append_PRJ_REF_RUBRIC(rr.RUBRIC_Ref);
				}
			}

			// Position 4 copies addressees. Each row is checked as contact, citizen and department
			// in turn, and the return inside the lambda ends only the current row, so a deleted
			// contact also skips that row's citizen and department parts.
			if (arr[4] == '1')
			{
				rc.REF_SEND_List.ForEach(snd =>
				{
					if (snd.CONTACT_Ref != null)
					{
						var contact = snd.CONTACT_Ref.Entity;
						if (contact.DELETED == 1)
							return;
						var rc_snd = Append_PRJ_REF_SEND(snd.CONTACT_Ref);
						{
							rc_snd.SEND_PERSON = snd.SEND_PERSON;
							rc_snd.CONSISTS = PrjRc.CONSISTS;
							rc_snd.SENDING_TYPE =
								User.Parms.RS_OUTER_DEFAULT_SENDING_TYPE == 0
								? 1 : User.Parms.RS_OUTER_DEFAULT_SENDING_TYPE;
							rc_snd.ISN_DELIVERY = User.Parms.RS_OUTER_DEFAULT_DELIVERY;
						}
					}

					if (snd.CITIZEN_Ref != null)
					{
						if (snd.CITIZEN_Ref.Entity.DELETED == 1)
							return;
						var rc_snd = Append_PRJ_REF_SEND(snd.CITIZEN_Ref);
						{
							rc_snd.CONSISTS = PrjRc.CONSISTS;
							rc_snd.SENDING_TYPE =
								User.Parms.RS_OUTER_DEFAULT_SENDING_TYPE == 0
								? 1 : User.Parms.RS_OUTER_DEFAULT_SENDING_TYPE;
							rc_snd.ISN_DELIVERY = User.Parms.RS_OUTER_DEFAULT_DELIVERY;
							rc_snd.ISN_ADDRESS = snd.ISN_ADDRESS ?? rc_snd.ISN_ADDRESS;
							rc_snd.E_ADDRESS = !string.IsNullOrEmpty(snd.E_ADDRESS) ? snd.E_ADDRESS : rc_snd.E_ADDRESS;
						}
					}

					if (snd.DEP_Ref != null)
					{
						if (snd.DEP_Ref.Entity.DELETED == 1)
							return;
						Append_PRJ_REF_SEND(snd.DEP_Ref);
					}
				});
			}

			// Position 8 turns correspondents of the card into addressees, together with the
			// citizens of its letters.
			if (arr[8] == '1')
			{
				rc.REF_CORRESP_List.ForEach(cor =>
				{
                    //cor.CORRESP_KIND == 1 - КОРРЕСПОНДЕНТЫ
					if (cor.CONTACT_Ref != null && cor.CORRESP_KIND == (int)KindOfCorresp.Correspondent)
					{
						var contact = cor.CONTACT_Ref.Entity;
						if (contact.DELETED == 1)
							return;
						var rc_snd = Append_PRJ_REF_SEND(cor.CONTACT_Ref);

						rc_snd.SENDING_TYPE =
							User.Parms.RS_OUTER_DEFAULT_SENDING_TYPE == 0
							? 1 : User.Parms.RS_OUTER_DEFAULT_SENDING_TYPE;
						rc_snd.ISN_DELIVERY = User.Parms.RS_OUTER_DEFAULT_DELIVERY;
						// The correspondent's signer becomes SEND_PERSON only when the contact's
						// ISN_CONTACT equals its ISN_ORGANIZ, and it is cut to
						// SEND_PERSON_MAX_LENGTH, so 300 characters keep the first 255.
						if (contact.ISN_CONTACT == contact.ISN_ORGANIZ && cor.CORRESP_SIGN != null)
							rc_snd.SEND_PERSON = cor.CORRESP_SIGN.Length > SEND_PERSON_MAX_LENGTH ? cor.CORRESP_SIGN.Substring(0, SEND_PERSON_MAX_LENGTH) : cor.CORRESP_SIGN;
						rc_snd.ISN_DELIVERY = User.Parms.RS_OUTER_DEFAULT_DELIVERY;
					}
				});

				rc.REF_LETTER_List.ForEach(cor =>
				{
					if (cor.CITIZEN_Ref != null)
					{
						if (cor.CITIZEN_Ref.Entity.DELETED == 1)
							return;
						var rc_snd = Append_PRJ_REF_SEND(cor.CITIZEN_Ref);
						{
							rc_snd.SENDING_TYPE =
								User.Parms.RS_OUTER_DEFAULT_SENDING_TYPE == 0
								? 1 : User.Parms.RS_OUTER_DEFAULT_SENDING_TYPE;
							rc_snd.ISN_DELIVERY = User.Parms.RS_OUTER_DEFAULT_DELIVERY;

							// The e-mail is taken from an additional attribute of the source card
							// only when its group has that attribute; the first attribute row of
							// the source card is read.
							var list = ClassifHelper.GetARDescriptList(rc.DOCGROUP_Ref);
							const string api_name = "BRIRARIA_IR_E_MAIL";
							if (list.Count(x => x.API_NAME.Equals(api_name, StringComparison.OrdinalIgnoreCase)) > 0)
							{
								object value;
								rc.AR_RC_VALUE_List[0].TryGetValue(api_name, out value);
								if (value != null)
									rc_snd.E_ADDRESS = (string)value;
							}
						}
					}
				});
			}

			// Position 9 copies recipients with CORRESP_KIND 2, skipping contacts with ISN_CONTACT
			// -1, and applies the same signer rules as position 8.
			if (arr[9] == '1')
			{
				rc.REF_CORRESP_List.ForEach(s =>
				{
                    //s.CORRESP_KIND == 2 - АДРЕСАТЫ
					if (s.CONTACT_Ref != null && s.CORRESP_KIND == 2 && s.ISN_CONTACT != -1)
					{
						var contact = s.CONTACT_Ref.Entity;
						if (contact.DELETED == 1)
							return;
						var rc_snd = Append_PRJ_REF_SEND(s.CONTACT_Ref);
						rc_snd.SENDING_TYPE =
							User.Parms.RS_OUTER_DEFAULT_SENDING_TYPE == 0
							? 1 : User.Parms.RS_OUTER_DEFAULT_SENDING_TYPE;
						rc_snd.ISN_DELIVERY = User.Parms.RS_OUTER_DEFAULT_DELIVERY;
						if (contact.ISN_CONTACT == contact.ISN_ORGANIZ && s.CORRESP_SIGN != null)
							rc_snd.SEND_PERSON = s.CORRESP_SIGN.Length > SEND_PERSON_MAX_LENGTH ? s.CORRESP_SIGN.Substring(0, SEND_PERSON_MAX_LENGTH) : s.CORRESP_SIGN;
						rc_snd.ISN_DELIVERY = User.Parms.RS_OUTER_DEFAULT_DELIVERY;
					}
				});
			}
			// Resolution-based copying needs a resolution: position 11 adds its non-deleted author
			// as a signer for '1' or as a visa holder for '2', and only when the resolution has a
			// DUE.
			if (res != null)
			{
				if (!string.IsNullOrEmpty(res.DUE))
				{
					//Если указано в настройках в плане правил, то ставим автора из резолюции в подписи и визы.
					if (arr[11] == '1' && res.AUTHOR_Ref.Entity.DELETED == 0)
						Append_PRJ_VISA_SIGN(res.AUTHOR_Ref,/*parentRef*/null, /*kind*/
							1);

					if (arr[11] == '2' && res.AUTHOR_Ref.Entity.DELETED == 0)
						Append_PRJ_VISA_SIGN(res.AUTHOR_Ref,/*parentRef*/null, /*kind*/
							2);
				}
				//Копирование исполнителей из резолюции: в исполнители, в визирующие или в оба блока.
				if (arr[12] == '1')
					//Копирование исполнителей в исполнители
					res.REPLY_List.ForEach(exec =>
					{
						var dep = exec.PERSON_Ref.Entity;
						if (dep.DELETED == 1)
							return;
						if (dep.CONTACT_Ref == null)
							Append_PRJ_EXEC(exec.PERSON_Ref);
					});

				if (arr[12] == '2')
				{
					//Копирование исполнителей в визирующие
					res.REPLY_List.ForEach(exec =>
					{
						if (exec.PERSON_Ref.Entity.DELETED == 1)
							return;

						Append_PRJ_VISA_SIGN(exec.PERSON_Ref,/*parentRef*/null, /*kind*/
							2);
					});
				}

				if (arr[12] == '3')
					//Копирование исполнителей в исполнители+визирующие
					res.REPLY_List.ForEach(exec =>
					{
						var dep = exec.PERSON_Ref.Entity;
						if (dep.DELETED == 1)
							return;

						if (dep.CONTACT_Ref == null)
							Append_PRJ_EXEC(exec.PERSON_Ref);

						Append_PRJ_VISA_SIGN(exec.PERSON_Ref,/*parentRef*/null, /*kind*/
							2);
					});

				// Details of the nearest item-level resolution go into four additional attributes,
				// and only when the card already has an attribute row.
				var item = FindFirstItem(res);
				if (item != null && PrjRc.AR_PRJ_VALUE_List.Count > 0)
				{
					// The principal's surname is taken only for an executor with MAIN_FLAG 1 and
					// no contact; otherwise an empty name is written.
					var principal = item.REPLY_List.FirstOrDefault(x => x.MAIN_FLAG == 1)?.PERSON_Ref?.Entity;
					var principalName = "";
					if (principal != null)
						if (!principal.ISN_CONTACT.HasValue)
							principalName = principal.SURNAME;
					PrjRc.AR_PRJ_VALUE_List[0].SetVal("BRIRARIA_ITEM_NUMBER", item.ITEM_NUMBER);
					PrjRc.AR_PRJ_VALUE_List[0].SetVal("BRIRARIA_ITEM_TEXT", item.RESOLUTION_TEXT);
					PrjRc.AR_PRJ_VALUE_List[0].SetVal("BRIRARIA_ITEM_PRINCIPAL", principalName);
					PrjRc.AR_PRJ_VALUE_List[0].SetVal("BRIRARIA_ITEM_CLAUSEID", GetClauseIdValue(item));
				}
			}
			//Копирование доп.атрибутов
			if (arr.Length > 14 && arr[14] == '1')
			{
				if (rc.AR_RC_VALUE_List.Any())
				{
					// Only attributes common to both groups with NO_COPY 0 are copied, and an
					// attribute row is created first when needed; null source values are skipped.
					List<AR_DESCRIPT_Entity> ad = ClassifHelper.GetCommonArDescriptList(rc.DOCGROUP_Ref, PrjRc.DOCGROUP_Ref)
						.Where(wa => wa.NO_COPY == 0).ToList();
					if (ad.Any())
					{
						//Формирование значений
						if (!PrjRc.AR_PRJ_VALUE_List.Any())
							PrjRc.AR_PRJ_VALUE_List.Add(new AR_PRJ_VALUE_Entity());
					}
					ad.ForEach((ar) =>
					{
						string aName = ar.API_NAME;
						object aValue;
						rc.AR_RC_VALUE_List[0].TryGetValue(aName, out aValue);
						if (aValue != null)
							PrjRc.AR_PRJ_VALUE_List[0].SetVal(aName, aValue);
					});
				}
			}
		}

		/// <summary>
		/// Ищет первый пункт резолюции, имеющий отношение к РКПД. Поднимается наверх по дереву резолюций,
		/// пропуская элементы не относящиеся к резолюции как таковой.
		/// </summary>
		/// <param name="res">Элемент резолюции</param>
		/// <returns>Элемент-резолюция до которого можно добраться наверх по дереву резолюций без потери сути</returns>
		public static RESOLUTION_Entity FindFirstItem(RESOLUTION_Entity res)
		{
			// Walks up the parent chain until a resolution with KIND_RESOLUTION 2 is found; it
			// returns null when the chain ends first or when res is null.
			RESOLUTION_Entity current = res;
			bool found = false;
			while (!found)
			{
				if (current == null)
				{
					found = true;
				}
				else if (current != null && current.KIND_RESOLUTION == 2)
				{
					found = true;
				}
				else
				{
					current = current.PARENT_RESOLUTION_Ref != null ? current.PARENT_RESOLUTION_Ref.Entity : null;
				}
			}
			return current;
		}

		/// <summary>
		/// Выделяет глобальный идентификатор пункта резолюции, разделенный на две части
		/// ServerID||Clause-ID. Вторая часть содержится в заметке (NOTE) в формае #clause_id=${Clause-ID}.
		/// </summary>
		/// <param name="res">Рассматриваемая резолюция</param>
		/// <returns>значение глобального идентификатора резолюции, если оно доступно в NOTE, или null</returns>
		public static string GetClauseIdValue(RESOLUTION_Entity res)
		{
			// For a NOTE of "#CLAUSE_ID=17" the prefix check ignores case and returns "17"; a NOTE
			// without the prefix gives null, and any exception, such as a null res, also gives
			// null.
			string head = "#clause_id=";
			string value = null;
			try
			{
				if( res.NOTE != null && res.NOTE.StartsWith(head, StringComparison.OrdinalIgnoreCase))
					value = res.NOTE.Substring( head.Length, res.NOTE.Length - head.Length);
			} catch { value = null; }
			return value;
		}
		#endregion

        #region Работа с файлами проекта. Методы IFileHelper IFileHelper<PRJ_RC_Entity>.

        public bool CanEditFile(REF_FILE_Ref file)
		{
			// Edit is allowed when Security.CanWorkWithFile grants exactly the Edit operation for
			// the loaded file.
			return Security.CanWorkWithFile(EntityHelper.Load<REF_FILE_Entity>(file), REF_FILE_Operation.Edit) == REF_FILE_Operation.Edit;
		}

		#endregion

		public bool CanExecAny()
		{
			// Executors are joined with the user's departments by DUE; any non-deleted match with
			// CAN_MANAGE_EXEC 1 makes the result true.
			var res  = PrjRc.PRJ_EXEC_List
				.Join(UserDepartments(), exec => exec.DUE_PERSON, person => person.DUE, (exec, person) => new { exec, person })
				.Where(a => a.exec._State != EntityStateEnum.Deleted && a.exec.CAN_MANAGE_EXEC == 1)
				.Select(a=>a.exec.DUE_PERSON);
			return res.Count()>0;
		}

		public bool IsFreeNumUnique()
		{
			// Duplicates are searched within the card's group and year, passing the card's batch
			// so its own versions are handled by the batch criterion.
			var duplicatePrj = GetFreeNumDuplicate(PrjRc.FREE_NUM, PrjRc.DUE_DOCGROUP, PrjRc.PRJ_DATE.Year, PrjRc.ISN_PRJ, PrjRc.ISN_PRJ_BATCH);
			string message =
				duplicatePrj == null ? ""
				: string.Format( "Документ с № {0} от {1:dd.MM.yyyy} уже зарегистрирован в системе.",
					 duplicatePrj.FREE_NUM, duplicatePrj.PRJ_DATE);
			return WarnIfNot(duplicatePrj == null, message);
		}

		public static string GetStatusName(int status)
		{
			// Maps stages 1 to 9 to display names, stages 7 and 8 sharing one; any other value
			// throws.
			switch (status)
			{
				case 1:
					return "Создан";
				case 2:
					return "На визировании";
				case 3:
					return "Завизирован";
				case 4:
					return "На подписи";
				case 5:
					return "Подписан";
				case 6:
					return "Не подписан";
				case 7:
					return "На регистрации";
				case 8:
					return "На регистрации";
				case 9:
					return "Зарегистрирован";
				default:
					throw AppTrace.Err("Недопустимое значение статуса РКПД = ", status);
			}
		}

		/// <summary>
		/// Вернуть первый проект, обнаруженный по данному регзначению и группе дел в указанном году, до версионирования
		/// </summary>
		/// <param name="freeNum"></param>
		/// <param name="dueDocGroup"></param>
		/// <param name="year"></param>
		/// <param name="isn"></param>
		/// <param name="isn_batch"></param>
		public static PRJ_RC_Entity GetFreeNumDuplicate(string freeNum, string dueDocGroup, int year, long isn, long isn_batch)
		{
			// The cache is bypassed so the search sees the current database state.
			var query = new Query<PRJ_RC_Entity>(LoadMode.IgnoreCache);
			// The number is upper-cased and each single quote doubled before being placed in the
			// quoted criterion, so O'A becomes ='O''A'.
			query.SA.Criteria["RcPrj.RegFreeNumExact"] = "='" + freeNum.ToUpper().Replace("'", "''") + "'";

			query.SetCriterion(p => p.ISN_PRJ_BATCH, "^" + isn_batch);
			query.SetCriterion(p => p.DUE_DOCGROUP, dueDocGroup);
			// The year becomes the range "01/01/year:31/12/year"; only the first match found is
			// returned, or null when there is none.
			query.SetCriterion(p => p.PRJ_DATE, string.Format("01/01/{0}:31/12/{0}", year.ToString()));
            List<PRJ_RC_Entity> list = EntityHelper.Search(query);
			if (list.Count > 0)
			{
				return list[0];
			}
			return null;
		}

		/// <summary>
		/// Вернуть первый проект, обнаруженный по данному регзначению и группе дел в указанном году
		/// </summary>
		/// <param name="freeNum">регзначение</param>
		/// <param name="dueDocGroup">группа дел</param>
		/// <param name="year">год регистрации</param>
		/// <param name="isn">id редактируемого проекта</param>
		/// <returns>проект, найденный по заданным критериям или null.</returns>
		public static PRJ_RC_Entity GetFreeNumDuplicate(string freeNum, string dueDocGroup, int year, long isn)
		{
			var query = new Query<PRJ_RC_Entity>(LoadMode.ForEdit);
			// The card is loaded only to get its batch; a card that cannot be loaded gives null,
			// which IsFreeNumUnique reports as unique.
			PRJ_RC_Entity current = EntityHelper.Load<PRJ_RC_Entity>(new PRJ_RC_Ref(isn));
			if (current == null)
				return null;
			return GetFreeNumDuplicate(freeNum, dueDocGroup, year, isn, current.ISN_PRJ_BATCH);
		}

		public static bool IsFreeNumUnique(string freeNum, string dueDocGroup, int year, long isn)
		{
			return GetFreeNumDuplicate(freeNum, dueDocGroup, year, isn) == null;
		}

		/// <summary>
		/// Добавляет в контекст запроса карточку проекта с указанным isn.
		/// </summary>
		/// <param name="isn"></param>
		[Obsolete("Зачем запоминать РКПД?")]
		public void RememberVisitedDuringSession(long isn)
		{
			// Stores the ISN in the request context through SecurityHelper.
			SecurityHelper.RememberVisitedDuringSession(Context, isn);
		}

		#region ОБЯЗАТЕЛЬНЫЕ РЕКВИЗИТЫ

		private static bool TestMandatoryRule(PrjMandatoryRules rules, PrjMandatoryRules rule)
		{
			// A rules value of 0 selects every group; otherwise all bits of rule must be set in
			// rules.
			return rules == 0 || (rules & rule) == rule;
		}

		/// <summary>
		/// Проверка заполнения обязательных реквизитов по набору групп правил.
		/// </summary>
		/// <param name="validateRules">Проверяемые группы правил (0 - все)</param>
		/// <param name="errors">Список названий незаполненных реквизитов</param>
		/// <returns>true - новых ошибок не найдено</returns>
		public bool ValidateMandatoryRules(PrjMandatoryRules validateRules, List<string> errors)
		{
			// Group flags are turned into rule codes; ISN_NOMENKL_M has no group flag and is
			// checked only when passed directly in the code list.
			var rules = new List<string>();
			if (TestMandatoryRule(validateRules, PrjMandatoryRules.PRJ))
			{
				rules.Add(MandatoryRule.ANNOTAT_M);
				rules.Add(MandatoryRule.CONSISTS_M);
				rules.Add(MandatoryRule.TERM_EXEC_M);
			}
			if (TestMandatoryRule(validateRules, PrjMandatoryRules.FILE))
				rules.Add(MandatoryRule.FILE_M);
			if (TestMandatoryRule(validateRules, PrjMandatoryRules.SEND))
				rules.Add(MandatoryRule.PSND_M);
			if (TestMandatoryRule(validateRules, PrjMandatoryRules.VISA))
				rules.Add(MandatoryRule.VISA_ISN_LIST_M);
			if (TestMandatoryRule(validateRules, PrjMandatoryRules.SIGN))
				rules.Add(MandatoryRule.SIGN_ISN_LIST_M);
			if (TestMandatoryRule(validateRules, PrjMandatoryRules.AR))
				rules.Add(MandatoryRule.AR_M);
			if (TestMandatoryRule(validateRules, PrjMandatoryRules.RUBRIC))
				rules.Add(MandatoryRule.PRUB_M);
			return ValidateMandatoryRules((IEnumerable<string>)rules, errors);
		}

		/// <summary>
		/// Проверка заполнения обязательных реквизитов по списку кодов правил.
		/// </summary>
		/// <param name="validateRules">Коды проверяемых правил</param>
		/// <param name="errors">Список названий незаполненных реквизитов</param>
		/// <returns>true - новых ошибок не найдено</returns>
		public bool ValidateMandatoryRules(IEnumerable<string> validateRules, List<string> errors)
		{
			// Errors already in the list are kept, and the result compares counts, so true means
			// this call added no new names.
			int errorCount = errors.Count;
			PRJ_DEFAULT_VALUE_Helper rule = PrjRc.DOCGROUP_Ref.Entity.PrjRules;

			if (validateRules.Contains(MandatoryRule.ANNOTAT_M) && rule.ANNOTAT_M && string.IsNullOrEmpty(PrjRc.ANNOTAT))
				errors.Add("Содержание");

			if (validateRules.Contains(MandatoryRule.CONSISTS_M) && rule.CONSISTS_M && string.IsNullOrEmpty(PrjRc.CONSISTS))
				errors.Add("Состав");

			if (validateRules.Contains(MandatoryRule.TERM_EXEC_M) && rule.TERM_EXEC_M && !PrjRc.PLAN_DATE.HasValue)
				errors.Add("Срок исп. (План.дата)");

			if (validateRules.Contains(MandatoryRule.ISN_NOMENKL_M) && rule.ISN_NOMENKL_M && !PrjRc.ISN_NOMENKL.HasValue)
				errors.Add("Индекс дела по номенклатуре");

			if (validateRules.Contains(MandatoryRule.FILE_M) && rule.FILE_M &&
			    !PrjRc.REF_FILE_List.Any(f => f._State != EntityStateEnum.Deleted && string.IsNullOrEmpty(f.CATEGORY)))
				errors.Add("Файлы");

			if (validateRules.Contains(MandatoryRule.PSND_M) && rule.PSND_M &&
			    !PrjRc.PRJ_REF_SEND_List.Any(send => send._State != EntityStateEnum.Deleted))
				errors.Add("Адресаты");

			if (validateRules.Contains(MandatoryRule.VISA_ISN_LIST_M) && rule.VISA_ISN_LIST_M &&
			    !PrjRc.PRJ_VISA_SIGN_List.Any(pvs => pvs._State != EntityStateEnum.Deleted && pvs.KIND == (int)EnumReferences.KindPrjVisa.VISIROVANIE))
				errors.Add("Визы");

			if (validateRules.Contains(MandatoryRule.SIGN_ISN_LIST_M) && rule.SIGN_ISN_LIST_M &&
			    !PrjRc.PRJ_VISA_SIGN_List.Any(pvs => pvs._State != EntityStateEnum.Deleted && pvs.KIND == (int)EnumReferences.KindPrjVisa.PODPISANIE))
				errors.Add("Подписи");

			// Additional attributes are checked whenever AR_M is requested, per attribute marked
			// AR_MANDATORY 1 in the group, without a group-level flag; null or empty strings count
			// as missing.
			if (validateRules.Contains(MandatoryRule.AR_M))
			{
				var mandatoryArs = PrjRc.DOCGROUP_Ref.Entity.AR_DOCGROUP_List
					.Where(ard => ard.AR_MANDATORY.GetValueOrDefault() == 1);
				foreach (var ard in mandatoryArs)
				{
					object value = null;
					var descript = ard.AR_DESCRIPT_Ref.Entity;
					var arValues = PrjRc.AR_PRJ_VALUE_List.FirstOrDefault();
					bool found = arValues != null && arValues.TryGetValue(descript.API_NAME, out value);
					if (!found || value == null || (value is string str && string.IsNullOrEmpty(str)))
						errors.Add(descript.UI_NAME + " (доп.реквизит)");
				}
			}

			if (validateRules.Contains(MandatoryRule.PRUB_M) && rule.PRUB_M &&
			    !PrjRc.PRJ_REF_RUBRIC_List.Any(rub => rub._State != EntityStateEnum.Deleted))
				errors.Add("Рубрики");

			return errors.Count == errorCount;
		}

		#endregion

		public override bool BeforeSave()
		{
			// Saving is never blocked by this helper.
			return true;
		}

		public static IEntityHelper CreateHelper(PRJ_RC_Entity entity, RequestContextBase context)
		{
			return new PRJ_RC_Helper { Context = context, Entity = entity };
		}

		public static bool AppendUserCanViewCritery(SearchArguments searchArguments, RequestContextBase requestContextBase)
		{
			// Returns true and adds no criteria to the search arguments.
			return true;
		}

		/// <summary>
		/// Maximum length of SEND_PERSON; longer correspondent signers are cut to this many
		/// characters in ValuesFromRc.
		/// </summary>
		public static readonly int SEND_PERSON_MAX_LENGTH = 255;

		/// <summary>
		/// Коды правил обязательного заполнения реквизитов РКПД.
		/// </summary>
		public static class MandatoryRule
		{
			public const string ANNOTAT_M = "ANNOTAT_M";
			public const string CONSISTS_M = "CONSISTS_M";
			public const string PSND_M = "PSND_M";
			public const string SIGN_ISN_LIST_M = "SIGN_ISN_LIST_M";
			public const string TERM_EXEC_M = "TERM_EXEC_M";
			public const string VISA_ISN_LIST_M = "VISA_ISN_LIST_M";
			public const string FILE_M = "FILE_M";
			public const string PRUB_M = "PRUB_M";
			public const string ISN_NOMENKL_M = "ISN_NOMENKL_M";
			public const string AR_M = "AR_M";

			/// <summary>
			/// All ten rule codes as a read-only collection, in a fixed order.
			/// </summary>
			public static IEnumerable<string> All = new ReadOnlyCollection<string>(new[]
			{
				ANNOTAT_M, CONSISTS_M, PSND_M, SIGN_ISN_LIST_M, TERM_EXEC_M,
				VISA_ISN_LIST_M, FILE_M, PRUB_M, AR_M, ISN_NOMENKL_M
			});
		}
	}
}
