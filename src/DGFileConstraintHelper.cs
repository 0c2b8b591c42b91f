/*
 * Checks attached files against the size and extension limits set for a document group and file
 * category, falling back to the limits of group "0." when the group sets neither. Category and
 * DueDocGroup must be set before any check, because their getters throw while unset. SourceList
 * holds both files already accepted (isNew false) and candidates (isNew true). GetSkipFiles,
 * AppendItem and GetMsgSkipFiles mark each file that passes as not new, so its size counts toward
 * the total that later files are measured against.
 */
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo96.Api.Entities.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Briraria.Delo96.Api
{
    public class DGFileConstraintHelper
    {
        
        /// <summary>
        /// Имя категории вложения
        /// </summary>
        private string _category;
        public string Category
        {
            get
            {
                if (_category == null)
                {
                    throw AppTrace.Err("Не задана Category в DGFileConstraintHelper.");
                }
                return _category;
            }
            set
            {
                _category = value;
            }
        }

        /// <summary>
        /// Список файлов для обработки
        /// </summary>
        private List<FileItem> _sourceList;
        public List<FileItem> SourceList
        {
            get
            {
                if (_sourceList == null)
                {
                    _sourceList = new List<FileItem>();
                }

                return _sourceList;
            }
            set
            {
                _sourceList = value;
            }
        }

        /// <summary>
        /// Группа документов для определения ограничений
        /// </summary>
        private string _dueDocGroup;
        public string DueDocGroup
        {
            get
            {
                if (_dueDocGroup == null)
                {
                    throw AppTrace.Err("Не задана группа документов для определения ограничений в DGFileConstraintHelper.");
                }

                return _dueDocGroup;
            }
            set
            {
                _dueDocGroup = value;
            }
        }

        #region Свойства из DOCGROUP

        /// <summary>
        /// Получить ограничения для выбранной группы и категории
        /// </summary>
        protected DG_FILE_CONSTRAINT_Entity DGFileConstraint
        {
            get
            {
                var rec = EntityHelper.Load<DOCGROUP_CL_Entity>(new DOCGROUP_CL_Ref(this.DueDocGroup));
                // Each read loads the group again and takes the first constraint whose CATEGORY
                // equals Category; null when the group has no such entry.
                return rec?.DG_FILE_CONSTRAINT_List.Where(dgc => dgc.CATEGORY.Equals(this.Category)).FirstOrDefault();
            }
        }

        /// <summary>
        /// Получить ограничения для нулевой группы док-тов и выбранной категории
        /// </summary>
        protected DG_FILE_CONSTRAINT_Entity SysFileConstraint
        {
            get
            {
                var rec = EntityHelper.Load<DOCGROUP_CL_Entity>(new DOCGROUP_CL_Ref("0."));
                // Unlike DGFileConstraint, the loaded record is not null-checked here, so the "0."
                // group must load.
                return rec.DG_FILE_CONSTRAINT_List.Where(dgc => dgc.CATEGORY.Equals(this.Category)).FirstOrDefault();
            }
        }

        /// <summary>
        /// Признак того что необходимо получить параметры ограничений из группы док-тов а не из системных
        /// </summary>
        protected bool getFromDG
        {
            get
            {
                var r = DGFileConstraint;
                if (r == null) return false;
                // The group's own entry wins only if it sets extensions or a size limit. An entry
                // with both empty counts as absent, and all three limit properties then read the
                // system entry.
                return string.IsNullOrEmpty(r.EXTENSIONS) ? (r.MAX_SIZE != null) : true;
            }
        }

        /// <summary>
        /// Получить допустимые расширения для прикрепляемых файлов
        /// </summary>
        protected string EXTENSIONS
        {
            get
            {
                // When getFromDG is true DGFileConstraint is known to be non-null, so only the
                // system branch needs the null-conditional.
                return !this.getFromDG ? SysFileConstraint?.EXTENSIONS : DGFileConstraint.EXTENSIONS;
            }
        }

        /// <summary>
        /// Получить максимально допустимый размер файлов из настроек сис параметров или из группы док-тов, кбайт
        /// </summary>
        protected int? MAX_SIZE
        {
            get
            {
                var size = !this.getFromDG ? SysFileConstraint?.MAX_SIZE : DGFileConstraint.MAX_SIZE;
                // The stored value is in kilobytes and is returned in bytes: 10240 becomes
                // 10485760.
                return size == null ? (int?)null : size * 1024;
            }
        }

        /// <summary>
        /// Получить признак однофайловой загрузки
        /// </summary>
        protected bool ONE_FILE
        {
            get
            {
                // With no system entry the comparison is null == 1, which is false, so the
                // multi-file (summed) mode applies.
                return !this.getFromDG ? SysFileConstraint?.ONE_FILE == 1 : DGFileConstraint.ONE_FILE == 1;
            }
        }
        #endregion

        /// <summary>
        /// Выдать категорию файлов для РК/РКПД
        /// </summary>
        public static string GetCategory(int kindDoc, string category = null)
        {
            switch (kindDoc)
            {
                case (int)KIND_DOC.RES: // Резолюция
                    // A resolution with no category yields "RESOLUTION"; any non-empty category
                    // yields "REPLY". Projects map the same way to "PRJ_RC" and "PRJ_VISA_SIGN",
                    // and every other kind to "DOC_RC".
                    return string.IsNullOrEmpty(category) ? "RESOLUTION" : "REPLY";
                case (int)KIND_DOC.PRJ:  // Проект документа
                    return string.IsNullOrEmpty(category) ? "PRJ_RC" : "PRJ_VISA_SIGN";
                default:
                    return "DOC_RC";
            }
        }

        /// <summary>
        /// Вложения для РК, резолюций и ответов РДЛ
        /// </summary>
        private static bool isRC(string category)
        {
            // Chooses the "РК" or "РКПД" wording in the messages built by GetMsgSkipFiles.
            return category == "DOC_RC" || category == "RESOLUTION" || category == "REPLY";
        }
        public static string GetCategory(KIND_DOC kindDoc, string category)
        {
            return GetCategory((int)kindDoc, category);
        }
       

        /// <summary>
        /// Список разрешенных расширений
        /// </summary>
        protected IEnumerable<string> ParmsExtensionsList
        {
            get
            {
                // Entries may be separated by commas or semicolons, and empty entries are dropped.
                var extensions = (this.EXTENSIONS ?? string.Empty).Split(new char[] { ',', ';' },StringSplitOptions.RemoveEmptyEntries);
                foreach (var e in extensions)
                {
                    var parts = e.Split('.');
                    if (parts.Count() > 1)
                    {
                        // Only the text after the first dot is kept: "*.PDF;*.docx" gives ".pdf"
                        // and ".docx". An entry with no dot, such as "pdf", yields nothing, and
                        // "*.tar.gz" yields only ".tar".
                        yield return "." + parts[1].ToLower(); // Строковое значение расширения
                    }
                }
            }
        }

        /// <summary>
        /// Получить суммарный размер существующих файлов
        /// </summary>
        protected int? sumSizeExistFiles
        {
            get
            {
                // Adds up only files no longer marked new; Sum over int? skips null sizes, and an
                // empty list gives 0.
                return this.SourceList.Where(f => !f.isNew)
                    .Select(f => f.Size)
                    .Sum();
            }
        }
        /// <summary>
        /// Проверка размера файла
        /// </summary>
        public bool CheckFileSize(FileItem fi)
        {
            // A missing or zero limit means no size check at all.
            if (this.MAX_SIZE == null || MAX_SIZE == 0) return true;
            
            int? totalFileSize = null;
            if (!this.ONE_FILE)
            {
                // In summed mode with a 10 MB limit, 6 MB already accepted plus a 5 MB file gives
                // 11 MB, so the file is rejected. In one-file mode only the 5 MB is compared, and
                // the file passes.
                totalFileSize = this.sumSizeExistFiles + fi.Size; // Суммируем с уж существующими
            }
            else
            {
                totalFileSize = fi.Size;
            }

            // If the file size is null the total is null, the lifted comparison is false, and the
            // file passes.
            if (totalFileSize > MAX_SIZE)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Проверка расширений файла
        /// </summary>
        public bool CheckFileExt(FileItem fi)
        {
            // Если для группы допустимые расширения не указаны, то разрешены все
            if (string.IsNullOrEmpty(this.EXTENSIONS)) return true;

            // Сверяем расширения (перевод в нижний регистр)
            return this.ParmsExtensionsList.Contains(fi.Ext.ToLower());
        }

        /// <summary>
        /// Проверка файла на допустимый размер и расширения
        /// </summary>
        public bool CheckFile(FileItem fi)
        {
            // Проверяем файлы на соответствия разрешенным расширениям и размерам
            if (!this.CheckFileSize(fi) || !this.CheckFileExt(fi))
            {
                // Size is checked first; the extension check runs only if the size passes.
                return false;
            }

            return true;

        }

        /// <summary>
        /// Получить список файлов, которые не прошли по условиям (расширения, объемы)
        /// </summary>
        public IEnumerable<FileItem> GetSkipFiles()
        {
            var skippedFiles = new List<FileItem>();
            // Files are checked in list order. Because each file that passes is then marked not
            // new, it adds to sumSizeExistFiles for every later candidate, so earlier files take
            // the size budget first.
            foreach (var file in this.SourceList.Where(f => f.isNew))
            {
                if (!this.CheckFile(file))
                {
                    skippedFiles.Add(file);
                    continue;
                }
                else
                {
                    // Marks the first list item with the same Isn, which is normally the file
                    // being checked, as accepted.
                    this.SourceList.Where( f => f.Isn == file.Isn).FirstOrDefault().isNew = false;  
                }
            }
            return skippedFiles;
        }

        /// <summary>
        /// Добавить файл в список файлов для загрузки контрола
        /// </summary>
        public bool AppendItem(FileItem item)
        {
            // A duplicate Isn is refused before any limit is checked.
            if (SourceList.Exists(fi => fi.Isn == item.Isn)) return false;
            if (!CheckFile(item)) return false;
            // The added item is stored as already accepted, so its size counts toward later summed
            // checks.
            item.isNew = false;
            SourceList.Add(item);
            return true;
        }

        /// <summary>
        /// Выдать строки с названием и идентификаторами для файлов, которые попали под ограничения
        /// </summary>
        public KeyValuePair<string,string> GetInfoSkipFiles()
        {
            var isn = string.Empty;
            var name = string.Empty;
            // Calling GetSkipFiles here also marks passing files as not new.
            foreach (var file in this.GetSkipFiles())
            {
                if (isn != string.Empty)
                {
                    isn += ",";
                    name += "|";
                }
                isn += file.Isn.ToString();
                name += file.Name;
            }
            // Returns one pair: the key is the comma-joined Isns and the value is the pipe-joined
            // names, for example "5,9" and "a.pdf|b.exe". With nothing skipped both strings are
            // empty.
            return new Dictionary<string, string> { { isn, name } }.FirstOrDefault();
        }


        /// <summary>
        /// Проверка файлов на соответствие размеру и расширениям
        /// </summary>
        /// <returns>Строка с сообщением об ошибках</returns>
        public string GetMsgSkipFiles(out IEnumerable<FileItem> skippedFiles)
        {
            var errFileExtension = new List<string>();
            var errFileSize = new List<string>();
            var msg = new StringBuilder();

            // Skipped files are checked again below to find the reason. By then, files accepted in
            // GetSkipFiles count toward the sum, and a file can land in both error lists.
            skippedFiles = GetSkipFiles();
            foreach (var item in skippedFiles)
            {
                if (item != null)
                {
                    if (!this.CheckFileExt(item)) errFileExtension.Add(System.IO.Path.GetFileName(item.Name));
                    if (!this.CheckFileSize(item)) errFileSize.Add(System.IO.Path.GetFileName(item.Name));
                }
            }

            // По ошибкам превышения размера
            if (errFileSize.Count > 0)
            {
                if (errFileSize.Count == 1)
                {
                    // The trailing period is added only when an extension section follows. The
                    // megabyte figure uses integer division of the byte limit, so 10485760 bytes
                    // shows as 10.
                    msg.AppendLine(string.Format("Файл '{0}' не был добавлен, поскольку его размер превышает допустимый для данной {1} ({2}){3}",
                        errFileSize[0],
                        isRC(this.Category) ? "РК" : "РКПД",
                        (this.MAX_SIZE / 1024 / 1024).GetValueOrDefault().ToString() + " МБ",
                        errFileExtension.Count > 0 ? "." : ""));
                }
                else if (ONE_FILE)
                {
                    // Several oversized files in one-file mode are listed by name, since each was
                    // too large on its own.
                    msg.AppendLine(string.Format("Следующие файлы не были добавлены, поскольку их размер превышает допустимый для данной {0}({1}):",
                        isRC(Category) ? "РК\r\n" : "РКПД " ,
                        (this.MAX_SIZE / 1024 / 1024).GetValueOrDefault().ToString() + " МБ")
                        );
                    foreach (var err in errFileSize)
                    {
                        msg.AppendLine("- " + err);
                    }
                }
                else
                {
                    // In summed mode no names are listed, because the failure depends on the
                    // combined size.
                    msg.AppendLine(string.Format("Выбранные файлы не были добавлены, поскольку их суммарный размер превышает допустимый для данной {0} ({1})",
                        isRC(this.Category) ? "РК": "РКПД ",
                        (this.MAX_SIZE / 1024 / 1024).GetValueOrDefault().ToString() + " МБ")
                        );
                }
            }

            // A blank line separates the size section from the extension section when both appear.
            if ((errFileSize.Count > 0) && (errFileExtension.Count > 0))
                msg.AppendLine();

            // По расширениям
            if (errFileExtension.Count > 0)
            {
                if (errFileExtension.Count == 1)
                {
                    // The name is shown without its extension, and the rejected extension is shown
                    // in lower case. The allowed list is shown as stored in EXTENSIONS, not in
                    // normalised form.
                    msg.AppendLine(string.Format("Файл '{0}' не был добавлен, поскольку для данной {1} запрещено добавление файлов с расширением {2}. Допустимыми являются файлы следующих форматов: {3}{4}",
                        System.IO.Path.GetFileNameWithoutExtension(errFileExtension[0]),
                        isRC(this.Category) ? "РК": "РКПД",
                        System.IO.Path.GetExtension(errFileExtension[0]).ToLower(),
                        this.EXTENSIONS,
                        errFileSize.Count > 0 ? "." : ""));
                        
                }
                else
                {
                    msg.AppendLine("Следующие файлы не были добавлены из-за их формата:");
                    foreach (var err in errFileExtension)
                    {
                        msg.AppendLine("- " + err);
                    }
                    msg.AppendLine(string.Format("Допустимыми являются файлы следующих форматов: {0}", this.EXTENSIONS));
                }
            }
            // Empty when no file was skipped.
            return msg.ToString();
        }

    }
}
