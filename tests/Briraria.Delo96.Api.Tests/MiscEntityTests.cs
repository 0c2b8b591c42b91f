/*
 * Integration tests that run against the shared "db" fixture. Most tests put entities into a
 * Changes set, save it, and then reload, search or query the database to check what the save
 * wrote; others call a helper directly and check its return value. Each test opens a WorkContext
 * from the fixture and inserts its own rows through the positional Sql helper. Each uses its own
 * key range (6100, 7100, 7950 and so on), so tests in the collection do not collide. After raw SQL
 * changes rows that a user or the system parameters are read from, the test registers that
 * reference as changed. Tests that alter seeded system parameters write them back before they end.
 * The private builders Department, Doc, DossierOfTwo, RegistrySender and SaveRegistry create the
 * rows that several tests combine.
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
    /// <summary>The remaining entities and helpers: dossiers and their numbers, SEV subscriptions,
    /// buffer folders, typed settings, unsent documents, forum themes, named procedures.</summary>
    [Collection("db")]
    public class MiscEntityTests
    {
        /// <summary>
        /// Shared by every test in the "db" collection. Open() gives a context for user 0, and
        /// Open(n) gives one for user n, which the rights tests rely on.
        /// </summary>
        private readonly DeloFixture _fixture;

        /// <summary>
        /// xUnit passes in the collection fixture; the class keeps no other state.
        /// </summary>
        public MiscEntityTests(DeloFixture fixture) { _fixture = fixture; }

        /// <summary>A numbering department (prefix = index) with one person under it, and the
        /// dossier rights of user 0 on the whole tree.</summary>
        private static string Department(long isn, string index)
        {
            // The DUE hangs under the root "0." with isn and a trailing dot. For isn 7100 the
            // department is "0.7100." and its person is "0.7100.7101.".
            string due = "0." + isn + ".";
            // IS_NODE 0 makes this row a department. NUMCREATION_FLAG 1 with DEPARTMENT_INDEX set
            // to the code makes it number dossiers: index "Д1" yields "Д1-1-<year>" in the first
            // dossier test. @p2 fills both the name and the index.
            Sql("INSERT INTO DEPARTMENT (DUE, ISN_NODE, IS_NODE, PARENT_DUE, CLASSIF_NAME, DELETED, NUMCREATION_FLAG, DEPARTMENT_INDEX) VALUES (@p0, @p1, 0, '0.', @p2, 0, 1, @p2)",
                due, isn, index);
            // A leaf row (IS_NODE 1) with key isn+1 under the department; this is the person who
            // owns dossiers.
            Sql("INSERT INTO DEPARTMENT (DUE, ISN_NODE, IS_NODE, PARENT_DUE, CLASSIF_NAME, DELETED) VALUES (@p0, @p1, 1, @p2, 'ДЛ', 0)",
                due + (isn + 1) + ".", isn + 1, due);
            // Rights 13 and 14 for user 0 on the root with DEEP 1 cover the whole tree. ON
            // CONFLICT DO NOTHING is needed because every call inserts the same two rows, and one
            // test calls Department twice.
            Sql("INSERT INTO USERDEP (ISN_LCLASSIF, DUE, FUNC_NUM, DEEP, ALLOWED) VALUES (0, '0.', 13, 1, 1), (0, '0.', 14, 1, 1) ON CONFLICT DO NOTHING");
            // USERDEP was written by raw SQL, so user 0 is registered as changed before anything
            // reads his rights.
            EntityHelper.RegisterChanged(new USER_CL_Ref(0));
            // Returns the person's DUE, not the department's. Callers use it as the dossier owner.
            return due + (isn + 1) + ".";
        }

        /// <summary>
        /// A bare card of KIND_DOC 1 with only the given registration number.
        /// </summary>
        private static void Doc(long isn, string freeNum) =>
            Sql("INSERT INTO DOC_RC (ISN_DOC, KIND_DOC, FREE_NUM, ANNOTAT) VALUES (@p0, 1, @p1, 'о деле')", isn, freeNum);

        /// <summary>A dossier of an official built on document isn+10, with document isn+11 added
        /// with the given main flag; put into new changes, not saved.</summary>
        private static DOSSIER_Entity DossierOfTwo(WorkContext ctx, long isn, string code, int secondMain, out string person)
        {
            // A fresh change set, so this dossier does not mix with an earlier save on the same
            // context. The key-sequence test builds two dossiers on one context.
            ctx.Changes = new Changes();
            person = Department(isn, code);
            // Substring(1) drops the first letter of the code: "Д1" gives "1/1" and "1/2", and
            // "ДП" gives "П/1" and "П/2". The protocol test filters on "№ П/2".
            Doc(isn + 10, code.Substring(1) + "/1");
            Doc(isn + 11, code.Substring(1) + "/2");
            // The dossier is built on document isn+10, passed as a string key. Its owner is the
            // person, so numbering comes from the person's department.
            var dossier = DOSSIER_Builder.Create(ctx, new DOSSIER_Builder.DossierRegParams { due_owner = person, parentDOC_RC = (isn + 10).ToString() });
            // A second DOS_DOC row is appended by hand with a temporary key. The first test shows
            // the building document gets WEIGHT 1 and is the main one.
            var second = EntityUpdateHelper.AppendChild<DOS_DOC_Entity>(dossier);
            second.ISN_DOS_DOC = ctx.Changes.CreateTempISN();
            second.ISN_DOC = isn + 11;
            second.KIND_DOC = (KIND_DOC)1;
            // With secondMain 1 the dossier holds two main documents, which the refusal test
            // expects the save to reject.
            second.MAIN_FLAG = secondMain;
            // Only put, not saved: each caller chooses whether the save succeeds or throws.
            ctx.Changes.Put(dossier);
            return dossier;
        }

        [Fact]
        public void Dossier_with_two_documents_is_numbered_and_saved()
        {
            using var ctx = _fixture.Open();
            var dossier = DossierOfTwo(ctx, 7100, "Д1", 0, out string person);
            // Saving replaces the temporary keys with real ones, so ISN_DOSSIER is positive
            // afterwards.
            ctx.Changes.Save();

            Assert.True(dossier.ISN_DOSSIER > 0);
            var loaded = EntityHelper.Load<DOSSIER_Entity>(new DOSSIER_Ref(dossier.ISN_DOSSIER), LoadOptions.Reload);
            // The number is index, order number and year: the first dossier of department "Д1" is
            // "Д1-1-" plus the current year.
            Assert.Equal("Д1-1-" + DateTime.Now.Year, loaded.FREE_NUM);
            // Ordered by WEIGHT, the building document 7110 comes before the appended 7111.
            Assert.Equal(new long[] { 7110, 7111 }, loaded.DOS_DOC_List.OrderBy(d => d.WEIGHT).Select(d => d.ISN_DOC));
            Assert.Equal(1, loaded.DOS_DOC_List.Single(d => d.MAIN_FLAG == 1).WEIGHT);
            // The save creates exactly one access row, for the owner, with OWNER_FLAG 1.
            var owner = Assert.Single(loaded.DOS_ACL_List);
            Assert.Equal(person, owner.DUE_DEP);
            Assert.Equal(1, owner.OWNER_FLAG);
            // The user's department right 14 on the tree lets him find it with the criteria of his context.
            var sa = new SearchArguments { Result = "DOSSIER" };
            sa["ISN_DOSSIER"] = dossier.ISN_DOSSIER.ToString();
            // The context criteria add the current user's restrictions to the search, so a single
            // hit proves the user can see the dossier.
            SearchArguments.SetContextCriteria(sa);
            Assert.Single(EntityHelper.Search<DOSSIER_Entity>(sa));
        }

        [Fact]
        public void Document_removed_from_a_dossier_is_written_to_the_protocol_as_a_deletion()
        {
            using var ctx = _fixture.Open();
            var dossier = DossierOfTwo(ctx, 6900, "ДП", 0, out _);
            ctx.Changes.Save();
            // LoadForEdit gives an editable copy. Removing a document is expressed by marking its
            // child row Deleted and putting the parent.
            var loaded = EntityHelper.LoadForEdit<DOSSIER_Entity>(new DOSSIER_Ref(dossier.ISN_DOSSIER));
            loaded.DOS_DOC_List.Single(d => d.ISN_DOC == 6911)._State = EntityStateEnum.Deleted;
            // A new change set, because the first was already saved.
            ctx.Changes = new Changes();
            ctx.Changes.Put(loaded);
            // string_agg sorts SUBOPER_ID, so one "D" and one "I" give "DI" whatever order they
            // were written in. OPER_COMMENT "№ П/2" ties the rows to document 6911, numbered "П/2"
            // by Doc.
            ctx.Changes.Save();

            // One addition with the dossier and one deletion.
            Assert.Equal("DI", NamedSql.Scalar<string>("SELECT string_agg(SUBOPER_ID, '' ORDER BY SUBOPER_ID) FROM PROT WHERE TABLE_ID = 'DOS' AND REF_ISN = @p AND OPER_COMMENT = '№ П/2'",
                ("p", dossier.ISN_DOSSIER)));
        }

        [Fact]
        public void Dossier_with_two_main_documents_is_refused_and_nothing_saved()
        {
            using var ctx = _fixture.Open();
            // Main flag 1 on the second document makes two main documents.
            DossierOfTwo(ctx, 7200, "Д2", 1, out _);

            var e = Assert.ThrowsAny<LogicException>(() => ctx.Changes.Save());
            Assert.Contains("более одной главной РК", e.Message);
            // No DOS_DOC row for document 7211 exists after the refusal, so nothing of the dossier
            // reached the database.
            var q = new Query<DOS_DOC_Entity>();
            q.SetCriterion(d => d.ISN_DOC, 7211L);
            Assert.Empty(EntityHelper.Search(q));
        }

        [Fact]
        public void Dossier_is_not_given_to_an_owner_the_user_has_no_dossier_right_for()
        {
            DOSSIER_Entity dossier;
            string personB;
            // The setup runs as user 0 in its own context, disposed before the context of user
            // 6700 opens.
            using (var ctx = _fixture.Open())
            {
                // The dossier is owned by the person under 0.6500., where user 6700 will have
                // rights.
                dossier = DossierOfTwo(ctx, 6500, "Д6", 0, out _);
                ctx.Changes.Save();
                // A second numbering department, 0.6600., where user 6700 has no rights.
                personB = Department(6600, "Д7");
                // User 6700 edits dossiers only of the department 0.6500.
                Sql("INSERT INTO USER_CL (ISN_LCLASSIF, CLASSIF_NAME, PROTECTED, DELETED, USERTYPE, DELO_RIGHTS) VALUES (6700, 'DOS6700', 0, 0, 0, repeat('1', 52))");
                // User 6700 is created with DELO_RIGHTS set to 52 ones, so only these department
                // rows limit him. Rights 13 and 14 are granted on 0.6500. only.
                Sql("INSERT INTO USERDEP (ISN_LCLASSIF, DUE, FUNC_NUM, DEEP, ALLOWED) VALUES (6700, '0.6500.', 13, 1, 1), (6700, '0.6500.', 14, 1, 1)");
            }
            using (var ctx = _fixture.Open(6700))
            {
                var loaded = EntityHelper.LoadForEdit<DOSSIER_Entity>(new DOSSIER_Ref(dossier.ISN_DOSSIER));
                // Moving the owner to 0.6600. is what the save must refuse for this user.
                loaded.DUE_OWNER = personB;
                ctx.Changes = new Changes();
                ctx.Changes.Put(loaded);
                Assert.Contains("за владельца досье", Assert.ThrowsAny<LogicException>(() => ctx.Changes.Save()).Message);
            }
        }

        [Fact]
        public void Dossier_number_given_back_is_reserved_again_and_moving_owner_renumbers()
        {
            using var ctx = _fixture.Open();
            string personA = Department(7300, "НА");
            string personB = Department(7400, "НБ");
            // Taken from the clock, so the expected numbers match whatever year the test runs in.
            int year = DateTime.Now.Year;

            // The arguments are the new owner, the old owner and the old order number. Each move
            // into A's department reserves the next number there: 1, 2, 3.
            Assert.Equal("НА-1-" + year, DOSSIER_Helper.changeDosFreeNum(ctx, personA, personB, 0));
            Assert.Equal("НА-2-" + year, DOSSIER_Helper.changeDosFreeNum(ctx, personA, personB, 0));
            Assert.Equal("НА-3-" + year, DOSSIER_Helper.changeDosFreeNum(ctx, personA, personB, 0));
            // Same numbering department: nothing changes.
            Assert.Equal("", DOSSIER_Helper.changeDosFreeNum(ctx, personA, personA, 1));
            // Number 2 of A goes back and is taken again first; the last number lowers the counter.
            Assert.Equal("НБ-1-" + year, DOSSIER_Helper.changeDosFreeNum(ctx, personB, personA, 2));
            // Number 3 is A's last, so giving it back lowers A's counter from 3 to 2 instead of
            // leaving a gap.
            Assert.Equal("НБ-2-" + year, DOSSIER_Helper.changeDosFreeNum(ctx, personB, personA, 3));
            // Number 2, given back when moving to B, is taken again first.
            Assert.Equal("НА-2-" + year, DOSSIER_Helper.changeDosFreeNum(ctx, personA, personB, 0));
            // The counter was lowered to 2, so the next number is 3 again, not 4.
            Assert.Equal("НА-3-" + year, DOSSIER_Helper.changeDosFreeNum(ctx, personA, personB, 0));
        }

        [Fact]
        public void Dossier_saved_without_an_owner_row_gets_one_with_a_key()
        {
            using var ctx = _fixture.Open();
            string person = Department(6100, "ДВ");
            var changes = new Changes();
            // Created empty, with no DOS_ACL children at all.
            var dossier = EntityUpdateHelper.CreateEmpty<DOSSIER_Entity>();
            dossier.ISN_DOSSIER = changes.CreateTempISN();
            dossier.DUE_OWNER = person;
            dossier.ORDER_NUM = 1;
            // Number and order number are set by hand, so the save does not need to reserve one.
            dossier.FREE_NUM = "ДВ-1";
            dossier.ISN_DOS_STATUS = 1;
            changes.Put(dossier);
            changes.Save();

            // The save adds the missing owner row itself, with a real positive key, the owner flag
            // and the dossier's DUE_OWNER.
            var owner = Assert.Single(EntityHelper.Load<DOSSIER_Entity>(new DOSSIER_Ref(dossier.ISN_DOSSIER), LoadOptions.Reload).DOS_ACL_List);
            Assert.True(owner.ISN_DOS_ACL > 0 && owner.OWNER_FLAG == 1 && owner.DUE_DEP == person);
        }

        [Fact]
        public void Dossier_rows_take_their_keys_from_the_sequence_of_their_table()
        {
            using var ctx = _fixture.Open();
            // Two dossiers in turn on one context, so the check does not pass by chance on the
            // first run alone.
            foreach (var (isn, code) in new[] { (6200L, "Д8"), (6300L, "Д9") })
            {
                var dossier = DossierOfTwo(ctx, isn, code, 0, out _);
                ctx.Changes.Save();
                var keys = EntityHelper.Load<DOSSIER_Entity>(new DOSSIER_Ref(dossier.ISN_DOSSIER), LoadOptions.Reload).DOS_DOC_List.Select(d => d.ISN_DOS_DOC).OrderBy(k => k);
                // The sequence's last_value right after the save.
                long last = NamedSql.Scalar<long>("SELECT last_value FROM seq_dos_doc");
                // The two DOS_DOC keys equal last-1 and last: both rows drew consecutive values
                // from seq_dos_doc and nothing else took one between them.
                Assert.Equal(new[] { last - 1, last }, keys);
            }
        }

        [Fact]
        public void Bar_code_settings_with_a_temporary_key_are_saved_as_the_one_record()
        {
            using var ctx = _fixture.Open();
            var changes = new Changes();
            var bar = EntityUpdateHelper.CreateEmpty<BAR_CODE_SUPPORT_Entity>();
            // A temporary key, yet the reload by key 1 finds the row: the save stores these
            // settings as record 1 whatever key they carry.
            bar.ISN_BAR_CODE_SUPPORT = changes.CreateTempISN();
            bar.POST_INDEX = "101000";
            changes.Put(bar);
            changes.Save();
            Assert.Equal("101000", EntityHelper.Load<BAR_CODE_SUPPORT_Entity>(new BAR_CODE_SUPPORT_Ref(1), LoadOptions.Reload).POST_INDEX);
        }

        [Fact]
        public void View_context_saved_with_a_card_gives_its_official_to_the_cards_rules()
        {
            using var ctx = _fixture.Open();
            string person = Department(6400, "ВК");
            // An external addressee: an organization 0.6410. and a contact 6411 under it.
            Sql("INSERT INTO ORGANIZ_CL (DUE, ISN_NODE, IS_NODE, PARENT_DUE, CLASSIF_NAME, DELETED) VALUES ('0.6410.', 6410, 1, '0.', 'Адресат', 0)");
            Sql("INSERT INTO CONTACT (ISN_CONTACT, ISN_ORGANIZ, DUE, ORDERNUM, SURNAME, DELETED, IS_NODE) VALUES (6411, 6410, '0.6410.', 0, 'Петров', 0, 1)");
            var doc = DocumentTests.Build(ctx, DocumentTests.NewGroup(ctx));
            // The send to the contact is appended through the card helper; its key is kept for the
            // check below.
            var send = new DOC_RC_Helper(ctx, doc).Append_REF_SEND(new CONTACT_Ref(6411));
            // A view context naming a current card and the person under 0.6400. as current
            // official.
            var view = EntityUpdateHelper.CreateEmpty<Briraria.Delo96.Api.Update.Context_Entity>();
            (view.CURRENT_CARD, view.CURRENT_PERSON) = ("0.K1.", person);
            // The view goes into the context's change set before the document is saved.
            ctx.Changes.Put(view);
            // The send's DUE_SENDING_DEP must come out as the person's department, "0.6400.", not
            // the person's own DUE.
            doc = DocumentTests.Save(ctx, doc);

            // The external addressee is sent from the department of the context's official.
            Assert.Equal("0.6400.", doc.REF_SEND_List.Single(s => s.ISN_REF_SEND == send.ISN_REF_SEND).DUE_SENDING_DEP);
        }

        [Fact]
        public void Sev_subscription_is_saved_and_read_from_the_documents_list()
        {
            using var ctx = _fixture.Open();
            Doc(7510, "5/1");
            var changes = new Changes();
            var sub = EntityUpdateHelper.CreateEmpty<SEV_SUBSCRIBE_Entity>();
            sub.ISN_SUBSCRIBE = changes.CreateTempISN();
            sub.ISN_DOC = 7510;
            sub.DOC_NUMBER = "5/1";
            var helper = new SEV_SUBSCRIBE_Helper(sub);
            // ANSWER is set and then cleared, so the saved string shows that clearing resets its
            // flag.
            helper.SetSubscription(SEV_SUBSCRIPTION.REPORT, true);
            helper.SetSubscription(SEV_SUBSCRIPTION.ANSWER, true);
            helper.SetSubscription(SEV_SUBSCRIPTION.ANSWER, false);
            helper.SetSubscription(SEV_SUBSCRIPTION.ADDRESSEREGISTRATION, true);
            changes.Put(sub);
            // Saved through a local Changes, not the context's.
            changes.Save();

            var q = new Query<SEV_SUBSCRIBE_Entity>();
            q.SetCriterion(s => s.ISN_DOC, 7510L);
            var loaded = Assert.Single(EntityHelper.Search(q));
            Assert.True(loaded.ISN_SUBSCRIBE > 0);
            // One character per subscription, '0' or '1'. The two ones are REPORT and
            // ADDRESSEREGISTRATION; ANSWER is back to '0'.
            Assert.Equal("0000100000001", loaded.SUBSCRIPTIONS);
            // A new helper over the reloaded row reads the same flags back from the string.
            var read = new SEV_SUBSCRIBE_Helper(loaded);
            Assert.True(read.HasSubscription(SEV_SUBSCRIPTION.REPORT));
            Assert.False(read.HasSubscription(SEV_SUBSCRIPTION.ANSWER));
            Assert.True(read.HasSubscription(SEV_SUBSCRIPTION.ADDRESSEREGISTRATION));
        }

        [Fact]
        public void Buffer_folder_is_saved_with_its_rule_and_user_and_guarded_by_its_rules()
        {
            using var ctx = _fixture.Open();
            ctx.Changes = new Changes();
            var folder = EntityUpdateHelper.CreateEmpty<BUF_FOLDER_Entity>();
            folder.ISN_FOLDER = ctx.Changes.CreateTempISN();
            folder.NAME = "Входящие тест";
            folder.KIND_FOLDER = 1;
            // The helper needs the context. AddChild returns the child it adds, so the rule can be
            // filled in afterwards.
            var helper = new BUF_FOLDER_Helper(ctx, folder);
            var rule = helper.AddChild(EntityUpdateHelper.CreateEmpty<BUF_RULE_Entity>());
            rule.SUBJECT = "Запрос";
            var link = EntityUpdateHelper.CreateEmpty<BUF_USER_FOLDER_Entity>();
            // The folder is linked to user 0, the user the test runs as.
            link.ISN_USER = 0;
            helper.AddChild(link);
            ctx.Changes.Put(folder);
            ctx.Changes.Save();

            // Reloading shows both child lists were saved with the folder under its real key.
            var loaded = EntityHelper.Load<BUF_FOLDER_Entity>(new BUF_FOLDER_Ref(folder.ISN_FOLDER), LoadOptions.Reload);
            Assert.True(loaded.ISN_FOLDER > 0);
            Assert.Equal("Запрос", Assert.Single(loaded.BUF_RULE_List).SUBJECT);
            Assert.Equal(0, Assert.Single(loaded.BUF_USER_FOLDER_List).ISN_USER);

            // A folder of another kind cannot be read, so it cannot be changed either.
            Sql("INSERT INTO BUF_FOLDER (ISN_FOLDER, NAME, KIND_FOLDER) VALUES (7601, 'Скрытая', 3), (-7602, 'Системная', 1)");
            // Folder 7601 is of kind 3, unlike the kind 1 saved above. LoadForEdit still returns
            // it; the refusal comes only at save.
            var hidden = EntityHelper.LoadForEdit<BUF_FOLDER_Entity>(new BUF_FOLDER_Ref(7601));
            hidden.NAME = "Переименована";
            var changes = new Changes();
            changes.Put(hidden);
            Assert.Contains("не доступна пользователю", Assert.ThrowsAny<LogicException>(() => changes.Save()).Message);

            // The negative key marks a system folder. Its deletion is refused with an
            // AppException, not a LogicException.
            var system = EntityHelper.LoadForEdit<BUF_FOLDER_Entity>(new BUF_FOLDER_Ref(-7602));
            changes = new Changes();
            system._State = EntityStateEnum.Deleted;
            changes.Put(system);
            Assert.Contains("системные папки", Assert.ThrowsAny<AppException>(() => changes.Save()).Message);
            // The folder still loads after the refused save, so nothing was deleted.
            Assert.NotNull(EntityHelper.Load<BUF_FOLDER_Entity>(new BUF_FOLDER_Ref(-7602), LoadOptions.Reload));
        }

        [Fact]
        public void Fresh_database_gives_every_setting_read_and_the_administrator_saves_his_own()
        {
            using var ctx = _fixture.Open();
            var sys = EntityHelper.Load<SYS_PARMS_Entity>(new SYS_PARMS_Ref(), LoadOptions.Reload);
            // Every property of SYSTEM_PARMS_Helper except MAIL_EXTENTION is read by reflection. A
            // getter that threw for a missing parameter would fail the test.
            foreach (var p in typeof(SYSTEM_PARMS_Helper).GetProperties().Where(p => p.Name != "MAIL_EXTENTION"))
                p.GetValue(sys.SystemParms);
            Assert.Equal("lucene", sys.SystemParms.INDEXKIND);
            // The default parameters start with SaveToJournal off, which the admin's own setting
            // then changes.
            Assert.False(sys.DefaultParms.SaveToJournal);

            var admin = EntityHelper.LoadForEdit<USER_CL_Entity>(new USER_CL_Ref(0));
            // The setting is written through the typed Parms helper and saved by putting the user.
            admin.Parms.SaveToJournal = true;
            var changes = new Changes();
            changes.Put(admin);
            changes.Save();
            Assert.True(EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(0), LoadOptions.Reload).Parms.SaveToJournal);
            admin = EntityHelper.LoadForEdit<USER_CL_Entity>(new USER_CL_Ref(0));
            // USERTYPE 5 is refused at save with the exact message asserted below.
            admin.USERTYPE = 5;
            changes = new Changes();
            changes.Put(admin);
            Assert.Equal("Неверное значение поля \"Тип пользователя\".", Assert.ThrowsAny<LogicException>(() => changes.Save()).Message);
        }

        [Fact]
        public void Search_index_kind_stored_without_a_value_reads_as_its_default()
        {
            using var ctx = _fixture.Open();
            // The value is nulled for both owners, -99 (the group used for system parameters) and
            // 0, so both readers meet a missing value.
            Sql("UPDATE USER_PARMS SET PARM_VALUE = NULL WHERE PARM_NAME = 'INDEXKIND' AND ISN_USER_OWNER IN (-99, 0)");
            try
            {
                Assert.Equal("lucene", EntityHelper.Load<SYS_PARMS_Entity>(new SYS_PARMS_Ref(), LoadOptions.Reload).SystemParms.INDEXKIND);
#pragma warning disable CS0618
                // CS0618 is suppressed only around the obsolete IndexKind member.
                Assert.Equal("lucene", EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(0), LoadOptions.Reload).Parms.IndexKind);
#pragma warning restore CS0618
            }
            finally
            {
                // In finally, so the seeded "lucene" is back even when an assertion fails. The
                // fresh-database test expects it.
                Sql("UPDATE USER_PARMS SET PARM_VALUE = 'lucene' WHERE PARM_NAME = 'INDEXKIND' AND ISN_USER_OWNER IN (-99, 0)");
                // The raw update bypasses the entities, so both cached owners are registered as
                // changed.
                EntityHelper.RegisterChanged(new SYS_PARMS_Ref());
                EntityHelper.RegisterChanged(new USER_CL_Ref(0));
            }
        }

        [Fact]
        public void Sev_collision_changes_only_its_way_of_resolving_to_an_allowed_one()
        {
            using var ctx = _fixture.Open();
            // Loads collision 1, sets its resolve type and saves it; any refusal surfaces from
            // this call.
            SEV_COLLISION_Entity Resolve(int type)
            {
                var c = EntityHelper.LoadForEdit<SEV_COLLISION_Entity>(new SEV_COLLISION_Ref(1));
                c.RESOLVE_TYPE = type;
                var changes = new Changes();
                changes.Put(c);
                changes.Save();
                return c;
            }
            Resolve(3);
            Assert.Equal(3, EntityHelper.Load<SEV_COLLISION_Entity>(new SEV_COLLISION_Ref(1), LoadOptions.Reload).RESOLVE_TYPE);
            // Type 3 is accepted, while type 4 is refused with a LogicException.
            Assert.Contains("Способ разрешения", Assert.ThrowsAny<LogicException>(() => Resolve(4)).Message);
        }

        [Fact]
        public void Typed_settings_are_read_and_written_through_the_parms_helpers()
        {
            using var ctx = _fixture.Open();
            // A user of its own, saved with its parameters (VOL_FLAG a system one for it), and system
            // parameters saved with other values: the administrator's seeded parameters stay as they are.
            var setup = new Changes();
            // A new user carries two parameters: GPD_FLAG in group 1 as a user one, and VOL_FLAG
            // in group -99 as a system one.
            var parmsUser = EntityUpdateHelper.CreateEmpty<USER_CL_Entity>();
            parmsUser.CLASSIF_NAME = "PARMS";
            parmsUser.SURNAME_PATRON = "Параметры";
            foreach (var (name, group, value) in new[] { ("GPD_FLAG", 1, "NO"), ("VOL_FLAG", -99, "YES") })
            {
                var p = EntityUpdateHelper.AppendChild<USER_PARMS_Entity>(parmsUser);
                p.PARM_NAME = name;
                p.PARM_GROUP = group;
                p.PARM_VALUE = value;
            }
            setup.Put(parmsUser);
            // The seeded system parameters get values other than the seed ("N" and "8"), so
            // reading them proves they come from the rows.
            var seeded = EntityHelper.LoadForEdit<SYS_PARMS_Entity>(new SYS_PARMS_Ref()).USER_PARMS_List;
            seeded.Single(p => p.PARM_NAME == "VS_SELF").PARM_VALUE = "N";
            seeded.Single(p => p.PARM_NAME == "PASS_MINLEN").PARM_VALUE = "8";
            // All seeded rows are put, though only two were changed.
            seeded.ForEach(setup.Put);
            setup.Save();
            // The save has replaced the user's temporary key, so it can be reloaded by this one.
            long isnUser = parmsUser.ISN_LCLASSIF;

            var sys = EntityHelper.LoadForEdit<SYS_PARMS_Entity>(new SYS_PARMS_Ref());
            // VS_SELF "N" reads as false and PASS_MINLEN "8" as the number 8.
            Assert.False(sys.SystemParms.SelfVisaSign);
            Assert.Equal(8, sys.SystemParms.PASS_MINLEN);
            // The setter writes VS_SELF; after the save it reads back as "Y".
            sys.SystemParms.SelfVisaSign = true;
            var user = EntityHelper.LoadForEdit<USER_CL_Entity>(new USER_CL_Ref(isnUser));
            Assert.False(user.Parms.SaveToJournal);
            user.Parms.SaveToJournal = true;
            // A system parameter cannot be written as a user's one.
            Assert.Contains("не является пользовательским", Assert.ThrowsAny<AppException>(() => user.Parms.VOL_FLAG = false).Message);

            var changes = new Changes();
            // Only the rows touched are put: VS_SELF and the user's GPD_FLAG, which SaveToJournal
            // wrote.
            changes.Put(sys.USER_PARMS_List.Single(p => p.PARM_NAME == "VS_SELF"));
            changes.Put(user.USER_PARMS_List.Single(p => p.PARM_NAME == "GPD_FLAG"));
            var passNum = sys.USER_PARMS_List.Single(p => p.PARM_NAME == "PASS_NUM");
            // PASS_NUM is deleted, so the typed getter below throws for an unknown system
            // parameter.
            passNum._State = EntityStateEnum.Deleted;
            changes.Put(passNum);
            changes.Save();

            var sys2 = EntityHelper.Load<SYS_PARMS_Entity>(new SYS_PARMS_Ref(), LoadOptions.Reload);
            Assert.True(sys2.SystemParms.SelfVisaSign);
            Assert.Equal("Y", sys2.USER_PARMS_List.Single(p => p.PARM_NAME == "VS_SELF").PARM_VALUE);
            var user2 = EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(isnUser), LoadOptions.Reload);
            Assert.True(user2.Parms.SaveToJournal);
            Assert.Contains("неизвестный системный параметр", Assert.ThrowsAny<AppException>(() => sys2.SystemParms.PASS_NUM).Message);

            // The system parameters as seeded again, for the other tests.
            var again = EntityHelper.LoadForEdit<SYS_PARMS_Entity>(new SYS_PARMS_Ref());
            // The seed values go back and PASS_NUM is recreated in group -99 with "0". All rows
            // are saved, then the reference is registered as changed.
            again.USER_PARMS_List.Single(p => p.PARM_NAME == "VS_SELF").PARM_VALUE = "NO";
            again.USER_PARMS_List.Single(p => p.PARM_NAME == "PASS_MINLEN").PARM_VALUE = "0";
            var restored = EntityUpdateHelper.AppendChild<USER_PARMS_Entity>(again);
            restored.PARM_NAME = "PASS_NUM";
            restored.PARM_GROUP = -99;
            restored.PARM_VALUE = "0";
            changes = new Changes();
            again.USER_PARMS_List.ForEach(changes.Put);
            changes.Save();
            EntityHelper.RegisterChanged(new SYS_PARMS_Ref());
        }

        [Fact]
        public void A_long_user_setting_is_written_through_the_parms_helper()
        {
            using var ctx = _fixture.Open();
            // The user is never saved; the test only checks the helper against an in-memory
            // parameter row.
            var user = EntityUpdateHelper.CreateEmpty<USER_CL_Entity>();
            var parm = EntityUpdateHelper.AppendChild<USER_PARMS_Entity>(user);
            (parm.PARM_NAME, parm.PARM_GROUP, parm.PARM_VALUE) = ("RS_OUTER_DEFAULT_DELIVERY", 1, "1");
            // The setter writes through the existing row: parm itself now holds "5", and the
            // getter returns it as a long.
            user.Parms.RS_OUTER_DEFAULT_DELIVERY = 5;
            Assert.Equal("5", parm.PARM_VALUE);
            Assert.Equal(5L, user.Parms.RS_OUTER_DEFAULT_DELIVERY);
        }

        [Fact]
        public void Unsent_documents_of_the_users_expedition_departments_are_listed()
        {
            using var ctx = _fixture.Open();
            // Two expedition departments, 0.7700. and 0.7800.
            Sql("INSERT INTO DEPARTMENT (DUE, ISN_NODE, IS_NODE, PARENT_DUE, CLASSIF_NAME, DELETED, EXPEDITION_FLAG) VALUES " +
                "('0.7700.', 7700, 0, '0.', 'Экспедиция', 0, 1), ('0.7800.', 7800, 0, '0.', 'Чужая экспедиция', 0, 1)");
            // Function 3 is allowed on 0.7700. and denied on 0.7800., so only the first is listed
            // as user 0's.
            Sql("INSERT INTO USERDEP (ISN_LCLASSIF, DUE, FUNC_NUM, ALLOWED) VALUES (0, '0.7700.', 3, 1), (0, '0.7800.', 3, 0)");
            EntityHelper.RegisterChanged(new USER_CL_Ref(0));
            Doc(7710, "7/1");
            // Each send differs from 7711 in one column. 7712 already has registry 5, 7713 leaves
            // from the denied department, and 7714 has SENDING_TYPE 2.
            Sql("INSERT INTO REF_SEND (ISN_REF_SEND, ISN_REF_DOC, ISN_REESTR, SENDING_TYPE, DUE_SENDING_DEP) VALUES " +
                "(7711, 7710, 0, 1, '0.7700.'), (7712, 7710, 5, 1, '0.7700.'), (7713, 7710, 0, 1, '0.7800.'), (7714, 7710, 0, 2, '0.7700.')");
            // 7715 has SENDING_TYPE 3 and a DUE_DEP set, and is left out as well.
            Sql("INSERT INTO REF_SEND (ISN_REF_SEND, ISN_REF_DOC, ISN_REESTR, SENDING_TYPE, DUE_SENDING_DEP, DUE_DEP) VALUES (7715, 7710, 0, 3, '0.7700.', '0.7700.')");

            Assert.Equal(new[] { "0.7700." }, SendDocs_Helper.ExpDepListC.Select(d => d.DUE));
            var unsent = SendDocs_Helper.GetNotSendedSndC();
            // Only 7711, with no registry, type 1 and the allowed department, is unsent.
            Assert.Equal(new long[] { 7711 }, unsent.Select(s => s.ISN_REF_SEND));
        }

        [Fact]
        public void Unsent_documents_are_listed_by_each_users_own_rights()
        {
            using (_fixture.Open())
            {
                Sql("INSERT INTO DEPARTMENT (DUE, ISN_NODE, IS_NODE, PARENT_DUE, CLASSIF_NAME, DELETED, EXPEDITION_FLAG) VALUES ('0.7790.', 7790, 0, '0.', 'Экспедиция отправителя', 0, 1)");
                // Two users: 7791 with DELO_RIGHTS "001" and 7792 with no rights string at all.
                Sql("INSERT INTO USER_CL (ISN_LCLASSIF, CLASSIF_NAME, SURNAME_PATRON, PROTECTED, DELETED, USERTYPE, DELO_RIGHTS) VALUES " +
                    "(7791, 'SENDER', 'Отправитель', 0, 0, 0, '001'), (7792, 'NOSEND', 'Без прав отправки', 0, 0, 0, NULL)");
                // Only the sender gets function 3 on the new expedition.
                Sql("INSERT INTO USERDEP (ISN_LCLASSIF, DUE, FUNC_NUM, ALLOWED) VALUES (7791, '0.7790.', 3, 1)");
                Doc(7793, "7/3");
                Sql("INSERT INTO REF_SEND (ISN_REF_SEND, ISN_REF_DOC, ISN_REESTR, SENDING_TYPE, DUE_SENDING_DEP) VALUES (7794, 7793, 0, 1, '0.7790.'), (7795, 7793, 0, 2, '0.7790.')");
            }
            // Each helper call runs under the context just opened, so it lists by that user's
            // rights.
            using (_fixture.Open(7791))
                Assert.Equal(new[] { "0.7790." }, SendDocs_Helper.ExpDepListC.Select(d => d.DUE));
            using (_fixture.Open(7792))
            {
                // Without the send registry right, nor MARKSEND on a card, no department and no send is listed.
                Assert.Empty(SendDocs_Helper.ExpDepListC);
                Assert.Empty(SendDocs_Helper.GetNotSendedSndC());
                // The second unsent list, GetNotSendedSndD, is empty for him too.
                Assert.Empty(SendDocs_Helper.GetNotSendedSndD());
            }
        }

        [Fact]
        public void Registry_type_of_the_senders_expedition_is_found_for_an_addressee_of_its_category_who_is_included()
        {
            using (var ctx = _fixture.Open())
            {
                // Expedition 0.7950. with the sender's place under it. User 7952 sits there, so
                // the expedition is his.
                Sql("INSERT INTO DEPARTMENT (DUE, ISN_NODE, IS_NODE, PARENT_DUE, CLASSIF_NAME, DELETED, EXPEDITION_FLAG) VALUES " +
                    "('0.7950.', 7950, 0, '0.', 'Экспедиция реестров', 0, 1), ('0.7950.7951.', 7951, 1, '0.7950.', 'Отправитель', 0, 0)");
                Sql("INSERT INTO USER_CL (ISN_LCLASSIF, CLASSIF_NAME, SURNAME_PATRON, PROTECTED, DELETED, USERTYPE, DUE_DEP) VALUES (7952, 'REESTR', 'Отправитель', 0, 0, 0, '0.7950.7951.')");
                // Two registry types of the same addressee category 7954. Only 7953 is linked to
                // the expedition.
                Sql("INSERT INTO REESTRTYPE_CL (ISN_LCLASSIF, CLASSIF_NAME, ISN_ADDR_CATEGORY, DELETED) VALUES (7953, 'Заказные', 7954, 0), (7955, 'Простые', 7954, 0)");
                Sql("INSERT INTO DEP_REESTR_TYPE (DUE_DEP, ISN_REESTR_TYPE) VALUES ('0.7950.', 7953)");
                // A citizen of category 7954 with an address, the addressee of both sends.
                Sql("INSERT INTO CITIZEN (ISN_CITIZEN, CITIZEN_SURNAME, ISN_ADDR_CATEGORY) VALUES (7956, 'Адресатов', 7954)");
                Sql("INSERT INTO ADDRESS (ISN_ADDRESS, ISN_OWNER, KIND_OWNER, ADDRES, DELETED) VALUES (7959, 7956, 109, 'ул. Почтовая, 1', 0)");
                Sql("INSERT INTO DOC_RC (ISN_DOC, KIND_DOC, FREE_NUM, ANNOTAT, DUE_DOCGROUP) VALUES (7958, 1, 'Р-1', 'о деле', '0.')");
                // Two sends to that citizen, neither yet in a registry.
                Sql("INSERT INTO REF_SEND (ISN_REF_SEND, ISN_REF_DOC, KIND_DOC, ISN_CITIZEN, ISN_REESTR, SENDING_TYPE) VALUES (7957, 7958, 1, 7956, 0, 1), (7960, 7958, 1, 7956, 0, 1)");
            }
            using (var ctx = _fixture.Open(7952))
            {
                var helper = new REESTR_NEW_Helper(ctx);
                // True for type 7953, which both matches the category and is sent by the
                // expedition.
                Assert.True(helper.CheckReestrType(7957, 7953));
                // A type of the addressee's category that the expedition does not send is not offered.
                Assert.False(helper.CheckReestrType(7957, 7955));

                // Addressees are included with the type given or found, each into the envelope by a keyed item.
                Assert.Contains("Тип реестра не соответствует подразделению отправки.",
                    Assert.ThrowsAny<AppException>(() => new REESTR_NEW_Helper(ctx).ReestrIncludeAddr(7957, null, null, 7955)).Message);
                // Including with type 7953 returns the registry key.
                long ree = new REESTR_NEW_Helper(ctx).ReestrIncludeAddr(7957, null, null, 7953);
                // With no type given, the type is found and the second send joins the same
                // registry.
                Assert.Equal(ree, new REESTR_NEW_Helper(ctx).ReestrIncludeAddr(7960, null, null, null));
                // One envelope holds both items.
                var items = EntityHelper.Load<REESTR_NEW_Entity>(new REESTR_NEW_Ref(ree), LoadOptions.Reload).SEND_PACKAGE_List.Single().PACK_ITEMS_List;
                Assert.Equal(new long?[] { 7957, 7960 }, items.Select(i => i.ISN_REF_SEND).OrderBy(i => i));
                // Every item has a positive key, and each send now points at the registry.
                Assert.All(items, i => Assert.True(i.ISN_PACKITEM > 0 && EntityHelper.Load<REF_SEND_Entity>(new REF_SEND_Ref(i.ISN_REF_SEND.Value), LoadOptions.Reload).ISN_REESTR == ree));

                // An excluded item leaves the envelope: its addressee is in no registry, the other stays.
                Assert.Equal(0L, new REESTR_NEW_Helper(ctx).ReestrExcludePI(items.Single(i => i.ISN_REF_SEND == 7957).ISN_PACKITEM));
                // Excluding item 7957 returns 0. The registry keeps one document, and send 7957 is
                // back in no registry.
                var kept = EntityHelper.Load<REESTR_NEW_Entity>(new REESTR_NEW_Ref(ree), LoadOptions.Reload);
                Assert.Equal(new long?[] { 7960 }, kept.SEND_PACKAGE_List.Single().PACK_ITEMS_List.Select(i => i.ISN_REF_SEND));
                Assert.Equal((1, 0L), (kept.DOC_CNT, EntityHelper.Load<REF_SEND_Entity>(new REF_SEND_Ref(7957), LoadOptions.Reload).ISN_REESTR));

                // An excluded envelope is deleted with its items; the registry's counts are taken anew.
                Assert.Equal(0, new REESTR_NEW_Helper(ctx).ReestrExcludeSP(items[0].ISN_PACKAGE));
                // After the envelope is excluded, the registry has no envelopes, both counts are
                // zero, and no PACK_ITEMS rows remain for that package.
                var left = EntityHelper.Load<REESTR_NEW_Entity>(new REESTR_NEW_Ref(ree), LoadOptions.Reload);
                Assert.Equal((0, 0, 0, 0L), (left.SEND_PACKAGE_List.Count, left.PACKAGE_CNT, left.DOC_CNT,
                    NamedSql.Scalar<long>("SELECT count(*) FROM PACK_ITEMS WHERE ISN_PACKAGE = @p", ("p", items[0].ISN_PACKAGE))));
                // Its addressees are in no registry any more, so they are included again.
                long again = new REESTR_NEW_Helper(ctx).ReestrIncludeAddr(7957, null, null, 7953);
                // Send 7957 can be included again, and it points at the registry returned.
                Assert.True(again > 0);
                Assert.Equal(again, EntityHelper.Load<REF_SEND_Entity>(new REF_SEND_Ref(7957), LoadOptions.Reload).ISN_REESTR);
            }
        }

        /// <summary>An expedition department isn with a sender isn+1 under it, the sender as user
        /// isn+2 and a registry type isn+3.</summary>
        private static void RegistrySender(long isn)
        {
            // Same layout as the registry test: expedition isn, place isn+1 under it.
            string due = "0." + isn + ".";
            Sql("INSERT INTO DEPARTMENT (DUE, ISN_NODE, IS_NODE, PARENT_DUE, CLASSIF_NAME, DELETED, EXPEDITION_FLAG) VALUES " +
                "(@p0, @p1, 0, '0.', 'Экспедиция', 0, 1), (@p2, @p3, 1, @p0, 'Отправитель', 0, 0)", due, isn, due + (isn + 1) + ".", isn + 1);
            // User isn+2 sits at the sender's place, so his expedition is department isn.
            Sql("INSERT INTO USER_CL (ISN_LCLASSIF, CLASSIF_NAME, SURNAME_PATRON, PROTECTED, DELETED, USERTYPE, DUE_DEP) VALUES (@p0, @p1, 'Отправитель', 0, 0, 0, @p2)",
                isn + 2, "REESTR" + isn, due + (isn + 1) + ".");
            // Registry type isn+3, with no category.
            Sql("INSERT INTO REESTRTYPE_CL (ISN_LCLASSIF, CLASSIF_NAME, DELETED) VALUES (@p0, 'Заказные', 0)", isn + 3);
        }

        /// <summary>Saves a new registry of the sender isn+2 of type isn+3 this year, in status "created".</summary>
        private static REESTR_NEW_Entity SaveRegistry(long isn, string num)
        {
            var changes = new Changes();
            var ree = EntityUpdateHelper.CreateEmpty<REESTR_NEW_Entity>();
            // A temporary key; the save assigns the real one, which callers read back from ree.
            ree.ISN_REESTR = changes.CreateTempISN();
            (ree.ISN_REESTR_TYPE, ree.ISN_USER, ree.FREE_NUM, ree.REESTR_YEAR, ree.STATUS) = (isn + 3, isn + 2, num, DateTime.Today.Year, 1);
            // Status 1 and this year's date put the registry among the type's current ones.
            changes.Put(ree);
            changes.Save();
            return ree;
        }

        [Fact]
        public void Registries_of_the_type_created_by_the_user_are_offered()
        {
            using (_fixture.Open())
                RegistrySender(7970);
            using var ctx = _fixture.Open(7972);
            var ree = SaveRegistry(7970, "Р-7");
            // With one registry of type 7973 the helper returns its key and number joined by a
            // colon.
            Assert.Equal(ree.ISN_REESTR + ":Р-7", new REESTR_NEW_Helper(ctx).GetReesters(7973));
        }

        [Fact]
        public void Registry_numbered_by_a_document_number_already_taken_gets_the_next_suffix()
        {
            using (_fixture.Open())
                RegistrySender(7980);
            using var ctx = _fixture.Open(7982);
            SaveRegistry(7980, "ИСХ-1");
            // "ИСХ-1" is taken this year, so the next number gets suffix /1. Once "ИСХ-1/1" is
            // saved too, the answer becomes "ИСХ-1/2".
            Assert.Equal("ИСХ-1/1", new REESTR_NEW_Helper(ctx).GetReeNum(7983, DateTime.Today.Year, "ИСХ-1", 0));
            SaveRegistry(7980, "ИСХ-1/1");
            Assert.Equal("ИСХ-1/2", new REESTR_NEW_Helper(ctx).GetReeNum(7983, DateTime.Today.Year, "ИСХ-1", 0));
        }

        [Fact]
        public void Forum_theme_with_a_message_is_saved()
        {
            using var ctx = _fixture.Open();
            var changes = new Changes();
            var theme = EntityUpdateHelper.CreateEmpty<FORUM_THEME_Entity>();
            theme.ISN_FORUM_THEME = changes.CreateTempISN();
            theme.THEME_NAME = "Обсуждение";
            changes.Put(theme);
            var msg = EntityUpdateHelper.CreateEmpty<FORUM_MSG_Entity>();
            msg.ISN_FORUM_MSG = changes.CreateTempISN();
            // The message refers to the theme's temporary key, and both are saved in one change
            // set.
            msg.ISN_FORUM_THEME = theme.ISN_FORUM_THEME;
            msg.MSG_TEXT = "Первое сообщение";
            changes.Put(msg);
            changes.Save();

            Assert.True(theme.ISN_FORUM_THEME > 0);
            var q = new Query<FORUM_MSG_Entity>();
            // Queried by the theme's real key after the save, so finding the message shows its
            // reference was saved with the real key too.
            q.SetCriterion(m => m.ISN_FORUM_THEME, theme.ISN_FORUM_THEME);
            var saved = Assert.Single(EntityHelper.Search(q));
            Assert.Equal("Первое сообщение", saved.MSG_TEXT);
            Assert.Equal("Обсуждение", saved.FORUM_THEME_Ref.Entity.THEME_NAME);
            // The helper takes the entity through its Entity property; user 0 may view the theme.
            Assert.True(new FORUM_THEME_Helper { Entity = saved.FORUM_THEME_Ref.Entity }.CanView());
        }

        [Fact]
        public void ProcHelper_runs_a_named_procedure_and_lets_a_database_error_through()
        {
            using var ctx = _fixture.Open();
            string person = Department(7900, "П");
            // CmdArguments take name and value in turn. aOrderNum goes in as 0 and is read back
            // after the call.
            var args = new CmdArguments("aOper", "N", "aDueDep", "0.7900.", "aYear", 2001, "aOrderNum", 0, "aSessionId", "s");
            ProcHelper.Execute("Reserve_Dos_Num", args);
            // The first number for the fresh department 0.7900. in 2001 is 1.
            Assert.Equal(1, Convert.ToInt32(args["aOrderNum"]));

            // A department that does not exist makes the procedure fail, and its error reaches the
            // caller as an exception carrying the database message.
            var bad = new CmdArguments("aOper", "N", "aDueDep", "0.НЕТ.", "aYear", 2001, "aOrderNum", 0, "aSessionId", "s");
            Assert.Contains("Не найдено подразделение", Assert.ThrowsAny<Exception>(() => ProcHelper.Execute("Reserve_Dos_Num", bad)).Message);
        }

        [Fact]
        public void Second_root_certificate_of_a_category_and_second_owner_of_a_gateway_are_refused()
        {
            using var ctx = _fixture.Open();
            // Each save uses its own change set, so a refused one leaves the next unaffected.
            void Save(EntityBase e) { var changes = new Changes(); changes.Put(e); changes.Save(); }
            // Every certificate is built with key -1 in category 1; only the serial differs.
            CA_CATEGORY_Entity Cert(string serial)
            {
                var c = EntityUpdateHelper.CreateEmpty<CA_CATEGORY_Entity>();
                (c.ISN_CA_CATEGORY, c.CA_SERIAL, c.CA_SUBJECT, c.ISN_EDS_CATEGORY) = (-1, serial, "CN=Корневой УЦ", 1);
                return c;
            }
            // Two serials in the same category are both accepted, but the first serial again is
            // refused.
            Save(Cert("01AB"));
            Save(Cert("01AC"));
            Assert.Equal("Сертификат для данной категории уже зарегистрирован.", Assert.ThrowsAny<LogicException>(() => Save(Cert("01AB"))).Message);

            // Two member organizations for the gateway check.
            Sql("INSERT INTO ORGANIZ_CL (DUE, ISN_NODE, IS_NODE, ISN_HIGH_NODE, PARENT_DUE, CLASSIF_NAME, DELETED, PROTECTED, WEIGHT) " +
                "VALUES ('0.M1.', 7501, 1, 0, '0.', 'Участник 1', 0, 0, 1), ('0.M2.', 7502, 1, 0, '0.', 'Участник 2', 0, 0, 2)");
            // Both participants claim the same gateway id with GATE_OWNER 1.
            MEDO_PARTICIPANT_Entity Participant(long org)
            {
                var p = EntityUpdateHelper.CreateEmpty<MEDO_PARTICIPANT_Entity>();
                (p.ISN_ORGANIZ, p.GATE_ID, p.GATE_OWNER) = (org, "ШЛЮЗ-1", 1);
                return p;
            }
            // The first owner is saved; the second with the same gateway id is refused with the
            // exact message below.
            Save(Participant(7501));
            var e = Assert.ThrowsAny<LogicException>(() => Save(Participant(7502)));
            Assert.Equal("Флаг \"Владелец шлюза\" может быть взведён лишь у одной организации группы с одинаковым идентификатором шлюза.", e.Message);
        }
    }
}
