/*
 * Exposes a file version attached to a draft project through the file-helper interface as
 * read-only. Every add, edit, delete, sign and weight check answers false, and listing, appending
 * or applying default rules throws NotSupportedException. Viewing and signature checks are
 * delegated to the owning project's helper, which is passed in at construction together with the
 * version whose file list is searched by ISN_REF_FILE. A private proxy maps a version file to the
 * project file in the same batch so that calls can be forwarded to the project helper, with a
 * fallback when no match exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo.Platform.Storage;
using Briraria.Platform.Identity;
using Briraria.Delo.Model;

namespace Briraria.Delo96.Api.Entities.Helpers
{
	/// <summary>
	/// Помощник версии реквизированного файла из черновика
	/// </summary>
	public class RefFileVersionHelper : TypedHelper<REF_FILE_VERSION_Entity>, IFileHelper
	{
        
        /// <summary>
        /// Project helper that owns the version; CanViewFile calls it directly, while GetBaseFile
        /// tolerates a null helper or entity.
        /// </summary>
        private PRJ_RC_Helper _prjRcHelper;
        /// <summary>
        /// Version whose REF_FILE_List is the source of every file looked up by ISN_REF_FILE here.
        /// </summary>
        private REF_FILE_VERSION_Entity _version;

        public RefFileVersionHelper(RequestContextBase context, REF_FILE_VERSION_Entity version, PRJ_RC_Helper helper) :
            base(context, version)
        {
            _prjRcHelper = helper;
            _version = version;
        }

        //метод получения файла по ссылке
        private REF_FILE_Entity GetFile(REF_FILE_Ref fileRef) {
            return this._version.REF_FILE_List.First(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);
        }

        //метод получения файла из проекта с той же ссылкой на заимствованный файл, что у файла из версии
        private REF_FILE_Entity GetBaseFile(REF_FILE_Ref fileRef) {
            REF_FILE_Entity file = this.GetFile(fileRef);
            // Version and project files are matched by ISN_REF_FILE_BATCH; for example, a version
            // file with batch 7 maps to the project file with batch 7, and a null project helper
            // or entity yields null.
            return file != null ? this._prjRcHelper?.Entity?.REF_FILE_List.FirstOrDefault(f => f.ISN_REF_FILE_BATCH == file.ISN_REF_FILE_BATCH) : null;
        }

        private T PrjRcHelperProxyCall<T>(REF_FILE_Ref fileRef, Func<PRJ_RC_Helper, REF_FILE_Ref, T> func, Func<REF_FILE_Ref, T> funcIfBaseNotFound) {
            REF_FILE_Entity baseFile = this.GetBaseFile(fileRef);
			// Forwards the project file's Ref rather than the version file's, so the project copy
			// is what gets checked; otherwise funcIfBaseNotFound receives the original reference.
			return baseFile == null ? funcIfBaseNotFound(fileRef) : func.Invoke(this._prjRcHelper, baseFile.Ref);
        }
            
        public bool CanAddFile(string category)
        {
            return false;
        }
        
        public bool CanCheckSignFile(REF_FILE_Ref fileRef)
        {
            var file = this._version.REF_FILE_List.First(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);
            if (file == null) {
                throw AppTrace.Err($"Не удалось получить объект REF_FILE_Entity: ISN_REF_FILE = {fileRef.ISN_REF_FILE}.");
            }
            // Checking a signature needs all three: view rights, at least one signature on the
            // file (EDS_CNT above zero) and the user's signature verification right.
            bool answer = this.CanViewFile(fileRef) && file.EDS_CNT > 0 && this.User.Rights.HasVerifEds;
            return this.WarnIfNot(answer, "Недостаточно прав для проверки подписи файла");
        }
        
        public bool CanDeleteFile(REF_FILE_Ref fileRef)
        {
            return false;
        }

        public bool CanEditFileContent(REF_FILE_Ref fileRef)
        {
            return false;
        }
        
        public bool CanEditFileDescription(REF_FILE_Ref fileRef)
        {
            return false;
        }

        public bool CanEditFileWeight(string category)
        {
            return false;
        }

        public bool CanSignFile(REF_FILE_Ref fileRef)
        {
            return false;
        }

        public bool CanViewFile(REF_FILE_Ref fileRef)
        {
            bool answer;
            // The key holds the file id, so answers for different files of one version are stored
            // apart.
            string strANS = $"CanViewFile{fileRef.ISN_REF_FILE}";
            if (!this.Known(strANS, out answer)) {
                // Without view rights on the project card, the refusal is stored under the same
                // key with a warning.
                if (!this._prjRcHelper.CanView())
                {
                    return this.RegisterAnswer(strANS, base.WarnFalse("Недостаточно прав для просмотра РКПД"));
                }

                var file = this._version.REF_FILE_List.First(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);
                // Access to the single file is decided by the project helper's secrecy check on
                // the version's own file entity.
                answer = _prjRcHelper.HasFileSecurAccess(file) ;
            }
            return RegisterAnswer(strANS, answer);
        }

        public IEnumerable<REF_FILE_Entity> GetFiles(bool visibleOnly, params string[] categories)
        {
            // Version files are not listed through this helper; only per-file checks are
            // supported.
            throw new NotSupportedException();
        }

        public REF_FILE_Entity Append_REF_FILE(string fileNameWithExtension, string category)
        {
            throw new NotSupportedException();
        }

        public REF_FILE_ACCESS_Entity Append_REF_FILE_ACCESS(REF_FILE_Ref fileRef, DEPARTMENT_Ref clRef)
        {
            throw new NotSupportedException();
        }

        public REF_FILE_EDS_Entity Append_REF_FILE_EDS(REF_FILE_Ref fileRef)
        {
            throw new NotSupportedException();
        }

        public void ApplyDefaultRefFileRules(REF_FILE_Entity fileRef)
        {
            throw new NotSupportedException();
        }
    }
}
