// Replacement for the framework library Briraria.Delo.Common (not served by any registry): the
// content storages of attached files. A storage keeps contents under string ids. Storage group 0
// keeps them in the database (table FILE_CONTENTS); every other group keeps them on this
// machine's file system, in the folder of a storage library (LIB_LIBRARY with its LIB_PARAM
// DIRECTORY, else LIBRARY): the library given, else the library of the group ("GRStorage<N>").
// Groups 11, 12 and 14 asked for without a library write through file links: the application's
// FileLinkContentStorage, found by name in the assembly of its entities.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Briraria.Delo.ContentStorage;

namespace Briraria.Delo.Common
{
    public interface IContentStorage
    {
        /// <summary>The content under an id, as a stream the caller closes.</summary>
        Stream GetStream(string id);

        /// <summary>Copies the content under an id into a stream.</summary>
        void ReadToStream(string id, Stream destination);

        /// <summary>Writes a stream's content under an id (the extension is that of the file's name).</summary>
        void WriteFromStream(Stream source, string ext, string id);

        /// <summary>The content of one id copied under another.</summary>
        void CopyContents(string sourceId, string targetId);

        /// <summary>The content of one id moved under another.</summary>
        void MoveContents(string sourceId, string targetId);

        void Delete(string id);
    }

    /// <summary>Gives the storage of a storage group.</summary>
    public class ContentStorageFactory
    {
        /// <summary>The setting (configuration key) that names the storage group new files go to.</summary>
        public const string GrStorageSetting = "Briraria:GrStorage";

        public IContentStorage GetContentStorage(int grStorage, long? isnLib = null)
        {
            if (grStorage == 0)
                return new DbContentsStorage();
            if (isnLib == null && grStorage is 11 or 12 or 14)
                return (IContentStorage)Activator.CreateInstance(_fileLinkStorage.Value, true);
            return new FileSystemContentsStorage(LibraryFolder(grStorage, isnLib));
        }

        private static readonly Lazy<Type> _fileLinkStorage = new(() => EntitiesFactory.EntityTypes.Select(t => t.Assembly).Distinct()
            .SelectMany(a => a.GetTypes()).First(t => t.Name == "FileLinkContentStorage" && typeof(IContentStorage).IsAssignableFrom(t)));

        /// <summary>The storage group of new files: the setting, else 2 when a library "GRStorage2" exists, else 0 (database).</summary>
        public int GetCurrentGrStorage()
        {
            var cfg = Briraria.Delo.Abstractions.DI.StaticServiceProvider.GetService<Microsoft.Extensions.Configuration.IConfiguration>();
            if (int.TryParse(cfg?[GrStorageSetting], out int gr))
                return gr;
            var isn = Scalar("SELECT ISN_LIBRARY FROM LIB_LIBRARY WHERE NAME = @name", new Dictionary<string, object> { ["name"] = "GRStorage2" });
            return isn == null || isn is DBNull ? 0 : 2;
        }

        /// <summary>The folder of a library on this machine.</summary>
        public static string LibraryFolder(int grStorage, long? isnLib)
        {
            object isn = isnLib;
            if (isn == null)
                isn = Scalar("SELECT ISN_LIBRARY FROM LIB_LIBRARY WHERE NAME = @name", new Dictionary<string, object> { ["name"] = "GRStorage" + grStorage });
            if (isn == null || isn is DBNull)
                throw AppTrace.Err("Не найдена библиотека хранения файлов для группы {0}.", grStorage);
            var folder = Scalar(
                "SELECT PARAM_VALUE FROM LIB_PARAM WHERE ISN_LIBRARY = @isn AND PARAM_NAME IN ('DIRECTORY', 'LIBRARY') ORDER BY CASE PARAM_NAME WHEN 'DIRECTORY' THEN 0 ELSE 1 END LIMIT 1",
                new Dictionary<string, object> { ["isn"] = Convert.ToInt64(isn) }) as string;
            if (string.IsNullOrEmpty(folder))
                throw AppTrace.Err("У библиотеки {0} не задана папка (DIRECTORY).", isn);
            return folder;
        }

        /// <summary>The first value of the first row of an SQL text, or null.</summary>
        internal static object Scalar(string sql, IDictionary<string, object> parameters)
        {
            object result = null;
            WorkContext.Current.Head.Query(sql, parameters, (reader, names) =>
            {
                if (result == null && reader.Read())
                    result = reader.IsDBNull(0) ? null : reader.GetValue(0);
            });
            return result;
        }
    }
}
