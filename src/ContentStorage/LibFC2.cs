/*
 * Handles FILE_CONTENTS2 libraries with the same steps as LibFC. Reads use the content storage by
 * id and ignore path. A write looks up the REF_FILE name, gets or creates a hash-based link, and
 * stores content only for a new link, under its ISN.
 */
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;
using System.IO;
using System.Threading.Tasks;

namespace Briraria.Delo96.Api.ContentStorage;

/// <summary>
/// Библиотека ссылок на файлы типа FILE_CONTENTS2
/// </summary>
internal class LibFC2 : Lib
{
	public override Stream GetStream(string path, string id)
	{
		return Storage.GetStream(id);
	}

	public override Task<string> ReadStream(string path, string id, Stream stream)
	{
		Storage.ReadToStream(id, stream);
		return Task.FromResult("ok");
	}

	public override LIB_FILELINK_Entity WriteStream(long id, Stream source)
	{
		var fileRef = new REF_FILE_Ref(id);
		var file = fileRef.Entity;
		var ext = RefFileHelper.GetExtension(file.NAME);
		var (lnk, notExist) = GetLibFileLink(file.NAME, source);

		if (notExist)
		{
			Storage.WriteFromStream(source, ext, lnk.ISN_FILELINK.ToString());
		}

		return lnk;
	}
}
