/*
 * Builds an exchange passport from document, project and resolution entities, then writes it to a
 * directory together with the attached file contents and their signatures. The constructor takes
 * the resource, document and task lists out of the passport object itself, so every entry appended
 * here lands in the object that Save serializes. Export calls fill the document and task lists,
 * reusing entries matched by LID so that shared links and parent tasks appear once.
 * ExportFileContents then writes each listed file and registers it as a resource, and Save writes
 * the passport under the name of resource UID 0. While a document or resolution is being exported,
 * _currentDocHlpr holds that document's rights helper and blocks a nested Export call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Linq.Expressions;
using System.Collections;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo96.Api.Entities.Helpers;
using Briraria.Delo96.Api.Security;
using Briraria.Delo.Common;
using Briraria.Delo.XSD;
using DeloView = Briraria.Delo.XSD;
using Task = Briraria.Delo.XSD.Task;

namespace Briraria.Delo96.Api
{
    /// <summary>
    /// Usual order is: construct, call Export for each object, then ExportFileContents, then Save.
    /// ExportFileContents reads only what Export has already put into the lists, and Save writes
    /// whatever the passport holds at that moment.
    /// </summary>
    public class ExportBuilder
    {
        /// <summary>
        /// The object passed to the constructor; Save serializes it as it is.
        /// </summary>
        private object _passport;
        /// <summary>
        /// Same list instance as the passport header's resource list. Entry UID 0 names the
        /// passport file, and CreateResource numbers new entries by the list count.
        /// </summary>
        private List<ResourceInfo> _resourceList;
        /// <summary>
        /// Same instance as the passport's document list. CreateDocument and CreateProject look
        /// entries up here by LID before creating them.
        /// </summary>
        private List<Document> _documentList;
        /// <summary>
        /// Same instance as the passport's task list. CreateTask looks tasks up here by LID before
        /// creating them.
        /// </summary>
        private List<Task> _taskList;
        private DELO_OWNER_Entity _deloOwner;
        private ORGANIZ_CL_Entity _ownerOrganiz;
        /// <summary>
        /// Rights helper of the document being exported. It is non-null only inside the document
        /// and resolution Export methods and the linked-document steps of CreateLink. CreateTask
        /// and CreateParent read it, so they work only when reached from those paths.
        /// </summary>
        private DOC_RC_Helper _currentDocHlpr;

        public DELO_OWNER_Entity DeloOwner
        {
            get { return _deloOwner; }
        }

        /// <summary>
        /// Used as the author of projects, and as the organization of departments while
        /// CheckLinkedOrganiz is false. It stays null when the owner record has no DUE_ORGANIZ, and
        /// contacts then fall back to the owner NAME.
        /// </summary>
        public ORGANIZ_CL_Entity OwnerOrganiz
        {
            get { return _ownerOrganiz; }
            set { _ownerOrganiz = value; }
        }

        /// <summary>
        /// Set to the current user on construction. Every rights check below is skipped when this
        /// is null, so assigning null exports all cards, files and tasks.
        /// </summary>
        public USER_CL_Entity AccessibleToWho { get; set; }

        /// <summary>
        /// When true, a department without its own contact is placed under the organization linked
        /// to it rather than under OwnerOrganiz.
        /// </summary>
        public bool CheckLinkedOrganiz { get; set; }

        /// <summary>
        /// Export format level, 1 from the two-argument constructor. Values of 2 or more add
        /// project control, approval UID, LID and parent contact, and uncategorized task files.
        /// </summary>
        private int _exportVersion { get; set; }
		
		
        /// <summary>
        /// Инициализация класса ExportBuilder
        /// </summary>
        /// <param name="passport">Паспорт документа. Должен реализовывать один из интерфейесов Document, Task, Report, Export, Import.</param>
        /// <param name="passportName">Имя файла для паспорта для выгружаемого документа.</param>
        private void InitExportBuilder(object passport, string passportName, int exporVersion)
        {
            // Loads the owner record. Its organization is taken only when DUE_ORGANIZ is filled;
            // otherwise _ownerOrganiz stays null.
            _deloOwner = new DELO_OWNER_Ref().Entity;
            if (!String.IsNullOrEmpty(_deloOwner.DUE_ORGANIZ))
            {
                _ownerOrganiz = _deloOwner.ORGANIZ_Ref.Entity;
            }
            _exportVersion = exporVersion;
            // Reset on every construction, so callers must switch it on through the property after
            // the constructor.
            CheckLinkedOrganiz = false;
            _passport = passport;
            // The three supported passport kinds have the same Header, DocumentList and TaskList
            // shape, so each branch copies the same three list references. Any other type throws
            // with its type name.
            ExportInfo exportInfo = passport as ExportInfo;
            if (exportInfo != null)
            {
                _resourceList = exportInfo.Header.ResourceList.Resource;
                _documentList = exportInfo.DocumentList.Document;
                _taskList = exportInfo.TaskList.Task;
            }
            else
            {
                ReportInfo reportInfo = passport as ReportInfo;
                if (reportInfo != null)
                {
                    _resourceList = reportInfo.Header.ResourceList.Resource;
                    _documentList = reportInfo.DocumentList.Document;
                    _taskList = reportInfo.TaskList.Task;
                }
                else
                {
                    DocumentInfo documentInfo = passport as DocumentInfo;
                    if (documentInfo != null)
                    {
                        _resourceList = documentInfo.Header.ResourceList.Resource;
                        _documentList = documentInfo.DocumentList.Document;
                        _taskList = documentInfo.TaskList.Task;
                    }
                    else
                    {
                        throw AppTrace.Err("Работа с паспортом такого типа не поддерживается. Type='{0}'", passport.GetType());
                    }
                }
            }

            // Resource UID 0 is reserved for the passport file itself. An existing entry is
            // renamed, otherwise one is added, so Save can find it.
            if (_resourceList.Exists(ri => ri.UID == 0)) _resourceList.Find(ri => ri.UID == 0).UniqueName = passportName;
            else _resourceList.Add(new ResourceInfo { UID = 0, UniqueName = passportName });

            // Rights checks default to the user of the current context.
            AccessibleToWho = UserContext.Current.USER_CL;
        }

        /// <summary>
        /// Инициализация класса ExportBuilder
        /// </summary>
        /// <param name="passport">Паспорт документа. Должен реализовывать один из интерфейесов Document, Task, Report, Export, Import.</param>
        /// <param name="passportName">Имя файла для паспорта для выгружаемого документа.</param>
        public ExportBuilder(object passport, string passportName)
        {
            // The two-argument form uses export version 1.
            InitExportBuilder(passport, passportName, 1);
        }

        public ExportBuilder(object passport, string passportName, int exporVersion)
        {
            InitExportBuilder(passport, passportName, exporVersion);
        }

        /// <summary>
        /// Выгружает документ вместе с задачами
        /// </summary>
        /// <param name="docRc">Документ</param>
        public void Export(DOC_RC_Entity docRc)
        {
            // Exports as the main document, so the full card and its tasks are included; the
            // returned ID is discarded.
            Export(docRc, true);
        }

        /// <summary>
        /// Выгружает документ вместе с задачами
        /// </summary>
        /// <param name="docRc">Документ</param>
        public string Export(DOC_RC_Entity docRc, bool isMainDocument)
        {
            // Guards against re-entry, because a second Export would overwrite the helper that the
            // rights checks and the resolution tree depend on.
            if (_currentDocHlpr != null) throw AppTrace.Err("Рекурсивная выгрузка объектов! Ошибка программиста.");
            _currentDocHlpr = new DOC_RC_Helper { DocRc = docRc, User = AccessibleToWho };
            try
            {
                Document doc = CreateDocument(docRc, isMainDocument);
                if (isMainDocument)
                {
                    // Tasks are added only for the main document. Every resolution the tree
                    // returns for ProjectAndSent with no filter is exported; CreateTask builds
                    // parents first and skips tasks already present.
                    foreach (var res in _currentDocHlpr.ResolutionTreeHelper.GetItems(ResolutionKind.ProjectAndSent, ResolutionFilter.None, null))
                    {
                        CreateTask(res, doc);
                    }
                }
                // DocumentID is the ISN_DOC string set by CreateDocument, or the one held by an
                // entry already found by LID.
                return doc.DocumentID;
            }
            finally
            {
                // Cleared even when the export throws, so the builder can be used for the next
                // object.
                _currentDocHlpr = null;
            }
        }

        /// <summary>
        /// Выгружает задачу
        /// </summary>
        /// <param name="res">Задача</param>
        public string Export(RESOLUTION_Entity res)
        {
            if (_currentDocHlpr != null) throw AppTrace.Err("Рекурсивная выгрузка объектов! Ошибка программиста.");
            // The helper is built for the resolution's own document, which the tree lookup and the
            // rights checks in CreateTask need.
            _currentDocHlpr = new DOC_RC_Helper { DocRc = res.DOC_Ref.Entity, User = AccessibleToWho };
            try
            {
                // The document is added only as a non-main entry, so the task's Parent.DocumentID
                // resolves inside the passport.
                var doc = CreateDocument(_currentDocHlpr.DocRc, false);
                // CreateTask returns an existing task with the same LID, so exporting one
                // resolution twice yields the same TaskID.
                return CreateTask(res, doc).TaskID;
            }
            finally
            {
                _currentDocHlpr = null;
            }
        }

        /// <summary>
        /// Выгружает проект вместе с задачами
        /// </summary>
        /// <param name="prj">Проект</param>
        public void Export(PRJ_RC_Entity prj)
        {
            // Exports as the main document with the full card; the returned ID is discarded.
            Export(prj, true);
        }

        /// <summary>
        /// Выгружает проект вместе с задачами
        /// </summary>
        /// <param name="prj">Проект</param>
        public string Export(PRJ_RC_Entity prj, bool isMainDocument)
        {
            // Only the current project version (CURRENT_FLAG 1) may be exported. No document
            // helper is made here, because project rights go through PRJ_RC_Security.
            if (prj.CURRENT_FLAG != 1) throw AppTrace.Err("Недопустимо выгружать данные проекта не последней версии.");
            return CreateProject(prj, isMainDocument).DocumentID;
        }

        /// <summary>
        /// Выгружает содержимое всех файлов в документе
        /// </summary>
        /// <param name="exportDir">Каталог для выгрузки файлов</param>
        public void ExportFileContents(string exportDir)
        {
            // Files of every entry in the document list are written, each as a new resource with
            // no contact prefix.
            IEnumerable<DeloFile> files = _documentList
                .SelectMany(d => d.File);

            foreach (DeloFile file in files)
            {
                CreateResource(exportDir, file, null);
            }

            // Approval files keep their approval's contact, so the resource name starts with that
            // person or organization.
            var approvalFiles = _documentList
                .SelectMany(d => d.Approval)
                .SelectMany(ap => ap.File, (ap, f) => new { ap, f });

            foreach (var fileApp in approvalFiles)
                CreateResource(exportDir, fileApp.f, fileApp.ap.Contact);

            // Task files are written without a contact prefix.
            IEnumerable<DeloFile> taskFiles =
                _taskList.SelectMany(t => t.File);

            foreach (DeloFile file in taskFiles)
            {
                CreateResource(exportDir, file, null);
            }

            // Executor files keep the executor's contact for the name prefix.
            var executorFiles = _taskList
                .SelectMany(t => t.Executor)
                .SelectMany(e => e.File, (e, f) => new { e, f });

            foreach (var fileExe in executorFiles)
                CreateResource(exportDir, fileExe.f, fileExe.e.Contact);
        }

        /// <summary>
        /// Сохраняет паспорт файла в заданный каталог
        /// </summary>
        /// <param name="exportDir">Каталог паспорта</param>
        public void Save(string exportDir)
        {
            // Name of resource UID 0 set in the constructor. Single throws if the list holds none
            // or several such entries.
            string passportFileName = _resourceList
                .Single(rs => rs.UID == 0).UniqueName;
            // Serializes the passport as it is now, so resources added afterwards are not written.
            // Call this after ExportFileContents.
            XmlSerializationHelper.SerializeToFile(_passport, Path.Combine(exportDir, passportFileName));
        }

        #region Create Document

        private Document CreateDocument(DOC_RC_Entity document, bool isMainDocument)
        {
            // Documents are keyed by ISN_DOC as a string, which also becomes DocumentID, so links
            // and tasks refer to the same value.
            string lid = document.ISN_DOC.ToString();
            Document doc = _documentList.FirstOrDefault(d => d.LID == lid);
            // An existing main entry is already complete, and an existing entry is enough for any
            // non-main request. Only a non-main entry requested as main falls through and is
            // filled in full. Example: document 5 is first added through a link as non-main, then
            // exported directly; the same object gets MainDocument true and all its fields.
            if (doc != null && doc.MainDocument) return doc;
            else if (doc != null && !isMainDocument) return doc;

            if (doc == null)
            {
                doc = new Document();
                doc.UID = TryGetUID(document.ISN_DOC, "DOC_RC");
                doc.LID = lid;
                doc.DocumentID = lid;
                // GetDocumentType throws for unsupported kinds here, before the entry is added to
                // the list.
                doc.Type = GetDocumentType(document.KIND_DOC);
                // Added before its fields are filled, so a link cycle that leads back to this
                // document finds the entry and returns instead of recursing.
                _documentList.Add(doc);
            }
            // Set before the rights check and before CreateLink runs, so a link back to this
            // document hits the early return above.
            doc.MainDocument = isMainDocument;

            // Without view rights the card is not filled any further. The entry still exists, so
            // links and tasks can point at its DocumentID.
            if (AccessibleToWho != null && !_currentDocHlpr.CanView()) return doc;

            doc.RegistrationInfo = CreateRegistrationInfo(document.FREE_NUM, document.DOC_DATE);
            doc.Author = CreateAuthor(document);
            doc.Group = CreateGroup(document);

            if (!isMainDocument) return doc; //дальше заполняем только маин документ

            doc.Access = CreateAccess(document);
            doc.Consists = document.CONSISTS;
            doc.Annotation = document.ANNOTAT;
            doc.Note = document.NOTE;
            // The collective flag is exported only for LET documents with ISCOLLECTIVE set; 1
            // gives true and any other value gives false.
            if (document.KIND_DOC == KIND_DOC.LET && document.ISCOLLECTIVE != null)
                doc.Collective = document.ISCOLLECTIVE.Value == 1;

            doc.Rubric = CreateRubric(document);

            // Files are filtered by per-file view rights of the current helper.
            doc.File = CreateFile(document);
            doc.Visa = CreateVisa(document);
            doc.Addressee = CreateAddressee(document);
            doc.Writer = CreateWriter(document);
            doc.AdditionalField = CreateAdditionalField(document);
            // CreateLink may add linked documents and projects to the document list while this
            // entry is still being filled.
            doc.Link = CreateLink(document);

            return doc;
        }

        /// <summary>
        /// Возвращает тип документа
        /// </summary>
        /// <param name="kind">Тип документа</param>
        /// <returns></returns>
        protected DocumentType GetDocumentType(KIND_DOC kind)
        {
            // INP and LET both map to Incoming and OUT maps to Outgoing. Any other kind throws
            // NotImplementedException.
            switch (kind)
            {
                case KIND_DOC.INP:
                case KIND_DOC.LET:
                    return DocumentType.Incoming;
                case KIND_DOC.OUT:
                    return DocumentType.Outgoing;
                default:
                    throw new NotImplementedException(string.Format("Тип документа не поддерживается: {0}.", kind));
            }
        }

        /// <summary>
        /// Создает информацию о регистрации
        /// </summary>
        /// <param name="num">Номер</param>
        /// <param name="date">Дата</param>
        /// <returns></returns>
        protected RegistrationInfo CreateRegistrationInfo(string num, DateTime? date)
        {
            // Returns null unless both number and date are present, so a card with a number but no
            // date exports no registration data.
            if (string.IsNullOrEmpty(num) || date == null) return null;
            return new RegistrationInfo { Number = num, Date = date.Value };
        }

        /// <summary>
        /// Создает коллекцию документ-авторов
        /// </summary>
        /// <param name="document">Документ</param>
        /// <returns></returns>
        protected List<DocumentAuthor> CreateAuthor(DOC_RC_Entity document)
        {
            // Author rules differ per kind. Unsupported kinds throw in the same way as
            // GetDocumentType.
            switch (document.KIND_DOC)
            {
                case KIND_DOC.INP:
                    return CreateAuthorInp(document);
                case KIND_DOC.LET:
                    return CreateAuthorLet(document);
                case KIND_DOC.OUT:
                    return CreateAuthorOut(document);
                default:
                    throw new NotImplementedException(string.Format("Тип документа не поддерживается: {0}.", document.KIND_DOC));
            }
        }

        
        protected List<DocumentAuthor> CreateAuthorOut(DOC_RC_Entity document)
        {
            // Signers come first, each registered under the document's FREE_NUM with the signing
            // date, or DOC_DATE when that is absent. Co-executors follow, with their own number
            // and date. Example: a signer without SIGN_DATE gives an author dated DOC_DATE.
            return document.DOC_SIGN_List.Select(ds => new DocumentAuthor { Contact = CreateContact(ds.PERSON_Ref), RegistrationInfo = CreateRegistrationInfo(document.FREE_NUM, ds.SIGN_DATE ?? document.DOC_DATE) })
                .Concat(
                    document.REF_SOISP_List.Select(rs =>
                        new DocumentAuthor
                        {
                            Contact = CreateContact(rs.ORGANIZ_Ref, rs.CONTACT_Ref, rs.SOISP_PERSON),
                            RegistrationInfo = CreateRegistrationInfo(rs.SOISP_NUM, rs.SOISP_DATE)
                        }))
                .ToList();
        }

        
        protected List<DocumentAuthor> CreateAuthorInp(DOC_RC_Entity document)
        {
            // Only correspondent rows with CORRESP_KIND 1 become authors. Each one uses the row's
            // own CORRESP_NUM and CORRESP_DATE.
            return document.REF_CORRESP_List
                    .Where(rc => rc.CORRESP_KIND == 1)
                    .Select(rc => new DocumentAuthor
                    {
                        Contact = CreateContact(rc.ORGANIZ_Ref, rc.CONTACT_Ref, rc.CORRESP_SIGN),
                        RegistrationInfo = CreateRegistrationInfo(rc.CORRESP_NUM, rc.CORRESP_DATE)
                    })
                    .ToList();
        }

        
        protected List<DocumentAuthor> CreateAuthorLet(DOC_RC_Entity document)
        {
            // Authors of LET documents are private persons only, with no Contact or
            // RegistrationInfo.
            return document.REF_LETTER_List
                    .Select(rl => new DocumentAuthor
                    {
                        PrivatePerson = CreatePrivatePerson(rl.CITIZEN_Ref.Entity)
                    })
                    .ToList();
        }

        /// <summary>
        /// Создает вид делопроизводства документа
        /// </summary>
        /// <param name="document">Документ</param>
        /// <returns></returns>
        protected Group CreateGroup(DOC_RC_Entity document)
        {
            Group gr = new Group();
            // LID is the DUE code itself, and the UID lookup uses the string overload of
            // TryGetUID.
            gr.UID = TryGetUID(document.DUE_DOCGROUP, "DOCGROUP_CL");
            gr.LID = document.DUE_DOCGROUP;
            gr.Name = document.DOCGROUP_Ref.Entity.CLASSIF_NAME;
            return gr;
        }

        private Access CreateAccess(DOC_RC_Entity document)
        {
            Access ac = new Access();
            ac.UID = TryGetUID(document.SECURLEVEL, "SECURITY_CL");
            ac.LID = document.SECURLEVEL.ToString();
            ac.Name = document.SECURITY_CL_Ref.Entity.CLASSIF_NAME;
            return ac;
        }

        private List<Rubric> CreateRubric(DOC_RC_Entity document)
        {
            // One rubric per REF_RUBRIC row, in row order.
            return document.REF_RUBRIC_List.Select(rr =>
            {
                Rubric ru = new Rubric();
                ru.UID = TryGetUID(rr.DUE_RUBRIC, "RUBRIC_CL");
                ru.LID = rr.DUE_RUBRIC.ToString();
                ru.Name = rr.RUBRIC_Ref.Entity.CLASSIF_NAME;
                return ru;
            }).ToList();
        }

        private List<DeloFile> CreateFile(DOC_RC_Entity document)
        {
            var resultList = new List<DeloFile>();
            foreach (REF_FILE_Entity file in document.REF_FILE_List)
            {
                // With a user set, files that user may not view are left out entirely. With no
                // user, all files are kept.
                if (AccessibleToWho != null && !_currentDocHlpr.CanViewFile((REF_FILE_Ref)file.Ref)) continue;
                resultList.Add(CreateFile(file));
            }
            return resultList;
        }

        private List<Visa> CreateVisa(DOC_RC_Entity document)
        {
            List<Visa> visas = new List<Visa>();
            // Visas exist only for OUT documents; other kinds get an empty list, not null.
            if (document.KIND_DOC != KIND_DOC.OUT) return visas;
            visas.AddRange(document.REF_VISA_List.Select(rv => new Visa { Contact = CreateContact(rv.PERSON_Ref), SignDate = rv.VISA_DATE, VisaInfo = rv.NOTE }));
            return visas;
        }

        private List<Addressee> CreateAddressee(DOC_RC_Entity document)
        {
            List<Addressee> result = new List<Addressee>();
            // One send row can yield up to three addressees: the organization with its contact and
            // SEND_PERSON, the department, and the citizen. Each is checked on its own.
            document.REF_SEND_List.ForEach(rs =>
            {
                if (!string.IsNullOrEmpty(rs.DUE_ORGANIZ))
                {
                    result.Add(new Addressee { Contact = CreateContact(rs.ORGANIZ_Ref, rs.CONTACT_Ref, rs.SEND_PERSON) });
                }
                if (!string.IsNullOrEmpty(rs.DUE_DEP))
                    result.Add(new Addressee { Contact = CreateContact(rs.DEP_Ref) });
                if (rs.ISN_CITIZEN != null)
                    result.Add(new Addressee { PrivatePerson = CreatePrivatePerson(rs.CITIZEN_Ref.Entity) });
            });
            return result;
        }

        private List<Writer> CreateWriter(DOC_RC_Entity document)
        {
            List<Writer> result = new List<Writer>();
            // Writers are exported only for OUT documents. The Count test just returns the empty
            // list early.
            if (document.KIND_DOC != KIND_DOC.OUT || document.DOC_EXE_List.Count == 0) return result;
            foreach (DOC_EXE_Entity de in document.DOC_EXE_List)
                result.Add(new Writer { Contact = CreateContact(de.PERSON_Ref) });

            return result;
        }

        private List<AdditionalField> CreateAdditionalField(DOC_RC_Entity document)
        {
            List<AdditionalField> result = new List<AdditionalField>();
            // Values come from the first row of AR_RC_VALUE_List. The descriptors of the document
            // group give display name, type and column key.
            AR_RC_VALUE_Entity arRcValueRow = document.AR_RC_VALUE_List.First();
            // The column key is API_NAME upper-cased, and fields with a null value are dropped.
            // The type is converted before that filter, so an unknown AR_TYPE throws even for an
            // empty field.
            result.AddRange(from ARDescript in ClassifHelper.GetARDescriptList(document.DOCGROUP_Ref)
                            select new AdditionalField
                            {
                                Name = ARDescript.UI_NAME,
                                Type = GetAdditionalFieldType(ARDescript.AR_TYPE),
                                Value = arRcValueRow[ARDescript.API_NAME.ToUpper()]
                            } into af where af.Value != null select af);
            return result;
        }

        private AdditionalFieldType GetAdditionalFieldType(string value)
        {
            // Matching ignores case and treats null as empty, so 'Date', 'DATE' and 'date' all
            // give Date. Anything else throws.
            switch ((value ?? string.Empty).ToLower())
            {
                case "text": return AdditionalFieldType.Text;
                case "date": return AdditionalFieldType.Date;
                case "decimal": return AdditionalFieldType.Decimal;
                case "flag": return AdditionalFieldType.Flag;
                default:
                    throw AppTrace.Err("Неизвестный тип реквизита: Type = {0}.", value);
            }
        }

        private List<DeloView.Link> CreateLink(DOC_RC_Entity document)
        {
            List<DeloView.Link> result = new List<DeloView.Link>();
            
            foreach (REF_LINK_Entity refLinkRow in document.REF_LINK_List)
            {
                // DocumentID is ISN_LINKED_DOC as a string. The link type takes its UID, LID and
                // name from the link classifier entry.
                result.Add(new DeloView.Link()
                {
                    LID = refLinkRow.ISN_REF_LINK.ToString(),
                    DocumentID = refLinkRow.ISN_LINKED_DOC.ToString(),
                    Description = refLinkRow.LINKED_NUM,
                    URLString = refLinkRow.URL_STR,
                    LinkType = new DeloView.LinkType()
                    {
                        UID = TryGetUID(refLinkRow.ISN_CLLINK, "LINK_CL"),
                        LID = refLinkRow.ISN_CLLINK.ToString(),
                        Name = refLinkRow.CLLINK_Ref.Entity.CLASSIF_NAME
                    }
                });
                
                // Every linked document or project is also added to the passport as a non-main
                // entry so the link's DocumentID can be resolved within the file. A linked
                // document is checked with its own helper; the main one's is put back afterwards.
                EntityBaseRef refEntity = refLinkRow.LINKED_Ref;
                if (refEntity is DOC_RC_Ref)
                {
                    var mainHlpr = _currentDocHlpr;
                    _currentDocHlpr = new DOC_RC_Helper { DocRc = refLinkRow.LINKED_DOC_Ref.Entity, User = AccessibleToWho };
                    CreateDocument(refLinkRow.LINKED_DOC_Ref.Entity, false);
                    _currentDocHlpr = mainHlpr;
                }
                else if (refEntity is PRJ_RC_Ref)
                {
                    // Linked projects need no document helper, since CreateProject checks rights
                    // with PRJ_RC_Security.
                    CreateProject(refLinkRow.LINKED_PRJ_Ref.Entity, false);
                }
            }

            return result;
        }

        #endregion

        #region Create Project
        private Document CreateProject(PRJ_RC_Entity project, bool isMainDocument)
        {
            // Projects share the document list and its LID lookup with documents, keyed by
            // ISN_PRJ. The same early-return rules as in CreateDocument apply.
            string lid = project.ISN_PRJ.ToString();
            Document doc = _documentList.FirstOrDefault(d => d.LID == lid);
            if (doc != null && doc.MainDocument) return doc;
            else if (doc != null && !isMainDocument) return doc;

            if (doc == null)
            {
                doc = new Document();
                // UID identifies the project batch (ISN_PRJ_BATCH), while VersionUID identifies
                // this version (ISN_PRJ).
                doc.UID = TryGetUID(project.ISN_PRJ_BATCH, "PRJ_RC.PRJ_BATCH");
                doc.VersionUID = TryGetUID(project.ISN_PRJ, "PRJ_RC");
                doc.LID = lid;
                doc.DocumentID = lid;
                doc.Type = DocumentType.Project;
                // PRJ_STAGE is cast straight to the Status enum, so stages map by numeric value.
                doc.Status = (Status?) project.PRJ_STAGE;
                doc.Version = project.PRJ_VERSION;
                _documentList.Add(doc);
            }
            doc.MainDocument = isMainDocument;

            // Project rights come from PRJ_RC_Security.CanRead instead of the document helper.
            // Without read rights the entry is left unfilled.
            if (AccessibleToWho != null && !new PRJ_RC_Security(project, AccessibleToWho).CanRead()) return doc;

            doc.RegistrationInfo = CreateRegistrationInfo(project.FREE_NUM, project.PRJ_DATE);
            doc.Author = CreateAuthor(project);

            // Unlike documents, a non-main project gets no Group; only registration and author are
            // filled.
            if (!isMainDocument)
            {
                return doc;
            }

            doc.Group = CreateGroup(project);
            doc.Access = CreateAccess(project);
            doc.Consists = project.CONSISTS;
            doc.Annotation = project.ANNOTAT;
            doc.Note = project.NOTE;


            doc.Rubric = CreateRubric(project);

            doc.File = CreateFile(project);
            doc.Approval = CreateApproval(project);
            doc.Addressee = CreateAddressee(project);
            doc.Writer = CreateWriter(project);
            doc.AdditionalField = CreateAdditionalField(project);
            doc.Link = CreateLink(project);
            // Project control is exported only from version 2.
            if (_exportVersion >= 2) doc.Control = CreateControl(project);

            return doc;
        }

        /// <summary>
        /// Создает коллекцию документ-авторов
        /// </summary>
        /// <param name="project">Проект</param>
        /// <returns></returns>
        protected List<DocumentAuthor> CreateAuthor(PRJ_RC_Entity project)
        {
            // A project always has exactly one author: the owner organization with its
            // SpecContact, registered with FREE_NUM and PRJ_DATE. When OwnerOrganiz is null,
            // CreateContact falls back to an organization carrying only the owner NAME.
            return new List<DocumentAuthor>
            {
                new DocumentAuthor
                {
                    Contact = CreateContact(null, _ownerOrganiz, _ownerOrganiz == null ? null : _ownerOrganiz.SpecContact),
                    RegistrationInfo = CreateRegistrationInfo(project.FREE_NUM, project.PRJ_DATE)
                }
            };
        }

        /// <summary>
        /// Создает вид делопроизводства документа
        /// </summary>
        /// <param name="project">Проект</param>
        /// <returns></returns>
        protected Group CreateGroup(PRJ_RC_Entity project)
        {
            Group gr = new Group();
            gr.UID = TryGetUID(project.DUE_DOCGROUP, "DOCGROUP_CL");
            gr.LID = project.DUE_DOCGROUP;
            gr.Name = project.DOCGROUP_Ref.Entity.CLASSIF_NAME;
            return gr;
        }

        private Access CreateAccess(PRJ_RC_Entity project)
        {
            Access ac = new Access();
            ac.UID = TryGetUID(project.SECURLEVEL, "SECURITY_CL");
            ac.LID = project.SECURLEVEL.ToString();
            ac.Name = project.SECURITY_CL_Ref.Entity.CLASSIF_NAME;
            return ac;
        }

        private List<Rubric> CreateRubric(PRJ_RC_Entity project)
        {
            return project.PRJ_REF_RUBRIC_List.Select(rr =>
            {
                Rubric ru = new Rubric();
                ru.UID = TryGetUID(rr.DUE_RUBRIC, "RUBRIC_CL");
                ru.LID = rr.DUE_RUBRIC.ToString();
                ru.Name = rr.RUBRIC_Ref.Entity.CLASSIF_NAME;
                return ru;
            }).ToList();
        }

        private List<DeloFile> CreateFile(PRJ_RC_Entity project)
        {
            List<DeloFile> result = new List<DeloFile>();
            // Only files with an empty CATEGORY belong to the project card. Files whose CATEGORY
            // holds an approver's DUE_PERSON go to that approval in CreateApproval.
            foreach (REF_FILE_Entity file in project.REF_FILE_List.Where(rf => string.IsNullOrEmpty(rf.CATEGORY)))
                result.Add(CreateFile(file));
            return result;
        }

        public List<Approval> CreateApproval(PRJ_RC_Entity project)
        {
            return project.PRJ_VISA_SIGN_List.Select(vs =>
            {
                Approval app = new Approval();
                // KIND is cast to ApprovalKind by numeric value.
                app.Kind = (ApprovalKind)vs.KIND;
                app.Contact = CreateContact(vs.PERSON_Ref);
                app.SignDate = vs.REP_DATE;
                // For KIND 2 with a REP_DATE this is the visa type name, and for KIND 1 the sign
                // type label; otherwise it is null. Example: KIND 1 with SIGN_TYPE 3 gives null,
                // and KIND 2 without REP_DATE also gives null.
                app.MainInfo = vs.KIND == 2 && vs.REP_DATE != null ? vs.VISA_TYPE_Ref.Entity.CLASSIF_NAME : (vs.KIND == 1 ? GetSignTypeName(vs.SIGN_TYPE) : null);
                app.AddInfo = vs.REP_TEXT;
                app.File = project.REF_FILE_List.Where(rf => rf.CATEGORY == vs.DUE_PERSON).Select(rf => CreateFile(rf)).ToList();
                // Version 2 adds the approval's own identifiers and its parent person.
                if (_exportVersion >= 2)
                {
                    app.UID = TryGetUID(vs.ISN_PRJ_VISA_SIGN, "PRJ_VISA_SIGN");
                    app.LID = vs.ISN_PRJ_VISA_SIGN.ToString();
                    app.ParentContact = CreateContact(vs.PERSON_PARENT_Ref);
                }
                return app;
            }).ToList();
        }

        private string GetSignTypeName(int? type)
        {
            if (!type.HasValue) return null;
            // Only sign types 1 and 2 have a label; null or any other value gives null.
            switch (type.Value)
            {
                case 1: return "Утверждаю";
                case 2: return "Не утверждаю";
            }
            return null;
        }

        private List<Addressee> CreateAddressee(PRJ_RC_Entity project)
        {
            List<Addressee> result = new List<Addressee>();
            // Same three independent checks as for documents, applied to PRJ_REF_SEND rows.
            project.PRJ_REF_SEND_List.ForEach(rs =>
            {
                if (!string.IsNullOrEmpty(rs.DUE_ORGANIZ))
                {
                    result.Add(new Addressee { Contact = CreateContact(rs.ORGANIZ_Ref, rs.CONTACT_Ref, rs.SEND_PERSON) });
                }
                if (!string.IsNullOrEmpty(rs.DUE_DEP))
                    result.Add(new Addressee { Contact = CreateContact(rs.DEP_Ref) });

                if (rs.ISN_CITIZEN != null)
                    result.Add(new Addressee { PrivatePerson = CreatePrivatePerson(rs.CITIZEN_Ref.Entity) });
            });
            return result;
        }

        public List<Writer> CreateWriter(PRJ_RC_Entity project)
        {
            // Unlike documents, project writers are taken for every project whatever its kind,
            // each with its ADDINFO.
            IEnumerable<PRJ_EXEC_Entity> writerListData = project.PRJ_EXEC_List.AsEnumerable();

            var result = (from executor in writerListData
                          select new Writer
                          {
                              Contact = CreateContact(executor.PERSON_Ref),
                              AddInfo = executor.ADDINFO
                          }).ToList();
            return result;
        }

        private List<AdditionalField> CreateAdditionalField(PRJ_RC_Entity project)
        {
            List<AdditionalField> result = new List<AdditionalField>();
            // As for documents, values come from the first row and are keyed by the upper-cased
            // API_NAME of each group descriptor. Null values are dropped, and unknown types throw.
            AR_PRJ_VALUE_Entity arRcValueRow = project.AR_PRJ_VALUE_List.First();
            result.AddRange(from ARDescript in ClassifHelper.GetARDescriptList(project.DOCGROUP_Ref)
                            select new AdditionalField
                            {
                                Name = ARDescript.UI_NAME,
                                Type = GetAdditionalFieldType(ARDescript.AR_TYPE),
                                Value = arRcValueRow[ARDescript.API_NAME.ToUpper()]
                            } into af where af.Value != null select af);
            return result;
        }

        private List<DeloView.Link> CreateLink(PRJ_RC_Entity project)
        {
            List<DeloView.Link> result = new List<DeloView.Link>();

            foreach (REF_LINK_Entity refLinkRow in project.REF_LINK_List)
            {
                result.Add(new DeloView.Link()
                {
                    LID = refLinkRow.ISN_REF_LINK.ToString(),
                    DocumentID = refLinkRow.ISN_LINKED_DOC.ToString(),
                    Description = refLinkRow.LINKED_NUM,
                    URLString = refLinkRow.URL_STR,
                    LinkType = new DeloView.LinkType()
                    {
                        UID = TryGetUID(refLinkRow.ISN_CLLINK, "LINK_CL"),
                        LID = refLinkRow.ISN_CLLINK.ToString(),
                        Name = refLinkRow.CLLINK_Ref.Entity.CLASSIF_NAME
                    }
                });

                EntityBaseRef refEntity = refLinkRow.LINKED_Ref;
                if (refEntity is DOC_RC_Ref)
                {
                    // A linked document needs its own helper for rights checks; it is reset
                    // afterwards so that a later export in the same run may start.
                    _currentDocHlpr = new DOC_RC_Helper { DocRc = refLinkRow.LINKED_DOC_Ref.Entity, User = AccessibleToWho };
                    CreateDocument(refLinkRow.LINKED_DOC_Ref.Entity, false);
                    _currentDocHlpr = null;
                }
                else if (refEntity is PRJ_RC_Ref)
                {
                    CreateProject(refLinkRow.LINKED_PRJ_Ref.Entity, false);
                }
            }

            return result;
        }
        #endregion

        #region Create Resolution

        /// <summary>
        /// Создает задачу
        /// </summary>
        /// <param name="res">Задача</param>
        /// <param name="doc">Документ для которого создается задача</param>
        /// <returns></returns>
        protected Task CreateTask(RESOLUTION_Entity res, Document doc)
        {
            // Tasks are keyed by ISN_RESOLUTION as a string, used for TaskID, LID and the lookup
            // alike. An existing task is returned untouched.
            Task task = _taskList.FirstOrDefault(t => t.LID == res.ISN_RESOLUTION.ToString());
            if (task != null) return task;

            task = new Task();
            task.TaskID = res.ISN_RESOLUTION.ToString();
            task.UID = TryGetUID(res.ISN_RESOLUTION, "RESOLUTION");
            task.LID = res.ISN_RESOLUTION.ToString();
            // Added to the list before CreateParent runs, so building the parent chain cannot
            // create this task a second time.
            _taskList.Add(task);
            // Parent is set before the rights check, so even a hidden task keeps its place in the
            // tree.
            task.Parent = CreateParent(res, doc);

            bool canView = true;
            // Rights are checked through a resolution helper made by the current document helper.
            // With no user, every task is visible.
            if (AccessibleToWho != null)
            {
                var res_hlpr = _currentDocHlpr.CreateResolutionHelper(res);
                canView = res_hlpr.CanView();
            }
            // A hidden task keeps only TaskID, UID, LID and Parent.
            if (!canView) return task;

            task.Type = (TaskType?)res.KIND_RESOLUTION;
            task.IsProject = res.IsResProject;
            // An author is set only when KIND_RESOLUTION is 1.
            task.Author = res.KIND_RESOLUTION == 1 ? CreateAuthor(res) : null;
            task.Text = res.RESOLUTION_TEXT;

            // Files marked IsResHardCopy are always included, and from version 2 uncategorized
            // files are appended. Files whose CATEGORY is a reply ISN go to that executor instead.
            task.File = res.REF_FILE_List.Where(rf => rf.IsResHardCopy).Select(rf => CreateFile(rf)).ToList();
            if (_exportVersion >= 2) task.File.AddRange(res.REF_FILE_List.Where(rf => String.IsNullOrEmpty(rf.CATEGORY)).Select(rf => CreateFile(rf)).ToList());
            task.Executor = CreateExecutor(res);
            task.Control = CreateControl(res);

            task.Category = CreateCategory(res);
            // Privacy is true only when CONFIDENTIONAL equals 1.
            task.Privacy = res.CONFIDENTIONAL == 1;
            if (res.IsItem) task.Number = res.ITEM_NUMBER;
            task.Note = res.NOTE;

            return task;
        }

        /// <summary>
        /// Создает автора задачи
        /// </summary>
        /// <param name="resolution">Резолюция</param>
        /// <returns></returns>
        protected ResolutionAuthor CreateAuthor(RESOLUTION_Entity resolution)
        {
            return new ResolutionAuthor { Contact = CreateContact(resolution.AUTHOR_Ref), SignDate = resolution.RESOLUTION_DATE };
        }

        
        /// <summary>
        /// One executor per REPLY row, with MAIN_FLAG 1 marking the responsible one. Example: reply
        /// 77 gets LID "77" and every resolution file whose CATEGORY is "77".
        /// </summary>
        protected List<Executor> CreateExecutor(RESOLUTION_Entity resolution)
        {
            List<Executor> result = new List<Executor>();
            resolution.REPLY_List.ForEach(reply =>
            {
                Executor executor;

                executor = new Executor { UID = TryGetUID(reply.ISN_REPLY, "REPLY"), LID = reply.ISN_REPLY.ToString(),
                    Contact = CreateContact(reply.PERSON_Ref), Responsible = reply.MAIN_FLAG == 1};
                
                // Status is added only when the reply has a status reference.
                if (reply.ISN_STATUS_REPLY != null)
                {
                    executor.Status = new ExecutionStatus { UID = TryGetUID(reply.ISN_STATUS_REPLY, "STATUS_REPLY_CL"), 
                        LID = reply.ISN_STATUS_REPLY.ToString(), Text = reply.STATUS_REPLY_Ref.Entity.CLASSIF_NAME };
                }
                executor.Text = reply.REPLY_TEXT;
                executor.Date = reply.REPLY_DATE;
               executor.File = resolution.REF_FILE_List.Where(rf => rf.CATEGORY == reply.ISN_REPLY.ToString()).Select(rf => CreateFile(rf)).ToList();

                result.Add(executor);
            });
            return result;
        }

        /// <summary>
        /// Создает контроль для задачи
        /// </summary>
        /// <param name="resolution">Резолюция</param>
        /// <returns></returns>
        protected Control CreateControl(RESOLUTION_Entity resolution)
        {
            // The controller contact is set only when DUE_CONTROLLER is filled. A null
            // CONTROL_STATE is exported as 0 cast to ControlState.
            Control con = new Control
                       {
                           Contact = !string.IsNullOrEmpty(resolution.DUE_CONTROLLER) ? CreateContact(resolution.CONTROLLER_Ref) : null,
                           Deadline = resolution.PLAN_DATE,
                           State = (ControlState?)(resolution.CONTROL_STATE ?? 0)
                       };
            con.Summary = resolution.SUMMARY;
            con.FactDate = resolution.FACT_DATE;
            con.Resume = resolution.RESUME;

            return con;
        }

        protected DocumentControl CreateControl(PRJ_RC_Entity project)
        {
            // Projects always report NotControlled, with PLAN_DATE as the deadline.
            return new DocumentControl { State = ControlState.NotControlled, Deadline = project.PLAN_DATE };
        }

        /// <summary>
        /// Создает категорию задачи
        /// </summary>
        /// <param name="resolution">Резолюция</param>
        /// <returns></returns>
        protected Category CreateCategory(RESOLUTION_Entity resolution)
        {
            // Null when the resolution has no category.
            return resolution.ISN_CATEGORY == null ? null :
                new Category { UID = TryGetUID(resolution.ISN_CATEGORY, "RESOLUTION_CATEGORY_CL"),
                               LID = resolution.ISN_CATEGORY.ToString(), Text = resolution.CATEGORY_Ref.Entity.CLASSIF_NAME };
        }

        /// <summary>
        /// Создает родительскую задачу
        /// </summary>
        /// <param name="resolution">Резолюция</param>
        /// <param name="doc">Документ для которого выгружается резолюция</param>
        /// <returns></returns>
        protected Parent CreateParent(RESOLUTION_Entity resolution, Document doc)
        {
            // Parent.DocumentID is always the exported document. TaskID is filled only when the
            // resolution has a parent.
            Parent parent = new Parent { DocumentID = doc.DocumentID };
            if (resolution.ISN_PARENT_RESOLUTION.HasValue)
            {
                // The parent comes from the current helper's resolution tree and goes through
                // CreateTask, so ancestors are exported up to the root. Each is created once,
                // because CreateTask returns existing tasks by LID.
                Task par = CreateTask(_currentDocHlpr.ResolutionTreeHelper.GetResolution(resolution.PARENT_RESOLUTION_Ref), doc);
                parent.TaskID = par.TaskID;
            }
            return parent;
        }

        #endregion

        #region Create Classif
        /// <summary>
        /// Создает объект Классификатора по заданной ссылке
        /// </summary>
        /// <typeparam name="T">Тип объекта</typeparam>
        /// <param name="refa">Ссылка</param>
        /// <returns></returns>
        public T Classif<T>(EntityBaseRef refa) where T : DeloEntity, new()
        {
            // A null reference gives default(T), which is null for these entity classes.
            if (refa == null) return default(T);
            var entity = EntityHelper.Load<ClassifEntity>(refa);

            T obj = new T();
            // LID is ISN_LCLASSIF. The UID lookup uses the name EntitiesFactory reports for the
            // loaded entity as the object name.
            obj.LID = entity.ISN_LCLASSIF.ToString();
            obj.UID = TryGetUID(entity.ISN_LCLASSIF, EntitiesFactory.GetEntityName(entity));

            // The classifier name is written through reflection to a property named Name, or Text
            // when there is no Name. Types with neither get no name.
            var nameProperty = (obj.GetType().GetProperty("Name") ?? obj.GetType().GetProperty("Text"));
            if (nameProperty != null)
                nameProperty.SetValue(obj, entity.CLASSIF_NAME, null);
            return obj;
        }

        /// <summary>
        /// Создает контактные данные для организации и подразделения
        /// </summary>
        /// <param name="department">Подразделение, может быть равно null</param>
        /// <param name="organization">Организация, может быть равно null</param>
        /// <param name="contact">Контактные данные, может быть равно null</param>
        /// <returns></returns>
        public Contact CreateContact(DEPARTMENT_Entity department, ORGANIZ_CL_Entity organization, CONTACT_Entity contact)
        {
            // Without an organization, only a ShortName from the owner record is set and Address
            // is null. With one, its identifiers, names, INN, OKPO and at most one address are
            // copied.
            Contact cont = new Contact
            {
                Organization = organization == null ? new Organization {ShortName = _deloOwner.NAME} : new Organization
                {
                    UID = TryGetUID(organization.DUE, "ORGANIZ_CL"),
                    LID = organization.DUE,
                    ShortName = organization.CLASSIF_NAME,
                    FullName = organization.FULLNAME,
                    INN = organization.INN,
                    OKPO = organization.OKPO,
                },
                Address = organization == null ? null : new List<Address>(CreateAddress(organization.ZIPCODE, organization.DUE_REGION, organization.CITY, organization.ADDRESS))
            };
            if (department != null)
            {
                var departmentOrPerson = department;
                // A department entry with IS_NODE 1 is treated as a person. Department becomes its
                // parent entry, and OfficialPerson is built from the entry itself.
                if (departmentOrPerson.IS_NODE == 1)
                    department = ((DEPARTMENT_Ref)departmentOrPerson.ParentRef).Entity;


                cont.Department = new Department
                {
                    UID = TryGetUID(department.DUE, "DEPARTMENT"),
                    LID = department.DUE,
                    Name = department.CLASSIF_NAME,
                    Index = department.DEPARTMENT_INDEX,
                };
                cont.OfficialPerson = departmentOrPerson.IS_NODE != 1 ? null : new OfficialPerson
                {
                    UID = TryGetUID(departmentOrPerson.DUE, "DEPARTMENT"),
                    LID = departmentOrPerson.DUE,
                    FIO = departmentOrPerson.SURNAME,
                    Post = departmentOrPerson.DUTY,
                    Index = departmentOrPerson.DEPARTMENT_INDEX,
                };
                // E-mail comes from the person entry when IS_NODE is 1, otherwise from the
                // department.
                cont.Econtact = new List<Econtact>(CreateEcontact("e", departmentOrPerson.IS_NODE == 1 ? departmentOrPerson.E_MAIL : department.E_MAIL));
            }

            // The contact's e-mail list replaces any department e-mail set above, and becomes
            // empty when the contact has no e-mail.
            if (contact != null)
            {
                cont.Econtact = new List<Econtact>(CreateEcontact("e", contact.E_MAIL));
                // An ORDERNUM 0 contact contributes only its e-mail. A positive ORDERNUM also adds
                // department and person data from the contact row.
                if (contact.ORDERNUM > 0)
                {
                    string uid = TryGetUID(contact.ISN_CONTACT, "CONTACT");
                    string lid = contact.ISN_CONTACT.ToString();
                    if (!string.IsNullOrEmpty(contact.DEPARTMENT))
                    {
                        cont.Department = new Department { Name = contact.DEPARTMENT };
                        // The contact's ids go to the department only when it names no person and
                        // no duty; otherwise they go to OfficialPerson. Example: DEPARTMENT set,
                        // SURNAME and DUTY empty gives a department with the contact's UID and LID
                        // and no person.
                        if ((string.IsNullOrEmpty(contact.SURNAME) && string.IsNullOrEmpty(contact.DUTY)))
                        {
                            cont.Department.UID = uid;
                            cont.Department.LID = lid;
                        }
                    }

                    if (!string.IsNullOrEmpty(contact.SURNAME) || !string.IsNullOrEmpty(contact.DUTY))
                    {
                        cont.OfficialPerson = new OfficialPerson
                        {
                            UID = uid,
                            LID = lid,
                            FIO = contact.SURNAME,
                            Post = contact.DUTY,
                        };
                    }
                }
            }

            return cont;
        }
        /// <summary>
        /// Создает контакт по указанным ссылкам
        /// </summary>
        /// <param name="organizationRef">Ссылка на запись в классификаторе организаций</param>
        /// <param name="contactRef">Ссылка на запись контактных данных</param>
        /// <param name="officialFio">ФИО сотрудника</param>
        /// <returns></returns>
        public Contact CreateContact(ORGANIZ_CL_Ref organizationRef, CONTACT_Ref contactRef, string officialFio)
        {
            // Without a contact reference the organization's SpecContact is used. Otherwise the
            // one matching entry of CONTACT_List is taken, and Single throws if none or several
            // match.
            ORGANIZ_CL_Entity organization = organizationRef.Entity;
            CONTACT_Entity contact = contactRef == null ? organization.SpecContact : organization.CONTACT_List.Single(c => contactRef.SameAs(c));
            Contact cont = CreateContact(null, organization, contact);

            // For an ORDERNUM 0 contact, which adds no person of its own, a given name string
            // becomes the official person.
            if (contact.ORDERNUM == 0 && !String.IsNullOrEmpty(officialFio)) cont.OfficialPerson = new OfficialPerson { FIO = officialFio };
            return cont;
        }

        /// <summary>
        /// Создает контакт по указанным ссылкам
        /// </summary>
        /// <param name="departmentRef">Ссылка на запись в справочнике подразделений</param>
        /// <returns></returns>
        public Contact CreateContact(DEPARTMENT_Ref departmentRef)
        {
            // A null reference gives a null contact.
            if (departmentRef == null) return null;
            DEPARTMENT_Entity department = departmentRef.Entity;
            // A department linked to a contact is exported as that organization contact instead.
            if (department.ISN_CONTACT != null)
            {
                return CreateContact(department.ORGANIZ_Ref, department.CONTACT_Ref, null);
            }

            // With CheckLinkedOrganiz the organization linked to the department is used, which may
            // be null; otherwise the owner organization is used. A null organization falls back to
            // the owner NAME in CreateContact.
            ORGANIZ_CL_Entity organiz = CheckLinkedOrganiz ?
                ClassifHelper.GetOrganizationLinkFromDepartment(departmentRef.DUE)?.Entity :
                _ownerOrganiz;

            return CreateContact(department, organiz, null);
        }


        /// <summary>
        /// Создает данные для создания объекта частное лицо по заданной ссылке
        /// </summary>
        /// <param name="citizen">Сущность гражданин/частное лицо</param>
        /// <returns></returns>
        public PrivatePerson CreatePrivatePerson(CITIZEN_Entity citizen)
        {
            // Address and e-mail lists hold zero or one entry each, as produced by CreateAddress
            // and CreateEcontact.
            PrivatePerson pp = new PrivatePerson
            {
                UID = TryGetUID(citizen.ISN_CITIZEN, "CITIZEN"),
                LID = citizen.ISN_CITIZEN.ToString(),
                FIO = citizen.CLASSIF_NAME,
                Sex = GetCitizenSex(citizen.SEX),
                INN = citizen.INN,
                Passport = CreatePassport(citizen.SERIES, citizen.N_PASPORT, citizen.GIVEN),
                Address = new List<Address>(CreateAddress(citizen.ZIPCODE, citizen.DUE_REGION, citizen.CITIZEN_CITY, citizen.CITIZEN_ADDR)),
                Econtact = new List<Econtact>(CreateEcontact("e", citizen.E_MAIL)),
                SNILS = citizen.SNILS
            };

            return pp;
        }

        /// <summary>
        /// Создает данные паспорта
        /// </summary>
        /// <param name="series">Серия</param>
        /// <param name="number">Номер</param>
        /// <param name="givenBy">Кем выдан</param>
        /// <returns></returns>
        private Passport CreatePassport(string series, string number, string givenBy)
        {
            // A passport is created only when both series and number are present.
            if (string.IsNullOrEmpty(series) || string.IsNullOrEmpty(number)) return null;
            return new Passport { Series = series, Number = number, GivenBy = givenBy };
        }

        private Sex? GetCitizenSex(int? sex)
        {
            // 0 maps to Male and 1 to Female; null or any other value gives null.
            if (sex == 0) return Sex.Male;
            if (sex == 1) return Sex.Female;
            return null;
        }

        private IEnumerable<Address> CreateAddress(string zipcode, string dueRegion, string city, string addr)
        {
            // Null parts concatenate as empty strings, so the address is skipped only when all
            // four are null or empty. Being an iterator, this runs when the caller's List
            // constructor enumerates it.
            if (String.IsNullOrEmpty(zipcode + dueRegion + city + addr)) yield break;
            // The region name is loaded from the region classifier only when dueRegion is given.
            Address adr = new Address
            {
                ZipCode = zipcode,
                Region = string.IsNullOrEmpty(dueRegion) ? null : new Region {UID = TryGetUID(dueRegion, "REGION_CL"), LID = dueRegion, Name = new REGION_CL_Ref(dueRegion).Entity.CLASSIF_NAME},
                Settlement = city,
                Text = addr
            };
            yield return adr;
        }

        private IEnumerable<Econtact> CreateEcontact(string type, string address)
        {
            // Yields nothing for an empty address, otherwise exactly one entry.
            if (string.IsNullOrEmpty(address)) yield break;
            yield return new Econtact { Type = type, Address = address };
        }
        #endregion
        #region Create Resource
        /// <summary>
        /// Создает файл
        /// </summary>
        /// <param name="file">Файл</param>
        protected DeloFile CreateFile(REF_FILE_Entity file)
        {
            // Extension keeps the leading dot from NAME, for example ".pdf". ResourceID is not set
            // here; CreateResource sets it during ExportFileContents.
            DeloFile resFile = new DeloFile
            {
                UID = TryGetUID(file.ISN_REF_FILE, "REF_FILE"),
                LID = file.ISN_REF_FILE.ToString(),
                Description = file.DESCRIPTION,
                Extension = Path.GetExtension(file.NAME),
                Size = file.FILESIZE,

            };
            // Each signature row becomes an EDS entry, and a null ISN_SIGN_KIND leaves KindID
            // null.
            resFile.EDS = file.REF_FILE_EDS_List.Select(rfEDS => new EDS
                                                                    {
                                                                        LID = rfEDS.ISN_REF_FILE_EDS.ToString(),
                                                                        Date = rfEDS.SIGNING_DATE,
                                                                        KindID = rfEDS.ISN_SIGN_KIND == null ? (EDSKind?)null : (EDSKind)rfEDS.ISN_SIGN_KIND,
                                                                        Certificate = rfEDS.CERTIFICATE_OWNER,
                                                                        Type = rfEDS.SIGN_TEXT
                                                                    }).ToList();
            return resFile;
        }

        private void CreateResource(string exportDir, DeloFile f, Contact contact)
        {
            // Name prefix priority: the official person's FIO, else department and organization
            // short name, else the organization short name alone.
            string contactName = String.Empty;
            if (contact != null)
            {
                if (contact.OfficialPerson != null)
                    contactName = contact.OfficialPerson.FIO;
                else if (contact.Department != null)
                    contactName = contact.Department.Name + " - " + contact.Organization.ShortName;
                else
                    contactName = contact.Organization.ShortName;
            }

            // New resources are numbered by the current list count. With only the passport entry
            // present, the first file gets UID 1.
            ResourceInfo res = new ResourceInfo { UID = _resourceList.Count() };
            // Invalid file-name characters are replaced by underscores, and a trailing extension
            // equal to the file's is removed. Example: description "Act/1.pdf", extension ".pdf",
            // UID 3 gives "Act_1", then "Act_1[3].pdf".
            string name = string.Join("_", (contactName + f.Description).Split(Path.GetInvalidFileNameChars()));
            if (Path.GetExtension(name) == f.Extension) name = Path.GetFileNameWithoutExtension(name);
            // Names are cut to 100 characters before the UID and extension are appended.
            if (name.Length > 100) name = name.Remove(100);
            res.UniqueName = string.Format("{0}[{1}]{2}", name, res.UID, f.Extension);

            _resourceList.Add(res);
            f.ResourceID = res.UID;

            string filePath = Path.Combine(exportDir, res.UniqueName);
            // FileMode.CreateNew throws if a file with that name already exists in the directory.
            using (FileStream fs = File.Open(filePath, FileMode.CreateNew) )
            {
                // The content is fetched by the REF_FILE key parsed back from LID, which
                // CreateFile set from ISN_REF_FILE.
                RefFileHelper.OpenFile(new REF_FILE_Ref(int.Parse(f.LID)), fs);
            }

            //эцп
            int idx = 0;
            foreach (EDS eds in f.EDS)
            {
                idx++;
                ResourceInfo resEDS = new ResourceInfo { UID = _resourceList.Count };
                // Signatures are named after the file resource: the first as name.sig, later ones
                // as name.2.sig, name.3.sig, each with the next UID. Example: "Act_1[3].pdf" with
                // two signatures gives "Act_1[3].pdf.sig" with UID 4 and "Act_1[3].pdf.2.sig" with
                // UID 5.
                string edsindex = idx == 1 ? "" : "." + idx.ToString();
                resEDS.UniqueName = res.UniqueName + edsindex + ".sig";
                eds.ResourceID = resEDS.UID;
                _resourceList.Add(resEDS);


                // Signature bytes come from the GET_EDS_DATA query, keyed by the EDS LID, and are
                // written unchanged after a cast to byte[].
                var val = WorkContext.Current.Head.FetchScalar("GET_EDS_DATA", int.Parse(eds.LID));
                var pathEDS = Path.Combine(exportDir, resEDS.UniqueName);
                File.WriteAllBytes(pathEDS, (byte[])val);
            }
        }

        #endregion

        #region Trys to get UID and ref to entity

        /// <summary>
        /// Looks up the association for the id and object name. Returns its GLOBAL_ID, or null when
        /// no association exists.
        /// </summary>
        protected static string TryGetUID(string objectID, string objectName)
        {
            string result = null;
            var assoc = new SEV_ASSOCIATION_Ref(objectID, objectName).Entity;
            if (assoc != null) result = assoc.GLOBAL_ID;
            return result;
        }

        protected static string TryGetUID(long? objectID, string objectName)
        {
            string result = null;
            // Numeric ids get a prefix before the lookup, so 42 becomes "ISN#42". A null id gives
            // null without any lookup.
            if (objectID != null) result = TryGetUID("ISN#" + objectID, objectName);
            return result;
        }

        #endregion
    }
}
