/*
 * Integration tests of the program's named commands, SEV report list and buffer messages, each run
 * against the database of the fixture. A test opens a work context, seeds rows with positional SQL
 * and then runs a command through WorkContext.Current.Head.Execute with CmdArguments built from
 * "name=value" text, as a host would pass them. It then reads the outcome back through
 * EntityHelper or NamedSql. Cmd runs the same commands through the example program and returns
 * what they print. Buffer messages are built in a Changes set and saved as one unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo96.Api.Entities.Helpers;
using Xunit;
using static Briraria.Delo96.Api.Tests.PositionalSql;

namespace Briraria.Delo96.Api.Tests
{
    /// <summary>Named commands as the host runs them (Head.Execute with text arguments), the SEV
    /// report list of a card and a buffer message in a folder.</summary>
    [Collection("db")]
    public class CommandTests
    {
        /// <summary>
        /// Given by xUnit through the constructor; each test opens its own context from it with a
        /// using, so the context is disposed when the test ends.
        /// </summary>
        private readonly DeloFixture _fixture;

        public CommandTests(DeloFixture fixture) { _fixture = fixture; }

        /// <summary>
        /// A bare card row of KIND_DOC 1, dated 10 January 2026, with FREE_NUM built from its key:
        /// Doc(8010) gives "К-8010". It is used where only the card's existence matters.
        /// </summary>
        private static void Doc(long isn) =>
            Sql("INSERT INTO DOC_RC (ISN_DOC, KIND_DOC, FREE_NUM, DOC_DATE) VALUES (@p0, 1, @p1, @p2)", isn, "К-" + isn, new DateTime(2026, 1, 10));

        /// <summary>An outgoing card registered by the administrator in his card index, as the program
        /// builds and saves it (a command's save of the card checks the user's rights on it).</summary>
        private static DOC_RC_Entity SavedDoc(WorkContext ctx) =>
            DocumentTests.Save(ctx, DocumentTests.Build(ctx, DocumentTests.NewGroup(ctx)));

        /// <summary>
        /// ISN_NODE is the second dot-separated part of the DUE: "0.8001." splits into "0", "8001"
        /// and "", giving 8001. A DUE without a number there makes long.Parse throw.
        /// </summary>
        private static void Organiz(string due, string name) =>
            Sql("INSERT INTO ORGANIZ_CL (DUE, ISN_NODE, IS_NODE, PARENT_DUE, CLASSIF_NAME, DELETED) VALUES (@p0, @p1, 1, '0.', @p2, 0)",
                due, long.Parse(due.Split('.')[1]), name);

        private static CmdArguments Host(params string[] pairs) =>
            new CmdArguments(pairs.Select(p => p.Split('=', 2)).SelectMany(kv => new object[] { kv[0], kv[1] }).ToArray());

        [Fact]
        public void ADD_SEV_REPORT_adds_the_report_row_of_a_saved_card()
        {
            using var ctx = _fixture.Open();
            long isn = SavedDoc(ctx).ISN_DOC;
            Organiz("0.8001.", "Получатель");

            int result = WorkContext.Current.Head.Execute("ADD_SEV_REPORT", Host("ISN_DOC=" + isn, "DUE_ORGANIZ=0.8001.",
                "ISN_REPORT_EVENT=2", "RETURN_ID=R-8000", "EVENT_DATE=2026-01-11 10:30:00", "INFO=доставлено"));

            Assert.Equal(0, result);
            var q = new Query<SEV_REPORT_Entity>();
            q.SetCriterion(r => r.ISN_DOC, isn);
            var row = Assert.Single(EntityHelper.Search(q));
            // KIND_DOC is not among the arguments, so OUT must come from the saved outgoing card.
            Assert.Equal(("0.8001.", 2L, "R-8000", new DateTime(2026, 1, 11, 10, 30, 0), KIND_DOC.OUT),
                (row.DUE_ORGANIZ, row.ISN_REPORT_EVENT, row.RETURN_ID, row.EVENT_DATE, row.KIND_DOC));
            Assert.Equal("доставлено", row.INFO);
            // The command returns with no database transaction left open on the head.
            Assert.False(WorkContext.Current.Head.InDbTran);
        }

        [Fact]
        public void ADD_SEV_REPORT_refuses_an_unknown_addressee_or_card_and_adds_nothing()
        {
            using var ctx = _fixture.Open();
            Doc(8010);

            // The first call fails on the organization, the second on card 8019, which was never
            // inserted.
            var e = Assert.ThrowsAny<AppException>(() => WorkContext.Current.Head.Execute("ADD_SEV_REPORT",
                Host("ISN_DOC=8010", "DUE_ORGANIZ=0.НЕТ.", "ISN_REPORT_EVENT=1", "RETURN_ID=R")));
            Assert.Contains("Организация не найдена (DUE_ORGANIZ = 0.НЕТ.)", e.Message);
            e = Assert.ThrowsAny<AppException>(() => WorkContext.Current.Head.Execute("ADD_SEV_REPORT",
                Host("ISN_DOC=8019", "DUE_ORGANIZ=0.", "ISN_REPORT_EVENT=1", "RETURN_ID=R")));
            Assert.Contains("Документ не найден (ISN_DOC = 8019)", e.Message);
            // Only the first call could have written a row for card 8010, and it left none.
            Assert.Equal("0", NamedSql.Scalar<string>("SELECT count(*) FROM SEV_REPORT WHERE ISN_DOC = 8010"));
            Assert.False(WorkContext.Current.Head.InDbTran);
        }

        [Fact]
        public void EDIT_SEND_ANSWER_writes_the_answer_fields_and_refuses_an_addressee_of_another_card()
        {
            using var ctx = _fixture.Open();
            Organiz("0.8102.", "Адресат");
            Sql("INSERT INTO CONTACT (ISN_CONTACT, ISN_ORGANIZ, DUE, ORDERNUM, SURNAME, DELETED, IS_NODE) VALUES (8103, 8102, '0.8102.', 0, 'Иванов', 0, 1)");
            var doc = DocumentTests.Build(ctx, DocumentTests.NewGroup(ctx));
            new DOC_RC_Helper(ctx, doc).Append_REF_SEND(new CONTACT_Ref(8103));
            doc = DocumentTests.Save(ctx, doc);
            long isn = doc.ISN_DOC, isnSend = doc.REF_SEND_List.Single().ISN_REF_SEND;
            Doc(8110);
            Sql("INSERT INTO REF_SEND (ISN_REF_SEND, ISN_REF_DOC, KIND_DOC, DUE_ORGANIZ, ANSWER, ORDERNUM) VALUES (8111, 8110, 1, '0.', 1, 1)");

            WorkContext.Current.Head.Execute("EDIT_SEND_ANSWER", Host("ISN_DOC=" + isn, "ISN_REF_SEND=" + isnSend, "ANSWER=2",
                "ANSWER_DATE=2026-02-03 14:15:16", "DOC_REG_NUMBER=Исх-5", "DOC_REG_DATE=2026-02-02 09:00:00"));

            var send = EntityHelper.Load<REF_SEND_Entity>(new REF_SEND_Ref(isnSend), LoadOptions.Reload);
            // ANSWER_DATE was sent as 14:15:16 but is read back as 14:15:00, and DOC_REG_DATE
            // 09:00:00 comes back as plain 2 February. So the saved values lose the seconds and
            // the time of day respectively.
            Assert.Equal((2, new DateTime(2026, 2, 3, 14, 15, 0), "Исх-5", new DateTime(2026, 2, 2)),
                (send.ANSWER, send.ANSWER_DATE.Value, send.REG_N, send.REG_DATE.Value));

            // Typed values (a long and an int) are accepted too. REF_SEND 8111 belongs to card
            // 8110, not to card isn, so it is refused.
            var e = Assert.ThrowsAny<AppException>(() => WorkContext.Current.Head.Execute("EDIT_SEND_ANSWER",
                new CmdArguments("ISN_DOC", isn, "ISN_REF_SEND", 8111L, "ANSWER", 3)));
            Assert.Contains("не найден адресат (ISN_REF_SEND = 8111)", e.Message);
            // The refused call left the other card's addressee at its seeded ANSWER of 1.
            Assert.Equal(1, EntityHelper.Load<REF_SEND_Entity>(new REF_SEND_Ref(8111), LoadOptions.Reload).ANSWER);
        }

        [Fact]
        public void Unknown_command_name_or_untyped_value_fails_with_its_message()
        {
            using var ctx = _fixture.Open();
            var e = Assert.ThrowsAny<AppException>(() => WorkContext.Current.Head.Execute("NO_SUCH_COMMAND", new CmdArguments()));
            Assert.Equal("Команда NO_SUCH_COMMAND не описана в словаре.", e.Message);

            // The message shows ISN_DOC typed as Int32; text that doesn't parse fails before the
            // command runs.
            e = Assert.ThrowsAny<AppException>(() => WorkContext.Current.Head.Execute("ADD_SEV_REPORT", Host("ISN_DOC=восемь")));
            Assert.Contains("значение \"восемь\" параметра ISN_DOC не приводится к типу Int32", e.Message);
        }

        [Fact]
        public void Output_parameter_not_given_by_the_host_comes_back_in_its_arguments()
        {
            using var ctx = _fixture.Open();
            Sql("INSERT INTO DEPARTMENT (DUE, ISN_NODE, IS_NODE, PARENT_DUE, CLASSIF_NAME, DELETED, NUMCREATION_FLAG, DEPARTMENT_INDEX) VALUES ('0.8200.', 8200, 0, '0.', 'Отдел', 0, 1, 'О')");
            // aOrderNum is not given, so the command's output parameter is written back into this
            // same args object on each run.
            var args = Host("aOper=N", "aDueDep=0.8200.", "aYear=2003", "aSessionId=s");

            WorkContext.Current.Head.Execute("Reserve_Dos_Num", args);
            WorkContext.Current.Head.Execute("Reserve_Dos_Num", args);

            // The second of the two reservations leaves 2 in args.
            Assert.Equal(2, Convert.ToInt32(args["aOrderNum"]));
            // The example's cmd runs it once more and prints its outputs.
            Assert.Contains("aOrderNum = 3", Cmd("Reserve_Dos_Num", "aOper=N", "aDueDep=0.8200.", "aYear=2003", "aSessionId=s"));
        }

        /// <summary>
        /// Console.Out is swapped for a StringWriter only while the command runs. The finally puts
        /// the old writer back even when the command throws, so later output isn't lost into this
        /// buffer.
        /// </summary>
        private static string Cmd(string name, params string[] pairs)
        {
            var output = new System.IO.StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                Briraria.Delo96.Example.Program.RunCommand(name, pairs);
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void Example_cmd_prints_the_value_the_command_selects()
        {
            using var ctx = _fixture.Open();
            // Saving a queue item gives last_ISL_EVENT a value to select. The printed line must
            // match what the head fetches directly.
            EVNT_QUEUE_ITEM_Helper.SaveSingle<CITIZEN_Entity>("ISN#778", null, EVNT_QUEUE_KIND.Change);
            var last = ctx.Head.FetchScalar("last_ISL_EVENT");
            Assert.NotNull(last);
            Assert.StartsWith($"last_ISL_EVENT: -1, значение: {last}", Cmd("last_ISL_EVENT"));
        }

        [Fact]
        public void SEV_report_list_groups_by_participant_and_chain_and_hides_reports_of_an_unseen_resolution()
        {
            using var ctx = _fixture.Open();
            Doc(8300);
            Organiz("0.8301.", "Альфа");
            Organiz("0.8302.", "Бета");
            // Rows 8311 to 8314 are of the card's kind and have no resolution. Row 8315 points at
            // resolution 999999 and row 8316 has KIND_DOC 2; both must stay out of the list.
            Sql(@"INSERT INTO SEV_REPORT (ISN_REPORT, ISN_DOC, KIND_DOC, DUE_ORGANIZ, ISN_REPORT_EVENT, EVENT_DATE, RETURN_ID, ISN_RESOLUTION) VALUES
                (8311, 8300, 1, '0.8301.', 2, '2026-01-02', 'A2', NULL),
                (8312, 8300, 1, '0.8301.', 1, '2026-01-05', 'A2', NULL),
                (8313, 8300, 1, '0.8301.', 2, '2026-01-03', 'A1', NULL),
                (8314, 8300, 1, '0.8302.', 1, '2026-01-01', 'B1', NULL),
                (8315, 8300, 1, '0.8301.', 101, '2026-01-06', 'A3', 999999),
                (8316, 8300, 2, '0.8301.', 1, '2026-01-06', 'X', NULL)");
            var doc = EntityHelper.Load<DOC_RC_Entity>(new DOC_RC_Ref(8300));

            var list = new SEV_REPORT_Helper(new DOC_RC_Helper(ctx, doc), null);

            Assert.Equal(new long[] { 8311, 8312, 8313, 8314 }, list.ReportList.Select(r => r.ISN_REPORT).OrderBy(i => i));
            // The participants are the distinct organizations of the remaining rows, 8301 and
            // 8302; sorting makes the check independent of the list's order.
            Assert.Equal(new[] { "Альфа", "Бета" }, list.PARTICIPANT_List.Cast<ObjectHelper.TitleValue<string, string>>().Select(p => p.Title).OrderBy(t => t));
            // The chain A2 began (event 1) on 5 January, A1 on 3 January.
            Assert.Equal(new[] { "A1", "A2" }, list.GetReportGroupList(list.OrganizationIDPrefix + "0.8301."));
            // Within chain A2, 8312 (event 1 on 5 January) comes before 8311 (event 2 on 2
            // January), so the reports are not ordered by date alone.
            Assert.Equal(new long[] { 8312, 8311 }, list.GetReportList("A2").Select(r => r.ISN_REPORT));
        }

        private static BUF_MESSAGE_Entity NewMessage(Changes changes, long folder)
        {
            var msg = EntityUpdateHelper.CreateEmpty<BUF_MESSAGE_Entity>();
            msg.ISN_MESSAGE = changes.CreateTempISN();
            msg.ISN_FOLDER = folder;
            msg.SUBJECT = "Обращение";
            msg.READ_MESSAGE = 0;
            msg.STATUS_MESSAGE = 0;
            msg.DELETED = 0;
            changes.Put(msg);
            return msg;
        }

        [Fact]
        public void Buffer_message_in_a_folder_saves_its_fields_and_their_address_part()
        {
            using var ctx = _fixture.Open();
            Sql("INSERT INTO BUF_FOLDER (ISN_FOLDER, NAME, KIND_FOLDER) VALUES (8400, 'Входящие', 2)");
            var changes = new Changes();
            var msg = NewMessage(changes, 8400);
            // The fields row is a child of msg and is saved with it by the same Save.
            var fields = EntityUpdateHelper.AppendChild<BUF_MESSAGE_FIELDS_Entity>(msg);
            fields.CORRESP_NUM = "15-к";
            fields["VP_CITY"] = "Тула";
            fields["VP_ADDRESS"] = "ул. Первая, 1";
            changes.Save();

            Assert.True(msg.ISN_MESSAGE > 0);
            var folder = EntityHelper.Load<BUF_FOLDER_Entity>(new BUF_FOLDER_Ref(8400), LoadOptions.Reload);
            var saved = Assert.Single(EntityHelper.Load<BUF_MESSAGE_Entity>(new BUF_MESSAGE_Ref(msg.ISN_MESSAGE), LoadOptions.Reload).BUF_MESSAGE_FIELDS_List);
            Assert.Equal("15-к", saved.CORRESP_NUM);
            Assert.Equal("Тула|ул. Первая, 1|-", NamedSql.Scalar<string>("SELECT VP_CITY || '|' || VP_ADDRESS || '|' || coalesce(VP_KIND, '-') FROM BUF_MESSAGE_FIELDS_SF WHERE ISN_MESSAGE = " + msg.ISN_MESSAGE));
            Assert.Equal("Входящие", folder.NAME);
        }

        [Fact]
        public void Buffer_message_goes_into_a_mail_folder_only_for_a_user_linked_to_it()
        {
            // The user and folder are seeded in a default context, then the save is tried in a
            // context opened for user 8500.
            using (_fixture.Open())
            {
                Sql("INSERT INTO USER_CL (ISN_LCLASSIF, CLASSIF_NAME, SURNAME_PATRON, PROTECTED, DELETED, USERTYPE) VALUES (8500, 'BUF', 'Оператор', 0, 0, 0)");
                Sql("INSERT INTO BUF_FOLDER (ISN_FOLDER, NAME, KIND_FOLDER) VALUES (8501, 'Почта', 1)");
            }
            using (_fixture.Open(8500L))
            {
                var changes = new Changes();
                NewMessage(changes, 8501);
                // Folder 8501 is of kind 1 and has no BUF_USER_FOLDER row for this user, so Save
                // throws and no message is written.
                Assert.Equal("Папка концентратора не доступна пользователю на чтение.", Assert.ThrowsAny<LogicException>(() => changes.Save()).Message);
                Assert.Equal("0", NamedSql.Scalar<string>("SELECT count(*) FROM BUF_MESSAGE WHERE ISN_FOLDER = 8501"));

                // Once the user is linked to the folder, the same kind of message saves.
                Sql("INSERT INTO BUF_USER_FOLDER (ISN_FOLDER, ISN_USER, ISDEFAULT) VALUES (8501, 8500, 1)");
                changes = new Changes();
                NewMessage(changes, 8501);
                changes.Save();
                Assert.Equal("1", NamedSql.Scalar<string>("SELECT count(*) FROM BUF_MESSAGE WHERE ISN_FOLDER = 8501"));
            }
        }
    }
}
