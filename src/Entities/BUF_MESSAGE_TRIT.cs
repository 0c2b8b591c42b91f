/*
 * Checks and stores a hub message together with its attached files and their EDS records.
 * BeforeSave checks folder or message visibility for folders of kind 1, then validates every
 * non-deleted file. Save pulls file contents from the temporary store before the base save and
 * writes each file's and EDS record's contents after it. ExecuteSaveCommand runs an extra command
 * for message field rows that carry any VP_ field, and AfterCommit returns the handler that
 * deletes the chosen files once the transaction commits.
 */
using System;
using System.Linq;
using Briraria.Delo96.Api.Entities.Helpers;

namespace Briraria.Delo96.Api.Entities
{
    using Briraria.Delo.Common;

    internal class BUF_MESSAGE_TRIT : Delo96ApiTRIT
    {
        private BUF_MESSAGE_Helper _helper;

        public BUF_MESSAGE_TRIT(BUF_MESSAGE_Entity entity, BUF_MESSAGE_Entity original)
            : base(entity, original)
        {
        }

        private BUF_MESSAGE_Entity Msg
        {
            get { return (BUF_MESSAGE_Entity) this.Entity; }
        }

        private BUF_MESSAGE_Entity MsgOrig
        {
            get { return (BUF_MESSAGE_Entity) this.Original; }
        }

        private BUF_MESSAGE_Helper Helper
        {
            get { return this._helper ?? (this._helper = new BUF_MESSAGE_Helper(Context, Msg)); }
        }

        private BUF_MESSAGE_Helper _helperOrig;

        private BUF_MESSAGE_Helper HelperOrig
        {
            get { return this._helperOrig ?? (this._helperOrig = Context.GetHelper<BUF_MESSAGE_Helper>(MsgOrig)); }
        }

        #region Методы проверки данных 

        private void Validate_REF_FILE()
        {
            // Each file is compared with the file of the same ISN_REF_FILE in the original
            // message, or with null for a new message or a new file.
            foreach (REF_FILE_Entity rf in Msg.REF_FILE_List)
            {
                // Удаляемые файлы не проверяем
                if (rf.IsState(EntityStateEnum.Delete))
                {
                    continue;
                }

                // Общие проверки существующих и новых реквизитов "Файл сообщения"
                RefFileHelper.Validate_REF_FILE_Common(rf, MsgOrig == null
                                                                 ? null
                                                                 : MsgOrig.REF_FILE_List.FirstOrDefault(
                                                                     e => e.ISN_REF_FILE == rf.ISN_REF_FILE));

                // Проверки новых реквизитов "Файл сообщения"
                if (rf.IsState(EntityStateEnum.Add, EntityStateEnum.Edit))
                {
                    // Проверка обязательных полей
                    // api_validate_required.REF_FILE_Entity.NAME
                    EntityTRIT.ValidateValueRequired(rf.NAME, "Название файла", "Файлы");
                    // api_validate_required.REF_FILE_Entity.DESCRIPTION
                    EntityTRIT.ValidateValueRequired(rf.DESCRIPTION, "Описание", "Файлы");

                    // Проверка: пустое значение
                    // api_validate_empty.REF_FILE.CATEGORY
                    if (!string.IsNullOrEmpty(rf.CATEGORY))
                    {
                        // Added or edited files must leave CATEGORY empty. After this, LOCK_FLAG 0
                        // clears ISN_USER_LOCK, while a new file or a changed LOCK_FLAG records
                        // the current user as the locker; for example, setting LOCK_FLAG to 1 on
                        // an existing file stamps the saving user. An untouched flag keeps the
                        // stored locker.
                        throw AppTrace.Err(
                            "Не допустимое значение поля \"Категория\" в реквизите \"Файлы\".");
                    }

                    // api_validate_empty.REF_FILE.ISN_USER_LOCK
                    if (rf.LOCK_FLAG == 0)
                        rf.SetVal("ISN_USER_LOCK", null);
                    else if (rf.IsState(EntityStateEnum.Add) || rf.IsDirty("LOCK_FLAG"))
                        rf.SetVal("ISN_USER_LOCK",
                                  Context.User().ISN_LCLASSIF);

                    // api_validate_empty.REF_FILE.IS_HIDDEN
                    if (rf.IsDirty("IS_HIDDEN"))
                    {
                        // IS_HIDDEN, APPLY_EDS and SEND_ENABLED each fail only when modified to a
                        // non-null value, so values already stored pass.
                        if (rf.IS_HIDDEN != null)
                        {
                            throw AppTrace.Err(
                                "Не допустимое значение поля \"Скрытый\" в реквизите \"Файлы\".");
                        }
                    }

                    // api_validate_empty.REF_FILE.APPLY_EDS
                    if (rf.IsDirty("APPLY_EDS"))
                    {

                        if (rf.APPLY_EDS != null)
                        {
                            throw AppTrace.Err(
                                "Не допустимое значение поля \"Применять ЭП\" в реквизите \"Файлы\".");
                        }
                    }

                    // api_validate_empty.REF_FILE.SEND_ENABLED
                    if (rf.IsDirty("SEND_ENABLED"))
                    {
                        if (rf.SEND_ENABLED != null)
                        {
                            throw AppTrace.Err(
                                "Не допустимое значение поля \"Рассылать\" в реквизите \"Файлы\".");
                        }
                    }
                }

                // Валидация в дочерней записи ЭП
                foreach (REF_FILE_EDS_Entity ed in rf.REF_FILE_EDS_List)
                {
                    // EDS child keys are checked for every non-deleted file, including unchanged
                    // ones, because this loop sits outside the add/edit branch.
                    ValidateChildKeys(rf, ed, "ЭП Файла", "ISN_REF_FILE_EDS", "ISN_REF_FILE");
                }
            }
        }

