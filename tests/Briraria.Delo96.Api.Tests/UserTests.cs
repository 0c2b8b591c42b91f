/*
 * Exercises user accounts and their rights against a shared database fixture. Each test opens a
 * context, builds users, cards and documents with entity changes or raw SQL, runs the operation
 * under test, and checks the stored rows with scalar SQL or reloaded entities. NewUser, NewCard
 * and SavedRights are shared helpers. NewUser and SavedRights each save through their own Changes,
 * so they must be called inside an open context. Context order matters: the rights checks create
 * their user in a default context, then reopen as that user, so a refusal comes from the user's
 * own rights and not the fixture's.
 */
using System;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;
using Xunit;
using static Briraria.Delo96.Api.Tests.NamedSql;

namespace Briraria.Delo96.Api.Tests
{
    /// <summary>Users and their rights: the USER_CL rules, copying and resetting rights, and the
    /// transfer of documents from one official to another.</summary>
    [Collection("db")]
    public class UserTests
    {
        /// <summary>
        /// Supplied by xUnit through the "db" collection, so every test class in that collection
        /// works against the same fixture and its database.
        /// </summary>
        private readonly DeloFixture _fixture;

        /// <summary>
        /// xUnit injects the collection fixture here; the class keeps no other state, so tests
        /// share only what the database holds.
        /// </summary>
        public UserTests(DeloFixture fixture) { _fixture = fixture; }

        /// <summary>
        /// Creates and saves one USER_CL row and returns its key. The key comes from CreateTempISN,
        /// and the value read back after Save is the one the tests later load by. When a password
        /// is given, IS_PASSWORD is set to 1 and a USER_CL_TRule asking for SetPassword is queued
        /// in the same Changes, so the user row and the password are stored by one Save. USERTYPE
        /// is 3 here, the type the first test shows accepting a password.
        /// </summary>
        private static long NewUser(string login, string deloRights, string password = null)
        {
            var changes = new Changes();
            var u = EntityUpdateHelper.CreateEmpty<USER_CL_Entity>();
            u.ISN_LCLASSIF = changes.CreateTempISN();
            u.CLASSIF_NAME = login;
            u.SURNAME_PATRON = "Пользователь " + login;
            u.USERTYPE = 3;
            u.DELO_RIGHTS = deloRights;
            u.IS_PASSWORD = password != null ? 1 : 0;
            changes.Put(u);
            if (password != null)
                changes.Put(new USER_CL_TRule { ObjectRef = u.Ref, SetPassword = true, NewPassword = password });
            changes.Save();
            return u.ISN_LCLASSIF;
        }

        /// <summary>A card (an official's department with a cabinet) made with SQL.</summary>
        private static void NewCard(string due, long isnCabinet, string name)
        {
            // Adds the cabinet first and then a department row under '0.' that points to it
            // through ISN_CABINET. The department has CARD_FLAG 1 and DEPARTMENT_DUE equal to its
            // own DUE, so the same DUE serves as both the card and the official.
            Sql("INSERT INTO CABINET (ISN_CABINET, DUE, CABINET_NAME) VALUES (@c, @d, @n)", ("c", isnCabinet), ("d", due), ("n", name));
            Sql("INSERT INTO DEPARTMENT (DUE, CLASSIF_NAME, PROTECTED, DELETED, IS_NODE, PARENT_DUE, CARD_FLAG, ISN_CABINET, DEPARTMENT_DUE, SURNAME, WEIGHT) " +
                "VALUES (@d, @n, 0, 0, 1, '0.', 1, @c, @d, @n, 1)", ("d", due), ("n", name), ("c", isnCabinet));
        }

        /// <summary>Changes a stored user, saves it and gives the rights of the user reloaded.</summary>
        private static Entities.Helpers.USER_Rights_Helper SavedRights(long isn, Action<USER_CL_Entity> change)
        {
            // Loads the user for editing, lets the caller's action change it or append child rows,
            // and saves everything in one Changes.
            var changes = new Changes();
            var user = EntityHelper.LoadForEdit<USER_CL_Entity>(new USER_CL_Ref(isn));
            change(user);
            changes.Put(user);
            changes.Save();
            // Reloads with LoadOptions.Reload so that the returned rights helper is built from the
            // rows just stored and not from an entity already held in memory.
            return EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(isn), LoadOptions.Reload).Rights;
        }

        [Fact]
        public void New_user_gets_password_hash_rights_and_parameters_and_changes_login()
        {
            // The using declaration disposes the context when the method ends.
            using var ctx = _fixture.Open();
            // A parameter row owned by -99. The last assertion of this test expects it to appear
            // among the new user's own parameters.
            Sql("INSERT INTO USER_PARMS (ISN_USER_OWNER, PARM_NAME, PARM_GROUP, PARM_VALUE) VALUES (-99, 'USER_DEFAULT_TEST', 1, 'по умолчанию')");
            // A 32-character rights string whose first and last characters are '1'. The assertions
            // below expect the first character to carry Admin and the third (still '0') to leave
            // SearchInAllCards off.
            long isn = NewUser("web_user", "1" + new string('0', 30) + "1", "Секрет-1");
            var user = EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(isn), LoadOptions.Reload);
            Assert.True(user.Rights.HasDeloRight(AbsoluteRight.Admin));
            Assert.False(user.Rights.HasDeloRight(AbsoluteRight.SearchInAllCards));
            string hash = Scalar<string>("SELECT PWD_HASH FROM USER_CL WHERE ISN_LCLASSIF = @isn", ("isn", isn));
            // The stored password is a hash with a PBKDF2/SHA-256 prefix, and the plain text must
            // not appear in it.
            Assert.StartsWith("PBKDF2$SHA256$", hash);
            Assert.DoesNotContain("Секрет-1", hash);
            // string_agg joins the names with commas, and the split then lets Contains check for
            // one name among any others copied.
            Assert.Contains("USER_DEFAULT_TEST", Scalar<string>("SELECT string_agg(PARM_NAME, ',') FROM USER_PARMS WHERE ISN_USER_OWNER = @isn", ("isn", isn)).Split(','));

