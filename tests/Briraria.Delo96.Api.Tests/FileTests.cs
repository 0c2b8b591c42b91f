/*
 * Tests files of cards, projects, temporary cards and templates: SAVE_FILE_WF, GET_FILE_WF and
 * GET_FILE_EDS_WF run through the head, the service operations of FileOperations.Registration()
 * found by reflection, content storages, copying to projects, group file limits and signatures.
 * Text files are written under a folder per database, saved onto a card with SaveFile, and read
 * back through GetFile into a new path. In-memory edits follow one order: Edit loads the card into
 * a fresh Changes, NewFile appends a file, an operation sets its content by ISN, and Changes.Save
 * writes the rows and then the contents. Storage facts set keys on the fixture's shared
 * Configuration and register libraries through Library, which resets the library cache when
 * created and disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Briraria.Delo.Common;
using Briraria.Delo.Model;
using Briraria.Delo96.Api.Eds;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo96.Api.Entities.Helpers;
using Xunit;
using static Briraria.Delo96.Api.Tests.PositionalSql;

namespace Briraria.Delo96.Api.Tests
{
    /// <summary>Files of cards and projects: contents in storages, the file commands and service
    /// operations, copying and the limits of document groups.</summary>
    [Collection("db")]
    public class FileTests
    {
        /// <summary>
        /// Shared database fixture of the "db" collection; it supplies the database name,
        /// Configuration and the contexts.
        /// </summary>
        private readonly DeloFixture _fixture;

        public FileTests(DeloFixture fixture) { _fixture = fixture; }

        /// <summary>
        /// Builds a path in a folder named after the test database with a GUID prefix, so equal
        /// names never collide. The file is not created, which matters because GET_FILE_WF refuses
        /// a target that already exists.
        /// </summary>
        private string TempPath(string name)
        {
            var folder = Path.Combine(Path.GetTempPath(), _fixture.Database + "_files");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, Guid.NewGuid().ToString("N") + "_" + name);
        }

        /// <summary>
        /// Writes the text to a new temp path and returns that path, for commands that take a file
        /// name.
        /// </summary>
        private string TempFile(string name, string text)
        {
            var path = TempPath(name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>An operation of FileOperations.Registration() (an internal class, as the
        /// registrator that lists them is not built).</summary>
        private static ServiceOperationStub Op(string name) =>
            ((IEnumerable<ServiceOperationStub>)typeof(FileService).Assembly.GetType("Briraria.Delo96.Api.FileOperations")
                .GetMethod("Registration").Invoke(null, null)).Single(o => o.Name == name);

        /// <summary>Access of a user to the cards of group "0." and to files of security level 1.</summary>
        private static void CardAccess(long user)
        {
            Sql("INSERT INTO USERSECUR (SECURLEVEL, ISN_LCLASSIF) VALUES (1, @p0) ON CONFLICT DO NOTHING", user);
            Sql("INSERT INTO USER_DOCGROUP_ACCESS (ISN_LCLASSIF, DUE, ALLOWED) VALUES (@p0, '0.', 1) ON CONFLICT DO NOTHING", user);
            Sql("INSERT INTO USER_FILESECUR (SECURLEVEL, ISN_LCLASSIF) VALUES (1, @p0) ON CONFLICT DO NOTHING", user);
            EntityHelper.RegisterChanged(new USER_CL_Ref(user));
        }

        /// <summary>An incoming card of a group, inserted as saved.</summary>
        private static long Card(long isn, string dg = "0.")
        {
            Sql("INSERT INTO DOC_RC (ISN_DOC, KIND_DOC, FREE_NUM, ANNOTAT, DUE_DOCGROUP, SECURLEVEL, ACCESS_MODE) VALUES (@p0, 1, @p1, 'файлы', @p2, 1, 0)", isn, isn.ToString(), dg);
            return isn;
        }

        /// <summary>An outgoing card registered by the administrator in his card index, as the program
        /// builds and saves it: a save of the card checks the user's rights on its files.</summary>
        private static long RegisteredCard(WorkContext ctx) =>
            DocumentTests.Save(ctx, DocumentTests.Build(ctx, DocumentTests.NewGroup(ctx))).ISN_DOC;

        /// <summary>A file added to a card (of the given kind) through SAVE_FILE_WF, with text arguments as the host gives them.</summary>
        private long SaveFile(long card, string name, string text, int kind = 1)
        {
            var args = new Dictionary<string, object>
            {
                ["action"] = "1", ["aISN_RC"] = card.ToString(), ["aKind_Doc"] = kind.ToString(), ["aDescription"] = name,
                ["aSecur"] = "1", ["aLockFlag"] = "0", ["aFilename"] = TempFile(name, text),
            };
            WorkContext.Current.Head.Execute("SAVE_FILE_WF", args);
            return Convert.ToInt64(args["aISN_REF_FILE"]);
        }

        /// <summary>
        /// GET_FILE_WF writes the file to the given path, which is then read back as text.
        /// </summary>
        private static string GetFile(long isn, string path)
        {
            WorkContext.Current.Head.Execute("GET_FILE_WF", isn.ToString(), path);
            return File.ReadAllText(path);
        }

        [Fact]
        public void File_saved_by_SAVE_FILE_WF_is_read_back_by_GET_FILE_WF_and_bad_targets_are_refused()
        {
            using var ctx = _fixture.Open();
            long card = Card(9101);
            long isn = SaveFile(card, "письмо.txt", "Текст письма");

            var rf = EntityHelper.Load<REF_FILE_Entity>(new REF_FILE_Ref(isn), LoadOptions.Reload);
            Assert.Equal(card, rf.ISN_REF_DOC);
            Assert.Equal("письмо.txt", rf.DESCRIPTION);
            // FILESIZE reads as kilobytes rounded up: "Текст письма" is 23 UTF-8 bytes and gives
            // 1.
            Assert.Equal(1, rf.FILESIZE);
            string target = TempPath("out.txt");
            Assert.Equal("Текст письма", GetFile(isn, target));
            // The example's cmd runs a CLR command once, with its arguments given as text.
            string byCmd = TempPath("cmd.txt");
            // Arguments go as "name=value" strings; the target is a fresh path, since the file at
            // target already exists.
            Briraria.Delo96.Example.Program.RunCommand("GET_FILE_WF", new[] { "aISN_REF_FILE=" + isn, "aFilename=" + byCmd });
            Assert.Equal("Текст письма", File.ReadAllText(byCmd));

            // An existing target is not overwritten; an unknown file gives its own message.
            Assert.ThrowsAny<IOException>(() => GetFile(isn, target));
            var e = Assert.ThrowsAny<AppException>(() => GetFile(999999, TempPath("none.txt")));
            // The message names the ISN that was asked for.
            Assert.Equal("Не найден файл с ISN_REF_FILE = 999999.", e.Message);
        }

        /// <summary>A card of the context's change set, as the web client edits it.</summary>
        private static DOC_RC_Helper Edit(WorkContext ctx, long card)
        {
            ctx.Changes = new Changes();
            var doc = EntityHelper.LoadForEdit<DOC_RC_Entity>(new DOC_RC_Ref(card));
            ctx.Changes.Put(doc);
            return new DOC_RC_Helper(ctx, doc);
        }

        /// <summary>Adds a file to an edited card, before its content is set through an operation.</summary>
        private static REF_FILE_Entity NewFile(DOC_RC_Helper hlp, string name)
        {
            var rf = hlp.Append_REF_FILE(name, null);
            rf.SECURLEVEL = 1;
            // The flags the client gives a new file (those SAVE_FILE gives it too).
            (rf.LOCK_FLAG, rf.DONTDEL_FLAG, rf.IS_HIDDEN, rf.APPLY_EDS, rf.SEND_ENABLED) = (0, 0, 0, 1, 1);
            return rf;
        }

        [Fact]
        public void Contents_set_by_the_operations_are_saved_with_the_card()
        {
            using var ctx = _fixture.Open();
            // The administrator needs file rights at level 1, because saving the registered card
            // checks them.
            CardAccess(0);
            long card = RegisteredCard(ctx);
            // The source file lives on a separate stored card (9202); only its ISN is handed to
            // the operation.
            long source = SaveFile(Card(9202), "исходный.txt", "Содержимое источника");

            var hlp = Edit(ctx, card);
            var copy = NewFile(hlp, "копия.txt");
            var data = NewFile(hlp, "данные.txt");
            // Copies the stored contents of the source ISN into the new file, which so far exists
            // only in the change set.
            Op("REF_FILE_SetContents").Invoke(ctx, source, copy.ISN_REF_FILE);
            // Takes the contents as base64 text; the bytes are the UTF-8 of "Из base64".
            Op("REF_FILE_SetDataContents").Invoke(ctx, Convert.ToBase64String(Encoding.UTF8.GetBytes("Из base64")), data.ISN_REF_FILE);
            // The card's save rule writes the contents of its files after its rows are saved.
            ctx.Changes.Save();

            Assert.Equal("Содержимое источника", GetFile(copy.ISN_REF_FILE, TempPath("copy.txt")));
            Assert.Equal("Из base64", GetFile(data.ISN_REF_FILE, TempPath("data.txt")));
            // A file that is not in the change set is not found.
            ctx.Changes = new Changes();
            var e = Assert.ThrowsAny<Exception>(() => Op("REF_FILE_SetContents").Invoke(ctx, source, 12345L));
            Assert.Contains("Не найден targetFile", e.Message);
        }

        [Fact]
        public void Files_follow_the_kind_of_a_stored_card_moved_to_a_group_of_another_kind()
        {
            using var ctx = _fixture.Open();
            CardAccess(0);
            long card = RegisteredCard(ctx);
            var hlp = Edit(ctx, card);
            var rf = NewFile(hlp, "письмо.txt");
            // The file gets contents and is saved while the card is still of its first kind.
            Op("REF_FILE_SetDataContents").Invoke(ctx, Convert.ToBase64String(Encoding.UTF8.GetBytes("Текст")), rf.ISN_REF_FILE);
            ctx.Changes.Save();
            string letters = DocumentTests.NewGroup(ctx);
            // RC_TYPE 2 is set on the new group; the fact expects this to turn its cards into
            // letters.
            Sql("UPDATE DOCGROUP_CL SET RC_TYPE = 2 WHERE DUE = @p0", letters);

            // The outgoing card becomes a letter while its file is edited: the file takes the letter's kind.
            var doc = Edit(ctx, card).Entity;
            (doc.DUE_DOCGROUP, doc.ISN_DELIVERY, doc.ISCOLLECTIVE, doc.ANONIM) = (letters, 1, 0, 0);
            // Editing the file's description makes the file part of the save that changes the
            // card's kind.
            Assert.Single(doc.REF_FILE_List).DESCRIPTION = "обращение.txt";
            ctx.Changes.Save();

            // Reloaded from the database, the file carries the letter kind, not the one it was
            // saved with.
            Assert.Equal(KIND_DOC.LET, EntityHelper.Load<REF_FILE_Entity>(new REF_FILE_Ref(rf.ISN_REF_FILE), LoadOptions.Reload).KIND_DOC);
        }

        [Fact]
        public void Object_file_keeps_its_contents()
        {
            using var ctx = _fixture.Open();
            var changes = new Changes();
            // A DELO_BLOB row built empty, given an extension and a byte body, then saved in its
            // own change set; the reload compares the body byte for byte.
            var blob = EntityUpdateHelper.CreateEmpty<DELO_BLOB_Entity>();
            (blob.EXTENSION, blob.CONTENTS) = ("png", new byte[] { 137, 80, 78, 71 });
            changes.Put(blob);
            changes.Save();
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, EntityHelper.Load<DELO_BLOB_Entity>(blob.Ref, LoadOptions.Reload).CONTENTS);
        }

        /// <summary>A storage library with its folder (and type), forgotten by the library cache
        /// when the test ends.</summary>
        private sealed class Library : IDisposable
        {
            /// <summary>
            /// Registers library isn with a DIRECTORY parameter (ISN isn) and a TYPE parameter (ISN
            /// isn + 1), creates the folder, then resets the cache so the new library is seen at
            /// once.
            /// </summary>
            public Library(long isn, string name, string type, string folder)
            {
                Isn = isn;
                Folder = folder;
                Directory.CreateDirectory(folder);
                Sql("INSERT INTO LIB_LIBRARY (ISN_LIBRARY, NAME) VALUES (@p0, @p1)", isn, name);
                Sql("INSERT INTO LIB_PARAM (ISN_LIB_PARAM, ISN_LIBRARY, PARAM_NAME, PARAM_VALUE) VALUES (@p0, @p0, 'DIRECTORY', @p1), (@p2, @p0, 'TYPE', @p3)",
                    isn, folder, isn + 1, type);
                ResetCache();
            }

            public long Isn { get; }

            public string Folder { get; }

            /// <summary>
            /// The cache service comes from the static service provider; resetting drops cached
            /// library rows.
            /// </summary>
            private static void ResetCache() =>
                Briraria.Delo.Abstractions.DI.StaticServiceProvider
                    .GetService<Briraria.Delo.Platform.Storage.Services.Caching.LibLibraryCachingService>().Reset();

            /// <summary>
            /// Deletes the parameters before their library, then resets the cache so later facts do
            /// not see a removed library.
            /// </summary>
            public void Dispose()
            {
                Sql("DELETE FROM LIB_PARAM WHERE ISN_LIBRARY = @p0", Isn);
                Sql("DELETE FROM LIB_LIBRARY WHERE ISN_LIBRARY = @p0", Isn);
                ResetCache();
            }
        }

        [Fact]
        public void Contents_go_to_the_folder_of_the_current_library_or_through_links_of_the_configured_one()
        {
            using var ctx = _fixture.Open();
            long card = Card(9301);
            string root = TempPath("libs");
            // An FS library named GRStorage2 corresponds to storage group 2.
            using (var lib = new Library(9301, "GRStorage2", "FS", Path.Combine(root, "gr2")))
            {
                // With the library of group 2, new files are kept as files of its folder.
                long isn = SaveFile(card, "в папке.txt", "В файловой системе");
                // The file lands in group 2 and is stored in the folder under its ISN as the file
                // name.
                Assert.Equal(2, EntityHelper.Load<REF_FILE_Entity>(new REF_FILE_Ref(isn), LoadOptions.Reload).GR_STORAGE);
                Assert.Equal("В файловой системе", File.ReadAllText(Path.Combine(lib.Folder, isn.ToString())));
                Assert.Equal("В файловой системе", GetFile(isn, TempPath("gr2.txt")));
            }

            // Group 12 writes through a link into the library the settings name, whatever its name;
            // equal contents share one link and one stored copy.
            _fixture.Configuration["AppSettings:FilesCfg:Default:EdmsParm"] = "GRStorage12";
            _fixture.Configuration["AppSettings:FilesCfg:Default:Library:Name"] = "Том 12";
            _fixture.Configuration["Briraria:GrStorage"] = "12";
            using (var lib = new Library(9303, "Том 12", "FS", Path.Combine(root, "gr12")))
            {
                CardAccess(0);
                var hlp = Edit(ctx, RegisteredCard(ctx));
                // Both files get the same text, so they share one link and one stored copy.
                long a = NewFile(hlp, "а.txt").ISN_REF_FILE, b = NewFile(hlp, "б.txt").ISN_REF_FILE;
                foreach (var f in new[] { a, b })
                    Op("REF_FILE_SetDataContents").Invoke(ctx, Convert.ToBase64String(Encoding.UTF8.GetBytes("Общее содержимое")), f);
                ctx.Changes.Save();
                // The group setting is cleared right after the save, so the reads below do not
                // depend on it.
                _fixture.Configuration["Briraria:GrStorage"] = null;
                var fa = EntityHelper.Load<REF_FILE_Entity>(new REF_FILE_Ref(a), LoadOptions.Reload);
                var fb = EntityHelper.Load<REF_FILE_Entity>(new REF_FILE_Ref(b), LoadOptions.Reload);
                Assert.Equal(12, fa.GR_STORAGE);
                Assert.NotNull(fa.ISN_FILELINK);
                Assert.Equal(fa.ISN_FILELINK, fb.ISN_FILELINK);
                var link = EntityHelper.Load<LIB_FILELINK_Entity>(new LIB_FILELINK_Ref(fa.ISN_FILELINK.Value), LoadOptions.Reload);
                Assert.Equal(lib.Isn, link.ISN_LIBRARY);
                // The link keeps the extension without its dot.
                Assert.Equal("txt", link.FILE_EXTENSION);
                // The two files leave exactly one stored file in the library folder.
                Assert.Single(Directory.GetFiles(lib.Folder, "*", SearchOption.AllDirectories));
                Assert.Equal("Общее содержимое", GetFile(b, TempPath("gr12.txt")));
            }

            // A library of contents keeps each linked content under the link's key.
            _fixture.Configuration["AppSettings:FilesCfg:Default:EdmsParm"] = "grstorage11";
            _fixture.Configuration["Briraria:GrStorage"] = "11";
            // A new context is opened after the settings change, and disposed before the one above
            // continues.
            using (_fixture.Open())
            using (var lib = new Library(9305, "GRStorage11", "FILE_CONTENTS", Path.Combine(root, "gr11")))
            {
                // The file is saved by SAVE_FILE_WF first; LoadFile then replaces its contents
                // with the stream.
                long c = SaveFile(card, "в.txt", "Третье");
                using (var s = new MemoryStream(Encoding.UTF8.GetBytes("Содержимое библиотеки")))
                    RefFileHelper.LoadFile(new REF_FILE_Ref(c), s);
                var fc = EntityHelper.Load<REF_FILE_Entity>(new REF_FILE_Ref(c), LoadOptions.Reload);
                // A FILE_CONTENTS library keeps the body under the link's ISN as the file name.
                Assert.True(File.Exists(Path.Combine(lib.Folder, fc.ISN_FILELINK.ToString())));
                Assert.Equal("Содержимое библиотеки", GetFile(c, TempPath("gr11.txt")));
            }

            // New files go to the group the setting Briraria:GrStorage names.
            _fixture.Configuration["Briraria:GrStorage"] = "14";
            _fixture.Configuration["AppSettings:FilesCfg:Default:EdmsParm"] = "GRStorage14";
            using (_fixture.Open())
            using (var lib = new Library(9307, "GRStorage14", "FS", Path.Combine(root, "gr14b")))
                Assert.Equal(14, EntityHelper.Load<REF_FILE_Entity>(new REF_FILE_Ref(SaveFile(card, "г.txt", "Четвёртое")), LoadOptions.Reload).GR_STORAGE);
            // Cleared so later facts save to the default group.
            _fixture.Configuration["Briraria:GrStorage"] = null;
        }

        /// <summary>A document group with limits on the files of its projects (sizes in KB).</summary>
        private static string Group(long isn, int maxSizeKb, string extensions)
        {
            // DUE under the root: 9401 gives "0.9401.".
            string due = "0." + isn + ".";
            // The root row is inserted only if it is missing.
            Sql("INSERT INTO DOCGROUP_CL (DUE, ISN_NODE, IS_NODE, PARENT_DUE, CLASSIF_NAME, DELETED) VALUES ('0.', 0, 0, NULL, 'Группы', 0) ON CONFLICT DO NOTHING");
            Sql("INSERT INTO DOCGROUP_CL (DUE, ISN_NODE, IS_NODE, PARENT_DUE, CLASSIF_NAME, DELETED) VALUES (@p0, @p1, 1, '0.', 'Ограниченная', 0)", due, isn);
            // One limit row for the PRJ_RC category: MAX_SIZE in kilobytes, ONE_FILE 1 and a list
            // of masks joined by ';'.
            Sql("INSERT INTO DG_FILE_CONSTRAINT (DUE, CATEGORY, ISN_DOCGROUP, MAX_SIZE, ONE_FILE, EXTENSIONS) VALUES (@p0, 'PRJ_RC', @p1, @p2, 1, @p3)",
                due, isn, maxSizeKb, extensions);
            return due;
        }

        [Fact]
        public void Files_of_a_card_are_copied_to_a_project_within_the_limits_of_its_group()
        {
            using var ctx = _fixture.Open();
            CardAccess(0);
            long card = Card(9401);
            // Sizes: 23 bytes give 1 KB; 1500 letters 'б' are 3000 UTF-8 bytes and give 3 KB; "MZ"
            // is a .exe.
            SaveFile(card, "малый.txt", "Короткий текст");
            SaveFile(card, "большой.txt", new string('б', 1500));
            SaveFile(card, "программа.exe", "MZ");
            // The project's group allows 1 KB and only *.txt and *.pdf.
            string dg = Group(9401, 1, "*.txt;*.pdf");
            Sql("INSERT INTO PRJ_RC (ISN_PRJ, ISN_PRJ_BATCH, DUE_DOCGROUP, ANNOTAT, SECURLEVEL, CURRENT_FLAG, PRJ_STAGE, PRJ_VERSION, PRJ_DATE, PRJ_YEAR, FREE_NUM, ORDER_NUM) VALUES (9401, 9401, @p0, 'проект', 1, 1, 1, 1, now(), 2026, 'П-9401', 1)", dg);
            // The executor of the project may work with its files, and the administrator executes for him.
            Sql("INSERT INTO DEPARTMENT (DUE, ISN_NODE, IS_NODE, PARENT_DUE, CLASSIF_NAME, DELETED, DEPARTMENT_DUE) VALUES ('0.9401.', 9401, 1, '0.', 'Исполнитель', 0, '0.')");
            Sql("INSERT INTO PRJ_EXEC (ISN_PRJ_EXEC, ISN_PRJ, DUE_PERSON, CAN_WORK_WITH_FILES) VALUES (9401, 9401, '0.9401.', 1)");
            // The administrator gets function 32 over the executor's DUE, and user 0 is registered
            // as changed so these rights are in force.
            Sql("INSERT INTO USERDEP (ISN_LCLASSIF, DUE, FUNC_NUM, DEEP, ALLOWED) VALUES (0, '0.9401.', 32, 1, 1)");
            EntityHelper.RegisterChanged(new USER_CL_Ref(0));

            ctx.Changes = new Changes();
            var prj = EntityHelper.LoadForEdit<PRJ_RC_Entity>(new PRJ_RC_Ref(9401));
            ctx.Changes.Put(prj);
            // Copies the files of the card given as the linked document (kind 1) into the
            // project's file list inside the change set.
            CopyFiles.CopyToPrjRc(ctx, new PRJ_RC_Helper(ctx, prj), new PRJ_RC_Builder.RegParams { isn_linkDoc = card, linkingdoc_kind = 1 });

            // The 3 KB file is over the 1 KB limit, the .exe is not an allowed format.
            var copied = Assert.Single(prj.REF_FILE_List);
            Assert.Equal("малый.txt", copied.DESCRIPTION);
            ctx.Changes.Save();
            // After the save, the copied file's contents are written explicitly before they are
            // read back.
            RefFileHelper.WriteContents(copied);
            Assert.Equal("Короткий текст", GetFile(copied.ISN_REF_FILE, TempPath("prj.txt")));
        }

        [Fact]
        public void A_file_the_group_forbids_is_refused_with_the_helpers_message()
        {
            using var ctx = _fixture.Open();
            // 2048 KB is the 2 MB in the expected message; only *.txt is allowed.
            string dg = Group(9501, 2048, "*.txt");
            var cons = new DGFileConstraintHelper { Category = "PRJ_RC", DueDocGroup = dg, SourceList = new List<FileItem>() };
            // AppendItem reports whether a file passes: 1 MB of text fits, while .xls fails the
            // mask.
            Assert.True(cons.AppendItem(new FileItem { Isn = 1, Name = "план.txt", Size = 1024 * 1024 }));
            Assert.False(cons.AppendItem(new FileItem { Isn = 2, Name = "смета.xls", Size = 10 }));
            // One file at a time: each is checked alone against 2 MB.
            cons.SourceList.Add(new FileItem { Isn = 3, Name = "скан.txt", Size = 3 * 1024 * 1024, isNew = true });
            cons.SourceList.Add(new FileItem { Isn = 4, Name = "смета.xls", Size = 10, isNew = true });

            // Returns the message and, through out, the refused files in list order.
            string msg = cons.GetMsgSkipFiles(out var skipped);

            Assert.Equal(new long[] { 3, 4 }, skipped.Select(f => f.Isn));
            Assert.Contains("Файл 'скан.txt' не был добавлен, поскольку его размер превышает допустимый для данной РКПД (2 МБ).", msg);
            // This message names the file without its extension and lists the allowed masks.
            Assert.Contains("Файл 'смета' не был добавлен, поскольку для данной РКПД запрещено добавление файлов с расширением .xls. Допустимыми являются файлы следующих форматов: *.txt", msg);
        }

        [Fact]
        public void A_group_saved_under_the_root_without_limits_of_its_own_passes_files_by_the_system_ones()
        {
            using var ctx = _fixture.Open();
            var changes = new Changes();
            var group = EntityUpdateHelper.CreateEmpty<DOCGROUP_CL_Entity>();
            (group.DUE, group.IS_NODE, group.CLASSIF_NAME) = (ClassifTree.CreateDue(changes.CreateTempISN(), "0."), 1, "Без ограничений");
            // Fields the group row needs are set through SetVal by column name.
            foreach (var (name, value) in new (string, object)[] { ("RC_TYPE", 1), ("SHABLON", "{2}"), ("DOCGROUP_INDEX", "Б") })
                group.SetVal(name, value);
            changes.Put(group);
            changes.Save();
            var cons = new DGFileConstraintHelper
            {
                Category = DGFileConstraintHelper.GetCategory(1),
                SourceList = new List<FileItem> { new FileItem { Isn = 1, Name = "письмо.pdf", Size = 4096, isNew = true }, new FileItem { Isn = 2, Name = "скан.tif", Size = 8192, isNew = true } },
                DueDocGroup = group.DUE,
            };
            // A PDF of 4096 and a TIF of 8192 both pass, by the system limits alone.
            Assert.Empty(cons.GetSkipFiles());
        }

        [Fact]
        public void Files_pass_when_neither_the_group_nor_the_system_has_limits_for_the_category()
        {
            using var ctx = _fixture.Open();
            // The group has limits only for PRJ_RC.
            string dg = Group(9701, 1, "*.txt");
            // Removes the system REPLY limit at the root, so nothing limits the category.
            Sql("DELETE FROM DG_FILE_CONSTRAINT WHERE DUE = '0.' AND CATEGORY = 'REPLY'");
            var cons = new DGFileConstraintHelper { Category = "REPLY", DueDocGroup = dg, SourceList = new List<FileItem>() };
            Assert.True(cons.AppendItem(new FileItem { Isn = 1, Name = "скан.tif", Size = 8192 }));
            // Puts the root REPLY row back for the facts that follow.
            Sql("INSERT INTO DG_FILE_CONSTRAINT (DUE, CATEGORY, ISN_DOCGROUP, ONE_FILE) VALUES ('0.', 'REPLY', 0, 0)");
        }

        [Fact]
        public void REF_FILE_CanView_gives_the_files_a_user_may_read()
        {
            long card, isn;
            using (var ctx = _fixture.Open())
            {
                CardAccess(0);
                card = Card(9601);
                isn = SaveFile(card, "видимый.txt", "Текст");
                // User 9601 gets 52 zeros for both rights strings; it is inserted in the first
                // context and used from another.
                Sql("INSERT INTO USER_CL (ISN_LCLASSIF, CLASSIF_NAME, PROTECTED, DELETED, USERTYPE, DELO_RIGHTS, TECH_RIGHTS) VALUES (9601, 'Без прав', 0, 0, 0, @p0, @p0)", new string('0', 52));
            }
            // The operation takes the ISNs as a JSON array.
            string isns = "[" + isn + "]";
            // As user 0, who has file rights, the file is returned.
            using (var ctx = _fixture.Open(0))
            {
                var files = (REF_FILE_Entity[])Op("REF_FILE_CanView").Invoke(ctx, isns);
                Assert.Equal(isn, Assert.Single(files).ISN_REF_FILE);
            }
            // As user 9601 with no rights, nothing is returned.
            using (var ctx = _fixture.Open(9601))
                Assert.Empty((REF_FILE_Entity[])Op("REF_FILE_CanView").Invoke(ctx, isns));
        }

        [Fact]
        public void Files_uploaded_to_the_gateway_are_described_and_their_contents_taken_from_it()
        {
            using var ctx = _fixture.Open();
            // The gateway folder comes from the Briraria:FdulzFolder setting.
            string gate = _fixture.Configuration["Briraria:FdulzFolder"];
            Directory.CreateDirectory(gate);
            // 700 letters 'ш' are 1400 UTF-8 bytes, which the description gives as FILESIZE 2.
            File.WriteAllText(Path.Combine(gate, "g1.txt"), new string('ш', 700));
            var upload = new MetadataRegistrator().GetServiceOperations().Single(o => o.Name == "UploadFromFdulz");

            // The first argument is a quoted JSON list of gateway ids with percent-encoded names;
            // the answer is JSON of the files described, with the name decoded into DESCRIPTION.
            string json = (string)upload.Invoke(ctx, "\"[{\"id\":\"g1.txt\",\"name\":\"%D0%BE%D1%82%D1%87%D1%91%D1%82.txt\"}]\"", "[]", "1");

            var described = Briraria.Delo.Utils.JsonConverter.Deserialize<Dictionary<string, object>[]>(json).Single();
            Assert.Equal("отчёт.txt", described["DESCRIPTION"].ToString());
            Assert.Equal("2", described["FILESIZE"].ToString());
            // The client then gives the gateway id as the content of a file of its card.
            var hlp = Edit(ctx, RegisteredCard(ctx));
            var rf = NewFile(hlp, "отчёт.txt");
            // The gateway id is the content; the body is taken from the gateway file named by it.
            Op("REF_FILE_SetFdulzContents").Invoke(ctx, "g1.txt", rf.ISN_REF_FILE);
            ctx.Changes.Save();
            RefFileHelper.WriteContents(rf);
            Assert.Equal(new string('ш', 700), GetFile(rf.ISN_REF_FILE, TempPath("g1.txt")));
            // MODE without the files bit describes nothing.
            Assert.Equal("[]", (string)upload.Invoke(ctx, "[{\"id\":\"g1.txt\",\"name\":\"a.txt\"}]", "[]", "2"));
        }

        [Fact]
        public void A_template_takes_its_content_from_a_temporary_file_or_the_gateway()
        {
            using var ctx = _fixture.Open();
            // Here arguments are typed values rather than the strings SaveFile passes; kind 701
            // and ISN 9801 make it a temporary-card file.
            var args = new Dictionary<string, object>
            {
                ["action"] = 1, ["aISN_RC"] = 9801L, ["aKind_Doc"] = 701, ["aDescription"] = "шаблон.txt",
                ["aSecur"] = 1, ["aLockFlag"] = 0, ["aFilename"] = TempFile("шаблон.txt", "Текст шаблона"),
            };
            ctx.Head.Execute("SAVE_FILE_WF", args);
            long temp = Convert.ToInt64(args["aISN_REF_FILE"]);

            ctx.Changes = new Changes();
            var tpl = EntityUpdateHelper.CreateEmpty<DOC_TEMPLATES_Entity>();
            // A temp ISN from the change set; the same value is used afterwards to load the saved
            // template.
            tpl.ISN_TEMPLATE = ctx.Changes.CreateTempISN();
            tpl.KIND_TEMPLATE = 0;
            tpl.FC_IS_NOT_EMPTY = 0;
            tpl.DELETED = 0;
            ctx.Changes.Put(tpl);
            // The content comes from the temporary file's ISN; after the save FC_IS_NOT_EMPTY
            // changes from 0 to 1.
            Op("DOC_TEMPLATES_SetContent").Invoke(ctx, temp, tpl.ISN_TEMPLATE);
            ctx.Changes.Save();
            var saved = EntityHelper.Load<DOC_TEMPLATES_Entity>(new DOC_TEMPLATES_Ref(tpl.ISN_TEMPLATE), LoadOptions.Reload);
            Assert.Equal("Текст шаблона", Encoding.UTF8.GetString(new DOC_TEMPLATES_Helper(ctx) { Entity = saved }.GetContent()));
            Assert.Equal(1, saved.FC_IS_NOT_EMPTY);

            string gate = _fixture.Configuration["Briraria:FdulzFolder"];
            Directory.CreateDirectory(gate);
            File.WriteAllText(Path.Combine(gate, "t2.txt"), "С шлюза");
            ctx.Changes = new Changes();
            saved = EntityHelper.LoadForEdit<DOC_TEMPLATES_Entity>(new DOC_TEMPLATES_Ref(tpl.ISN_TEMPLATE));
            ctx.Changes.Put(saved);
            // The second content replaces the first, taken from gateway file t2.txt.
            Op("DOC_TEMPLATES_SetFdulzContent").Invoke(ctx, "t2.txt", tpl.ISN_TEMPLATE);
            ctx.Changes.Save();
            Assert.Equal("С шлюза", Encoding.UTF8.GetString(new DOC_TEMPLATES_Helper(ctx) { Entity = saved }.GetContent()));
            // Only a temporary file can be a template's content.
            ctx.Changes = new Changes();
            ctx.Changes.Put(saved);
            // A file saved on an ordinary card (9802) is refused as a template's content.
            var e = Assert.ThrowsAny<Exception>(() => Op("DOC_TEMPLATES_SetContent").Invoke(ctx, SaveFile(Card(9802), "a.txt", "x"), tpl.ISN_TEMPLATE));
            Assert.Contains("Приложен файл не из TEMP_RC", e.Message);
        }

        [Fact]
        public void Files_of_a_temporary_card_are_given_by_category_and_a_signature_needs_one_of_them()
        {
            using var ctx = _fixture.Open();
            ctx.Changes = new Changes();
            var hlp = new TEMP_RC_Helper(ctx);
            // Create starts a new temporary card in the context's change set.
            hlp.Create();
            var report = hlp.Append_REF_FILE("отчёт.txt", "A");
            hlp.Append_REF_FILE("смета.txt", "B");
            // The second argument of Append_REF_FILE is a category: filtering by "A" gives only
            // the first file, and no filter gives both.
            Assert.Equal(new[] { report }, hlp.GetFiles(false, "A"));
            Assert.Equal(2, hlp.GetFiles(false).Count());
            // A signature or an access row for an unknown file (ISN -1) is refused with the same
            // message.
            Assert.Contains("Не найдена запись о прикрепленном файле", Assert.ThrowsAny<AppException>(() => hlp.Append_REF_FILE_EDS(new REF_FILE_Ref(-1))).Message);
            Assert.Contains("Не найдена запись о прикрепленном файле", Assert.ThrowsAny<AppException>(() => hlp.Append_REF_FILE_ACCESS(new REF_FILE_Ref(-1), new DEPARTMENT_Ref("0."))).Message);
            // Clears the change set so the context is left without the temporary card.
            ctx.Changes = null;
        }

        [Fact]
        public void A_temporary_card_file_keeps_its_lock_when_another_user_edits_its_description()
        {
            long other;
            using (var admin = _fixture.Open())
            {
                // A second user who is not the file's lock owner.
                other = UserOperationsHelper.CreateUserCl(admin, "file_editor", null, null, 0, null, null, 3);
                // The file is locked by user 0 with a lock date set.
                Sql("INSERT INTO TEMP_RC (ISN_TEMP_RC, ISL_SID) VALUES (9811, 1);" +
                    "INSERT INTO REF_FILE (ISN_REF_FILE, ISN_REF_DOC, KIND_DOC, NAME, DESCRIPTION, SECURLEVEL, LOCK_FLAG, ISN_USER_LOCK, LOCK_DATE, DONTDEL_FLAG) " +
                    "VALUES (9812, 9811, 701, 'a.txt', 'a.txt', 1, 1, 0, '2020-01-02', 0)");
            }
            // The other user edits the description and saves the temporary card.
            using var ctx = _fixture.Open(other);
            var temp = EntityHelper.LoadForEdit<TEMP_RC_Entity>(new TEMP_RC_Ref(9811));
            Assert.Single(temp.REF_FILE_List).DESCRIPTION = "описание";
            var changes = new Changes();
            changes.Put(temp);
            changes.Save();
            // The lock owner and lock date read back unchanged.
            Assert.Equal("0 2020-01-02", NamedSql.Scalar<string>("SELECT ISN_USER_LOCK || ' ' || to_char(LOCK_DATE, 'YYYY-MM-DD') FROM REF_FILE WHERE ISN_REF_FILE = 9812"));
        }

        [Fact]
        public void Signatures_are_kept_in_the_database_copied_and_read_by_GET_FILE_EDS_WF()
        {
            using var ctx = _fixture.Open();
            CardAccess(0);
            long card = RegisteredCard(ctx);
            long isn = SaveFile(card, "подписан.txt", "Подписанный текст", (int)KIND_DOC.OUT);
            // A throwaway RSA key and a self-signed certificate valid from a day ago to a day
            // ahead.
            using var key = RSA.Create(2048);
            using var cert = new CertificateRequest("CN=Подписант", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
                .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
            // The content is attached, not detached (false), and the encoded CMS bytes are what
            // gets stored.
            var cms = new SignedCms(new ContentInfo(Encoding.UTF8.GetBytes("Подписанный текст")), false);
            cms.ComputeSignature(new CmsSigner(cert));
            byte[] sig = cms.Encode();

            var hlp = Edit(ctx, card);
            // Two signature rows on the same file; only the first gets a body directly.
            var first = hlp.Append_REF_FILE_EDS(new REF_FILE_Ref(isn));
            var second = hlp.Append_REF_FILE_EDS(new REF_FILE_Ref(isn));
            // Simple signatures ("#SES"), which whoever may read the file adds: the licence of
            // signatures is refused here.
            first.ID_CERTIFICATE = second.ID_CERTIFICATE = "#SES";
            // The body goes in as base64 for the first signature.
            Op("REF_FILE_EDS_SetDataContents").Invoke(ctx, Convert.ToBase64String(sig), first.ISN_REF_FILE_EDS);
            // The card's save rule writes the signature's body after its rows are saved.
            ctx.Changes.Save();
            // A signature's body copied into another one of the change set.
            ctx.Changes = new Changes();
            var doc = EntityHelper.LoadForEdit<DOC_RC_Entity>(new DOC_RC_Ref(card));
            ctx.Changes.Put(doc);
            // The target is taken from the reloaded card, so it is the instance in the new change
            // set.
            var target = doc.REF_FILE_List.Single().REF_FILE_EDS_List.Single(e => e.ISN_REF_FILE_EDS == second.ISN_REF_FILE_EDS);
            Op("REF_FILE_EDS_SetContents").Invoke(ctx, first.ISN_REF_FILE_EDS, second.ISN_REF_FILE_EDS);
            // The copy's body is written directly, without a save of the card.
            RefFileHelper.WriteContents(target);

            string path = TempPath("sig.p7s");
            // Writes the second signature's body to the path; it equals the CMS bytes signed
            // above.
            ctx.Head.Execute("GET_FILE_EDS_WF", second.ISN_REF_FILE_EDS.ToString(), path);
            Assert.Equal(sig, File.ReadAllBytes(path));
            // The certificate is read from the stored body, and its subject matches the signer's.
            Assert.Equal(cert.Subject, CertInfoHelper.LoadCertInfo(target).Subject);
            // An unknown ISN is passed as a number here and refused with a message naming it.
            var e = Assert.ThrowsAny<Exception>(() => ctx.Head.Execute("GET_FILE_EDS_WF", 999999, TempPath("none.p7s")));
            Assert.Contains("В БД отсутствует ЭЦП для заданного идентификатора: 999999", e.Message);
        }

        [Fact]
        public void An_expired_certificate_read_from_a_stored_signature_is_not_given_when_validity_is_asked()
        {
            using var ctx = _fixture.Open();
            CardAccess(0);
            long card = RegisteredCard(ctx);
            long isn = SaveFile(card, "просрочен.txt", "Текст", (int)KIND_DOC.OUT);
            using var key = RSA.Create(2048);
            using var cert = new CertificateRequest("CN=Просроченный", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
                .CreateSelfSigned(DateTimeOffset.Now.AddDays(-30), DateTimeOffset.Now.AddDays(-1));
            var cms = new SignedCms(new ContentInfo(Encoding.UTF8.GetBytes("Текст")), false);
            cms.ComputeSignature(new CmsSigner(cert));
            var eds = Edit(ctx, card).Append_REF_FILE_EDS(new REF_FILE_Ref(isn));
            eds.ID_CERTIFICATE = "#SES";
            Op("REF_FILE_EDS_SetDataContents").Invoke(ctx, Convert.ToBase64String(cms.Encode()), eds.ISN_REF_FILE_EDS);
            ctx.Changes.Save();
            // Read from the stored body, the certificate is still given.
            Assert.Equal(cert.Subject, CertInfoHelper.LoadCertInfo(eds).Subject);

            string folder = TempPath("certs");
            Directory.CreateDirectory(folder);
            // The certificate is placed in the folder set by Briraria:CertFolder.
            File.WriteAllBytes(Path.Combine(folder, "expired.cer"), cert.Export(X509ContentType.Cert));
            _fixture.Configuration["Briraria:CertFolder"] = folder;
            // Asked by thumbprint with validity required, the expired certificate gives null.
            Assert.Null(CertInfoHelper.GetCertInfo(cert.Thumbprint, true));
        }

        [Fact]
        public void A_file_storage_library_writes_under_a_new_name_and_links_it_with_the_extension()
        {
            using var ctx = _fixture.Open();
            long isn = SaveFile(Card(9951), "договор.pdf", "PDF");
            string root = TempPath("fist");
            Directory.CreateDirectory(root);
            // A library row built in memory, with only its ROOT folder as a parameter.
            var row = new Briraria.Delo.Platform.Storage.Services.Caching.Model.LibLibraryRow { IsnLibrary = 9951, Name = "FiSt" };
            row.Params.Add(new Briraria.Delo.Platform.Storage.Services.Caching.Model.LibParamRow { ParamName = "ROOT", ParamValue = root });
            // The storage type is internal; Activator with true also uses a non-public
            // constructor.
            var lib = (ContentStorage.ILib)Activator.CreateInstance(
                typeof(FileService).Assembly.GetType("Briraria.Delo96.Api.ContentStorage.LibFiSt"), true);
            lib.Library = row;

            // Writes the body for file isn and returns the link it created.
            var link = lib.WriteStream(isn, new MemoryStream(Encoding.UTF8.GetBytes("Тело договора")));

            // The extension comes from the file's name "договор.pdf"; the name is kept in ID with
            // that extension and PATH is null.
            Assert.Equal("pdf", link.FILE_EXTENSION);
            Assert.Null(link.PATH);
            Assert.EndsWith(".pdf", link.ID);
            // The link is saved in the database under the library's ISN.
            Assert.Equal(9951, EntityHelper.Load<LIB_FILELINK_Entity>(new LIB_FILELINK_Ref(link.ISN_FILELINK), LoadOptions.Reload).ISN_LIBRARY);
            // Reads back through the same PATH and ID the link holds.
            using var reader = new StreamReader(lib.GetStream(link.PATH, link.ID));
            Assert.Equal("Тело договора", reader.ReadToEnd());
        }
    }
}
