/*
 * Records that the context user has read an object: one READ_PROT row per object, user and table,
 * whose TIME_STAMP is refreshed each time it is read again.
 */
using System.Collections.Generic;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities.Commands;

/// <summary>
/// Отметка о прочтении объекта (mark_read_prot: вид объекта, ISN) пользователем контекста.
/// </summary>
internal class Cmd_mark_read_prot : IClrCmd
{
	public int Execute(IHead head, IDictionary<string, object> args)
	{
		// ON CONFLICT needs a unique constraint on these three columns.
		return head.NonQuery(
			"INSERT INTO READ_PROT (REF_ISN, USER_ISN, TABLE_ID, TIME_STAMP) VALUES (@ref_isn::bigint, @who::bigint, @table_id::varchar, now()) " +
			"ON CONFLICT (REF_ISN, USER_ISN, TABLE_ID) DO UPDATE SET TIME_STAMP = now()",
			new Dictionary<string, object>
			{
				["ref_isn"] = args["ref_isn"],
				["table_id"] = args["table_id"],
				["who"] = WorkContext.Current?.UserID,
			});
	}
}
