/*
 * Serves file contents and signature bodies by record key. Both content methods first load the
 * REF_FILE row and fail if it is missing. When ISN_FILELINK is set they read through FileLink;
 * otherwise they use the storage of the file's GR_STORAGE group, with ISN_REF_FILE as text for the
 * key. Signature bytes come from a single database scalar query.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;

namespace Briraria.Delo96.Api;

/// <summary>
/// Доступ к содержимому файлов по ключу записи: через ссылку на библиотеку хранения (ISN_FILELINK),
/// иначе из хранилища группы хранения файла (GR_STORAGE); ЭП хранятся в БД.
/// </summary>
public class FileService : IFileService
{
	private static REF_FILE_Entity LoadFile(long isnFile)
	{
		REF_FILE_Entity rf = EntityHelper.Load<REF_FILE_Entity>(new REF_FILE_Ref(isnFile));
		if (rf == null)
			throw AppTrace.Err("Не найден файл с ISN_REF_FILE = {0}.", isnFile);
		return rf;
	}

	public Task ReadToStream(long isnFile, Stream output)
	{
		REF_FILE_Entity rf = LoadFile(isnFile);
		if (rf.ISN_FILELINK != null)
			return FileLink.ReadToStream(rf, output);
		// The storage read runs synchronously, so the task returned is already complete.
		RefFileHelper.GetStorage(rf.GR_STORAGE).ReadToStream(rf.ISN_REF_FILE.ToString(), output);
		return Task.CompletedTask;
	}

	public Task<Stream> GetStream(long isnFile)
	{
		REF_FILE_Entity rf = LoadFile(isnFile);
		if (rf.ISN_FILELINK != null)
			return Task.FromResult(FileLink.GetStream(rf));
		return Task.FromResult(RefFileHelper.GetStorage(rf.GR_STORAGE).GetStream(rf.ISN_REF_FILE.ToString()));
	}

	public Task<byte[]> ReadEdsContents(long isnFileEds)
	{
		object data = WorkContext.Current.Head.FetchScalar("GET_EDS_DATA", isnFileEds);
		// A missing row (null) and a database NULL (DBNull) both count as no signature.
		if (data == null || data is DBNull)
			throw AppTrace.Err("В БД отсутствует ЭЦП для заданного идентификатора: {0}.", isnFileEds);
		return Task.FromResult((byte[])data);
	}
}
