/*
 * Tests export of document cards through the head's EXPORT_OBJECTS command into a temporary folder
 * and the re-export of a passport's files through EXPORT_FILES. Each fact seeds rows with Card,
 * runs the command for chosen references and a chosen user, then deserializes Export.xml from the
 * folder and checks documents, tasks, resources and the files written next to it. Card derives
 * every ISN from one base b, so facts that use different bases do not collide in the database the
 * "db" collection shares. Most facts open a context from the shared fixture before seeding, and
 * each fact deletes its folders at its end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Briraria.Delo.Common;
using Briraria.Delo.XSD;
using Briraria.Delo96.Api.Entities;
using Xunit;
using static Briraria.Delo96.Api.Tests.PositionalSql;

namespace Briraria.Delo96.Api.Tests
{
    /// <summary>Export of documents to a passport folder (EXPORT_OBJECTS) and of the files a passport lists (EXPORT_FILES).</summary>
    [Collection("db")]
    public class ExportTests
    {
        /// <summary>
        /// Shared database fixture of the "db" collection; its Open() gives the context the Sql
        /// calls and head commands run in.
        /// </summary>
        private readonly DeloFixture _fixture;

        public ExportTests(DeloFixture fixture) { _fixture = fixture; }

        /// <summary>
        /// Makes a fresh, empty folder under the temp path. The GUID in "N" format (32 hex digits,
        /// no hyphens) keeps facts and runs apart; the caller deletes it.
        /// </summary>
        private static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "export_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Reads the passport back: the export writes it as Export.xml in the folder, and
        /// XmlSerializer maps it onto ExportInfo, the type the asserts walk.
        /// </summary>
        private static ExportInfo Read(string dir)
        {
            using var f = File.OpenRead(Path.Combine(dir, "Export.xml"));
            return (ExportInfo)new XmlSerializer(typeof(ExportInfo)).Deserialize(f);
        }

        /// <summary>
        /// An incoming card (ISN b) with two files (the first signed, contents kept in the database),
        /// a resolution and a link to a project (ISN b + 10).
        /// </summary>
        private static void Card(long b)
        {
            // Group DUE under the root "0.": for b = 63100 it is "0.E63100.", which the card and
            // the project both use.
            string group = "0.E" + b + ".";
            Sql("INSERT INTO DOCGROUP_CL (DUE, ISN_NODE, IS_NODE, PARENT_DUE, CLASSIF_NAME, DELETED) VALUES (@p0, @p1, 1, '0.', @p2, 0)", group, b, "Выгрузка " + b);
            // The administrator reads every group of the common level.
            Sql("INSERT INTO USERSECUR (SECURLEVEL, ISN_LCLASSIF) VALUES (1, 0) ON CONFLICT DO NOTHING");
            // ON CONFLICT DO NOTHING lets Card run again in the same database, because these rows
            // for user 0 are shared by every base b.
            Sql("INSERT INTO USER_DOCGROUP_ACCESS (ISN_LCLASSIF, DUE, ALLOWED) VALUES (0, '0.', 1) ON CONFLICT DO NOTHING");
            Sql("INSERT INTO USER_FILESECUR (SECURLEVEL, ISN_LCLASSIF) VALUES (1, 0) ON CONFLICT DO NOTHING");
            Sql("INSERT INTO USER_PARMS (ISN_USER_OWNER, PARM_NAME, PARM_GROUP, PARM_VALUE) VALUES (-99, 'PRJ_RC_SECURLEVEL_CONSIDER', -99, 'NO') ON CONFLICT DO NOTHING");
            // Registered after the access rows above, so user 0's newly inserted rights are in
            // force for the export that follows.
            EntityHelper.RegisterChanged(new USER_CL_Ref(0));
            Sql("INSERT INTO LINK_CL (ISN_LCLASSIF, CLASSIF_NAME, DELETED) VALUES (@p0, @p1, 0)", b, "Ответ " + b);
            // A department at ISN b (DUE "0.D63100." for b = 63100) with a person at b + 1 below
            // it; the resolution names that person as its DUE, and the export reports the person's
            // name and the department as the task's author.
            Sql("INSERT INTO DEPARTMENT (DUE, ISN_NODE, IS_NODE, PARENT_DUE, CLASSIF_NAME, DELETED) VALUES (@p0, @p1, 0, '0.', @p2, 0)", "0.D" + b + ".", b, "Канцелярия " + b);
            Sql("INSERT INTO DEPARTMENT (DUE, ISN_NODE, IS_NODE, PARENT_DUE, CLASSIF_NAME, SURNAME, DUTY, DELETED) VALUES (@p0, @p1, 1, @p2, 'Иванов И.И.', 'Иванов И.И.', 'начальник', 0)",
                "0.D" + b + "." + (b + 1) + ".", b + 1, "0.D" + b + ".");
            // The card itself at ISN b, KIND_DOC 1, which the export reports as an incoming
            // document; FILE_COUNT 2 matches the two REF_FILE rows inserted below.
            Sql("INSERT INTO DOC_RC (ISN_DOC, KIND_DOC, DUE_DOCGROUP, FREE_NUM, DOC_DATE, SECURLEVEL, ANNOTAT, DOC_YEAR, ISN_CARD_REG, ADRESS_FLAG, FILE_COUNT, CITO, FILE_COUNT_VISIBLE, NOTHARDCOPY, ORDER_NUM, ACCESS_MODE, ISN_DOCVID) " +
                "VALUES (@p0, 1, @p1, @p2, @p3, 1, 'О поставке', 2026, 0, 0, 2, 0, 2, 0, 1, 0, 0)",
                b, group, "В-" + b, new DateTime(2026, 3, 2));
            Sql("INSERT INTO AR_RC_VALUE (ISN_RC) VALUES (@p0)", b);
            // Two files, b + 1 and b + 2, with ORDERNUM 1 and 2, which sets their order in the
            // passport; only the first has EDS_CNT 1, for the signature at b + 3.
            Sql("INSERT INTO REF_FILE (ISN_REF_FILE, ISN_REF_DOC, KIND_DOC, NAME, DESCRIPTION, GR_STORAGE, FILESIZE, ORDERNUM, LOCK_FLAG, EDS_CNT, DONTDEL_FLAG, ISN_REF_FILE_BATCH, ISN_OBJECT, REF_FILE_TYPE, VERSION_NUM, IS_CURRENT, SECURLEVEL) VALUES " +
                "(@p0, @p2, 1, 'Письмо.txt', 'Письмо', 0, 1, 1, 0, 1, 0, @p0, 0, 0, 1, 1, 1), (@p1, @p2, 1, 'Опись.pdf', 'Опись.pdf', 0, 1, 2, 0, 0, 0, @p1, 0, 0, 1, 1, 1)", b + 1, b + 2, b);
            // Contents are keyed by the file ISN as text (for b = 63100 the keys are "63101" and
            // "63102"); the byte arrays are compared unchanged with the exported files.
            Sql("INSERT INTO FILE_CONTENTS (ID, CONTENTS) VALUES (@p0, @p2), (@p1, @p3)", (b + 1).ToString(), (b + 2).ToString(), "письмо"u8.ToArray(), new byte[] { 37, 80, 68, 70 });
            Sql("INSERT INTO REF_FILE_EDS (ISN_REF_FILE_EDS, ISN_REF_FILE, ISN_SIGN_KIND, CERTIFICATE_OWNER, SIGNING_DATE) VALUES (@p0, @p1, 1, 'Иванов', @p2)", b + 3, b + 1, new DateTime(2026, 3, 3));
            // The signature body is set by a separate UPDATE after its row exists; the export
            // writes these bytes as the .sig resource.
            Sql("UPDATE REF_FILE_EDS SET EDS_DATA = @p1 WHERE ISN_REF_FILE_EDS = @p0", b + 3, new byte[] { 48, 130, 1, 2 });
            // Resolution b + 4 on card b, sent on the same date it is made; the export turns it
            // into the passport's single task.
            Sql("INSERT INTO RESOLUTION (ISN_RESOLUTION, ISN_REF_DOC, KIND_DOC, DUE, KIND_RESOLUTION, RESOLUTION_TEXT, RESOLUTION_DATE, SEND_DATE, CONFIDENTIONAL, WEIGHT, LAYER, LEFT_REZOLUTION, NOTIFY_AUTHOR, CONTROL_DUTY_FLAG, CASCADE_EXTENSION) " +
                "VALUES (@p0, @p1, 1, @p2, 1, 'Подготовить ответ', @p3, @p3, 0, 1, 1, 0, 0, 0, 0)",
                b + 4, b, "0.D" + b + "." + (b + 1) + ".", new DateTime(2026, 3, 4));
            // Project b + 10 in the same group, its own batch and current version (CURRENT_FLAG
            // 1); one fact clears that flag to get the refusal for an old version.
            Sql("INSERT INTO PRJ_RC (ISN_PRJ, ISN_PRJ_BATCH, DUE_DOCGROUP, FREE_NUM, PRJ_DATE, PRJ_STAGE, PRJ_VERSION, CURRENT_FLAG, SECURLEVEL, PRJ_YEAR, ORDER_NUM, FILE_COUNT, FILE_COUNT_VISIBLE, ISN_DOCVID, ISN_PRJ_STAGE) " +
                "VALUES (@p0, @p0, @p1, @p2, @p3, 1, 1, 1, 1, 2026, 1, 0, 0, 0, 1)",
                b + 10, group, "П-" + b, new DateTime(2026, 3, 5));
            // Link b + 5 from the card to the project; KIND_LINKED_DOC 7 is the kind the export
            // reports as a project, and LINKED_NUM repeats the project's number.
            Sql("INSERT INTO REF_LINK (ISN_REF_LINK, ISN_REF_DOC, KIND_DOC, ISN_CLLINK, LINKED_NUM, ISN_LINKED_DOC, KIND_LINKED_DOC, TRANSPARENT) VALUES (@p0, @p1, 1, @p1, @p2, @p3, 7, 0)",
                b + 5, b, "П-" + b, b + 10);
        }

        /// <summary>
        /// Runs EXPORT_OBJECTS with named arguments: the references to export, whether file bodies
        /// are written, the user whose rights filter the data (null in one fact) and the target
        /// folder. Returns the command's integer result.
        /// </summary>
        private static int ExportObjects(List<EntityBaseRef> objects, string dir, bool contents, int? whoAsks) =>
            WorkContext.Current.Head.Execute("EXPORT_OBJECTS", new Dictionary<string, object>
            {
                ["aObjectList"] = objects, ["aExportFileContents"] = contents, ["aAccessibleToWho"] = whoAsks, ["aExportDir"] = dir,
            });

        [Fact]
        public void Card_with_files_resolution_and_project_is_exported_and_its_files_again_from_the_passport()
        {
            using var ctx = _fixture.Open();
            Card(63100);
            string dir = NewDir(), dir2 = NewDir();
            // User 0 is the administrator who gets access in Card, so everything is exported; the
            // call returns 1, and with contents true the file bodies land in dir.
            Assert.Equal(1, ExportObjects(new List<EntityBaseRef> { new DOC_RC_Ref(63100) }, dir, true, 0));

            var passport = Read(dir);
            // The requested card is the main document; the project reached only through the link
            // is exported beside it as a non-main document.
            var doc = passport.DocumentList.Document.Single(d => d.MainDocument);
            Assert.Equal("63100", doc.DocumentID);
            Assert.Equal(DocumentType.Incoming, doc.Type);
            Assert.Equal("В-63100", doc.RegistrationInfo.Number);
            Assert.Equal("Выгрузка 63100", doc.Group.Name);
            Assert.Equal("О поставке", doc.Annotation);
            // Files appear in ORDERNUM order, each under its DESCRIPTION.
            Assert.Equal(new[] { "Письмо", "Опись.pdf" }, doc.File.Select(f => f.Description));
            var link = Assert.Single(doc.Link);
            var prj = passport.DocumentList.Document.Single(d => d.DocumentID == link.DocumentID);
            Assert.Equal(DocumentType.Project, prj.Type);
            Assert.False(prj.MainDocument);
            Assert.Equal("П-63100", prj.RegistrationInfo.Number);
            var task = Assert.Single(passport.TaskList.Task);
            Assert.Equal("Подготовить ответ", task.Text);
            Assert.Equal("63100", task.Parent.DocumentID);
            Assert.Equal("Иванов И.И.", task.Author.Contact.OfficialPerson.FIO);
            Assert.Equal("Канцелярия 63100", task.Author.Contact.Department.Name);

            // Resources: 0 the passport, then each file followed by its signatures.
            Assert.Equal(new[] { "Export.xml", "Письмо[1].txt", "Письмо[1].txt.sig", "Опись[3].pdf" }, passport.Header.ResourceList.Resource.Select(r => r.UniqueName));
            Assert.Equal("письмо", File.ReadAllText(Path.Combine(dir, "Письмо[1].txt")));
            Assert.Equal(new byte[] { 48, 130, 1, 2 }, File.ReadAllBytes(Path.Combine(dir, "Письмо[1].txt.sig")));
            Assert.Equal(new byte[] { 37, 80, 68, 70 }, File.ReadAllBytes(Path.Combine(dir, "Опись[3].pdf")));
            // The signature points at resource 2. Trace: Export.xml is 0, Письмо[1].txt is 1, its
            // .sig is 2, Опись[3].pdf is 3; the number in brackets is the file's own resource
            // index.
            Assert.Equal(2, doc.File[0].EDS[0].ResourceID);

            // The passport read back: its files are written again into a second folder.
            Assert.Equal(1, WorkContext.Current.Head.Execute("EXPORT_FILES", dir2, Read(dir)));
            var again = Read(dir2);
            // The second passport keeps the first one's resources and appends the files again at
            // indexes 4, 5 and 6, so the numbering continues instead of restarting.
            Assert.Equal(new[] { "Export.xml", "Письмо[1].txt", "Письмо[1].txt.sig", "Опись[3].pdf", "Письмо[4].txt", "Письмо[4].txt.sig", "Опись[6].pdf" },
                again.Header.ResourceList.Resource.Select(r => r.UniqueName));
            Assert.Equal("письмо", File.ReadAllText(Path.Combine(dir2, "Письмо[4].txt")));
            Assert.Equal(new byte[] { 48, 130, 1, 2 }, File.ReadAllBytes(Path.Combine(dir2, "Письмо[4].txt.sig")));
            // Cleanup runs only when all the asserts passed.
            Directory.Delete(dir, true);
            Directory.Delete(dir2, true);
        }

        [Fact]
        public void A_long_file_name_taken_by_a_file_is_cut_before_its_extension()
        {
            string dir = NewDir();
            // A 130-character name.
            string name = new string('д', 130);
            // Takes the name the export would try first: its first 124 characters plus ".pdf", 128
            // characters in all.
            File.WriteAllText(Path.Combine(dir, name.Substring(0, 124) + ".pdf"), "");
            // Because that name is taken, the result gets the suffix "_1". The stem is cut two
            // more characters to 122, so stem and suffix still fill 124 characters before the
            // extension.
            Assert.Equal(name.Substring(0, 122) + "_1.pdf", ExportHelper.CheckFileExists(dir, name, ".pdf"));
            Directory.Delete(dir, true);
        }

        /// <summary>A user with the given rights: DELO_RIGHTS, and the common security level for cards and files.</summary>
        private static long User(long isn, string deloRights, bool cards, bool files)
        {
            // USER_CL row with the given DELO_RIGHTS string. The inserts below have no ON
            // CONFLICT, so each isn can be used once per database.
            Sql("INSERT INTO USER_CL (ISN_LCLASSIF, CLASSIF_NAME, PROTECTED, DELETED, USERTYPE, DELO_RIGHTS) VALUES (@p0, @p1, 0, 0, 0, @p2)", isn, "U" + isn, deloRights);
            // Card rights: security level 1 and access to every group under "0.", which matches
            // the SECURLEVEL 1 cards of Card.
            if (cards)
            {
                Sql("INSERT INTO USERSECUR (SECURLEVEL, ISN_LCLASSIF) VALUES (1, @p0)", isn);
                Sql("INSERT INTO USER_DOCGROUP_ACCESS (ISN_LCLASSIF, DUE, ALLOWED) VALUES (@p0, '0.', 1)", isn);
            }
            // File rights: security level 1, the level of Card's files.
            if (files)
                Sql("INSERT INTO USER_FILESECUR (SECURLEVEL, ISN_LCLASSIF) VALUES (1, @p0)", isn);
            return isn;
        }

        [Fact]
        public void What_the_user_may_not_read_is_left_out_and_an_old_project_version_is_refused()
        {
            using var ctx = _fixture.Open();
            Card(63300);
            // 63390 may not read the card; 63391 may read it (search in all cards) but not its files.
            User(63390, "0000", false, false);
            User(63391, "0100", true, false);

            string dir = NewDir();
            // User 63390 has no card rights.
            ExportObjects(new List<EntityBaseRef> { new DOC_RC_Ref(63300) }, dir, true, 63390);
            var passport = Read(dir);
            // The document stays, reduced to its identifier: number, annotation, files and links
            // are left out, and the linked project is not exported at all.
            var doc = Assert.Single(passport.DocumentList.Document);
            Assert.Equal("63300", doc.DocumentID);
            Assert.Null(doc.RegistrationInfo);
            Assert.Null(doc.Annotation);
            Assert.Empty(doc.File);
            Assert.Empty(doc.Link);
            var task = Assert.Single(passport.TaskList.Task);
            // The resolution is still listed by its ISN, 63300 + 4, but without its text.
            Assert.Equal("63304", task.TaskID);
            Assert.Null(task.Text);
            // With the files left out, no resource but the passport is listed.
            Assert.Equal(new[] { "Export.xml" }, passport.Header.ResourceList.Resource.Select(r => r.UniqueName));
            Directory.Delete(dir, true);

            dir = NewDir();
            // User 63391 reads the card but lacks file rights: the annotation is exported, the
            // files are not, and the folder holds only Export.xml.
            ExportObjects(new List<EntityBaseRef> { new DOC_RC_Ref(63300) }, dir, true, 63391);
            doc = Read(dir).DocumentList.Document.Single(d => d.MainDocument);
            Assert.Equal("О поставке", doc.Annotation);
            Assert.Empty(doc.File);
            Assert.Equal(new[] { "Export.xml" }, Directory.GetFiles(dir).Select(Path.GetFileName));
            Directory.Delete(dir, true);

            // Project 63310 is 63300 + 10. Clearing CURRENT_FLAG makes it a non-current version.
            Sql("UPDATE PRJ_RC SET CURRENT_FLAG = 0 WHERE ISN_PRJ = @p0", 63310L);
            dir = NewDir();
            // Exporting a non-current project is refused with an AppException whose message says
            // the version is not the latest.
            var e = Assert.Throws<AppException>(() => ExportObjects(new List<EntityBaseRef> { new PRJ_RC_Ref(63310) }, dir, false, null));
            Assert.Contains("не последней версии", e.Message);
            // The refusal comes before anything is written to the folder.
            Assert.Empty(Directory.GetFiles(dir));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void A_linked_card_the_user_may_not_read_keeps_only_its_identifiers()
        {
            using var ctx = _fixture.Open();
            Card(63600);
            // This user reads level-1 cards but not their files.
            User(63691, "0100", true, false);
            // The card links to a second one of a security level the user lacks.
            Sql("INSERT INTO DOC_RC (ISN_DOC, KIND_DOC, DUE_DOCGROUP, FREE_NUM, DOC_DATE, SECURLEVEL, DOC_YEAR, ISN_CARD_REG, ADRESS_FLAG, FILE_COUNT, CITO, FILE_COUNT_VISIBLE, NOTHARDCOPY, ORDER_NUM, ACCESS_MODE, ISN_DOCVID) " +
                "VALUES (@p0, 1, '0.E63600.', 'Секрет', @p1, 2, 2026, 0, 0, 0, 0, 0, 0, 1, 0, 0)", 63620L, new DateTime(2026, 3, 6));
            Sql("INSERT INTO REF_LINK (ISN_REF_LINK, ISN_REF_DOC, KIND_DOC, ISN_CLLINK, LINKED_NUM, ISN_LINKED_DOC, KIND_LINKED_DOC, TRANSPARENT) VALUES (@p0, @p1, 1, @p1, 'Секрет', @p2, 1, 0)",
                63621L, 63600L, 63620L);

            string dir = NewDir();
            // Bodies are not asked for (contents false), so only the passport is checked.
            ExportObjects(new List<EntityBaseRef> { new DOC_RC_Ref(63600) }, dir, false, 63691);
            var passport = Read(dir);
            Assert.Equal("О поставке", passport.DocumentList.Document.Single(d => d.MainDocument).Annotation);
            // The linked card is present but has no registration data: only its identifier is
            // kept.
            Assert.Null(passport.DocumentList.Document.Single(d => d.DocumentID == "63620").RegistrationInfo);
            Assert.Single(passport.TaskList.Task);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void Project_linked_to_a_card_and_a_resolution_are_exported_in_one_run_and_a_nested_export_is_refused()
        {
            using var ctx = _fixture.Open();
            Card(63500);
            // The project links back to the card.
            Sql("INSERT INTO AR_PRJ_VALUE (ISN_PRJ) VALUES (@p0)", 63510L);
            Sql("INSERT INTO REF_LINK (ISN_REF_LINK, ISN_REF_DOC, KIND_DOC, ISN_CLLINK, LINKED_NUM, ISN_LINKED_DOC, KIND_LINKED_DOC, TRANSPARENT) VALUES (@p0, @p1, 7, @p2, 'В-63500', @p2, 1, 0)",
                63511L, 63510L, 63500L);

            string dir = NewDir();
            // The project, resolution 63504 (63500 + 4) and its card are requested together in one
            // run.
            ExportObjects(new List<EntityBaseRef> { new PRJ_RC_Ref(63510), new RESOLUTION_Ref(63504), new DOC_RC_Ref(63500) }, dir, false, null);
            var passport = Read(dir);
            // Both documents named in the list are main documents, even though each is also
            // reached through the other's link.
            Assert.True(passport.DocumentList.Document.Single(d => d.DocumentID == "63510").MainDocument);
            Assert.True(passport.DocumentList.Document.Single(d => d.DocumentID == "63500").MainDocument);
            // The resolution, requested on its own and also found through its card, gives one task
            // only, under the card.
            Assert.Equal("63500", Assert.Single(passport.TaskList.Task).Parent.DocumentID);
            Directory.Delete(dir, true);

            // An export started while another one is building a document is refused.
            var builder = new ExportBuilder(new ExportInfo(), "Export.xml");
            // Reflection puts a helper into the private field _currentDocHlpr, as if a document
            // were already being built.
            typeof(ExportBuilder).GetField("_currentDocHlpr", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(builder, new Briraria.Delo96.Api.Entities.Helpers.DOC_RC_Helper());
            // Exporting a card while that field is set is refused with an AppException about
            // recursive export.
            var e = Assert.Throws<AppException>(() => builder.Export(new DOC_RC_Ref(63500).Entity));
            Assert.Contains("Рекурсивная выгрузка", e.Message);
        }
    }
}
