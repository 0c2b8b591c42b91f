using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo96.Api.Entities.Helpers;

/// <summary>
/// Состояние версии файла (REF_FILE.IS_CURRENT).
/// </summary>
public enum FileState
{
	/// <summary>Все версии</summary>
	ALL = 0,
	/// <summary>Только актуальные версии: IS_CURRENT не задан или равен 1</summary>
	IS_ACTUAL = 1
}

public static class FileHelperExtensions
{
	/// <summary>
	/// Файлы владельца с отбором по состоянию версии.
	/// </summary>
	public static IEnumerable<REF_FILE_Entity> GetFiles(this IFileHelper helper, bool visibleOnly, FileState state)
	{
		var files = helper.GetFiles(visibleOnly);
		return state == FileState.IS_ACTUAL
			? files.Where(f => f["IS_CURRENT"] == null || f.IS_CURRENT == 1)
			: files;
	}

	/// <summary>
	/// Добавляет файл без категории.
	/// </summary>
	public static REF_FILE_Entity Append_REF_FILE(this IFileHelper helper, string fileNameWithExtension)
	{
		return helper.Append_REF_FILE(fileNameWithExtension, null);
	}
}
