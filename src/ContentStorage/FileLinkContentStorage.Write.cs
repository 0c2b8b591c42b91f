using System;
using System.IO;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;

namespace Briraria.Delo96.Api.ContentStorage;

/// <summary>
/// Запись содержимого через ссылки на файлы библиотек хранения: ключ содержимого — ISN записи файла,
/// сама запись получает ссылку (ISN_FILELINK); одна ссылка может быть общей для нескольких файлов.
/// </summary>
internal partial class FileLinkContentStorage
{
	private static REF_FILE_Entity LoadFile(string id)
	{
		var file = EntityHelper.Load<REF_FILE_Entity>(new REF_FILE_Ref(Convert.ToInt64(id)));
		if (file == null)
			throw AppTrace.Err("Не найден файл с ISN_REF_FILE = {0}.", id);
		return file;
	}

	private static void SetLink(REF_FILE_Entity file, long? isnFileLink)
	{
		file.ISN_FILELINK = isnFileLink;
		file.PATH = null;
		RefFileHelper.UpdateREF_FILE_PATH(file);
		RefFileHelper.FixFileLink(file);
	}

	/// <summary>
	/// Пишет содержимое в текущую библиотеку хранения и связывает с ним файл.
	/// </summary>
	public void WriteFromStream(Stream source, string ext, string id)
	{
		var file = LoadFile(id);
		var link = FileLink.WriteFromStream(file, source);
		SetLink(file, link.ISN_FILELINK);
	}

	/// <summary>
	/// Файл-приёмник получает ссылку файла-источника, содержимое не копируется.
	/// </summary>
	public void CopyContents(string sourceId, string targetId)
	{
		var source = LoadFile(sourceId);
		SetLink(LoadFile(targetId), source.ISN_FILELINK);
	}

	public void MoveContents(string sourceId, string targetId)
	{
		CopyContents(sourceId, targetId);
		Delete(sourceId);
	}

	/// <summary>
	/// Снимает ссылку с файла; содержимое в библиотеке остаётся, т.к. ссылка может быть общей.
	/// </summary>
	public void Delete(string id)
	{
		SetLink(LoadFile(id), null);
	}
}
