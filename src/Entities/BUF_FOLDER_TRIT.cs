/*
 * Checks a hub folder before it is saved. With rights checking on, an existing folder must be
 * readable through the helper built for its original state, and the user needs both the
 * administrator right and the hub module right. Folders with a negative ISN_FOLDER cannot be
 * deleted.
 */
using Briraria.Delo96.Api.Entities.Helpers;

namespace Briraria.Delo96.Api.Entities
{
    using Briraria.Delo.Common;

    internal class BUF_FOLDER_TRIT : Delo96ApiTRIT
    {
        private BUF_FOLDER_Helper _helper;

        public BUF_FOLDER_TRIT(BUF_FOLDER_Entity entity, BUF_FOLDER_Entity original)
            : base(entity, original)
        {
        }

        private BUF_FOLDER_Entity Folder
        {
            get { return (BUF_FOLDER_Entity) this.Entity; }
        }

        private BUF_FOLDER_Entity FolderOrig
        {
            get { return (BUF_FOLDER_Entity) this.Original; }
        }

        private BUF_FOLDER_Helper Helper
        {
            // Created on first use and reused afterwards.
            get { return this._helper ?? (this._helper = new BUF_FOLDER_Helper(Context, Folder)); }
        }

        private BUF_FOLDER_Helper _helperOrig;

        private BUF_FOLDER_Helper HelperOrig
        {
            get { return this._helperOrig ?? (this._helperOrig = Context.GetHelper<BUF_FOLDER_Helper>(FolderOrig)); }
        }

        public override void BeforeSave()
        {
            if (Context.VerifyRights)
            {
                // New folders skip the read check, so HelperOrig is built only for existing ones.
                if (Folder._State != EntityStateEnum.Add && !HelperOrig.CanView())
                {
                    throw LogicTrace.Err("Папка концентратора не доступна пользователю на чтение.");
                }
                if (!Context.User().Rights.HasDeloRight(AbsoluteRight.Admin))
                {
                    throw LogicTrace.Err("Нет абсолютного права \"Системный технолог\".");
                }
                if (!Context.User().Rights.HasTechRight(TechRight.BufCL))
                {
                    throw LogicTrace.Err("Нет доступа к модулю \"Концентратор\".");
                }
            }

            // Negative ids mark system folders; only their deletion is blocked, and edits to them
            // pass.
            if (Folder.ISN_FOLDER < 0 && Folder._State == EntityStateEnum.Delete)
            {
                throw AppTrace.Err("Удалять системные папки нельзя.");
            }
        }
    }
}