            // Renaming the login goes through a fresh edit and save of the same user.
            var changes = new Changes();
            user = EntityHelper.LoadForEdit<USER_CL_Entity>(user.Ref);
            user.CLASSIF_NAME = "web_user_new";
            changes.Put(user);
            changes.Save();
            Assert.Equal("web_user_new", EntityHelper.Load<USER_CL_Entity>(user.Ref, LoadOptions.Reload).CLASSIF_NAME);
            // A save that changes only the login must leave PWD_HASH byte for byte as it was.
            Assert.Equal(hash, Scalar<string>("SELECT PWD_HASH FROM USER_CL WHERE ISN_LCLASSIF = @isn", ("isn", isn)));
        }
    
        [Fact]
        public void New_certificate_profile_of_a_user_is_saved()
        {
            using var ctx = _fixture.Open();
            var changes = new Changes();
            var profile = EntityUpdateHelper.CreateEmpty<USER_CERT_PROFILE_Entity>();
            profile.ISN_CERT_PROFILE = changes.CreateTempISN();
            // A user with 52 zeros holds no rights. Here it only serves as the ISN_USER the
            // certificate profile belongs to.
            profile.ISN_USER = NewUser("CERTPROFILE", new string('0', 52));
            profile.ID_CERTIFICATE = "CERT-1";
            changes.Put(profile);
            changes.Save();
            Assert.Equal("CERT-1", EntityHelper.Load<USER_CERT_PROFILE_Entity>(profile.Ref, LoadOptions.Reload).ID_CERTIFICATE);
        }

        [Fact]
        public void RunCopy_copies_donor_rights_card_and_parameters_and_RunReset_clears_them()
        {
            using var ctx = _fixture.Open();
            // Card 0.77. with cabinet 7701, which the donor's home card and cabinet below refer
            // to.
            NewCard("0.77.", 7701, "Картотека копирования");
            var changes = new Changes();
            var donor = EntityUpdateHelper.CreateEmpty<USER_CL_Entity>();
            donor.ISN_LCLASSIF = changes.CreateTempISN();
            donor.CLASSIF_NAME = "donor";
            donor.SURNAME_PATRON = "Донор";
            donor.USERTYPE = 3;
            donor.IS_PASSWORD = 0;
            // The string is 52 characters long. Characters 2 to 5 are '1', and so is character 29
            // (index 28).
            donor.DELO_RIGHTS = "0" + new string('1', 4) + new string('0', 23) + "1" + new string('0', 23); // 29: AddProject
            // The card, its cabinet and the parameter are appended as children of the donor, so a
            // single Put of the donor saves all of them.
            var card = EntityUpdateHelper.AppendChild<USERCARD_Entity>(donor);
            card.DUE = "0.77.";
            card.HOME_CARD = 1;
            card.FUNCLIST = "1010000000000000000000";
            var cab = EntityUpdateHelper.AppendChild<USER_CABINET_Entity>(card);
            cab.ISN_CABINET = 7701;
            cab.HOME_CABINET = 1;
            cab.FOLDERS_AVAILABLE = "1234";
            cab.HIDE_INACCESSIBLE = 0;
            cab.HIDE_INACCESSIBLE_PRJ = 0;
            cab.IS_ASSISTANT = 0;
            var parm = EntityUpdateHelper.AppendChild<USER_PARMS_Entity>(donor);
            parm.PARM_NAME = "USER_COPY_TEST";
            parm.PARM_VALUE = "значение";
            parm.PARM_GROUP = 1;
            changes.Put(donor);
            changes.Save();
            // Two targets with no rights, so anything they hold after the copy came from the
            // donor.
            long a = NewUser("copy_a", new string('0', 52)), b = NewUser("copy_b", new string('0', 52));

            // Targets are passed as ISNs joined by '|'. The flag string picks what is copied, and
            // the assertions that follow expect rights, the home card with its cabinet, and the
            // parameter to arrive. RunCopy reports success with the string "ok".
            Assert.Equal("ok", new UserRightsCopy(ctx, a + "|" + b, donor.ISN_LCLASSIF, "10101000").RunCopy());

            foreach (var isn in new[] { a, b })
            {
                var u = EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(isn), LoadOptions.Reload);
                // The targets end up starting with "0101" even though the donor starts with
                // "01111", so the copy does not reproduce the donor's rights string exactly.
                Assert.StartsWith("0101", u.DELO_RIGHTS);
                var home = Assert.Single(u.USERCARD_List);
                Assert.Equal(("0.77.", 1, "1010000000000000000000"), (home.DUE, home.HOME_CARD, home.FUNCLIST));
                Assert.Equal(7701, Assert.Single(home.USER_CABINET_List).ISN_CABINET);
                Assert.Contains(u.USER_PARMS_List, p => p.PARM_NAME == "USER_COPY_TEST" && p.PARM_VALUE == "значение");
                // Index 28 is the 29th right. The next line expects that right to come with one
                // document-group row at root '0.' with FUNC_NUM 29.
                Assert.Equal('1', u.DELO_RIGHTS[28]);
                Assert.Equal(("0.", 29), (Assert.Single(u.USER_RIGHT_DOCGROUP_List).DUE, Assert.Single(u.USER_RIGHT_DOCGROUP_List).FUNC_NUM));
            }

            // Reset runs on target a only. The rights become all zeros, the home card stays but
            // loses its cabinets, and its document-group rows are removed. Target b is checked
            // afterwards to show it was untouched.
            Assert.Equal("ok", new UserRightsCopy(ctx, a.ToString(), donor.ISN_LCLASSIF, "10").RunReset());
            var reset = EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(a), LoadOptions.Reload);
            Assert.DoesNotContain('1', reset.DELO_RIGHTS);
            Assert.Empty(Assert.Single(reset.USERCARD_List).USER_CABINET_List);
            Assert.Equal(0L, Scalar<long>("SELECT count(*) FROM USER_RIGHT_DOCGROUP WHERE ISN_LCLASSIF = @u", ("u", a)));
            // b still has its single row from the copy, which shows that the reset on a reaches no
            // other user.
            Assert.Equal(1L, Scalar<long>("SELECT count(*) FROM USER_RIGHT_DOCGROUP WHERE ISN_LCLASSIF = @u", ("u", b)));
            Assert.StartsWith("0101", EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(b), LoadOptions.Reload).DELO_RIGHTS);
        }
    
        [Fact]
        public void RunCopy_puts_the_donor_cabinet_on_the_target_home_card_once()
        {
            using var ctx = _fixture.Open();
            // Cabinet 7801 belongs to card 0.78. and is given to the donor's official 0.78.1.
            // below. The target's official 0.78.2. gets no cabinet.
            Sql("INSERT INTO CABINET (ISN_CABINET, DUE, CABINET_NAME) VALUES (7801, '0.78.', 'Кабинет донора')");
            Sql("INSERT INTO DEPARTMENT (DUE, ISN_NODE, CLASSIF_NAME, PROTECTED, DELETED, IS_NODE, PARENT_DUE, CARD_FLAG, DEPARTMENT_DUE, WEIGHT) VALUES ('0.78.', nextval('SEQ_CLASSIF'), 'Картотека', 0, 0, 0, '0.', 1, '0.78.', 1)");
            foreach (var (due, cab) in new[] { ("0.78.1.", (long?)7801), ("0.78.2.", null) })
                Sql("INSERT INTO DEPARTMENT (DUE, ISN_NODE, CLASSIF_NAME, PROTECTED, DELETED, IS_NODE, PARENT_DUE, CARD_FLAG, ISN_CABINET, DEPARTMENT_DUE, SURNAME, DUTY, WEIGHT) " +
                    "VALUES (@d, nextval('SEQ_CLASSIF'), @d, 0, 0, 1, '0.78.', 0, @c, '0.78.', @d, 'Инспектор', 1)", ("d", due), ("c", (object)cab ?? DBNull.Value));
            // Both users are created through UserOperationsHelper on officials of the same card
            // 0.78.
            long donor = UserOperationsHelper.CreateUserCl(ctx, "cab_donor", "0.78.1.", "Роль", 0, null, null, 3);
            long target = UserOperationsHelper.CreateUserCl(ctx, "cab_target", "0.78.2.", "Роль", 0, null, null, 3);

            // The target's own home card 0.78. gets the donor's cabinet beside its own; a second copy finds it there.
            Assert.Equal("ok", new UserRightsCopy(ctx, target.ToString(), donor, "00110000").RunCopy());
            Assert.Equal("ok", new UserRightsCopy(ctx, target.ToString(), donor, "00110000").RunCopy());
            var cabinets = Assert.Single(EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(target), LoadOptions.Reload).USERCARD_List).USER_CABINET_List;
            // Two cabinets after two copies. If the second copy added the cabinet again, there
            // would be three.
            Assert.Equal(2, cabinets.Count);
            // The donor's cabinet is added as a non-home cabinet, so the target keeps its own home
            // cabinet.
            Assert.Contains(cabinets, c => c.ISN_CABINET == 7801 && c.HOME_CABINET == 0);
            // Every cabinet row made by the copy must carry the card's DUE in DEPARTMENT_DUE.
            Assert.Equal(0L, Scalar<long>("SELECT count(*) FROM USER_CABINET WHERE ISN_LCLASSIF = @u AND DEPARTMENT_DUE IS NULL", ("u", target)));
        }

        [Fact]
        public void RunCopy_drops_the_docgroups_and_cabinets_the_donor_lacks_from_the_card_made_home()
        {
            using var ctx = _fixture.Open();
            NewCard("0.74.", 7401, "Картотека без домашней");
            // Both users start with no rights, and the card rows are then written directly with
            // SQL.
            long donor = NewUser("home_donor", new string('0', 52)), target = NewUser("home_target", new string('0', 52));
            // The donor has 0.74. as its home card, while the target has the same card but not as
            // home, so the copy turns the target's existing card into its home card.
            Sql("INSERT INTO USERCARD (ISN_LCLASSIF, DUE, HOME_CARD, FUNCLIST) VALUES (@d, '0.74.', 1, '0'), (@t, '0.74.', 0, '0')", ("d", donor), ("t", target));
            // The donor allows function 29 on root. The target denies 29 and allows 32, a row the
            // donor lacks.
            Sql("INSERT INTO USER_CARD_DOCGROUP (ISN_LCLASSIF, DUE_CARD, DUE, FUNC_NUM, ALLOWED) VALUES (@d, '0.74.', '0.', 29, 1), (@t, '0.74.', '0.', 29, 0), (@t, '0.74.', '0.', 32, 1)", ("d", donor), ("t", target));
            // The target has the donor's cabinet 7401 plus a cabinet 7402 the donor lacks.
            Sql("INSERT INTO USER_CABINET (ISN_CABINET, ISN_LCLASSIF, DEPARTMENT_DUE, HOME_CABINET) VALUES (7401, @d, '0.74.', 1), (7401, @t, '0.74.', 1), (7402, @t, '0.74.', 0)", ("d", donor), ("t", target));

            Assert.Equal("ok", new UserRightsCopy(ctx, target.ToString(), donor, "00100000").RunCopy());
            // After the copy, only the donor's row remains, with the donor's permission. The
            // target's denial of 29 and its row for 32 are both gone.
            Assert.Equal("29=1", Scalar<string>("SELECT string_agg(FUNC_NUM || '=' || ALLOWED, ',') FROM USER_CARD_DOCGROUP WHERE ISN_LCLASSIF = @t", ("t", target)));
            // Cabinet 7402, which the donor lacks, is dropped from the card that became home.
            Assert.Equal("7401", Scalar<string>("SELECT string_agg(ISN_CABINET::text, ',') FROM USER_CABINET WHERE ISN_LCLASSIF = @t", ("t", target)));
        }

        [Fact]
        public void RunCopy_copies_absolute_rights_from_a_donor_whose_rights_string_ends_at_its_last_right()
        {
            using var ctx = _fixture.Open();
            // Card 0.79. has no cabinet. Two officials under it follow, one for each user.
            Sql("INSERT INTO DEPARTMENT (DUE, ISN_NODE, CLASSIF_NAME, PROTECTED, DELETED, IS_NODE, PARENT_DUE, CARD_FLAG, DEPARTMENT_DUE, WEIGHT) VALUES ('0.79.', nextval('SEQ_CLASSIF'), 'Картотека', 0, 0, 0, '0.', 1, '0.79.', 1)");
            foreach (var due in new[] { "0.79.1.", "0.79.2." })
                Sql("INSERT INTO DEPARTMENT (DUE, ISN_NODE, CLASSIF_NAME, PROTECTED, DELETED, IS_NODE, PARENT_DUE, CARD_FLAG, DEPARTMENT_DUE, SURNAME, DUTY, WEIGHT) " +
                    "VALUES (@d, nextval('SEQ_CLASSIF'), @d, 0, 0, 1, '0.79.', 0, '0.79.', @d, 'Инспектор', 1)", ("d", due));
            long donor = UserOperationsHelper.CreateUserCl(ctx, "abs_donor", "0.79.1.", "Роль", 0, null, null, 3);
            long target = UserOperationsHelper.CreateUserCl(ctx, "abs_target", "0.79.2.", "Роль", 0, null, null, 3);
            // The donor's string ends at its last right given (34), before the event rights 35 and 36.
            SavedRights(donor, u => u.DELO_RIGHTS = "01" + u.DELO_RIGHTS.Substring(2));

            // With this flag string, the assertion that follows expects the donor's absolute
            // rights to reach the target.
            Assert.Equal("ok", new UserRightsCopy(ctx, target.ToString(), donor, "10000000").RunCopy());
            // The right set through the second character is SearchInAllCards; the first test shows
            // it is off when that character is '0'.
            Assert.True(EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(target), LoadOptions.Reload).Rights.HasDeloRight(AbsoluteRight.SearchInAllCards));
        }

        [Fact]
        public void ChangeDl_moves_a_document_and_a_project_to_another_official()
        {
            using var ctx = _fixture.Open();
            // Two cards. 0.81. is the official who gives up the documents and 0.82. the one who
            // receives them.
            NewCard("0.81.", 8101, "ДЛ передающее");
            NewCard("0.82.", 8102, "ДЛ принимающее");
            // A registered document whose resolution, reply and journal row all name 0.81. as
            // author, controller, replier and addressee.
            Sql("INSERT INTO DOC_RC (ISN_DOC, KIND_DOC, DUE_DOCGROUP, DOC_DATE, FREE_NUM, DELETED) VALUES (8101, 1, '0.', now(), '1-ПД', 0)");
            Sql("INSERT INTO RESOLUTION (ISN_RESOLUTION, ISN_REF_DOC, KIND_DOC, DUE, DUE_CONTROLLER, NOTIFY_AUTHOR) VALUES (8102, 8101, 1, '0.81.', '0.81.', 1)");
            Sql("INSERT INTO REPLY (ISN_REPLY, ISN_RESOLUTION, DUE) VALUES (8103, 8102, '0.81.')");
            Sql("INSERT INTO JOURNAL (ISN_JOURNAL, ISN_DOC, KIND_DOC, REC_TYPE, DUE_ADRESAT, OWNER_FLAG, REESTR_NUM, ISN_NOMENC, ORIG_FLAG) VALUES (8104, 8101, 1, 1, '0.81.', 1, 0, 0, 1)");
            // A project where 0.81. is both executor and a visa or sign person (KIND 2).
            Sql("INSERT INTO PRJ_RC (ISN_PRJ, DUE_DOCGROUP, PRJ_DATE, FREE_NUM) VALUES (8201, '0.', now(), 'П-1')");
            Sql("INSERT INTO PRJ_EXEC (ISN_PRJ_EXEC, ISN_PRJ, DUE_PERSON) VALUES (8202, 8201, '0.81.')");
            Sql("INSERT INTO PRJ_VISA_SIGN (ISN_PRJ_VISA_SIGN, ISN_PRJ, KIND, DUE_PERSON) VALUES (8203, 8201, 2, '0.81.')");

            // Formats ChangeDlGetFolders as "id=count" pairs joined by spaces, so a whole folder
            // table can be compared as one string before and after the transfer.
            string Folders(string due) => string.Join(" ", ChangeDL.ChangeDlGetFolders(ctx, "*" + due + "*").Select(f => f.id + "=" + f.count));
            Assert.Equal("1|2=1 2=1 3=1 4|5=1 5=1 7=1 8=1 9=0 all=2 0=1", Folders("0.81."));
            // Lists the documents and projects of 0.81. together with the folders each one appears
            // in. The result is sorted because the method's order is not relied on.
            var candidates = ChangeDL.ChangeDL_List("*0.81.*", "*0123456789*");
            Assert.Equal(new[] { "8101:12345", "8201:078" }, candidates.Select(c => c.ISN + ":" + c.FOLDERS).OrderBy(x => x));

            // Moves the document in the listed folders from 0.81. to 0.82. The starred-string
            // format of the folders and DUEs matches the one the listing used.
            Assert.Equal("ok", ChangeDL.ChangeDl_RC(8101, "*12345*", "*0.81.*", "*0.82.*", 1));
            Assert.Equal("ok", ChangeDL.ChangeDl_PRJ(8201, "*78*", "*0.81.*", "*0.82.*"));

            // Both the resolution's author and its controller now name 0.82..
            Assert.Equal("0.82.|0.82.", Scalar<string>("SELECT DUE || '|' || DUE_CONTROLLER FROM RESOLUTION WHERE ISN_RESOLUTION = 8102"));
            Assert.Equal("0.82.", Scalar<string>("SELECT DUE FROM REPLY WHERE ISN_REPLY = 8103"));
            // The journal keeps the old addressee row with OWNER_FLAG 0 and gains a 0.82. row with
            // OWNER_FLAG 1, so the old official's history stays.
            Assert.Equal("0.81.:0 0.82.:1", Scalar<string>("SELECT string_agg(DUE_ADRESAT || ':' || OWNER_FLAG, ' ' ORDER BY DUE_ADRESAT) FROM JOURNAL WHERE ISN_DOC = 8101"));
            Assert.Equal("0.82.|0.82.", Scalar<string>("SELECT e.DUE_PERSON || '|' || v.DUE_PERSON FROM PRJ_EXEC e JOIN PRJ_VISA_SIGN v ON v.ISN_PRJ = e.ISN_PRJ WHERE e.ISN_PRJ = 8201"));
            // MarkJou runs with 0.82. as the first department and 0.81. as the second. The next
            // assertion expects a 0.81. row with OWNER_FLAG 1 to be added and the 0.82. row's flag
            // to drop to 0.
            ChangeDL.MarkJou(8101, EntityHelper.Load<DEPARTMENT_Entity>(new DEPARTMENT_Ref("0.82.")), EntityHelper.Load<DEPARTMENT_Entity>(new DEPARTMENT_Ref("0.81.")));
            Assert.Equal("0.81.:0 0.81.:1 0.82.:0", Scalar<string>("SELECT string_agg(DUE_ADRESAT || ':' || OWNER_FLAG, ' ' ORDER BY DUE_ADRESAT, OWNER_FLAG) FROM JOURNAL WHERE ISN_DOC = 8101"));
            // With the journal emptied, the folder counts below come only from the resolution,
            // reply and project rows.
            Sql("DELETE FROM JOURNAL WHERE ISN_DOC = 8101");
            // Every count for 0.81. is now zero, and 0.82. shows exactly the counts 0.81. had
            // before the transfer.
            Assert.Equal("1|2=0 2=0 3=0 4|5=0 5=0 7=0 8=0 9=0 all=0 0=0", Folders("0.81."));
            Assert.Equal("1|2=1 2=1 3=1 4|5=1 5=1 7=1 8=1 9=0 all=2 0=1", Folders("0.82."));
        }

        [Fact]
        public void ChangeDl_keeps_the_notify_flag_of_a_resolution_whose_controller_stays()
        {
            using var ctx = _fixture.Open();
            // Same setup as the transfer test but on separate DUEs and keys, so the tests sharing
            // the database do not collide.
            NewCard("0.85.", 8401, "ДЛ передающее");
            NewCard("0.86.", 8402, "ДЛ принимающее");
            Sql("INSERT INTO DOC_RC (ISN_DOC, KIND_DOC, DUE_DOCGROUP, DOC_DATE, FREE_NUM, DELETED) VALUES (8401, 1, '0.', now(), '2-ПД', 0)");
            // The first resolution moves its controller (folder 3), the second only its executor (folder 4).
            Sql("INSERT INTO RESOLUTION (ISN_RESOLUTION, ISN_REF_DOC, KIND_DOC, DUE, DUE_CONTROLLER, NOTIFY_AUTHOR) VALUES (8402, 8401, 1, '0.85.', '0.85.', 1)");
            // A NULL controller means only the resolution's author moves.
            Sql("INSERT INTO RESOLUTION (ISN_RESOLUTION, ISN_REF_DOC, KIND_DOC, DUE, DUE_CONTROLLER, NOTIFY_AUTHOR) VALUES (8403, 8401, 1, '0.85.', NULL, 1)");

            // The last argument is 0 here, unlike the first transfer test. No journal row exists
            // for this document.
            Assert.Equal("ok", ChangeDL.ChangeDl_RC(8401, "*34*", "*0.85.*", "*0.86.*", 0));

            // The resolution whose controller moved gets NOTIFY_AUTHOR 0.
            Assert.Equal("0.86.|0.86.|0", Scalar<string>("SELECT DUE || '|' || DUE_CONTROLLER || '|' || NOTIFY_AUTHOR FROM RESOLUTION WHERE ISN_RESOLUTION = 8402"));
            // The resolution with no controller moves its author but keeps NOTIFY_AUTHOR 1.
            Assert.Equal("0.86.|1", Scalar<string>("SELECT DUE || '|' || NOTIFY_AUTHOR FROM RESOLUTION WHERE ISN_RESOLUTION = 8403"));
        }

        [Fact]
        public void ChangeDl_leaves_a_resolution_the_official_only_replied_to_as_it_was()
        {
            using var ctx = _fixture.Open();
            NewCard("0.87.", 8701, "ДЛ передающее");
            NewCard("0.88.", 8702, "ДЛ принимающее");
            // Both resolutions name 0.89., which is neither the giving nor the receiving official.
            Sql("INSERT INTO DOC_RC (ISN_DOC, KIND_DOC, DUE_DOCGROUP, DOC_DATE, FREE_NUM, DELETED) VALUES (8703, 1, '0.', now(), '3-ПД', 0)");
            // Both resolutions go to another executor; the official only wrote their replies.
            Sql("INSERT INTO RESOLUTION (ISN_RESOLUTION, ISN_REF_DOC, KIND_DOC, DUE, NOTIFY_AUTHOR) VALUES (8704, 8703, 1, '0.89.', 1), (8705, 8703, 1, '0.89.', 1)");
            // Only the replies name the giving official 0.87..
            Sql("INSERT INTO REPLY (ISN_REPLY, ISN_RESOLUTION, DUE) VALUES (8706, 8704, '0.87.'), (8707, 8705, '0.87.')");

            // The folder string "*13*" is passed instead of the "*34*" of the previous test. In
            // both tests the document also moves.
            Assert.Equal("ok", ChangeDL.ChangeDl_RC(8703, "*13*", "*0.87.*", "*0.88.*", 0));

            // After the transfer, the resolutions keep author 0.89. and NOTIFY_AUTHOR 1, and only
            // their replies move to 0.88..
            Assert.Equal("8704:0.89.:1:0.88. 8705:0.89.:1:0.88.", Scalar<string>("SELECT string_agg(r.ISN_RESOLUTION || ':' || r.DUE || ':' || r.NOTIFY_AUTHOR || ':' || p.DUE, ' ' ORDER BY r.ISN_RESOLUTION) FROM RESOLUTION r JOIN REPLY p ON p.ISN_RESOLUTION = r.ISN_RESOLUTION WHERE r.ISN_REF_DOC = 8703"));
        }
    
        [Fact]
        public void Common_list_goes_to_every_user_and_its_new_name_with_it()
        {
            using var ctx = _fixture.Open();
            // A user created before the list exists, so the test checks that existing users also
            // get a copy, not only new ones.
            long before = NewUser("list_before", new string('0', 52));
            var changes = new Changes();
            var list = EntityUpdateHelper.CreateEmpty<USER_LISTS_Entity>();
            list.ISN_LIST = changes.CreateTempISN();
            list.NAME = "Общий список";
            // The owner is -99, the same owner as the default parameter row that new users receive
            // in the first test. ALL_FLAG 1 marks the list for everyone.
            list.ISN_LCLASSIF = -99;
            list.CLASSIF_ID = 104;
            list.ALL_FLAG = 1;
            var item = EntityUpdateHelper.AppendChild<LIST_ITEMS_Entity>(list);
            item.REF_ISN = 4242;
            changes.Put(list);
            changes.Save();
            // A user created after the list, which must get a copy at creation.
            long after = NewUser("list_after", new string('0', 52));

            // A copy is any USER_LISTS row pointing to the list through REF_ISN_LIST that is not
            // the list itself. Only the two users made here are counted, ordered by user key.
            string Copies() => Scalar<string>("SELECT string_agg(NAME, ',' ORDER BY ISN_LCLASSIF) FROM USER_LISTS WHERE REF_ISN_LIST = @l AND ISN_LIST <> @l AND ISN_LCLASSIF IN (@a, @b)",
                ("l", list.ISN_LIST), ("a", before), ("b", after));
            Assert.Equal("Общий список,Общий список", Copies());
            // The items stay on the source list only; copies refer to it and do not duplicate its
            // rows.
            Assert.Equal(1L, Scalar<long>("SELECT count(*) FROM LIST_ITEMS WHERE ISN_LIST = @l AND REF_ISN = 4242", ("l", list.ISN_LIST)));
            Assert.False(Entities.Helpers.USER_LISTS_Helper.HasDeleted(list));
            // The department's ISN_NODE equals the item's REF_ISN of 4242 and is marked DELETED.
            // HasDeleted turns true only after this row exists.
            Sql("INSERT INTO DEPARTMENT (DUE, ISN_NODE, IS_NODE, PARENT_DUE, CLASSIF_NAME, DELETED) VALUES ('0.4242.', 4242, 1, '0.', 'Упразднённый', 1)");
            Assert.True(Entities.Helpers.USER_LISTS_Helper.HasDeleted(list));

            changes = new Changes();
            list = EntityHelper.LoadForEdit<USER_LISTS_Entity>(list.Ref);
            list.NAME = "Переименованный";
            changes.Put(list);
            changes.Save();
            // Renaming the source and saving renames every copy.
            Assert.Equal("Переименованный,Переименованный", Copies());

            // A deleted list goes with its copies and items.
            list = EntityHelper.LoadForEdit<USER_LISTS_Entity>(list.Ref);
            // Deletion is requested by setting the entity state and putting it, with no separate
            // delete call.
            list._State = EntityStateEnum.Deleted;
            changes = new Changes();
            changes.Put(list);
            changes.Save();
            // One query adds up the source list, the copies pointing to it and its items; all
            // three must be gone.
            Assert.Equal(0L, Scalar<long>("SELECT (SELECT count(*) FROM USER_LISTS WHERE @l IN (ISN_LIST, REF_ISN_LIST)) + (SELECT count(*) FROM LIST_ITEMS WHERE ISN_LIST = @l)", ("l", list.ISN_LIST)));
        }

        [Fact]
        public void Without_the_rights_users_lists_folders_resets_and_templates_are_refused()
        {
            long plain;
            // The plain user is made in the default context and given no rights.
            using (var admin = _fixture.Open())
                plain = NewUser("plain_user", new string('0', 52));
            // Opening the fixture with a user key makes that user the current one, so every save
            // below is checked against the plain user's rights.
            using (var ctx = _fixture.Open(plain))
            {
                var e = Assert.ThrowsAny<AppException>(() => NewUser("by_plain_user", new string('0', 52)));
                Assert.Equal("Недостаточно прав для добавления пользователя.", e.Message);
                // The refused save writes nothing.
                Assert.Equal(0L, Scalar<long>("SELECT count(*) FROM USER_CL WHERE CLASSIF_NAME = 'by_plain_user'"));

                var changes = new Changes();
                var list = EntityUpdateHelper.CreateEmpty<USER_LISTS_Entity>();
                list.ISN_LIST = changes.CreateTempISN();
                list.NAME = "Чужой общий";
                // A list owned by -99 is the common kind, and editing it needs the "system
                // technologist" absolute right.
                list.ISN_LCLASSIF = -99;
                list.CLASSIF_ID = 104;
                changes.Put(list);
                e = Assert.ThrowsAny<AppException>(() => changes.Save());
                Assert.Equal("Нет абсолютного права \"Системный технолог\" для редактирования общего списка.", e.Message);
                Assert.Equal(0L, Scalar<long>("SELECT count(*) FROM USER_LISTS WHERE NAME = 'Чужой общий'"));

                // Without the needed right, the folder query returns null instead of throwing.
                Assert.Null(ChangeDL.ChangeDlGetFolders(ctx, "*0.81.*"));
                // The reset reports refusal with the string "not tech" rather than an exception.
                Assert.Equal("not tech", new UserRightsCopy(ctx, plain.ToString(), 0, "10").RunReset());

                changes = new Changes();
                var template = EntityUpdateHelper.CreateEmpty<OBJ_TEMPLATE_Entity>();
                template.ISN_OBJ_TEMPLATE = changes.CreateTempISN();
                // ISN_USER 0 is the owner that templates made in the default context get, as
                // another test here shows, so here it names a user other than the plain one.
                template.ISN_USER = 0;
                template.NAME = "Чужой шаблон";
                changes.Put(template);
                e = Assert.ThrowsAny<AppException>(() => changes.Save());
                Assert.Equal("Нет прав на изменение шаблонов другого пользователя.", e.Message);
            }
            using (var admin = _fixture.Open())
            {
                var changes = new Changes();
                var u = EntityHelper.LoadForEdit<USER_CL_Entity>(new USER_CL_Ref(plain));
                // The user type is changed and a password is requested in the same Changes, so the
                // refusal rejects the whole save.
                u.USERTYPE = 4;
                changes.Put(u);
                changes.Put(new USER_CL_TRule { ObjectRef = u.Ref, SetPassword = true, NewPassword = "не для входа ОС" });
                var e = Assert.ThrowsAny<AppException>(() => changes.Save());
                Assert.Equal("Пароль можно задать только для пользователей с веб-авторизацией.", e.Message);
                // No hash is written when the save is refused.
                Assert.Null(Scalar<string>("SELECT PWD_HASH FROM USER_CL WHERE ISN_LCLASSIF = @u", ("u", plain)));
            }
        }
    
        [Fact]
        public void Folder_links_access_template_request_view_and_history_of_a_user_are_saved()
        {
            long isn;
            // Not a using declaration: the context is disposed explicitly at the point where the
            // test switches to the user's own context.
            var ctx = _fixture.Open();
            isn = NewUser("folder_user", new string('0', 52));
            Sql("INSERT INTO DOC_RC (ISN_DOC, KIND_DOC, DUE_DOCGROUP, FREE_NUM, DELETED) VALUES (8301, 2, '0.', '2-П', 0)");

            var folders = new Entities.Helpers.UFOLDER_Helper { User = EntityHelper.LoadForEdit<USER_CL_Entity>(new USER_CL_Ref(isn)), Changes = new Changes() };
            // The folder is created through the helper on the user being edited and saved through
            // the helper's Changes.
            var folder = folders.CreateUFOLDER((int)UFOLDER_FOLDER_KIND.Doc);
            folder.FOLDER_NAME = "Моя папка";
            folders.Changes.Save();
            Assert.Equal("Моя папка", Assert.Single(EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(isn), LoadOptions.Reload).UFOLDER_List).FOLDER_NAME);

            var links = new Entities.Helpers.REF_UFOLDER_Helper { UFolder = folder };
            links.Append(8301, 1);
            // Appending the same document twice must leave one link. The assertion expects
            // KIND_DOC 2, the kind stored in DOC_RC, although 1 is passed.
            links.Append(8301, 1);
            links.Changes.Save();
            Assert.Equal("8301:2", Scalar<string>("SELECT string_agg(ISN_REF_DOC || ':' || KIND_DOC, ',') FROM REF_UFOLDER WHERE ISN_REF_UFOLDER = @f", ("f", folder.ISN_REF_UFOLDER)));

            var access = new Entities.Helpers.UFOLDER_ACCESS_Helper { Ufolder = (int)folder.ISN_REF_UFOLDER, Changes = new Changes() };
            // Grants the user access to his own folder; the row is expected with CAN_READ 1.
            access.Append((int)isn);
            access.Save();
            Assert.Equal(1L, Scalar<long>("SELECT count(*) FROM UFOLDER_ACCESS WHERE ISN_UFOLDER = @f AND CAN_READ = 1", ("f", folder.ISN_REF_UFOLDER)));

            var templates = new Entities.Helpers.OBJ_TEMPLATE_Helper { Context = ctx, Changes = new Changes() };
            var template = templates.Create();
            template.NAME = "Шаблон";
            templates.Changes.Save();
            // Created in the default context, the template gets ISN_USER 0 and CATEGORY w_item.
            Assert.Equal("0:w_item", Scalar<string>("SELECT ISN_USER || ':' || CATEGORY FROM OBJ_TEMPLATE WHERE NAME = 'Шаблон'"));

            ctx.Dispose();

            // The rest runs as the user himself, so the request, the view and the history belong
            // to him.
            using var own = _fixture.Open(isn);
            var user = EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(isn), LoadOptions.Reload);
            var requests = new Entities.Helpers.SRCH_REQUEST_Helper { User = user, Changes = new Changes() };
            var request = requests.Create("docs.search");
            request.PERSONAL = 1;
            request.REQUEST_NAME = "Мой запрос";
            // Links the new personal request to the helper's user through USER_REQUEST.
            requests.Append_USER_REQUEST();
            requests.Changes.Save();
            var views = new Entities.Helpers.SRCH_VIEW_Helper { User = EntityHelper.LoadForEdit<USER_CL_Entity>(user.Ref), Changes = new Changes() };
            views.Create("docs.search").VIEW_NAME = "Мой вид";
            views.Append_SRCH_VIEW_DESC(0, "B1");
            views.Append_USER_VIEW();
            // The user entity is put alongside the view so that the USER_VIEW link added to it by
            // the helper is saved with the same Changes.
            views.Changes.Put(views.User);
            views.Changes.Save();
            // The FROM list cross joins the user's request link with his view link. One row joins
            // both names, and a missing link gives no row.
            Assert.Equal("Мой запрос|Мой вид", Scalar<string>(
                "SELECT r.REQUEST_NAME || '|' || v.VIEW_NAME FROM USER_REQUEST ur JOIN SRCH_REQUEST r ON r.ISN_REQUEST = ur.ISN_REQUEST, USER_VIEW uv JOIN SRCH_VIEW v ON v.ISN_VIEW = uv.ISN_VIEW WHERE ur.ISN_USER = @u AND uv.ISN_USER = @u", ("u", isn)));

            Entities.Helpers.USER_HISTORY_Helper.AddRecent(8301, 2, "open");
            // Recording the same object and action twice leaves one entry in the recent list.
            Entities.Helpers.USER_HISTORY_Helper.AddRecent(8301, 2, "open");
            Assert.Equal(8301L, Assert.Single(Entities.Helpers.USER_HISTORY_Helper.Recent("open", 2)).ISN_OBJ);
        }

        [Fact]
        public void Access_rows_of_a_folder_are_found_again_by_its_owner_to_take_a_grantee_out_and_clear()
        {
            using var ctx = _fixture.Open();
            // Three grantees plus the owner, all without rights.
            long[] grantees = { NewUser("grantee_a", new string('0', 52)), NewUser("grantee_b", new string('0', 52)), NewUser("grantee_c", new string('0', 52)) };
            long owner = NewUser("ufolder_owner", new string('0', 52));
            var folders = new Entities.Helpers.UFOLDER_Helper { User = EntityHelper.LoadForEdit<USER_CL_Entity>(new USER_CL_Ref(owner)), Changes = new Changes() };
            var folder = folders.CreateUFOLDER((int)UFOLDER_FOLDER_KIND.Doc);
            folder.FOLDER_NAME = "Общая";
            folders.Changes.Save();
            // Guards against the folder key coinciding with the owner key, because both are passed
            // to the access helper as plain ints and a mix-up would go unseen.
            Assert.NotEqual(owner, folder.ISN_REF_UFOLDER);
            // Builds a fresh helper each time from the owner and folder keys alone, so every step
            // must find the stored access rows again instead of reusing ones held in memory.
            Entities.Helpers.UFOLDER_ACCESS_Helper Access() => new() { User = (int)owner, Ufolder = (int)folder.ISN_REF_UFOLDER, Changes = new Changes() };
            string Grantees() => Scalar<string>("SELECT string_agg(ISN_GRANTEE::text, ',' ORDER BY ISN_GRANTEE) FROM UFOLDER_ACCESS WHERE ISN_UFOLDER = @f", ("f", folder.ISN_REF_UFOLDER));

            var access = Access();
            foreach (var g in grantees)
                access.Append((int)g);
            access.Save();
            access = Access();
            // Appending a grantee who already has access returns null and adds no row.
            Assert.Null(access.Append((int)grantees[0]));
            access.Subtract((int)grantees[1]);
            access.Save();
            // Removing the second grantee leaves the first and the third.
            Assert.Equal(grantees[0] + "," + grantees[2], Grantees());
            access = Access();
            access.Clear();
            access.Save();
            // Clear removes every row, and string_agg over no rows gives null.
            Assert.Null(Grantees());
        }

        [Fact]
        public void Send_registry_rows_of_a_user_keep_the_permission_given_and_default_to_denied()
        {
            using var ctx = _fixture.Open();
            // The user starts with 52 rights characters, of which only the third is '1'.
            var rights = SavedRights(NewUser("send_registry", "001" + new string('0', 49)), user =>
            {
                var allowed = EntityUpdateHelper.AppendChild<USERDEP_Entity>(user);
                (allowed.DUE, allowed.FUNC_NUM, allowed.ALLOWED) = ("0.RS.", (int)AbsoluteRight.SendRegistry, 1);
                var unsaid = EntityUpdateHelper.AppendChild<USERDEP_Entity>(user);
                (unsaid.DUE, unsaid.FUNC_NUM) = ("0.RS.RT.", (int)AbsoluteRight.SendRegistry);
            });
            // A DUE under 0.RS. but not under 0.RS.RT. gets the explicit permission.
            Assert.True(rights.HasSendRegistryFor("0.RS.R1."));
            // Under 0.RS.RT., the nearer row with no permission given decides, and it counts as
            // denied.
            Assert.False(rights.HasSendRegistryFor("0.RS.RT.R2."));
        }

        [Fact]
        public void An_unlimited_resolution_right_lets_a_user_create_a_resolution_project_on_a_card_whose_access_list_lacks_his_department()
        {
            using var ctx = _fixture.Open();
            // The author's department 0.RA. belongs to 0.RK., while the card's access list below
            // holds only 0.OK..
            Sql("INSERT INTO DEPARTMENT (DUE, ISN_NODE, CLASSIF_NAME, PROTECTED, DELETED, IS_NODE, PARENT_DUE, CARD_FLAG, DEPARTMENT_DUE, SURNAME, WEIGHT) VALUES ('0.RA.', 8501, 'Автор', 0, 0, 1, '0.', 0, '0.RK.', 'Автор', 1)");
            Sql("INSERT INTO DOC_RC (ISN_DOC, KIND_DOC, DUE_DOCGROUP, DOC_DATE, FREE_NUM, DELETED) VALUES (8502, 1, '0.', now(), '1-РП', 0)");
            Sql("INSERT INTO REF_ACCESS_CARD (ISN_REF_DOC, DUE, KIND_DOC) VALUES (8502, '0.OK.', 1)");
            var rightsChars = new string('0', 52).ToCharArray();
            // Right N sits at index N - 1 of the string, the same one-based count that puts right
            // 29 at index 28 in the copy test. Three rights are switched on, among them the
            // unlimited resolution right.
            rightsChars[(int)AbsoluteRight.AddResolution - 1] = rightsChars[(int)AbsoluteRight.AddResolutionProject - 1] = rightsChars[(int)AbsoluteRight.AddResolutionIsUnlim - 1] = '1';
            long isn = NewUser("res_unlim", new string(rightsChars));
            SavedRights(isn, user =>
            {
                // Both resolution rights are also limited to 0.RA., a department outside the
                // card's access list.
                foreach (var right in new[] { AbsoluteRight.AddResolution, AbsoluteRight.AddResolutionProject })
                {
                    var row = EntityUpdateHelper.AppendChild<USERDEP_Entity>(user);
                    (row.DUE, row.FUNC_NUM, row.ALLOWED) = ("0.RA.", (int)right, 1);
                }
            });
            var author = EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(isn), LoadOptions.Reload);
            var card = EntityHelper.Load<DOC_RC_Entity>(new DOC_RC_Ref(8502), LoadOptions.Reload);
            // Because of the unlimited right, authors are found for the card even though its
            // access list lacks the user's department.
            Assert.NotEmpty(Entities.Helpers.ClassifHelper.AuthorsForResolutionProjectLim(author, card));
            Assert.True(Entities.Helpers.ClassifHelper.UserCanCreateResProject(author, card));
        }

        [Fact]
        public void A_technologist_allowed_a_subtree_of_document_groups_has_it_and_no_other()
        {
            using var ctx = _fixture.Open();
            // A user with only the first absolute right set, on which the technologist rights are
            // then given.
            var rights = SavedRights(NewUser("tech_docgroups", "1" + new string('0', 51)), user =>
            {
                // The tech rights string is exactly as long as the Docgroups position, with '1'
                // only there, so no other tech right is given.
                user.TECH_RIGHTS = new string('0', (int)TechRight.Docgroups - 1) + "1";
                var row = EntityUpdateHelper.AppendChild<USER_TECH_Entity>(user);
                (row.DUE, row.FUNC_NUM, row.ALLOWED) = ("0.A1.", (int)TechRight.Docgroups, 1);
            });
            // A DUE under 0.A1. is inside the allowed subtree.
            Assert.True(rights.HasTechRightFor(TechRight.Docgroups, "0.A1.B2."));
            // A sibling branch outside the subtree is refused.
            Assert.False(rights.HasTechRightFor(TechRight.Docgroups, "0.B1."));
        }

        [Fact]
        public void Clearing_a_stored_search_request_clears_a_criterion_just_added_with_the_stored_one()
        {
            using var ctx = _fixture.Open();
            var requests = new Entities.Helpers.SRCH_REQUEST_Helper { Changes = new Changes() };
            requests.Create("docs.search").REQUEST_NAME = "Очищаемый";
            // Each criterion is appended with value "1" through the helper, so it joins the
            // helper's pending changes.
            void Criterion(string name) => requests.Append_SRCH_REQ_DESC(new SRCH_REQ_DESC_Entity { CRITERY_NAME = name, VALUE = "1" });
            Criterion("DOC_RC.FREE_NUM");
            requests.Changes.Save();
            // A new helper on the stored request: the first criterion is now in the database,
            // while the one appended next exists only in memory.
            requests = new Entities.Helpers.SRCH_REQUEST_Helper { SrchReq = EntityHelper.LoadForEdit<SRCH_REQUEST_Entity>(requests.SrchReq.Ref), Changes = new Changes() };
            Criterion("DOC_RC.ANNOTAT");
            // ClearCriteries must remove both the stored criterion and the pending one; the count
            // of zero after saving checks both.
            requests.ClearCriteries();
            requests.Changes.Save();
            Assert.Equal(0L, Scalar<long>("SELECT count(*) FROM SRCH_REQ_DESC WHERE ISN_REQUEST = @r", ("r", requests.SrchReq.ISN_REQUEST)));
        }

        [Fact]
        public void After_a_meta_column_of_a_view_is_removed_the_others_are_numbered_from_one()
        {
            using var ctx = _fixture.Open();
            // User 0, the owner of the default context, holds the view.
            var views = new Entities.Helpers.SRCH_VIEW_Helper { User = EntityHelper.LoadForEdit<USER_CL_Entity>(new USER_CL_Ref(0)), Changes = new Changes() };
            views.Create("docs.search").VIEW_NAME = "Три колонки";
            foreach (var block in new[] { "A", "B", "C" })
                views.Append_SRCH_VIEW_DESC(0, block);
            views.Append_USER_VIEW();
            views.Changes.Put(views.User);
            views.Changes.Save();
            var view = EntityHelper.LoadForEdit<SRCH_VIEW_Entity>(views.View.Ref);
            views = new Entities.Helpers.SRCH_VIEW_Helper { View = view, Changes = new Changes() };
            // Removes column A by its ref from the reloaded view.
            EntityUpdateHelper.DeleteChildren<EntityBaseRef>(view, view.SRCH_VIEW_DESC_List.Single(c => c.BLOCK_ID == "A").Ref);
            // Renumbers the remaining columns; without it B and C would keep the numbers they were
            // saved with.
            views.AdjustColumnNum();
            views.Changes.Put(view);
            views.Changes.Save();
            // Ordering by block shows B as 1 and C as 2, so the numbering starts again from one.
            Assert.Equal("B=1,C=2", Scalar<string>("SELECT string_agg(BLOCK_ID || '=' || COLUMN_NUM, ',' ORDER BY BLOCK_ID) FROM SRCH_VIEW_DESC WHERE ISN_VIEW = @v", ("v", view.ISN_VIEW)));
        }

        [Fact]
        public void Report_group_saved_with_a_new_request_holds_the_request_s_key()
        {
            using var ctx = _fixture.Open();
            var changes = new Changes();
            var group = EntityUpdateHelper.CreateEmpty<SRCH_GROUP_Entity>();
            (group.ISN_GROUP, group.NAME, group.ALLOWED_FOR_ALL) = (changes.CreateTempISN(), "Отчёты группы", 0);
            changes.Put(group);
            var request = EntityUpdateHelper.CreateEmpty<SRCH_REQUEST_Entity>();
            (request.ISN_REQUEST, request.SRCH_KIND_NAME, request.REQUEST_NAME) = (changes.CreateTempISN(), "wrep.test", "Отчёт группы");
            changes.Put(request);
            // The item takes the request's temporary key before either row is saved. The join
            // after Save shows that the item ends up holding the request's real key.
            EntityUpdateHelper.AppendChild<SRCH_GROUP_ITEM_Entity>(group).ISN_REQUEST = request.ISN_REQUEST;
            changes.Save();
            Assert.Equal("Отчёт группы", Scalar<string>("SELECT r.REQUEST_NAME FROM SRCH_GROUP_ITEM i JOIN SRCH_REQUEST r ON r.ISN_REQUEST = i.ISN_REQUEST WHERE i.ISN_GROUP = @g", ("g", group.ISN_GROUP)));
        }

        [Fact]
        public void Template_keeps_its_body_and_parent_and_a_request_its_base_control()
        {
            using var ctx = _fixture.Open();
            var templates = new Entities.Helpers.OBJ_TEMPLATE_Helper { Context = ctx, Changes = new Changes() };
            var parent = templates.Create();
            parent.NAME = "Родительский шаблон";
            // The parent is saved first, so its key is final when the child refers to it.
            templates.Changes.Save();
            var child = templates.Create();
            (child.NAME, child.BODY, child.REF_ISN_OBJ_TEMPLATE) = ("Дочерний шаблон", new byte[] { 1, 2, 3 }, parent.ISN_OBJ_TEMPLATE);
            // The request helper shares the template helper's Changes, so the next Save stores the
            // child template and the request together.
            var requests = new Entities.Helpers.SRCH_REQUEST_Helper { Changes = templates.Changes };
            requests.Create("docs.search").BASE_CONTROL = "grid";
            templates.Changes.Save();
            var saved = EntityHelper.Load<OBJ_TEMPLATE_Entity>(child.Ref, LoadOptions.Reload);
            // The byte body is stored and read back unchanged.
            Assert.Equal(new byte[] { 1, 2, 3 }, saved.BODY);
            Assert.Equal(parent.ISN_OBJ_TEMPLATE, saved.REF_ISN_OBJ_TEMPLATE);
            Assert.Equal("grid", EntityHelper.Load<SRCH_REQUEST_Entity>(requests.SrchReq.Ref, LoadOptions.Reload).BASE_CONTROL);
        }
    }
}
