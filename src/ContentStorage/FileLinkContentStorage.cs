/*
 * Serves content for a storage id that is the decimal number of a REF_FILE record: each call
 * parses the id, loads that file entity and passes it to FileLink, which either returns a stream
 * or copies the content into the given destination.
 */
using Briraria.Delo.Common;
using Briraria.Delo.Platform.Storage.Model;
using Briraria.Delo96.Api.Entities;
using Briraria.Platform.Fdulz.Abstractions.Model;
using System;
using System.IO;
using System.Security.Cryptography;

namespace Briraria.Delo96.Api.ContentStorage;

internal partial class FileLinkContentStorage : IContentStorage
{
	public Stream GetStream(string id)
	{
		// Convert.ToInt64 throws FormatException for a non-numeric id and OverflowException past
		// the long range, while a null id becomes 0.
		var fileRef = new REF_FILE_Ref(Convert.ToInt64(id));
		var file = EntityHelper.Load<REF_FILE_Entity>(fileRef);
		return FileLink.GetStream(file);
	}

	public void ReadToStream(string id, Stream destination)
	{
		var fileRef = new REF_FILE_Ref(Convert.ToInt64(id));
		var file = EntityHelper.Load<REF_FILE_Entity>(fileRef);
		FileLink.ReadToStream(file, destination);
	}
}