        #endregion

        #region Методы, выполняемые в Order 800 

        public override void BeforeSave()
        {
            if (Context.VerifyRights)
            {
                BUF_FOLDER_Entity fld = Msg.BUF_FOLDER_Ref.Entity;
                // Visibility is checked only for folders of kind 1: a new message needs a readable
                // folder, and an existing one needs its original message to be readable. Other
                // folder kinds skip both checks.
                if (fld.KIND_FOLDER == 1)
                {
                    if (MsgOrig == null && !new BUF_FOLDER_Helper(Context, fld).CanView())
                    {
                        throw LogicTrace.Err("Папка концентратора не доступна пользователю на чтение.");
                    }
                    if (MsgOrig != null && !HelperOrig.CanView())
                    {
                        throw LogicTrace.Err("Сообщение не доступно пользователю на чтение.");
                    }
                }
            }

            // File validation runs whether or not rights are verified.
            Validate_REF_FILE();
        }

        #endregion

        #region Методы, выполняемые в Order 900 

        public override void Save()
        {
            // Копирование из концентратора в БД
            RefFileHelper.TakeREF_FILEFromTEMP_RC(Entity);

            // Contents are moved in from the temporary store before the base save and written out
            // after it, for every file and EDS record in the list, whatever its state.
            base.Save(); // Name="SYN_800_REF_FILE_CONTENT_TO_DB"

            // Запись в файл РК
            foreach (REF_FILE_Entity refFileEntity in Msg.REF_FILE_List)
            {
                RefFileHelper.WriteContents(refFileEntity);
                foreach (REF_FILE_EDS_Entity refFileEdsEntity in refFileEntity.REF_FILE_EDS_List)
                {
                    RefFileHelper.WriteContents(refFileEdsEntity);
                }
            }
        }

        protected override void ExecuteSaveCommand(EntityBase ent)
        {
            base.ExecuteSaveCommand(ent);

            // After the base command, added or edited message field rows that hold any of the four
            // VP_ keys trigger BUF_MESSAGE_FIELDS_Entity_for_SF_Part, with arguments built from
            // the row. Other entities get only the base command.
            if (ent is BUF_MESSAGE_FIELDS_Entity &&
                ent.IsState(EntityStateEnum.Add, EntityStateEnum.Edit) &&
                (new[] {"VP_CABINET", "VP_KIND", "VP_CITY", "VP_ADDRESS"}).Any(fld => ent.ContainsKey(fld)))
            {
                WorkContext.Current.Head.Execute("BUF_MESSAGE_FIELDS_Entity_for_SF_Part", CommandArgsFromEntity(ent));
            }
        }

        #endregion

        #region Методы, выполняемые AfterCommit 

        public override EventHandler AfterCommit
        {
            get
            {
                // Selects files marked for deletion, plus every file not newly added when the
                // whole message is deleted. For example, deleting a message with one stored file
                // and one file added in this save passes only the stored one.
                return
                    RefFileHelper.GetDeleteOnCommit(Msg.REF_FILE_List.Where(rf => rf._State == EntityStateEnum.Delete ||
                                                                                 (Msg._State == EntityStateEnum.Delete &&
                                                                                  rf._State !=
                                                                                  EntityStateEnum.Add)));
            }
        }

        #endregion
    }
}
