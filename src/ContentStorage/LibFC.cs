/*
 * Handles FILE_CONTENTS libraries. Reads go straight to the library's content storage by id, and
 * path is ignored. WriteStream takes the name from the REF_FILE record with the given ISN and gets
 * or creates a deduplicated link. It writes content only for a new link, keyed by that link's ISN.
 */
using System.IO;
using System.Threading.Tasks;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo96.Api.ContentStorage;

namespace Briraria.Delo96.Api.ContentStorage;

/// <summary>
/// Библиотека ссылок на файлы типа FILE_CONTENTS
/// </summary>
internal class LibFC : Lib
{
	public override Stream GetStream(string path, string id)
	{
		return Storage.GetStream(id);
	}

	public override Task<string> ReadStream(string path, string id, Stream stream)
	{
		Storage.ReadToStream(id, stream);
		// The copy runs synchronously, and the task returned is already complete with "ok".
		return Task.FromResult("ok");
	}

	public override LIB_FILELINK_Entity WriteStream(long id, Stream source)
	{
		var fileRef = new REF_FILE_Ref(id);
		var file = fileRef.Entity;
		var ext = RefFileHelper.GetExtension(file.NAME);
		var (lnk, notExist) = GetLibFileLink(file.NAME, source);

		// notExist is GetLibFileLink's isSaveSource, which is true only when a new link was just
		// saved.
		if (notExist)
		{
			Storage.WriteFromStream(source, ext, lnk.ISN_FILELINK.ToString());
		}

		return lnk;
	}
}
