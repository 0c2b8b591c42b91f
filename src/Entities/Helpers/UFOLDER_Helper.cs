/*
 * Creates a user's folder record as a child of the user entity and registers that user in Changes.
 */
using System;
using Briraria.Delo.Model;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities.Helpers
{
    public class UFOLDER_Helper : HelperBase
    {
        #region Пользователь
        /// <summary>
        /// Пользователь в контексте которого выполняются действия
        /// </summary>
        public USER_CL_Entity User
        {
            get; set;
        }
        #endregion

        private Changes _changes;
        public Changes Changes
        {
            get
            {
                // Reading Changes before it is assigned throws.
                if (_changes == null)
                    throw AppTrace.Err("Не задан объект Changes.");
                return _changes;
            } 
            set { _changes = value;  }
        }


        public UFOLDER_Entity CreateUFOLDER(int kind)
        {
            // User must be set. The folder gets a temporary ISN, the owner's ISN, the kind and the
            // local creation time; the parent User is put into Changes, not the folder.
            UFOLDER_Entity ret = EntityUpdateHelper.AppendChild<UFOLDER_Entity>(User);

            ret.ISN_REF_UFOLDER = Changes.CreateTempISN();
            ret.ISN_USER = User.ISN_LCLASSIF;
            ret.FOLDER_KIND = kind;
            ret.CREATE_DATE = DateTime.Now;

            Changes.Put(User);

            return ret;
        }
    }
}
