/*
 * Contract for a file-link library: the library record it is bound to, reading content by path and
 * id, and storing a stream to get back a LIB_FILELINK_Entity.
 */
using Briraria.Delo.Platform.Storage.Model;
using Briraria.Delo96.Api.Entities;
using System.IO;
using System.Threading.Tasks;

namespace Briraria.Delo96.Api.ContentStorage;
public interface ILib
{
	ILibLibrary Library { get; set; }
	Stream GetStream(string path, string id);
	Task<string> ReadStream(string path, string id, Stream stream);
	LIB_FILELINK_Entity WriteStream(long str, Stream source);
}
