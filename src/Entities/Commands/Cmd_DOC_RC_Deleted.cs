using System.Collections.Generic;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities.Commands;

/// <summary>
/// Логическое удаление РК (DOC_RC_Entity$Deleted): РК попадает в список удалённых (DOC_DELETED)
/// с пользователем контекста как удалившим.
/// </summary>
internal class Cmd_DOC_RC_Deleted : IClrCmd
{
	public int Execute(IHead head, IDictionary<string, object> args)
	{
		return head.NonQuery("SELECT delo_doc_deleted(@isn_doc::bigint, @who::bigint)",
			new Dictionary<string, object>
			{
				["isn_doc"] = args["isn_doc"],
				["who"] = WorkContext.Current?.UserID,
			});
	}
}
