/*
 * Manages the content of file records and their signature records. Callers stage content under the
 * "$Contents" attribute through the SetContents overloads. Validate_REF_FILE_Common then derives
 * FILESIZE and the storage group from that staged value, and WriteContents later pushes it into a
 * content storage, a file link or the database. Reading goes through an IFileService resolved from
 * the static service provider, and each async call is blocked on synchronously. Other helpers pick
 * the owner-specific IFileHelper from a KIND_DOC code for rights checks, classify main and draft
 * files by name and description patterns, move read marks from temporary cards, and build a
 * deferred deletion handler for storage group 2.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Briraria.Delo.Common;
using System.Text.RegularExpressions;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo96.Api.Entities.Helpers;
using Briraria.Delo.Abstractions.DI;
using Microsoft.Extensions.DependencyInjection;

namespace Briraria.Delo96.Api
{
	public static partial class RefFileHelper
	{
		/// <summary>
		/// Key of the pseudo-attribute that carries staged content. Its value may be a Stream, a
		/// local path string, a prefixed transfer id string, or a source REF_FILE_Entity or
		/// REF_FILE_EDS_Entity, and every reader here dispatches on that runtime type.
		/// </summary>
		private const string CONTENTS_ATTR_NAME = "$Contents";

		/// <summary>
		/// Получить объект-хранилище
		/// </summary>
		/// <param name="grStorage">
		/// Значимое условие:
		///   0 - файл прикрепляется напрямую;
		///   1 - файл в контент-сервере;
		///   2 - файл также в файловой системе.
		/// </param>
		/// <param name="isnLib">ISN библиотеки, информация о которой будет записана в if_msg.</param>
		public static IContentStorage GetStorage(int grStorage, long? isnLib = null)
		{
			// This class keeps no storage of its own; each call asks a newly created factory.
			ContentStorageFactory factory = new ContentStorageFactory();

			return factory.GetContentStorage(grStorage, isnLib);
		}

		/// <summary>
		/// Validate_REF_FILE_Common stamps this value into GR_STORAGE whenever new content is
		/// staged, so WriteContents then writes into the current group.
		/// </summary>
		public static int GetCurrentGrStorage()
		{
			ContentStorageFactory factory = new ContentStorageFactory();

			return factory.GetCurrentGrStorage();
		}

		/// <summary>
		/// In WriteContents, groups 11, 12 and 14 are written through FileLink.WriteFromStream and
		/// ISN_FILELINK instead of the storage object, and they also rule out the direct copy or
		/// move between records.
		/// </summary>
		private static bool IsInvertMode(int grStorage)
		{
			return new[] { 11, 12, 14 }.Contains(grStorage);
		}

		/// <summary>
		/// Читает содержимое файла в поток
		/// </summary>
		/// <param name="fileRef"></param>
		/// <param name="output"></param>
		public static void OpenFile(REF_FILE_Ref fileRef, Stream output)
		{
			IFileService fileService = StaticServiceProvider.ServiceProvider.GetService<IFileService>();
			// Wait blocks the calling thread until the service has written the whole file into
			// output; a failure surfaces wrapped in an AggregateException.
			fileService.ReadToStream(fileRef.ISN_REF_FILE, output).Wait();
		}

		/// <summary>
		/// Вычисляет размер файла в КБайтах с учетом того, что 1 КБ = 1024 Б.
		/// </summary>
		/// <param name="sizeInBytes">Размер файла в байтах</param>
		public static int CalculateRefFileSize(long sizeInBytes)
		{
			// Rounds up, so any partial kilobyte counts as a whole one: 0 bytes gives 0, 1 and
			// 1024 give 1, and 1025 gives 2. Convert.ToInt32 throws OverflowException when the
			// kilobyte count exceeds the int range.
			return Convert.ToInt32(Math.Ceiling(sizeInBytes / (double)1024));
		}

		/// <summary>
		/// FILESIZE записи по текущему контенту.
		/// </summary>
		/// <returns>Если контента нет, возвращает null</returns>
		internal static int? GetContentsSizeKB(EntityBase entity)
		{
			object attrVal;

			// An absent or null $Contents means nothing is staged, and the caller treats the null
			// result as no content.
			if (!entity.TryGetValue(CONTENTS_ATTR_NAME, out attrVal) || attrVal == null)
				return null;

			long sizeInBytes = 0;

			// Если атрибут $Contents будет иметь тип REF_FILE_Entity, тогда он будет рассматриваться как источник
			// записи контента из другого файла
			if (attrVal is REF_FILE_Entity)
			{
				// A source record already carries its size, so its FILESIZE is reused and no
				// content is read.
				return ((REF_FILE_Entity)attrVal).FILESIZE;
			}
			else if (attrVal is REF_FILE_EDS_Entity)
			{
				// Размер в сутевом выражении не важен, т.к. ЭП всегда хранится в БД
				return 1;
			}
			if (attrVal is Stream)
			{
				// The stream's Length is used as is, so the stream must support seeking; its
				// position is not touched.
				sizeInBytes = ((Stream)attrVal).Length;
			}
			else if (attrVal is string && ((string)attrVal).Contains(FdulzHelper.Prefix))
			{
				// A string holding the transfer prefix names a file in the FdulzHelper gate
				// folder: the prefix is stripped and the id is combined with Gate to find the file
				// on disk.
				var fileID = (string)attrVal;
				var fdulz = new FdulzHelper();
				var path = System.IO.Path.Combine(fdulz.Gate, FdulzHelper.IdWithoutPrefix(fileID));
				sizeInBytes = new FileInfo(path).Length;
			}
			else
			{
				// Any other value is expected to be a local path string, and the size of that file
				// on disk is taken.
				sizeInBytes = new FileInfo(((string)attrVal)).Length;
			}

			return CalculateRefFileSize(sizeInBytes);
		}

		/// <summary>
		/// Пересчитать и записать fILELINK.PATH
		/// </summary>
		internal static void FixFileLink(REF_FILE_Entity rf)
		{
			// WorkContext.Current.Head.Execute runs the "FixFILELINK" command with the record id,
			// its file link and its storage group. WriteContents calls this last in its REF_FILE
			// branch, once the content and ISN_FILELINK are settled.
			WorkContext.Current.Head.Execute("FixFILELINK", rf.ISN_REF_FILE, rf.ISN_FILELINK, rf.GR_STORAGE);
		}

		internal static void UpdateREF_FILE_PATH(REF_FILE_Entity rf)
		{
			// Использование унифицированного механизма обновления, вместо установки переменной, т.к. это 
			// делает невозможным механизм перезаписи в сессиях, когда нужно например: прочитать блоб -> сохранить -> прочитать
			// при этом значение PATH у объекта Entity условно равно 1, а запись в базе равно 2.
			WorkContext.Current.Head.Execute(
				"UpdateREF_FILE_PATH",
				rf.ISN_REF_FILE,
				rf.PATH);
		}

		public static string ContentLink(string fileID)
        {
            // Produces the prefixed id form that GetContentsSizeKB and WriteContents recognise, so
            // staging the result as contents routes it through the FdulzHelper branch.
            return FdulzHelper.IdWithPrefix(fileID);
		}

		[Obsolete("Второй аргумент не используется, вариант добавлен чтобы не сыпались пакеты")]
		public static void WriteContents(EntityBase entity, bool canDelFromFdulz)
		{
			WriteContents(entity);
		}

        /// <summary>
        /// Writes the staged $Contents of a REF_FILE or REF_FILE_EDS record into its destination,
        /// and returns at once when nothing is staged. Any entity that is not a REF_FILE_Entity is
        /// cast to REF_FILE_EDS_Entity.
        /// </summary>
        public static void WriteContents(EntityBase entity)
		{
			object attrVal;

			if (!entity.TryGetValue(CONTENTS_ATTR_NAME, out attrVal) || attrVal == null)
				return;

            var stream = attrVal as Stream;
            var rf = attrVal as REF_FILE_Entity;
            var rfe = attrVal as REF_FILE_EDS_Entity;
            // Only streams opened inside this method are closed at the end: those opened from a
            // transfer id, from a path, or over a temporary copy. A Stream supplied by the caller
            // stays open and remains the caller's to dispose.
            bool needToCloseStream = stream == null;
            // Set only when a source record's content is buffered through a temporary file; the
            // finally block deletes that file.
            string tempStorageFile = null;

            try
            {
                if (stream == null)
                {
                    var fileId = attrVal as string;
                    if (fileId != null && fileId.Contains(FdulzHelper.Prefix))
                    {
                        // The prefix is removed before the id goes to PopFile, and the returned
                        // stream becomes the content source.
                        stream = new FdulzHelper().PopFile(FdulzHelper.IdWithoutPrefix(fileId), true);
                    }
                }

                if (stream == null)
                {
                    var path = attrVal as string;
                    if (path != null)
                    {
                        // FileShare.ReadWrite lets the file be read even while another process
                        // holds it open for writing.
                        stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    }
                }

                if (entity is REF_FILE_Entity)
			    {
				    REF_FILE_Entity cur = (REF_FILE_Entity)entity;
				    IContentStorage storage = GetStorage(cur.GR_STORAGE);
				
				    // The fast path applies only when the source sits in the same storage group
				    // and that group is not a file-link group. The storage then duplicates content
				    // by record ids, and no bytes pass through this method.
				    if (rf != null && cur.GR_STORAGE == rf.GR_STORAGE && !IsInvertMode(cur.GR_STORAGE))
				    {
					    // Если файл из REF_FILE, то делаем копирование в контент-сервере
					    if (rf.KIND_DOC != KIND_DOC.TEMP_RC)
                        {
                            storage.CopyContents(rf.ISN_REF_FILE.ToString(), cur.ISN_REF_FILE.ToString());
                        }
                        else
                        {
                            // Sources belonging to temporary cards are moved rather than copied,
                            // so their content leaves the source id.
                            storage.MoveContents(rf.ISN_REF_FILE.ToString(), cur.ISN_REF_FILE.ToString());
                        }
				    }
				    else
				    {
					    // In a file-link group shared with the source, the new record reuses the
					    // source's ISN_FILELINK instead of getting a copy. PATH is cleared and
					    // saved through UpdateREF_FILE_PATH.
					    if (rf != null && rf.ISN_FILELINK != null && cur.GR_STORAGE == rf.GR_STORAGE)
					    {
						    cur.ISN_FILELINK = rf.ISN_FILELINK;
						    cur.PATH = null;
                            UpdateREF_FILE_PATH(cur);
					    }
					    else
					    {
                            if (rf != null)
                            {
                                // Cross-group copies, and copies without a link, are buffered: the
                                // source content is read into a temporary file and then written
                                // like any new stream.
                                tempStorageFile = Path.GetTempFileName();
                                stream = File.Open(tempStorageFile, FileMode.Open);
                                GetContents(rf, stream);
                                // Rewinding is required because GetContents leaves the position at
                                // the end of the written data.
                                stream.Position = 0;
                            }				

					        if (IsInvertMode(cur.GR_STORAGE))
					        {
						        // File-link groups store the bytes through FileLink and keep only
						        // the returned ISN_FILELINK on the record.
						        var fl = FileLink.WriteFromStream(cur, stream);
						        cur.ISN_FILELINK = fl.ISN_FILELINK;
						        cur.PATH = null;
                                UpdateREF_FILE_PATH(cur);
					        }
					        else
					        {
						        // Other groups key the content by the record id and take the
						        // extension, without its dot, from NAME; the record's ISN_FILELINK
						        // is cleared.
						        storage.WriteFromStream(stream, GetExtension(cur.NAME), cur.ISN_REF_FILE.ToString());
						        cur.ISN_FILELINK = null;
					        }
					    }
				    }
                    // This runs after every REF_FILE branch above, including the copy and move
                    // paths.
                    FixFileLink(cur);
                }
                else
                {
                    // Signature data is written through database commands: a staged source
                    // signature is copied by COPY_EDS_DATA; otherwise the stream's bytes are read
                    // into one array sized from its Length and saved by SAVE_EDS_DATA.
                    REF_FILE_EDS_Entity e = (REF_FILE_EDS_Entity)entity;

                    if (rfe != null)
                    {
                        WorkContext.Current.Head.Execute("COPY_EDS_DATA", e.ISN_REF_FILE_EDS, rfe.ISN_REF_FILE_EDS);
                    }
                    else
                    {
                        byte[] result = new byte[stream.Length];

                        stream.Read(result, 0, result.Length);

                        WorkContext.Current.Head.Execute(
                            "SAVE_EDS_DATA",
                            e.ISN_REF_FILE_EDS,
                            result);
                    }
                }
            }
            finally
            {
                if (stream != null && needToCloseStream)
                {
                    stream.Close();
                }

                // A failed deletion of the temporary file is only logged, so it does not replace
                // the result or exception of the write itself.
                try
                {
                    if (tempStorageFile != null)
                    {
                        File.Delete(tempStorageFile);
                    }
                }
                catch (Exception exc)
                {
                    AppTrace.Info("Ошибка при попытке удаления временного файла {0}. {1}", tempStorageFile, exc.Message);
                }
            }
        }

		private static void ReadFileContents(REF_FILE_Entity rf, Stream output)
		{
			// Backs both REF_FILE GetContents overloads. It works like OpenFile but takes the
			// entity, and it blocks until the service has written the content.
			IFileService fileService = StaticServiceProvider.ServiceProvider.GetService<IFileService>();
			fileService.ReadToStream(rf.ISN_REF_FILE, output).Wait();
		}

		internal static byte[] ReadEdsContents(long isnRefFileEds)
		{
			IFileService fileService = StaticServiceProvider.ServiceProvider.GetService<IFileService>();
			// Result blocks until the service returns the whole signature as one byte array.
			return fileService.ReadEdsContents(isnRefFileEds).Result;
		}

		internal static void ReadEdsContents(long isnRefFileEds, Stream stream)
		{
			// The whole signature is buffered in memory, then written to stream from its current
			// position.
			byte[] arr = ReadEdsContents(isnRefFileEds);
			stream.Write(arr, 0, arr.Length);;
		}

		public static void SetContents(this REF_FILE_Entity refFile, string path)
		{
			// Each SetContents overload only stages a value on the record. Nothing is read or
			// stored until WriteContents runs, and Validate_REF_FILE_Common uses the staged value
			// to set FILESIZE.
			refFile.SetVal(CONTENTS_ATTR_NAME, path);
		}

		public static void SetContents(this REF_FILE_Entity refFile, Stream stream)
		{
			refFile.SetVal(CONTENTS_ATTR_NAME, stream);
		}

		public static void SetContents(this REF_FILE_Entity refFile, REF_FILE_Entity sourceRF)
		{
			// Staging a record instead of data makes WriteContents copy, move or link from that
			// source, and makes Verify_Source_REF_FILE_Rights check read rights on it first.
			refFile.SetVal(CONTENTS_ATTR_NAME, sourceRF);
		}

		public static void SetContents(this REF_FILE_EDS_Entity refFileEds, string path)
		{
			refFileEds.SetVal(CONTENTS_ATTR_NAME, path);

		}


		public static void SetContents(this REF_FILE_EDS_Entity refFileEds, Stream stream)
		{
			refFileEds.SetVal(CONTENTS_ATTR_NAME, stream);
		}

		public static void SetContents(this REF_FILE_EDS_Entity refFileEds, REF_FILE_EDS_Entity sourceRFE)
		{
			// A staged source signature is copied by the COPY_EDS_DATA command instead of being
			// read into memory.
			refFileEds.SetVal(CONTENTS_ATTR_NAME, sourceRFE);
		}

		/// <summary>
		/// Записывает содержимое файла в файл
		/// </summary>
		/// <param name="refFile"></param>
		public static void GetContents(this REF_FILE_Entity refFile, string path)
		{
			// FileMode.CreateNew throws IOException when path already exists, so an existing file
			// is never overwritten.
			using (FileStream stream = File.Open(path, FileMode.CreateNew))
			{
				ReadFileContents(refFile, stream);
			}
		}

		/// <summary>
		/// Записывает содержимое файла в поток
		/// </summary>
		/// <param name="refFile"></param>
		/// <param name="stream"></param>
		public static void GetContents(this REF_FILE_Entity refFile, Stream stream)
		{
			ReadFileContents(refFile, stream);
		}

		/// <summary>
		/// Получить файловый поток для чтения
		/// </summary>
		/// <param name="refFile"></param>
		/// <returns></returns>
		public static Stream GetStream(this REF_FILE_Entity refFile)
		{
			IFileService fileService = StaticServiceProvider.ServiceProvider.GetService<IFileService>();
			// Result blocks until the service hands back the stream for the record's content.
			return fileService.GetStream(refFile.ISN_REF_FILE).Result;
		}

		public static string GetExtension(this REF_FILE_Entity refFile)
		{
			return GetExtension(refFile.NAME);
		}

		public static string GetExtension(string fileName)
		{
			// Returns the extension without its dot: "report.docx" gives "docx". A null name, a
			// name with no extension, or a name ending in a dot gives an empty string.
			var ext = System.IO.Path.GetExtension(fileName);
			if (!string.IsNullOrEmpty(ext))
			{
				return ext.Substring(1);
			}
			return "";
		}

		/// <summary>
		/// Записывает содержимое файла в файл
		/// </summary>
		/// <param name="refFileEds"></param>
		public static void GetContents(this REF_FILE_EDS_Entity refFileEds, string path)
		{
			using (FileStream stream = File.Open(path, FileMode.CreateNew))
			{
				ReadEdsContents(refFileEds.ISN_REF_FILE_EDS, stream);
			}
		}

		/// <summary>
		/// Записывает содержимое файла в поток
		/// </summary>
		/// <param name="refFileEds"></param>
		/// <param name="stream"></param>
		public static void GetContents(this REF_FILE_EDS_Entity refFileEds, Stream stream)
		{
			ReadEdsContents(refFileEds.ISN_REF_FILE_EDS, stream);
		}


		internal static bool IsEncryptedByName(REF_FILE_Entity rf, REF_FILE_Entity rfOrig)
		{
			// True when rf's name equals the original name with its extension replaced by .dcl,
			// ignoring case; for example, an original "a.pdf" with a new name "A.DCL".
			return String.Compare(rf.NAME, Path.ChangeExtension(rfOrig.NAME, ".dcl"), true) == 0;
		}

		internal static bool IsDecryptedByName(REF_FILE_Entity rf, REF_FILE_Entity rfOrig)
		{
			// The reverse case: the original name is the .dcl form of the new name, as with an
			// original "a.dcl" and a new name "a.pdf".
			return String.Compare(rfOrig.NAME, Path.ChangeExtension(rf.NAME, ".dcl"), true) == 0;
		}

		/// <summary>
		/// Делает все специальные проверки сущности REF_FILE как самими в сохранении записи, так и при загрузке пакетов.
		/// 
		/// Следует обратить внимание, что проверка содержимого исходного файла происходит отдельным образом.
		/// </summary>
		/// <param name="rf"></param>
		/// <param name="rfOrig">Исходная запись, если запись редактируется</param>
		public static void Validate_REF_FILE_Common(REF_FILE_Entity rf, REF_FILE_Entity rfOrig)
		{
			// A new record's NAME is replaced by a fixed marker followed by the supplied
			// extension, so only the extension of the given name survives. For existing records, a
			// rename is allowed only between a name and its .dcl form.
			if (rf.IsState(EntityStateEnum.Created))
			{
				rf.NAME = "-?irf?" + Path.GetExtension(rf.NAME);
			}
			else if (rfOrig != null
				&& rfOrig.NAME != rf.NAME
				&& !IsDecryptedByName(rf, rfOrig)
				&& !IsEncryptedByName(rf, rfOrig))
			{
				//переименованием файла является именно ЭЦП подпись, исключение нужно, чтобы не использовать
				//в дальнейшем недорабатывающий код IsModified
				throw AppTrace.Err("Значение поля \"NAME\" изменять нельзя.");
			}

			// FILESIZE, the current storage group and ISN_USER_EDIT = -1 are set only when content
			// is staged, and this also applies to existing records given new content. A new record
			// without content is rejected unless it is marked as taken from a temporary card.
			int? sizeKB = GetContentsSizeKB(rf);
			if (sizeKB != null)
			{
				rf.FILESIZE = sizeKB.Value;
				rf.SetVal("GR_STORAGE", RefFileHelper.GetCurrentGrStorage());
				rf.SetVal("ISN_USER_EDIT", -1);
			}
			else if (rf.IsState(EntityStateEnum.Created) && !rf.FromTEMP_RC())//игнорируем файл для временного контражента (там блобов нет)
			{
				throw AppTrace.Err("Не задано содержимое для добавляемого файла.");
			}

			if (rfOrig != null && rf.CATEGORY != rfOrig.CATEGORY)
			{
				throw AppTrace.Err("Значение поля \"CATEGORY\" изменять нельзя.");
			}

			// Signature rows may only be added or removed: an updated row throws, and an added row
			// must carry staged content.
			foreach (REF_FILE_EDS_Entity rfe in rf.REF_FILE_EDS_List)
			{
				if (rfe._State == EntityStateEnum.Updated)
				{
					throw AppTrace.Err("Изменять запись ЭП файла не допустимо.");
				}
				else if (rfe.IsState(EntityStateEnum.Created))
				{
					object attrVal = null;
					rfe.TryGetValue(CONTENTS_ATTR_NAME, out attrVal);
					if (attrVal == null)
					{
						throw AppTrace.Err("Не задано содержимое для добавляемой ЭП файла.");
					}
				}
			}
		}

		/// <summary>
		/// Проверяет содержимое исходного файл в случае, если передан объект файла.
		/// </summary>
		/// <param name="rf"></param>
		/// <param name="ctx"></param>
		public static void Verify_Source_REF_FILE_Rights(REF_FILE_Entity rf, RequestContextBase ctx)
		{
			// Only staged source records are checked; records that stage streams or paths pass
			// without any rights check.
			Verify_Source_REF_FILE_Rights_REF_FILE(rf, ctx);
			Verify_Source_REF_FILE_Rights_REF_FILE_EDS(rf, ctx);
		}

		private static void Verify_Source_REF_FILE_Rights_REF_FILE(REF_FILE_Entity rf, RequestContextBase ctx)
		{
			object attrVal;
			if (!rf.TryGetValue(CONTENTS_ATTR_NAME, out attrVal) || attrVal == null)
			{
				return;
			}

			REF_FILE_Entity sourceRF = attrVal as REF_FILE_Entity;
			if (sourceRF == null)
			{
				return;
			}

			// Rights come from the helper of the source's owning document, which is resolved from
			// the source's KIND_DOC and ISN_REF_DOC.
			var fh = GetFileHelper(sourceRF, ctx);
			if (!fh.CanViewFile(sourceRF.Ref))
			{
				throw Briraria.Delo.Common.LogicTrace.Err("Нет прав на чтение исходного файла для копирования содержимого.");
			}
		}

		private static void Verify_Source_REF_FILE_Rights_REF_FILE_EDS(REF_FILE_Entity rf, RequestContextBase ctx)
		{
			foreach (var rfe in rf.REF_FILE_EDS_List)
			{
				object attrVal = null;
				if (rfe.TryGetValue(CONTENTS_ATTR_NAME, out attrVal) && attrVal != null)
				{
					REF_FILE_EDS_Entity sourceRFE = attrVal as REF_FILE_EDS_Entity;
					if (sourceRFE != null)
					{
						object attrVal2 = null;
						rf.TryGetValue(CONTENTS_ATTR_NAME, out attrVal2);
						//А вдруг исходный файл попал в этой транзе?
						REF_FILE_Entity sourceRF = attrVal2 as REF_FILE_Entity;
						// The file behind a source signature is loaded and checked only when it
						// differs from the REF_FILE source staged on rf. That source was already
						// checked by Verify_Source_REF_FILE_Rights_REF_FILE, so the same file is
						// not loaded and checked twice.
						if (sourceRF == null || sourceRF.ISN_REF_FILE != sourceRFE.ISN_REF_FILE)
						{
							REF_FILE_Entity rf2 = EntityHelper.Load<REF_FILE_Entity>(new REF_FILE_Ref(sourceRFE.ISN_REF_FILE));
							var fh = GetFileHelper(rf2, ctx);
							if (!fh.CanViewFile(rf2.Ref))
							{
								throw Briraria.Delo.Common.LogicTrace.Err("Нет прав на чтение исходного файла для копирования содержимого ЭП.");
							}
						}
					}
				}
			}
		}

		public static IFileHelper GetFileHelper(REF_FILE_Entity rf, RequestContextBase ctx, LoadOptions o = null)
		{
			// KIND_DOC is passed as its numeric value, which the switch below matches.
			return GetFileHelper((int)rf.KIND_DOC, rf.ISN_REF_DOC, ctx, o);
		}

		public static IFileHelper GetFileHelper(int kindDoc, long isn_ref_doc, RequestContextBase ctx)
		{
			return GetFileHelper(kindDoc, isn_ref_doc, ctx, null);
		}

        public static IFileHelper GetFileHelper(int kindDoc, long isn_ref_doc, RequestContextBase ctx, LoadOptions o)
		{
			long isn = isn_ref_doc;
			// Used only by the buffer helper branch.
			var viewContext = ctx.ViewContext();

			// Each supported kind loads the owning entity with the given LoadOptions and wraps it
			// in its helper. Kinds 1, 2 and 3 share DOC_RC_Helper, and any unlisted kind throws.
			switch (kindDoc)
			{
				case 1://"Входящий РК"
				case 2://"Исходящий РК"
				case 3://"Внутренний РК"
					return new DOC_RC_Helper(ctx, new DOC_RC_Ref(isn) { LoadOptions = o }.Entity);
				case 7://"РК проекта"
					return new PRJ_RC_Helper(ctx, new PRJ_RC_Ref(isn) { LoadOptions = o }.Entity);
				case 4://"Резолюции"
					// A resolution's helper is created by the helper of its parent document, which
					// is reached through DOC_Ref.
					var res = new RESOLUTION_Ref(isn) { LoadOptions = o }.Entity;
					var doc = new DOC_RC_Helper(ctx, res?.DOC_Ref.Entity);
					return doc.CreateResolutionHelper(res);
				case (int)KIND_DOC.TEMP_RC:

					return new TEMP_RC_Helper( ctx )
					{
						Entity = EntityHelper.Load<TEMP_RC_Entity>( new TEMP_RC_Ref( isn ) { LoadOptions = o } )
					};

				case 702://"Буфер документов"
					return new BUF_MESSAGE_Helper()
					{
						Entity = EntityHelper.Load<BUF_MESSAGE_Entity>(new BUF_MESSAGE_Ref(isn), o),
						User = UserContext.Current.USER_CL, ViewContext = viewContext
					};
				case (int)KIND_DOC.USERAUDIT:
					return new USER_AUDIT_Helper(ctx)
                    {
						Entity = EntityHelper.Load<USER_AUDIT_Entity>(new USER_AUDIT_Ref(isn), o) 
					};

				case (int)KIND_DOC.MEETING: //Файлы заседаний
                    // The meeting types are found at run time. The ref type comes from
                    // EntitiesFactory, and the helper type name is made by string replacement on
                    // the ref type's assembly-qualified name, turning the Entities namespace into
                    // Entities.Helpers and MTG_MEETING_Ref into MTG_MEETING_Helper.
                    Type refType = EntitiesFactory.GetRefType("MTG_MEETING");
					EntityBaseRef entRef = CtorFactory.Create<EntityBaseRef>(refType, isn);
					EntityBase mtgMeeting = EntityHelper.Load<EntityBase>(entRef, o);
                    string helperName = refType.AssemblyQualifiedName.Replace("Meetings.Api.Entities", "Meetings.Api.Entities.Helpers")
                        .Replace("MTG_MEETING_Ref", "MTG_MEETING_Helper");
                    // Activator calls the helper's constructor that takes the request context and
                    // the loaded meeting entity.
                    return (IFileHelper) Activator.CreateInstance( Type.GetType(helperName), ctx,  mtgMeeting);
				
				case (int)KIND_DOC.REF_FILE_VERSION:
				{
					 // Besides the version entity, the version helper also receives a project card
					 // helper built from the same isn.
					 REF_FILE_VERSION_Entity rfv = new REF_FILE_VERSION_Ref(isn) { LoadOptions = o }.Entity;
					 return new RefFileVersionHelper(ctx, rfv, new PRJ_RC_Helper(ctx, new PRJ_RC_Ref(isn) { LoadOptions = o }.Entity));					
				}

				default:
					throw AppTrace.Err("Не поддерживаемое значение поля KIND_DOC = {0}", kindDoc);

			}

		}

		/// <summary>
		/// Returns the entity that each known helper type wraps. The meeting helper is matched by
		/// type name and read through its public field named Entity, and any other helper type
		/// yields null.
		/// </summary>
		public static EntityBase GetFileOwner(IFileHelper helper)
		{
			if (helper is DOC_RC_Helper) return (helper as DOC_RC_Helper).DocRc;
			if (helper is PRJ_RC_Helper) return (helper as PRJ_RC_Helper).PrjRc;
			if (helper is RESOLUTION_Helper) return (helper as RESOLUTION_Helper).Res;
			if (helper is TEMP_RC_Helper) return (helper as TEMP_RC_Helper).Entity;
			if (helper is BUF_MESSAGE_Helper) return (helper as BUF_MESSAGE_Helper).Entity;
			if (helper.GetType().Name == "MTG_MEETING_Helper")
			{
				FieldInfo field = helper.GetType().GetField("Entity");
				return (EntityBase)field.GetValue(helper);
			}
			
			return null;
		}

		public static void TakeREF_FILEFromTEMP_RC(EntityBase Entity)
		{
			// The entity's REF_FILE_List must hold a List<REF_FILE_Entity>, or the cast throws.
			// Records marked as taken from a temporary card are switched from Created to Updated.
			List<REF_FILE_Entity> list = (List<REF_FILE_Entity>)Entity["REF_FILE_List"];
			foreach ( REF_FILE_Entity rf in list.Where( rf => FromTEMP_RC( rf ) ) )
			{
				rf._State = EntityStateEnum.Updated;
			}
		}

		internal static bool FromTEMP_RC( this REF_FILE_Entity rf )
		{
			// Both conditions are needed: the mark is the dirty flag of the "from TEMP_RC"
			// pseudo-attribute, and it counts only while the record is still Created, so after
			// TakeREF_FILEFromTEMP_RC switches it to Updated, this test turns false.
			return rf.IsState( EntityStateEnum.Created ) && rf.IsDirty( "from TEMP_RC" );
		}

		internal static void FromTEMP_RC( this REF_FILE_Entity rf, bool val )
		{
			// false is ignored; this method only ever sets the mark and never removes it.
			if ( !val )
				return;
			rf._State = EntityStateEnum.Created;
			rf.SetVal( "from TEMP_RC", true );
		}

		/// <summary>
		/// Перемещает настройки прочитанности из TEMP_RC
		/// </summary>
		/// <param name="list"></param>
		public static void MoveReadProtFromTEMP_RC( List<REF_FILE_Entity> list )
		{
			// Only created or updated records whose staged source belongs to a temporary card are
			// examined. If the current user has a read mark with TABLE_ID "F" on the source file,
			// mark_read_prot places the same mark on the new record.
			foreach ( REF_FILE_Entity rf in list.Where( wf => wf.IsState( EntityStateEnum.Created, EntityStateEnum.Updated ) ) )
			{
				object attrVal;
				if ( rf.TryGetValue( CONTENTS_ATTR_NAME, out attrVal ) && attrVal != null )
				{
					REF_FILE_Entity sourceRF = attrVal as REF_FILE_Entity;
					if ( sourceRF != null && sourceRF.KIND_DOC == KIND_DOC.TEMP_RC )
					{
						Query<READ_PROT_Entity> q =
							new Query<READ_PROT_Entity>( LoadMode.RowByRow );
						q.SetCriterion( rp => rp.TABLE_ID, "F" );
						q.SetCriterion( rp => rp.USER_ISN, WorkContext.Current.User().ISN_LCLASSIF.ToString() );
						q.SetCriterion( rp => rp.REF_ISN, sourceRF.ISN_REF_FILE.ToString() );
						var readProt = EntityHelper.Search( q );
						if ( readProt.Any() ) { 
							WorkContext.Current.Head.Execute( "mark_read_prot",
								"F",
								rf.ISN_REF_FILE );
						}
					}
				}
			}
		}

		/// <summary>
		/// The _NEW patterns test only the extension. The others also require a leading word
		/// followed by at least one underscore, so "ЭД_акт.docx" matches MAIN_FILE_DOCX_CB and
		/// "ЭДакт.docx" does not.
		/// </summary>
		public static Regex MAIN_FILE_DOCX = new Regex(@"^ОСНОВНОЙ_+.*\.docx$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		public static Regex MAIN_FILE_DOCX_CB = new Regex(@"^ЭД_+.*\.docx$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		public static Regex MAIN_FILE_DOCX_NEW = new Regex(@"\.docx$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		public static Regex MAIN_FILE_PDF = new Regex(@"^ОСНОВНОЙ_+.*\.pdf$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		public static Regex MAIN_FILE_PDF_CB = new Regex(@"^ЭД_+.*\.pdf$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		public static Regex MAIN_FILE_PDF_NEW = new Regex(@"\.pdf$", RegexOptions.Compiled | RegexOptions.IgnoreCase);

		/// <summary>
		/// Проверяет подходит ли файл под основной файл с расширением .docx
		/// </summary>
		/// <param name="rf"></param>
		/// <returns></returns>
		public static bool IsMainDocx(REF_FILE_Entity rf)
		{
			// With the CB_FUNCTIONS option, a DESCRIPTION matching the ЭД_ pattern also qualifies,
			// whatever the file type. Otherwise file type 1 and a NAME ending in .docx are
			// required.
			if (SysContext.Current.SYS_PARMS.IsOptionAvailable("CB_FUNCTIONS"))
				return MAIN_FILE_DOCX_CB.IsMatch(rf.DESCRIPTION) || (rf.ISN_FILE_TYPE == 1 && MAIN_FILE_DOCX_NEW.IsMatch(rf.NAME));
			return rf.ISN_FILE_TYPE == 1 && MAIN_FILE_DOCX_NEW.IsMatch(rf.NAME);
		}

		/// <summary>
		/// Проверяет подходит ли файл под профиль .docx(черновик)
		/// </summary>
		/// <param name="rf"></param>
		/// <returns></returns>
		public static bool IsDraft(REF_FILE_Entity rf)
		{
			// Same rule as IsMainDocx but with file type 3, so under CB_FUNCTIONS a description
			// matching the ЭД_ pattern satisfies both methods.
			if (SysContext.Current.SYS_PARMS.IsOptionAvailable("CB_FUNCTIONS"))
				return MAIN_FILE_DOCX_CB.IsMatch(rf.DESCRIPTION)
					|| (rf.ISN_FILE_TYPE == 3 && MAIN_FILE_DOCX_NEW.IsMatch(rf.NAME));
			else
				return rf.ISN_FILE_TYPE == 3 && MAIN_FILE_DOCX_NEW.IsMatch(rf.NAME);
		}

		/// <summary>
		/// Возвращает документ .docx(черновик), откуда был сгенерирован основной файл PDF
		/// </summary>
		/// <param name="files"></param>
		/// <param name="fmain"></param>
		/// <returns></returns>
		public static REF_FILE_Entity GetMainDocx( IEnumerable<REF_FILE_Entity> files, REF_FILE_Entity fmain)
		{
			if (fmain == null)
				return null;

			// A draft is tied to the PDF by description: the draft's description, with its NAME
			// extension swapped for .pdf, must equal fmain's description ignoring case. For
			// example, "Letter.docx" becomes "Letter.pdf". The first such draft in files order
			// wins.
			REF_FILE_Entity[] arr = files.Where(IsDraft)
				.Where(f => ChangeExtInDescription(f, ".pdf").Equals(fmain.DESCRIPTION, StringComparison.CurrentCultureIgnoreCase))
				.ToArray();

			if (arr.Length > 0)
				return arr[0];

			return null;
		}

		/// <summary>
		/// Проверяет подходит ли файл под основной файл с расширением .pdf
		/// </summary>
		/// <param name="rf"></param>
		/// <returns></returns>
		public static bool IsMainPdf(REF_FILE_Entity rf)
		{
			// Requires file type 1 and a NAME ending in .pdf, ignoring case; the description is
			// not tested.
			return rf.ISN_FILE_TYPE == 1 && MAIN_FILE_PDF_NEW.IsMatch(rf.NAME);
		}

		/// <summary>
		/// Возвращает основной документ. Считаем что это документ из списка основных для которого существует перемаркированная его копия (исходный от черновика). 
		/// </summary>
		public static REF_FILE_Entity GetMainCleanCopy(IEnumerable<REF_FILE_Entity> files)
		{
			// A main PDF qualifies only if another file of type 3 in the same list has a
			// description that maps to the PDF's description under the .pdf swap.
			REF_FILE_Entity[] arr = files.Where(IsMainPdf).Where
				(f => files.Any(af =>
				{
					// файл должен быть перемаркированной копией файла черновика(с присвоенным профилем)
					return af != f && af.ISN_FILE_TYPE == 3 &&
						   ChangeExtInDescription(af, ".pdf").Equals(f.DESCRIPTION,
							   StringComparison.CurrentCultureIgnoreCase);
				})).ToArray();


			// Every candidate already has type 1 from IsMainPdf, so with several matches the first
			// in list order is returned.
			if (arr.Length == 1)
				return arr[0];

			if (arr.Length > 1)
			{
				var result = arr.First(af => af.ISN_FILE_TYPE == 1);
				if (result != null)
					return result;
				else
					return arr[0];
			}

			return null;
		}

		public static bool IsVisible(REF_FILE_Entity rf)
		{
			// Hidden files are filtered only for users whose parameters hide them for the record's
			// kind, PRJ or one of INP, LET, OUT. IS_HIDDEN equal to 1 hides a file; null or any
			// other value shows it.
			if (
				   (UserContext.Current.USER_CL.Parms.DONT_SHOW_PRJ_HIDDEN_FILES && rf.KIND_DOC == KIND_DOC.PRJ)
				|| (UserContext.Current.USER_CL.Parms.DONT_SHOW_DOC_HIDDEN_FILES
					&& new[] { KIND_DOC.INP, KIND_DOC.LET, KIND_DOC.OUT }.Contains(rf.KIND_DOC))
				)
			{
				return rf.IS_HIDDEN.GetValueOrDefault() != 1;
			}

			return true;
		}

        /// <summary>
        /// Cuts DESCRIPTION at the last case-insensitive occurrence of NAME's extension and appends
        /// extWithDot, dropping any text after it: NAME "a.docx" with "Plan.docx copy" gives
        /// "Plan.pdf". Without an extension in NAME or in DESCRIPTION, DESCRIPTION is returned
        /// unchanged.
        /// </summary>
        public static string ChangeExtInDescription(REF_FILE_Entity rf, string extWithDot)
		{
			string ext = Path.GetExtension(rf.NAME);
			string newDescription = rf.DESCRIPTION;
			if (!String.IsNullOrEmpty(ext))
			{
				var idx = rf.DESCRIPTION.LastIndexOf(ext, StringComparison.OrdinalIgnoreCase);
				if (idx >= 0)
				{
					newDescription = rf.DESCRIPTION.Substring(0, idx) + extWithDot;
				}
			}

			return newDescription;
		}

		public static bool IsContentDirty(EntityBase entity)
		{
			// True when $Contents has been set on the entity, as tracked by its dirty flags.
			return entity.IsDirty(CONTENTS_ATTR_NAME);
		}

		private static string FormatDep(string due)
		{
			// A department with a linked contact is shown by its classifier name; otherwise by
			// SURNAME, a dash, and the name of the organization linked to the department code.
			DEPARTMENT_Entity dep = EntityHelper.Load<DEPARTMENT_Entity>(new DEPARTMENT_Ref(due));
			if (dep.ISN_CONTACT != null)
			{
				return dep.CLASSIF_NAME;
			}
			else
			{
				return String.Format("{0} - {1}", dep.SURNAME, ClassifHelper.GetLinkedOrganizForDep(due).CLASSIF_NAME);
			}
		}

		public static string GetResHardCopy(RESOLUTION_Entity res)
		{
			// Dates are formatted as day/month/year with literal slashes whatever the culture, and
			// a missing date becomes empty text.
			string resDate = res.RESOLUTION_DATE.HasValue ? res.RESOLUTION_DATE.Value.ToString("dd'/'MM'/'yyyy") : "";
			string planDate = res.PLAN_DATE.HasValue ? res.PLAN_DATE.Value.ToString("dd'/'MM'/'yyyy") : "";
			string exec = "";

			// Each reply adds one CRLF-terminated line, and replies with MAIN_FLAG 1 get an extra
			// suffix.
			foreach (var reply in res.REPLY_List)
			{
				exec += FormatDep(reply.DUE);
				if (reply.MAIN_FLAG == 1)
				{
					exec += " (Отв.)";
				}
				exec += "\r\n";
			}

			// Author, both dates, the resolution text and the executor lines are joined into one
			// CRLF-separated text.
			return String.Format("Автор: {0}\r\nДата резолюции: {1} Плановая дата: {2}\r\n{3}\r\nИсполнители:\r\n{4}",
				FormatDep(res.DUE), resDate, planDate, res.RESOLUTION_TEXT, exec);
		}

		/// <summary>
		/// Builds a handler that deletes files of storage group 2 by their stored PATH.
		/// </summary>
		public static EventHandler GetDeleteOnCommit(IEnumerable<REF_FILE_Entity> fileList)
		{
			// Здесь берется PATH и кладется в список потому что запись может быть к этому времени уже удалена из базы и поле будет пустым.
			List<string> pathList = fileList.Where(rf => rf.GR_STORAGE == 2).Select(rf => rf.PATH).ToList();
			// Returns null when no file is in group 2 or when group 2 resolves to
			// FileSystemContentsStorage, so the caller then has no handler to attach.
			if (pathList.Count == 0)
				return null;

			IContentStorage storage = GetStorage(2);

			if (storage is Briraria.Delo.ContentStorage.FileSystemContentsStorage)
				return null;

			// The closure keeps the captured paths and storage. Each path is deleted separately,
			// so a failure only logs a warning and the remaining paths are still tried.
			return delegate(object s, EventArgs e)
			{
				foreach (string path in pathList)
				{
					try
					{
						storage.Delete(path);
					}
					catch (Exception exc)
					{
						AppTrace.Warn("Не удалось удалить файл {0} с диска. {1}", path, exc.Message);
					}
				}
			};
		}
	}
}
