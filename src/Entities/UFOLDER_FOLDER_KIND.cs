namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Вид папки пользователя (UFOLDER.FOLDER_KIND): что лежит в папке.
    /// </summary>
    public enum UFOLDER_FOLDER_KIND
    {
        /// <summary>Документы</summary>
        Doc = 1,

        /// <summary>Резолюции</summary>
        Resolution = 2,

        /// <summary>Проекты документов</summary>
        Project = 3
    }
}
