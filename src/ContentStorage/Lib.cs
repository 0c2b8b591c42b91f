/*
 * Resolves file-link libraries and stores content in them. Libraries loads the cached library set
 * when it is constructed, finds a library by ISN or by name, and builds the Lib subclass that
 * matches the library's TYPE parameter. A subclass writes content through GetLibFileLink, which
 * hashes the file name and content into an ID. If a link with that ID already exists in the same
 * library, GetLibFileLink reuses it. Otherwise it saves a new link and tells the caller to write
 * the content. Content storage is chosen per library from the library name and ISN.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Briraria.Platform.Fdulz.Abstractions.Model;
using Briraria.Delo.Common;
using Briraria.Delo.ContentStorage;
using Briraria.Delo96.Api.Entities;
using Briraria.Platform.AppSettings;
using Briraria.Platform.AppSettings.Services;
using Briraria.Delo.Platform.Storage.Model;
using Briraria.Platform.AppCache;
using Briraria.Delo.Platform.Storage.Services.Caching.Model;
using Briraria.Delo.Platform.Storage.Services.Caching;

namespace Briraria.Delo96.Api.ContentStorage;

internal class Libraries
{
	private LibLibrary Libs;
	public const string GrStorage2LibName = "GRStorage2";
	private LibLibraryCachingService _libLibraryCaching => Briraria.Delo.Abstractions.DI.StaticServiceProvider.GetService<LibLibraryCachingService>();

	public Libraries()
	{
		// Blocks on the async cache call with .Result, so a failure there surfaces as an
		// AggregateException. The returned set is kept for the object's lifetime, and lookups
		// never reload it.
		Libs = _libLibraryCaching.GetOrAddAsync().Result;
	}

	public ILib Library(long isnlib)
	{
		return LibByIsn(isnlib);
	}

	public ILib Library(string name)
	{
		return LibByName(name);
	}

	private Lib LibByIsn(long isnlib)
	{
		// FirstOrDefault gives null when no library has this ISN, and Lib then fails on
		// lib.LibParams.
		var lib = Libs.Libraries.FirstOrDefault(l => l.IsnLibrary.Value == isnlib);
		return Lib(lib);
	}

	private Lib LibByName(string name)
	{
		// string.Equals is an ordinal, case-sensitive match, and an unknown name reaches Lib as
		// null, the same as in LibByIsn.
		var lib = Libs.Libraries.FirstOrDefault(l => l.Name.Equals(name));
		return Lib(lib);
	}

	public IReadOnlyDictionary<string, string> LibrariesParamsByName(string name) =>
		Libs.LibrariesParamsByName[name];

	private static Lib Lib(ILibLibrary lib)
	{
		// The TYPE parameter is matched case-sensitively. A library without it gives a null kind,
		// which falls to the default branch and raises the error.
		var kind = lib.LibParams.FirstOrDefault(p => p.ParamName.Equals("TYPE"))?.ParamValue;
		Lib rv;
		switch (kind)
		{
			case "FILE_CONTENTS":
				rv = new LibFC
				{
					Library = lib
				};
				break;

			case "FILE_CONTENTS2":
				rv = new LibFC2
				{
					Library = lib
				};
				break;

			case "FS":
				rv = new LibFS
				{
					Library = lib
				};
				break;

			// VOLUME libraries are handled by the same LibFS class as FS.
			case "VOLUME":
				rv = new LibFS
				{
					Library = lib
				};
				break;

			default:
				// AppTrace.Err builds the exception that is thrown here, and kind may be null in
				// the message.
				throw AppTrace.Err("неизвестный тип библиотеки {0}", kind);
		}
		return rv;
	}
}

/// <summary>
/// Базовый класс коллекции для хранения ссылок на файлы c Имя+Указатель(IdStr,IdLng)+Путь.
/// </summary>
internal abstract partial class Lib : ILib
{
	public ILibLibrary Library { get; set; }

	/// <summary>
	/// Evaluated anew on every access, from the storage group number below and the library's ISN.
	/// </summary>
	protected IContentStorage Storage => RefFileHelper.GetStorage(GrStorageByLibrary, Library.IsnLibrary);

	/// <summary>
	/// Создать файлссылку
	/// </summary>
	/// <param name="ext"></param>
	/// <param name="path"></param>
	/// <param name="id"></param>
	/// <returns></returns>
	protected LIB_FILELINK_Entity SaveLink(string ext, string path, string id = null)
	{
		// Each call uses its own Changes set and saves it at once, so the link is persisted before
		// content is written.
		var c = new Changes();
		var rv = new LIB_FILELINK_Entity
		{
			ISN_FILELINK = c.CreateTempISN(),
			ISN_LIBRARY = Library.IsnLibrary.Value,
			PATH = path,
			ID = id,
			FILE_EXTENSION = ext
		};
		c.Put(rv);
		c.Save();
		// After Save, the temporary ISN is replaced by the one fixed in SequenceMap. LibFC and
		// LibFC2 use this value as the storage key, so without the swap the content would be
		// stored under the temporary number.
		rv.ISN_FILELINK = c.SequenceMap.GetFixed(rv.ISN_FILELINK);
		return rv;
	}

	private int GrStorageByLibrary
	{
		get
		{
			int rv;
			// Exact, case-sensitive mapping: GRStorage11 gives 11, GRStorage14 gives 14 and
			// GRStorage2 gives 2. Any other name, null included, gives 12.
			switch (Library.Name)
			{
				case "GRStorage11":
					rv = 11;
					break;

				case "GRStorage14":
					rv = 14;
					break;

				case "GRStorage2":
					rv = 2;
					break;

				default:
					rv = 12;
					break;
			}
			return rv;
		}
	}

	protected (LIB_FILELINK_Entity newLIB_FILELINKEntity, bool isSaveSource) GetLibFileLink(string name, Stream source, string path = null)
	{
		var ext = RefFileHelper.GetExtension(name);
		// The ID comes from ShaHelper.ShaName over the name and the stream, and CalcShaNameAsync
		// rewinds the stream afterwards so the caller can write it from the start.
		var ID = GetLnkID(name, source);

		Query<LIB_FILELINK_Entity> libFileQuery = new Query<LIB_FILELINK_Entity>();
		// The search is limited to this library, so the same ID in another library does not count
		// as a match.
		libFileQuery.TextCriterion(s => s.ID, ID, true);
		libFileQuery.SetCriterion(s => s.ISN_LIBRARY, Library.IsnLibrary);

		var links = EntityHelper.Search<LIB_FILELINK_Entity>(libFileQuery);

		// With no match, a new link is saved and true is returned so the caller stores the
		// content. With a match, the first link found is returned with false and nothing is
		// written. For example, when ShaName returns the same ID for a second upload to one
		// library, the result is still one link and one stored copy.
		if (links.Count <= 0)
		{
			var newlnk = SaveLink(ext, path, ID);
			return (newlnk, true);
		}
		else
		{
			var foundLnk = links.FirstOrDefault();
			return (foundLnk, false);
		}
	}

	private string GetLnkID(string name, Stream stm) => CalcShaNameAsync(name, stm).Result;

	protected async Task<string> CalcShaNameAsync(string inputFileName, Stream stm)
	{

		try
		{
			var rv = await ShaHelper.ShaName(inputFileName, stm);
			// The rewind needs a seekable stream, since Stream.Seek throws NotSupportedException
			// on a non-seekable one.
			stm.Seek(0, SeekOrigin.Begin);
			return rv;
		}
		catch
		{
			throw;
		}
	}

	public abstract Task<string> ReadStream(string path, string id, Stream stream);

	public abstract Stream GetStream(string path, string id);

	public abstract LIB_FILELINK_Entity WriteStream(long id, Stream source);

}
