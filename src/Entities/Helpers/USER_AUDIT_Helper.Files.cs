/*
 * Checks the IFileHelper permissions and creates the child records for files attached to a user
 * audit event. Adding and reordering files need the security-admin right or the Users technical
 * right. Deleting, editing content or description, signing and checking signatures depend on
 * CanViewFile, and signing and checking also need the matching signature right. Each check returns
 * its answer through WarnIfNot with its own message. The two Append methods find the attached file
 * in the entity's REF_FILE_List, add a child row under it and give that row a new ISN from its
 * sequence.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities.Helpers
{
    public partial class USER_AUDIT_Helper
    {
        #region Реализация интерфейса IFileHelper

        /// <summary>
        /// Файлы события аудита добавляет и меняет тот, кто может их просматривать.
        /// </summary>
        public bool CanAddFile(string category)
        {
            return WarnIfNot(User.Rights.HasSecurityAdmin || User.Rights.HasTechRight(TechRight.Users), "Недостаточно прав для добавления файла");
        }

        public bool CanEditFileWeight(string category)
        {
            // Reordering is allowed exactly when adding is, and a refusal shows the adding
            // message.
            return CanAddFile(category);
        }

        public bool CanDeleteFile(REF_FILE_Ref fileRef)
        {
            return WarnIfNot(CanViewFile(fileRef), "Недостаточно прав для удаления файла");
        }

        public bool CanEditFileContent(REF_FILE_Ref fileRef)
        {
            return WarnIfNot(CanViewFile(fileRef), "Недостаточно прав для редактирования файла");
        }

        public bool CanEditFileDescription(REF_FILE_Ref fileRef)
        {
            return WarnIfNot(CanViewFile(fileRef), "Недостаточно прав для редактирования описания файла");
        }

        public bool CanSignFile(REF_FILE_Ref fileRef)
        {
            return WarnIfNot(CanViewFile(fileRef) && User.Rights.HasAddEds, "Недостаточно прав для подписи файла {0}");
        }

        public bool CanCheckSignFile(REF_FILE_Ref fileRef)
        {
            return WarnIfNot(CanViewFile(fileRef) && User.Rights.HasVerifEds, "Недостаточно прав для проверки подписи файла {0}");
        }

        public REF_FILE_EDS_Entity Append_REF_FILE_EDS(REF_FILE_Ref fileRef)
        {
            // The file must already be in this event's REF_FILE_List, found by SameAs. A reference
            // that matches no row throws instead of adding a signature row.
            REF_FILE_Entity fileEntity = Entity.REF_FILE_List.FirstOrDefault(rf => fileRef.SameAs(rf))
                ?? throw AppTrace.Err("Не найдена запись о прикрепленном файле.");
            REF_FILE_EDS_Entity result = EntityUpdateHelper.AppendChild<REF_FILE_EDS_Entity>(fileEntity);
            result.ISN_REF_FILE = fileRef.ISN_REF_FILE;
            result.ISN_REF_FILE_EDS = CreateISN("SEQ_REF_FILE_EDS");
            result.ID_CERTIFICATE = "-1";
            return result;
        }

        public REF_FILE_ACCESS_Entity Append_REF_FILE_ACCESS(REF_FILE_Ref fileRef, DEPARTMENT_Ref clRef)
        {
            REF_FILE_Entity fileEntity = Entity.REF_FILE_List.FirstOrDefault(rf => fileRef.SameAs(rf))
                ?? throw AppTrace.Err("Не найдена запись о прикрепленном файле.");
            REF_FILE_ACCESS_Entity result = EntityUpdateHelper.AppendChild<REF_FILE_ACCESS_Entity>(fileEntity);
            result.ISN_REF_FILE = fileRef.ISN_REF_FILE;
            // The access row stores the department's DUE, not its ISN.
            result.DUE_DEP = clRef.DUE;
            result.ISN_REF_FILE_ACCESS = CreateISN("SEQ_REF_FILE_ACCESS");
            return result;
        }

        #endregion
    }
}
