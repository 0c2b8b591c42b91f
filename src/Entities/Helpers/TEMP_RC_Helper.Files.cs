using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities.Helpers
{
    public partial class TEMP_RC_Helper
    {
        /// <summary>
        /// Порядок файлов временной РК меняет тот, кто может её просматривать (её создатель).
        /// </summary>
        public bool CanEditFileWeight(string category)
        {
            return WarnIfNot(CanView(), "Недостаточно прав на сортировку файлов");
        }

        /// <summary>
        /// Файл временной РК удаляет тот, кто может его просматривать.
        /// </summary>
        public bool CanDeleteFile(REF_FILE_Ref fileRef)
        {
            return WarnIfNot(CanViewFile(fileRef), "Недостаточно прав для удаления файла");
        }

        /// <summary>
        /// Подписать файл временной РК может тот, кто его видит и имеет право подписи (HasAddEds).
        /// </summary>
        public bool CanSignFile(REF_FILE_Ref fileRef)
        {
            bool ans;
            string key = string.Concat("CanSignFile", fileRef.ISN_REF_FILE);
            if (!Known(key, out ans))
                ans = CanViewFile(fileRef) && User.Rights.HasAddEds;
            return RegisterAnswer(key, WarnIfNot(ans, "Недостаточно прав для подписи файла {0}"));
        }
    }
}
