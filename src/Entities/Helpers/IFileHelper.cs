/*
 * Contract for attached-file operations. It covers permission checks by category or by file
 * reference, listing files by category with an optional visibility filter, and appending file,
 * signature and access records. It also applies the default rules to a file entity.
 */
using System.Collections.Generic;
using Briraria.Delo.Platform.Storage.Model;
using Briraria.Delo.Common;
using Briraria.Platform.Identity;

namespace Briraria.Delo96.Api.Entities.Helpers;

public interface IFileHelper
{
	bool CanAddFile(string category);
	bool CanEditFileWeight(string category);
	bool CanDeleteFile(REF_FILE_Ref fileRef);
	bool CanEditFileContent(REF_FILE_Ref fileRef);
	bool CanEditFileDescription(REF_FILE_Ref fileRef);
	bool CanViewFile(REF_FILE_Ref fileRef);
	bool CanSignFile(REF_FILE_Ref fileRef);
	bool CanCheckSignFile(REF_FILE_Ref fileRef);
	IEnumerable<REF_FILE_Entity> GetFiles(bool visibleOnly, params string[] categories);
	REF_FILE_Entity Append_REF_FILE(string fileNameWithExtension, string category);
	REF_FILE_EDS_Entity Append_REF_FILE_EDS(REF_FILE_Ref fileRef);
	REF_FILE_ACCESS_Entity Append_REF_FILE_ACCESS(REF_FILE_Ref fileRef, DEPARTMENT_Ref clRef);
	void ApplyDefaultRefFileRules(REF_FILE_Entity fileRef);
}
