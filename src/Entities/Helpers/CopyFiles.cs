/*
 * Copies attached files (REF_FILE records with their content, access lists and electronic
 * signatures) from a source record into a document, project or project version, and can create a
 * file from a document group's template. Public entry points choose the source helper and, where
 * needed, filter and order the file list. All copies then go through CopyTo, which drops files
 * rejected by the document group's file constraints, and then CopyFile. CopyFile appends a new
 * record to the target helper, uploads the content through FdulzHelper and links the result. The
 * signatures are copied with that file by CopyEdsList.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities.Helpers
{
    public static class CopyFiles
    {
        public static void CopyToDocRc(RequestContextBase context, DOC_RC_Helper target, DOC_RC_Builder.RegParams rp)
        {
            IFileHelper hlp;
            IEnumerable<REF_FILE_Entity> files;

            // Nothing is copied unless there is a project ISN, or both a linking document ISN and
            // its kind; a project source takes precedence over a linking document.
            if (rp.isn_prj == null && (rp.isn_linkdoc == null || rp.linkingdoc_kind == null))
                return;

            hlp = (rp.isn_prj == null) ?
                RefFileHelper.GetFileHelper((int)rp.linkingdoc_kind, (long)rp.isn_linkdoc, context) : 
                RefFileHelper.GetFileHelper((int)KIND_DOC.PRJ, (long)rp.isn_prj, context);

            
            // The first argument is true only when copying from a linking document, so a project
            // source also yields files that a visible-only request would leave out.
            files = hlp.GetFiles(rp.isn_prj == null, FileState.IS_ACTUAL);
            // When registering from a project, files of type 3 and files whose tag contains
            // "#сборка" or "#не_копировать" (checked case-insensitively through ToLower) are left
            // out.
            if (rp.regfromprj == 1)
            {
                files = files.Where(f => f.ISN_FILE_TYPE != 3L && (string.IsNullOrEmpty(f.TAG) ||
                    (!f.TAG.ToLower().Contains("#сборка") && !f.TAG.ToLower().Contains("#не_копировать"))) );
            }
            files = files.OrderBy(f => f.ORDERNUM);

            // The target's document group and kind drive both the constraint check and the
            // project-specific branches in CopyFile; signatures are copied in full
            // (onlyAttachedEds false).
            CopyTo(context, files, target, target.DocRc.DUE_DOCGROUP, (int)target.DocRc.KIND_DOC, false);
            
        }

        [Obsolete]
        public static void AppendDefaultFile(RequestContextBase context, IFileHelper targetHlp, string dgDue, int kind)
        {
            DOCGROUP_CL_Entity dgCl;
            long? isn_doc_template;

            dgCl = new DOCGROUP_CL_Ref(dgDue).Entity;
            // Project kinds take the template ISN from the group's project rules, all others from
            // its document rules; a null ISN means nothing is appended.
            isn_doc_template = kind == (int)KIND_DOC.PRJ ? dgCl.PrjRules.FILE : dgCl.DocRules.FILE;
            if (isn_doc_template != null)
            {
                TEMP_RC_Helper tempRcHlp;
                // The file is built in a temporary RC first, so it gets real stored content that
                // CopyFile can then read and upload like any other source file.
                tempRcHlp = CreateTempRC(context, (ctx, tHlp) =>
                {
                    DOC_TEMPLATES_Entity doc_template;
                    DOC_TEMPLATES_Helper doc_templateHlp;
                    byte[] content;
                    REF_FILE_Entity f;
                    string extension;

                    doc_template = new DOC_TEMPLATES_Ref((long)isn_doc_template).Entity;
                    doc_templateHlp = new DOC_TEMPLATES_Helper(ctx) { Entity = doc_template };

                    content = doc_templateHlp.GetContent();
                    if (content == null)
                        throw AppTrace.Err("Содержимое шаблона основного файла документа пусто");

                    // Takes the text after the last dot, ignoring the first segment:
                    // "act.tmpl.docx" gives "docx", then ".docx"; "act" gives null and the file
                    // gets no extension.
                    extension = doc_template.NAME_TEMPLATE.Split('.').Skip(1).LastOrDefault();
                    if (!string.IsNullOrEmpty(extension))
                        extension = "." + extension;

                    f = tHlp.Append_REF_FILE(extension);

                    f.DESCRIPTION = doc_template.NAME_TEMPLATE;
                    // Only a template whose category matches this text case-insensitively makes
                    // the file the main file.
                    if (doc_template.CATEGORY.ToUpper().Equals("Основной файл документа".ToUpper()))
                        f.ISN_FILE_TYPE = (long)REF_FILE_TYPES.MAIN_FILE;

                    tHlp.ApplyDefaultRefFileRules(f);

                    RefFileHelper.SetContents(f, new MemoryStream(content));

                });

                foreach (REF_FILE_Entity f in tempRcHlp.GetFiles(false))
                {
                    CopyFile(context, targetHlp, f, f, false, kind == (int)KIND_DOC.PRJ);
                }
            }
        }

        public static void AppendDefaultFile<T>(RequestContextBase context, string dgDue, USER_CL_Entity user, TypedHelper<T> hlp)
            where T : EntityBase
        {
            DOCGROUP_CL_Entity dgCl = new DOCGROUP_CL_Ref(dgDue).Entity;
            // The PRJ_RC_Helper type check alone picks project rules; any other helper type uses
            // the document rules.
            long? isn_doc_template = hlp is PRJ_RC_Helper ? dgCl.PrjRules.FILE : dgCl.DocRules.FILE;

            if (isn_doc_template != null)
            {
                DOC_TEMPLATES_Entity doc_template = new DOC_TEMPLATES_Ref((long)isn_doc_template).Entity;
                DOC_TEMPLATES_Helper doc_templateHlp = new DOC_TEMPLATES_Helper(context) { Entity = doc_template };

                byte[] content = doc_templateHlp.GetContent();
                if (content == null)
                { 
                    throw AppTrace.Err("Содержимое шаблона основного файла документа пусто");
                }

                // Helpers that are neither DOC_RC_Helper nor PRJ_RC_Helper leave entity null and
                // end in the exception below.
                REF_FILE_Entity entity = null; 

                if (hlp is DOC_RC_Helper)
                {
                    DOC_RC_Helper docHlp = hlp as DOC_RC_Helper;

                    entity = docHlp.Append_REF_FILE(doc_template.NAME_TEMPLATE);
                    if (entity == null)
                        throw AppTrace.Err("Ошибка создания файла документа из шаблона");

                    docHlp.ApplyDefaultRefFileRules(entity);
                }
                else if (hlp is PRJ_RC_Helper)
                {
                    PRJ_RC_Helper prjHlp = hlp as PRJ_RC_Helper;

                    entity = prjHlp.Append_REF_FILE(doc_template.NAME_TEMPLATE);
                    if (entity == null)
                        throw AppTrace.Err("Ошибка создания файла документа из шаблона");

                    prjHlp.ApplyDefaultRefFileRules(entity);
                }

                if (entity == null)
                    throw AppTrace.Err("Ошибка создания файла документа из шаблона");

                entity.DESCRIPTION = doc_template.NAME_TEMPLATE;
                if (doc_template.CATEGORY.ToUpper().Equals("Основной файл документа".ToUpper()))
                    entity.ISN_FILE_TYPE = (long)REF_FILE_TYPES.MAIN_FILE;

                var anotherStream = new MemoryStream(content);
                // The size is set from the template bytes before upload, and the content is linked
                // to the name PutFileForClient returns.
                entity.FILESIZE = RefFileHelper.CalculateRefFileSize(anotherStream.Length);
                var fullName = FdulzHelper.Factory().PutFileForClient(RefFileHelper.GetExtension(doc_template.NAME_TEMPLATE), anotherStream);
                RefFileHelper.SetContents(entity, RefFileHelper.ContentLink(fullName));
            }
        }

        public static void CopyPrjVersion(RequestContextBase context, PRJ_RC_Helper target, PRJ_RC_Helper sourceVersion)
        {
            IEnumerable<REF_FILE_Entity> files = sourceVersion.GetFiles(true, FileState.IS_ACTUAL);
            // The main clean copy is excluded from the copy, and the main DOCX is looked up among
            // the remaining files relative to it.
            REF_FILE_Entity src = RefFileHelper.GetMainCleanCopy(files);

            files = files.Where(f => f != src);

            REF_FILE_Entity docx = RefFileHelper.GetMainDocx(files, src);
            if (docx != null)
            {
                // The main DOCX is made visible, signable, sendable and typed as the main file;
                // CopyFile copies these flags when non-null, so they carry over to the new
                // version.
                docx.IS_HIDDEN = 0;
                docx.APPLY_EDS = 1;
                docx.SEND_ENABLED = 1;
                docx.ISN_FILE_TYPE = (long)REF_FILE_TYPES.MAIN_FILE;
            }

            foreach (REF_FILE_Entity f in files)
            {
                // Here the "#сборка" check is case-sensitive, unlike the filter in CopyToDocRc;
                // tagged files are made visible, signable and sendable.
                if (!string.IsNullOrEmpty(f.TAG) && f.TAG.Contains("#сборка"))
                {
                    f.IS_HIDDEN = 0;
                    f.APPLY_EDS = 1;
                    f.SEND_ENABLED = 1;
                }
            }
            files = files.OrderBy(f => f.ORDERNUM);

            // True for onlyAttachedEds means signatures are copied only for ".as" files, and among
            // those only the ones CopyEdsList recognises as attached.
            CopyTo(context, files, target, target.PrjRc.DUE_DOCGROUP, (int)KIND_DOC.PRJ, true);
        }

        public static void CopyToPrjRc(RequestContextBase context, PRJ_RC_Helper target, PRJ_RC_Builder.RegParams rp)
        {
            IFileHelper hlp;

            if (rp.isn_linkDoc == null || rp.linkingdoc_kind == null)
                return;

            hlp = RefFileHelper.GetFileHelper((int)rp.linkingdoc_kind, (long)rp.isn_linkDoc, context);

            // Only visible actual files of the linking document are copied, ordered by ORDERNUM.
            CopyTo(context, hlp, target, target.PrjRc.DUE_DOCGROUP, (int)KIND_DOC.PRJ, false, true);
        }

        private static void CopyTo(RequestContextBase context, IFileHelper sourceHlp, IFileHelper targetHlp, string dgDue, int kind, bool onlyAttachedEds, bool visibleOnly = true)
        {
            IOrderedEnumerable<REF_FILE_Entity> files;

            files = sourceHlp.GetFiles(visibleOnly, FileState.IS_ACTUAL).OrderBy(f => f.ORDERNUM);
            CopyTo(context, files, targetHlp, dgDue, kind, onlyAttachedEds);
        }

        private static void CopyTo(RequestContextBase context, IEnumerable<REF_FILE_Entity> files, IFileHelper targetHlp, string dgDue, int kind, bool onlyAttachedEds)
        {
            IEnumerable<long> invalids;

            // If every file is rejected, including when the list is empty (0 equals 0), the method
            // returns before any copy.
            invalids = CheckFiles(files, dgDue, kind);
            if (files.Count() == invalids.Count())
                return;
            // Rejected files are matched by ISN_REF_FILE, so each remaining file is copied in the
            // order of the incoming sequence.
            foreach (REF_FILE_Entity f in files)
            {
                if (!invalids.Contains(f.ISN_REF_FILE))
                    CopyFile(context, targetHlp, f, f, onlyAttachedEds, kind == (int)KIND_DOC.PRJ);
            }
        }

        private static TEMP_RC_Helper CreateTempRC(RequestContextBase context, Action<RequestContextBase, TEMP_RC_Helper> AddFiles)
        {
            TEMP_RC_Helper tempRcHlp;

            // A fresh Changes container is attached before Create so the callback's appended
            // records are gathered in it.
            tempRcHlp = new TEMP_RC_Helper(context) { Changes = new Changes() };
            tempRcHlp.Create();
            AddFiles(context, tempRcHlp);

            SequenceMap sequenceMap = tempRcHlp.Changes.SequenceMap;
            // Pending changes are saved when the sequence map gives null for the provisional
            // ISN_TEMP_RC. The entity then takes the fixed key and is reloaded, so GetFiles reads
            // the stored files.
            if (sequenceMap.GetOrFix(tempRcHlp.Entity.ISN_TEMP_RC, () => null) == null)
                tempRcHlp.Changes.Save();

            tempRcHlp.Entity.ISN_TEMP_RC = sequenceMap.GetFixed(tempRcHlp.Entity.ISN_TEMP_RC);
            tempRcHlp.Entity = tempRcHlp.Entity.Reload(LoadOptions.Reload);

            return tempRcHlp;
        }

        private static IEnumerable<long> CheckFiles(IEnumerable<REF_FILE_Entity> files, string dgDue, int kindDoc)
        {
            DGFileConstraintHelper cons;

            // Each file is offered to the constraint helper as new, with FILESIZE multiplied by
            // 1024 as its size; the ISNs of the files it says to skip are returned.
            cons = new DGFileConstraintHelper()
            {
                Category = DGFileConstraintHelper.GetCategory(kindDoc),
                SourceList = files.Select(f => new FileItem
                {
                    Isn = f.ISN_REF_FILE,
                    Name = f.NAME,
                    Size = f.FILESIZE * 1024,
                    isNew = true
                }).ToList(),
                DueDocGroup = dgDue
            };

            return cons.GetSkipFiles().Select(f => f.Isn);
        }

        private static void CopyFile(RequestContextBase context, IFileHelper hlp, REF_FILE_Entity f, REF_FILE_Entity fileContents, bool onlyAttachedEds, bool isPrj)
        {
            bool file_is_prj_from_another_agent;

            // Whether the source file belongs to a project is taken before the new record exists;
            // for non-project targets it forces the delete and lock flags.
            file_is_prj_from_another_agent = f.KIND_DOC == KIND_DOC.PRJ;
            REF_FILE_Entity newEntity = hlp.Append_REF_FILE(f.NAME, f.CATEGORY);
            if (f.SECURLEVEL != null)
            {
                // The security level is copied unless its classifier entry is deleted; a project
                // file copied into a non-project keeps it even then. The access list follows only
                // for a non-common access mode.
                if (f.SECURITY_CL_Ref.Entity.DELETED != 1 || (!isPrj && f.KIND_DOC == KIND_DOC.PRJ))
                {
                    newEntity.SECURLEVEL = f.SECURLEVEL;
                    if (f.ACCESS_MODE != null)
                    {
                        newEntity.ACCESS_MODE = f.ACCESS_MODE;
                        if (newEntity.ACCESS_MODE != RefFileHelper.ACCESS_MODE_COMMON)
                            CopyAccessList(hlp, f, newEntity);
                    }
                }
            }
            // Defaults are applied first so that the source's non-null attributes below override
            // them rather than the reverse.
            hlp.ApplyDefaultRefFileRules(newEntity);
            newEntity.DESCRIPTION = f.DESCRIPTION;
            newEntity.FILESIZE = f.FILESIZE;
            if (f.IS_HIDDEN != null)
                newEntity.IS_HIDDEN = f.IS_HIDDEN;
            if (f.SEND_ENABLED != null)
                newEntity.SEND_ENABLED = f.SEND_ENABLED;
            if (f.APPLY_EDS != null)
                newEntity.APPLY_EDS = f.APPLY_EDS;
            if (f.ISN_FILE_TYPE != null)
                newEntity.ISN_FILE_TYPE = f.ISN_FILE_TYPE;
            if (!string.IsNullOrEmpty(f.TAG))
                newEntity.TAG = f.TAG;
            if (!isPrj)
            {
                // In a non-project target a project-sourced file is always protected from deletion
                // and locked; a file is also locked if its source has any signatures.
                newEntity.DONTDEL_FLAG = (f.DONTDEL_FLAG == 1) | file_is_prj_from_another_agent ? 1 : 0;
                newEntity.LOCK_FLAG = ((f.LOCK_FLAG == 1) || f.REF_FILE_EDS_List.Count > 0) | file_is_prj_from_another_agent ? 1 : 0;
            }
            using (MemoryStream stream = new MemoryStream())
            {
                RefFileHelper.GetContents(fileContents, stream);
                // FILESIZE copied above is replaced by a size computed from the actual content
                // length.
                newEntity.FILESIZE = RefFileHelper.CalculateRefFileSize(stream.Length);

                var fullName = FdulzHelper.Factory().PutFileForClient(RefFileHelper.GetExtension(fileContents.NAME), stream);
                RefFileHelper.SetContents(newEntity, RefFileHelper.ContentLink(fullName));
            }
            // With onlyAttachedEds false all signatures are copied; with it true, only files with
            // the ".as" extension get signatures, filtered further in CopyEdsList.
            if (Path.GetExtension(f.NAME).ToLower() == ".as" || !onlyAttachedEds)
            {
                CopyEdsList(context, hlp, f, newEntity, onlyAttachedEds);
                newEntity.EDS_CNT = newEntity.REF_FILE_EDS_List.Count;
            }
            // Records on the new file which source file and document its content came from.
            context.MoreJSON(newEntity.Ref, "Contents", new { from = fileContents.ISN_REF_FILE, doc = fileContents.ISN_REF_DOC });
        }

        private static void CopyEdsList(RequestContextBase context, IFileHelper hlp, REF_FILE_Entity source, REF_FILE_Entity target, bool onlyAttachedEds)
        {
            foreach (REF_FILE_EDS_Entity sourceEds in source.REF_FILE_EDS_List)
            {
                REF_FILE_EDS_Entity targetEds;

                // When only attached signatures are wanted, a signature is kept only if its
                // content is exactly the ASCII bytes of "attached".
                if (onlyAttachedEds)
                {
                    bool content_is_attaced = false;

                    using (MemoryStream stream = new MemoryStream())
                    {
                        RefFileHelper.GetContents(sourceEds, stream);
                        content_is_attaced = _attached.SequenceEqual(stream.ToArray());
                    }
                    if (!content_is_attaced)
                        continue;
                }
                // The new signature record is attached to the target file through its Ref, then
                // its certificate and signer fields are copied from the source.
                targetEds = hlp.Append_REF_FILE_EDS(target.Ref);
                targetEds.ID_CERTIFICATE = sourceEds.ID_CERTIFICATE;
                targetEds.CERTIFICATE_OWNER = sourceEds.CERTIFICATE_OWNER;
                targetEds.SIGNING_DATE = sourceEds.SIGNING_DATE;
                targetEds.SIGN_TEXT = sourceEds.SIGN_TEXT;
                targetEds.ISN_USER = sourceEds.ISN_USER;
                targetEds.ISN_SIGN_KIND = sourceEds.ISN_SIGN_KIND;
                targetEds.DUE_PERSON = sourceEds.DUE_PERSON;

                using (MemoryStream stream = new MemoryStream())
                {
                    RefFileHelper.GetContents(sourceEds, stream);
                    // Signature content is uploaded with the extension "eds" and linked by the
                    // returned name.
                    var fullName = FdulzHelper.Factory().PutFileForClient("eds", stream);
                    RefFileHelper.SetContents(targetEds, RefFileHelper.ContentLink(fullName));
                }

                context.MoreJSON(targetEds.Ref, "Contents", sourceEds);

                targetEds.MIPA_AUTHORITY = sourceEds.MIPA_AUTHORITY;
                targetEds.MIPA_AUTHORITY_CHECKER = sourceEds.MIPA_AUTHORITY_CHECKER;
                targetEds.MIPA_AUTHORITY_TIME = sourceEds.MIPA_AUTHORITY_TIME;
                targetEds.MIPA_DIGEST_ID = sourceEds.MIPA_DIGEST_ID;
                targetEds.MIPA_VALIDITY = sourceEds.MIPA_VALIDITY;
            }
        }

        private static void CopyAccessList(IFileHelper hlp, REF_FILE_Entity source, REF_FILE_Entity target)
        {
            // Each department entry of the source access list is added to the target file by its
            // DEP_Ref.
            foreach (REF_FILE_ACCESS_Entity sourceAccess in source.REF_FILE_ACCESS_List)
                hlp.Append_REF_FILE_ACCESS(target.Ref, sourceAccess.DEP_Ref);
        }

        /// <summary>
        /// Byte pattern that CopyEdsList compares against the content of each signature.
        /// </summary>
        private static byte[] _attached = Encoding.ASCII.GetBytes("attached");
    }
}
