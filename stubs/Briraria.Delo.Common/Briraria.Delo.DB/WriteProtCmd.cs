// Replacement for the database procedure of the framework that writes a record of the protocol
// (PROT): the table, operation and suboperation codes, the described operation, the row and the
// comment the caller gives, with the time and the user of the work context (the procedure took
// the user from its database session, which the one connection of this build does not tell).
using System;
using System.Collections.Generic;
using Briraria.Delo.Common;

namespace Briraria.Delo.DB
{
    public sealed class WriteProtCmd : IClrCmd
    {
        public int Execute(IHead head, IDictionary<string, object> args)
        {
            object Arg(string name) => args.TryGetValue(name, out var v) ? v : null;
            if (Arg("aTable_Id") == null || Arg("aOper_Id") == null)
                throw AppTrace.Err("Не заданы таблица и операция записи протокола.");
            var user = WorkContext.Current?.UserID ?? throw AppTrace.Err("Нет рабочего контекста для записи протокола.");
            return head.NonQuery(
                "INSERT INTO PROT (TABLE_ID, OPER_ID, SUBOPER_ID, OPER_DESCRIBE, REF_ISN, TIME_STAMP, USER_ISN, OPER_COMMENT) "
                + "VALUES (@aTable_Id, @aOper_Id, @aSuboper_Id, @aOper_Describe, @aRef_Isn, localtimestamp, @user, @aOper_Comment)",
                new Dictionary<string, object>
                {
                    ["aTable_Id"] = Arg("aTable_Id"),
                    ["aOper_Id"] = Arg("aOper_Id"),
                    ["aSuboper_Id"] = Arg("aSuboper_Id"),
                    ["aOper_Describe"] = Arg("aOper_Describe"),
                    ["aRef_Isn"] = Arg("aRef_Isn") == null ? null : Convert.ToInt64(Arg("aRef_Isn")),
                    ["user"] = Convert.ToInt64(user),
                    ["aOper_Comment"] = Arg("aOper_Comment"),
                });
        }
    }
}
