/*
 * Async contract for reading file content by ISN, into a stream or as one, and signature content
 * as bytes.
 */
using System.IO;
using System.Threading.Tasks;

namespace Briraria.Delo96.Api;
public interface IFileService
{
	Task ReadToStream(long isnFile, Stream output);

	Task<Stream> GetStream(long isnFile);

	Task<byte[]> ReadEdsContents(long isnFileEds);
}
