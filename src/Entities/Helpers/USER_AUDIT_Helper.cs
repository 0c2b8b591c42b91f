/*
 * Builds audit event records and attaches files to them. Create stamps a new event with a
 * temporary ISN and the current database time, adds the user's ISN when a user is known, and
 * registers the event in Changes. Append_REF_FILE adds file records as children of the event. File
 * visibility depends only on the user's rights, never on the file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo.Model;
using Briraria.Delo96.Api.Update;

namespace Briraria.Delo96.Api.Entities.Helpers
{
    public partial class USER_AUDIT_Helper : TypedHelper<USER_AUDIT_Entity>, IFileHelper
    {

        #region Конструкторы

        public USER_AUDIT_Helper()
        { }
        public USER_AUDIT_Helper(RequestContextBase context, USER_AUDIT_Entity entity = null)
            : base(context, entity)
        { }
        #endregion

        /// <summary>
        /// Создает новый USER_AUDIT со всеми DEAULT значениями.
        /// Он не пишется в базу
        /// </summary>
        /// <returns></returns>
        public USER_AUDIT_Entity Create()
        {
            Entity = EntityUpdateHelper.CreateEmpty<USER_AUDIT_Entity>();
            Entity.ISN_EVENT = Changes.CreateTempISN();
            Entity.EVENT_DATE = DbDateTime.Now;
            // Without a user, ISN_WHO keeps its default.
            if (User != null)
            {
                Entity.ISN_WHO = User.ISN_LCLASSIF;
            }
            Changes.Put(Entity);
            return Entity;
        }

        #region Реализация интерфейса IFileHelper

        public REF_FILE_Entity Append_REF_FILE(string fileNameWithExtension, string category)
        {
            REF_FILE_Entity result = EntityUpdateHelper.AppendChild<REF_FILE_Entity>(this.Entity);
            // The ISN comes from SEQ_REF_FILE, or is temporary when UseTempIsn is set.
            result.ISN_REF_FILE = this.CreateISN("SEQ_REF_FILE");
            result.ISN_REF_DOC = Entity.ISN_EVENT;

            result.SetVal("KIND_DOC", 587);

            // The number is taken over the whole REF_FILE_List, not per category.
            result.ORDERNUM = EntityUpdateHelper.GetOrdernum(this.Entity.REF_FILE_List, r => r.ORDERNUM);

            result.DESCRIPTION = Path.GetFileName(fileNameWithExtension);
            // DESCRIPTION keeps the bare file name, and NAME is formatted with the extension, e.g.
            // ".docx".
            result.NAME = string.Format("-?irf?{0}", Path.GetExtension(fileNameWithExtension));

            return result;
        }

        /// <summary>
        /// There are no default rules to apply here.
        /// </summary>
        public void ApplyDefaultRefFileRules(REF_FILE_Entity fileRef)
        {
        }

        /// <summary>
        /// Every file gets the same answer: the user needs HasSecurityAdmin or the Users tech
        /// right.
        /// </summary>
        public bool CanViewFile(REF_FILE_Ref fileRef)
        {
            return User.Rights.HasSecurityAdmin || User.Rights.HasTechRight(TechRight.Users);
        }

        public IEnumerable<REF_FILE_Entity> GetFiles(bool visibleOnly, params string[] categories)
        {
            // Files marked Remove are always skipped, and a null or empty categories array
            // disables the category filter.
            var result = Entity.REF_FILE_List
                .Where(f => f._State != EntityStateEnum.Remove);
            if (categories != null && categories.Length > 0)
                result = result.Where(f => categories.Contains(f.CATEGORY));
            if (!visibleOnly)
                return result;

            return result.Where(f => CanViewFile(f.Ref));
        }

        #endregion
    }
}
