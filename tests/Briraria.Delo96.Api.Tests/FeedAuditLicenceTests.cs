/*
 * Integration tests that open a work context on the shared "db" fixture, change data either
 * through change sets or by raw SQL on ctx.Head, and then check what the code wrote or reported.
 * The checks cover the event feed table, the shared entity cache, the protocol table, the audit
 * journal assigned to the context, the licence state, the directory lookup and the parent
 * resolvers. SaveCitizen commits a fresh citizen for the tests to work on. WaitFor polls for work
 * the background feed reader does. Query1 turns the first row of a query into an object array, so
 * a whole row is compared in one assertion. The xunit collection attribute keeps these tests from
 * running in parallel with others of that collection, which matters because several of them set
 * process-wide state: configuration, Facade.Specific and registered builders.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Briraria.Delo.Abstractions.ExtProt;
using Briraria.Delo.App;
using Briraria.Delo.Common;
using Briraria.Delo.ExtProt;
using Briraria.Delo.Platform.Storage.Model;
using Briraria.Delo.Wapi;
using ExtProtOperation = Briraria.Delo.Abstractions.ExtProt.ExtProtOperation;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo96.Api.Entities.Helpers;
using Briraria.Delo96.Api.License;
using Briraria.Delo96.Api.ServiceOperations;
using Xunit;

namespace Briraria.Delo96.Api.Tests
{
    /// <summary>The event feed and the entity cache, the protocols, the licence, the directory
    /// search and the parent resolvers.</summary>
    [Collection("db")]
    public class FeedAuditLicenceTests
    {
        private readonly DeloFixture _fixture;

        /// <summary>
        /// xunit injects the collection's single fixture instance, so every test of the class works
        /// against the same database.
        /// </summary>
        public FeedAuditLicenceTests(DeloFixture fixture) { _fixture = fixture; }

        /// <summary>
        /// Builds an empty citizen with a temporary key from its own change set, marks it new and
        /// saves it at once. Callers use the returned object's ISN_CITIZEN afterwards as the key of
        /// the stored row, both in SQL and in refs.
        /// </summary>
        private static CITIZEN_Entity SaveCitizen(string surname)
        {
            var changes = new Changes();
            var cit = EntityUpdateHelper.CreateEmpty<CITIZEN_Entity>();
            cit.ISN_CITIZEN = changes.CreateTempISN();
            cit.CITIZEN_SURNAME = surname;
            cit.NEW = 1;
            changes.Put(cit);
            changes.Save();
            return cit;
        }

        /// <summary>
        /// Polls every 100 ms until the condition holds and returns false once more than the given
        /// seconds have passed, so a stalled background reader fails an assertion instead of
        /// hanging the test. The condition is checked before the clock, so a condition already true
        /// returns at once without sleeping. With 20 seconds the condition is tried about 200
        /// times.
        /// </summary>
        private static bool WaitFor(Func<bool> done, int seconds)
        {
            var sw = Stopwatch.StartNew();
            while (!done())
            {
                if (sw.Elapsed.TotalSeconds > seconds)
                    return false;
                Thread.Sleep(100);
            }
            return true;
        }

        [Fact]
        public void Saved_citizen_change_reaches_the_feed_and_the_reader_drops_its_cache_entry()
        {
            using var ctx = _fixture.Open();
            var cit = SaveCitizen("Лентин");
            var citRef = new CITIZEN_Ref(cit.ISN_CITIZEN);

            // The save itself went into the feed as the creation of a citizen (kind 109).
            var created = ctx.Head.Query1("SELECT KIND_EVENT, KIND_OBJECT FROM EVNT_FEED WHERE OBJECT_ID = @id ORDER BY ISL_EVENT",
                ("id", "ISN#" + cit.ISN_CITIZEN));
            // Query1 keeps only the first row, and ORDER BY ISL_EVENT makes that row the earliest
            // feed event of the object: the creation written by SaveCitizen.
            Assert.Equal(new object[] { 1, 109 }, created);

            // The host starts the application with the event-feed reader on.
            _fixture.Configuration["Briraria:EvntFeedReaderRun"] = "true";
            // The configuration key is set before Facade.Specific is assigned. The next line
            // expects the main reader to already have the entity-cache filter registered, and that
            // filter is the part that drops cache entries later in this test.
            Facade.Specific = new Briraria.Delo96.Example.ExampleFacade();
            Assert.Contains("EntityCache_EvtFeedFilter", EvtFeedReader.MainReader.GetFiltersTraceKeys());
            // The reader has fixed its starting point once it reads batches.
            Assert.True(WaitFor(() => Pulse.State().Any(s => s.Item1 == "ReadEvntBatch" && s.Item2.ToString().StartsWith("ISL_EVNT>=")), 20));

            // This Load is what places the citizen into WorkCache.Shared, which the next line
            // checks. It is the entry that the feed must later remove.
            Assert.NotNull(EntityHelper.Load<CITIZEN_Entity>(citRef));
            Assert.NotNull(WorkCache.Shared[citRef]);

            // Another node changes the citizen: only the feed tells this one.
            ctx.Head.NonQuery("UPDATE CITIZEN SET CITIZEN_SURNAME = 'Лентин-2' WHERE ISN_CITIZEN = @id",
                new Dictionary<string, object> { ["id"] = cit.ISN_CITIZEN });
            // The update went through raw SQL and not through a change set, so only the feed
            // reader can remove the cache entry; the test gives it 20 seconds.
            Assert.True(WaitFor(() => WorkCache.Shared[citRef] == null, 20));
            // With the entry gone, Load reads the row again and sees the surname written by the
            // SQL update.
            Assert.Equal("Лентин-2", EntityHelper.Load<CITIZEN_Entity>(citRef).CITIZEN_SURNAME);
            Assert.Contains(Pulse.History(), h => h.Item1 == "EntityCache.Remove" && citRef.Equals(h.Item2));
        }

        [Fact]
        public void Entity_cache_keeps_a_copy_until_a_change_or_a_clear()
        {
            using var ctx = _fixture.Open();
            var cit = SaveCitizen("Кешев");
            var citRef = new CITIZEN_Ref(cit.ISN_CITIZEN);

            // LoadForEdit leaves the shared cache empty for this ref, so an edit copy is never
            // what later Load calls return.
            EntityHelper.LoadForEdit<CITIZEN_Entity>(citRef);
            Assert.Null(WorkCache.Shared[citRef]);
            var loaded = EntityHelper.Load<CITIZEN_Entity>(citRef);
            loaded.CITIZEN_SURNAME = "изменён без сохранения";
            // Changing the object returned by Load without saving does not reach the next Load,
            // which still returns the stored surname.
            Assert.Equal("Кешев", EntityHelper.Load<CITIZEN_Entity>(citRef).CITIZEN_SURNAME);

            var changes = new Changes();
            var edit = EntityHelper.LoadForEdit<CITIZEN_Entity>(citRef);
            edit.CITIZEN_SURNAME = "Кешев-2";
            changes.Put(edit);
            changes.Save();
            // A committed save through Changes drops the cache entry by itself, without waiting
            // for the feed reader. The next Load therefore sees the new surname.
            Assert.Null(WorkCache.Shared[citRef]);
            Assert.Equal("Кешев-2", EntityHelper.Load<CITIZEN_Entity>(citRef).CITIZEN_SURNAME);

            // The "clear cache" operation asks for it by the key "$ALL".
            ctx.Cache.Insert("$ALL", null, TimeSpan.FromMinutes(1));
            // Inserting the "$ALL" key into the context cache clears the whole entity cache,
            // including this citizen's entry.
            Assert.Null(WorkCache.Shared[citRef]);
        }

        [Fact]
        public void Queue_items_and_custom_storage_locks_go_to_the_database()
        {
            using var ctx = _fixture.Open();
            // Writes one feed row for the object id "ISN#777" with the change kind. The query
            // below expects KIND_EVENT 2, the citizen's object kind 109 and the flags passed in.
            EVNT_QUEUE_ITEM_Helper.SaveSingle<CITIZEN_Entity>("ISN#777", "F1", EVNT_QUEUE_KIND.Change);
            Assert.Equal(new object[] { 2, 109, "F1" },
                ctx.Head.Query1("SELECT KIND_EVENT, KIND_OBJECT, FLAGS FROM EVNT_FEED WHERE OBJECT_ID = 'ISN#777'"));
            // The same call for a card entity throws, and the message names DueDocgroup; this call
            // gives no document group.
            var e = Assert.ThrowsAny<Exception>(() => EVNT_QUEUE_ITEM_Helper.SaveSingle<DOC_RC_Entity>("ISN#1", null, EVNT_QUEUE_KIND.Change));
            Assert.Contains("DueDocgroup", e.Message);

            // The first call finds no lock and takes it (true). A second call with the same
            // arguments finds it taken (false).
            Assert.True(CustomStorageSyncHelper.IsNotLocked("job", 104, "0.1.", 10));
            Assert.False(CustomStorageSyncHelper.IsNotLocked("job", 104, "0.1.", 10));
            // The lock taken above is stored as exactly one custom storage row for owner 104 and
            // "0.1.".
            Assert.Single(CUSTOM_STORAGE_Helper.FindByOwner(104, "0.1."));
        }

        [Fact]
        public void Custom_storage_saved_as_an_entity_changes_and_deletes_only_the_value_edited()
        {
            using var ctx = _fixture.Open();
            // Stores three values under the key "list". Loaded as an entity, they come back as
            // CUSTOM_STORAGE_List in the same order.
            CUSTOM_STORAGE_Helper.Save("list", new[] { "a", "b", "c" }, 104, "0.1.");
            var edit = EntityHelper.LoadForEdit<CUSTOM_STORAGE_ID_Entity>(new CUSTOM_STORAGE_ID_Ref("list"));
            // Index 1 is changed and index 2 is marked deleted, so [a, b, c] is saved as [a, b2].
            // Row a is left as it was.
            edit.CUSTOM_STORAGE_List[1].VALUE = "b2";
            edit.CUSTOM_STORAGE_List[2]._State = EntityStateEnum.Deleted;
            var changes = new Changes();
            changes.Put(edit);
            changes.Save();
            Assert.Equal(new[] { "a", "b2" }, CUSTOM_STORAGE_Helper.Load("list"));
        }

        [Fact]
        public void Directory_user_is_found_in_both_name_forms_and_no_other()
        {
            // The directory is the one the example's settings name (stubs/directory.ldif).
            const string path = "LDAP://CN=Jane Doe,CN=Users,DC=corp,DC=example";
            // The same directory entry is expected for the user principal name, the DOMAIN\name
            // form and the bare account name.
            Assert.Equal(path, DirectoryUserFinder.Find("jdoe@corp.example"));
            Assert.Equal(path, DirectoryUserFinder.Find("CORP\\jdoe"));
            Assert.Equal(path, DirectoryUserFinder.Find("jdoe"));
            // An unknown account gives null, not an exception.
            Assert.Null(DirectoryUserFinder.Find("nobody@corp.example"));
            // A wildcard in the name is escaped, not matched.
            Assert.Null(DirectoryUserFinder.Find("j*@corp.example"));
        }

        [Fact]
        public void Directory_user_of_an_unknown_domain_is_not_found_in_the_default_one()
        {
            // A domain prefix that the directory does not know gives null; the account is not
            // looked up again in the default domain.
            Assert.Null(DirectoryUserFinder.Find("OTHER\\jdoe"));
        }

        [Fact]
        public void Licence_refused_every_subsystem_is_unavailable_with_the_error_text()
        {
            using var ctx = _fixture.Open();
            // System parameters are loaded from the row with key -99. Its LicenseError must match
            // the text that LicenseHelper holds.
            var parms = EntityHelper.Load<SYS_PARMS_Entity>(new SYS_PARMS_Ref(-99));
            Assert.False(string.IsNullOrEmpty(parms.LicenseError));
            Assert.Equal(LicenseHelper.LicenseError, parms.LicenseError);
            // Every value of the DeloSubSystem enum is checked, so a subsystem added to the enum
            // is covered without changing the test.
            foreach (DeloSubSystem sub in Enum.GetValues(typeof(DeloSubSystem)))
            {
                Assert.False(parms.IsSystemAvailable(sub));
                Assert.Equal(0, parms.LicenseUsers(sub));
            }
            Assert.False(parms.IsSystemAvailable("Sev"));
            Assert.False(parms.LicensedSev || parms.LicensedMobileCabinet || parms.LicensedMobileChief);
            Assert.Empty(parms.Licensed());
            Assert.Empty(Statistic.GetSystems());
            // Refusing the licence empties the licensed system list, but the statistics still
            // count the existing users: at least one in the second element of Calculate and at
            // least one user not blocked.
            Assert.True(Statistic.Calculate()[1] >= 1);
            Assert.True(Statistic.GetUserCount().NotBlocked >= 1);
            // Open allows read-only connections by the Enterprise licence, which is refused.
            Facade.Open(string.Empty);
            // After Open, read-only connections stay off, because they depend on the refused
            // licence.
            Assert.False(Facade.Specific.UseRO);
        }

        [Fact]
        public void Citizen_tag_change_writes_a_protocol_record()
        {
            using var ctx = _fixture.Open();
            var cit = SaveCitizen("Тегов");
            var changes = new Changes();
            var edit = EntityHelper.LoadForEdit<CITIZEN_Entity>(new CITIZEN_Ref(cit.ISN_CITIZEN));
            // Adds a classifier tag row to the stored citizen. The row gets a temporary key from
            // the same change set that saves the citizen.
            var tag = EntityUpdateHelper.AppendChild<CLASSIF_ITEM_TAG_Entity>(edit);
            tag.ISN_CLASSIF_ITEM_TAG = changes.CreateTempISN();
            tag.ISN_CLASSIF_TAG = 5;
            changes.Put(edit);
            changes.Save();

            // Saving the tag writes a PROT row keyed by the citizen. The row has table "C",
            // operation "U", sub-operation "I", the description "TAG" and user 0.
            Assert.Equal(new object[] { "C", "U", "I", "TAG", 0L },
                ctx.Head.Query1("SELECT TABLE_ID, OPER_ID, SUBOPER_ID, OPER_DESCRIBE, USER_ISN FROM PROT WHERE REF_ISN = @id",
                    ("id", cit.ISN_CITIZEN)));
        }

        [Fact]
        public void Committed_save_of_a_citizen_writes_its_audit_record_and_a_refused_one_none()
        {
            using var ctx = _fixture.Open();
            var journal = new ExtProtJournalStandIn();
            // The journal is assigned to the context before the save so that it receives the audit
            // records written during the save.
            ctx.ExtProt = journal;
            var cit = SaveCitizen("Протоколов");
            var rec = Assert.Single(journal.Records);
            // The create is recorded once, with kind 109, the citizen's key and success set.
            Assert.Equal((ExtProtOperation.Create, 109, (long?)cit.ISN_CITIZEN, true), (rec.Info.Oper, rec.Info.kind, rec.Info.isn, rec.Success));

            var changes = new Changes();
            var edit = EntityHelper.LoadForEdit<CITIZEN_Entity>(new CITIZEN_Ref(cit.ISN_CITIZEN));
            EntityUpdateHelper.AppendChild<AR_CITIZEN_VALUE_Entity>(edit);
            EntityUpdateHelper.AppendChild<AR_CITIZEN_VALUE_Entity>(edit);
            changes.Put(edit);
            // This save is refused with an AppException. The journal still holds only the creation
            // record, so a refused save adds no audit record.
            Assert.ThrowsAny<AppException>(() => changes.Save());
            Assert.Single(journal.Records);
        }

        [Fact]
        public void Signature_audit_record_has_the_signature_kind_and_its_file_as_parent()
        {
            using var ctx = _fixture.Open();
            // Activator.CreateInstance with true also accepts a non-public constructor. The
            // builder type is found by name in the assembly of Startup and registered for every
            // ExtProtBuffer.
            ExtProtBuffer.Register((ExtProtInfoBuilder)Activator.CreateInstance(
                typeof(Startup).Assembly.GetType("Briraria.Delo96.Api.ExtProtBuilder"), true));
            // Inserts a file row 90001 and a signature row 90002 that points to it, so the
            // signature has a parent file to be resolved.
            ctx.Head.NonQuery("INSERT INTO REF_FILE (ISN_REF_FILE, ISN_REF_DOC, KIND_DOC, DESCRIPTION) VALUES (90001, 90000, 1, 'скан.pdf');"
                + "INSERT INTO REF_FILE_EDS (ISN_REF_FILE_EDS, ISN_REF_FILE) VALUES (90002, 90001)", null);
            var journal = new ExtProtJournalStandIn();
            ctx.ExtProt = journal;

            var buffer = new ExtProtBuffer();
            buffer.Add(EntityHelper.Load<REF_FILE_EDS_Entity>(new REF_FILE_EDS_Ref(90002)), ExtProtOperation.Create);
            buffer.Add(EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(0)), ExtProtOperation.Update, "(смена пароля)");
            // A link is recorded through its card (access to the linked one), not by itself.
            Assert.Null(buffer.Add(EntityUpdateHelper.CreateEmpty<REF_LINK_Entity>(), ExtProtOperation.Create));
            // Write is given an exception, so each record is written as failed with the
            // exception's message as its comment.
            buffer.Write(ctx.ExtProt, new Exception("подпись не прошла проверку"));

            // Records keep the order of Add: the signature comes first and the user second.
            Assert.Equal(2, journal.Records.Count);
            var eds = journal.Records[0];
            // The signature record has kind 583 and its key, and its parent is kind 128 with the
            // key of the file row 90001.
            Assert.Equal((583, 90002L, 128, 90001L), (eds.Info.kind, eds.Info.isn, eds.Info.parentKind, eds.Info.parentIsn));
            Assert.Equal(ExtProtOperation.Create, eds.Info.Oper);
            Assert.False(eds.Success);
            Assert.Equal("подпись не прошла проверку", eds.Comment);
            var user = journal.Records[1].Info;
            Assert.Equal((125, 0L), (user.kind, user.isn));
            // The extra text passed to Add ends the operation description of the record.
            Assert.EndsWith("(смена пароля)", user.operDesc);
        }

        [Fact]
        public void Report_audit_record_describes_its_resolution_on_its_card()
        {
            using var ctx = _fixture.Open();
            ExtProtBuffer.Register((ExtProtInfoBuilder)Activator.CreateInstance(
                typeof(Startup).Assembly.GetType("Briraria.Delo96.Api.ExtProtBuilder"), true));
            // Inserts a card with number 77/1, a resolution of it with item number 3, and a reply
            // of that resolution.
            ctx.Head.NonQuery("INSERT INTO DOC_RC (ISN_DOC, KIND_DOC, FREE_NUM, DOC_DATE, DUE_DOCGROUP) VALUES (90011, 1, '77/1', '2024-03-05', '0.');"
                + "INSERT INTO RESOLUTION (ISN_RESOLUTION, ISN_REF_DOC, ITEM_NUMBER) VALUES (90012, 90011, '3');"
                + "INSERT INTO REPLY (ISN_REPLY, ISN_RESOLUTION) VALUES (90013, 90012)", null);

            var info = new ExtProtBuffer().Add(EntityHelper.Load<REPLY_Entity>(new REPLY_Ref(90013)), ExtProtOperation.Create);
            // The parent description of the reply is built from the resolution's item number, the
            // card's FREE_NUM and the card date in day.month.year form.
            Assert.StartsWith("пункт 3 на РК 77/1 от 05.03.2024", info.parentObjDesc);
        }

        [Fact]
        public void Resolvers_give_the_parent_of_a_saved_child()
        {
            using var ctx = _fixture.Open();
            var changes = new Changes();
            var cit = EntityUpdateHelper.CreateEmpty<CITIZEN_Entity>();
            cit.ISN_CITIZEN = changes.CreateTempISN();
            cit.CITIZEN_SURNAME = "Адресов";
            cit.NEW = 1;
            // The address is appended as a child of the citizen and saved in the same change set,
            // so both get their stored keys in one Save.
            var addr = EntityUpdateHelper.AppendChild<ADDRESS_Entity>(cit);
            addr.ISN_ADDRESS = changes.CreateTempISN();
            addr.ORDERNUM = 1;
            addr.ADDRES = "ул. Новая, 1";
            addr.DELETED = 0;
            changes.Put(cit);
            changes.Save();

            var addrRow = DataContextHelperServiceRow<IAddress>("ADDRESS", "ISN_ADDRESS", addr.ISN_ADDRESS);
            // ResolveDapi gives exactly one ref for a citizen's address: the owning citizen.
            Assert.Equal(new CITIZEN_Ref(cit.ISN_CITIZEN), Assert.Single(PapiHeadResover.ResolveDapi("ADDRESS", addrRow)));

            // Inserts an organisation, a contact under it, and an address with KIND_OWNER 106
            // whose owner is the organisation.
            ctx.Head.NonQuery("INSERT INTO ORGANIZ_CL (DUE, ISN_NODE, CLASSIF_NAME) VALUES ('0.91001.', 91001, 'ООО Родитель');"
                + "INSERT INTO CONTACT (ISN_CONTACT, ISN_ORGANIZ, DUE) VALUES (91002, 91001, '0.91001.');"
                + "INSERT INTO ADDRESS (ISN_ADDRESS, KIND_OWNER, ISN_OWNER) VALUES (91003, 106, 91001)", null);
            var contact = DataContextHelperServiceRow<IContact>("CONTACT", "ISN_CONTACT", 91002L);
            // ResolvePapiAsync gives the organisation row of the contact; .Result blocks until the
            // task finishes.
            var org = Assert.Single(PapiHeadResover.ResolvePapiAsync("CONTACT", contact).Result);
            Assert.Equal("0.91001.", KeyedRow.Column(org, "DUE"));
            // For a contact, ResolveDapi gives the contact's own ref and not the organisation's.
            Assert.Equal(new EntityBaseRef[] { new CONTACT_Ref(91002) }, PapiHeadResover.ResolveDapi("CONTACT", contact));

            var orgAddr = DataContextHelperServiceRow<IAddress>("ADDRESS", "ISN_ADDRESS", 91003L);
            // For an address owned by an organisation, ResolveDapi gives nothing, and
            // ResolvePapiAsync gives the organisation row found by its DUE.
            Assert.Empty(PapiHeadResover.ResolveDapi("ADDRESS", orgAddr));
            Assert.Equal("0.91001.", KeyedRow.Column(Assert.Single(PapiHeadResover.ResolvePapiAsync("ADDRESS", orgAddr).Result), "DUE"));
        }

        [Fact]
        public void Resolver_gives_the_descriptor_as_the_parent_of_an_attribute_category()
        {
            using var ctx = _fixture.Open();
            ctx.Head.NonQuery("INSERT INTO AR_CATEGORY (ISN_NODE, DUE, CLASSIF_NAME, ISN_AR_DESCRIPT) VALUES (91101, '0.91101.', 'Категория', 91102)", null);
            var category = DataContextHelperServiceRow<IArCategory>("AR_CATEGORY", "ISN_NODE", 91101L);
            // The expected parent ref is built from the category row's ISN_AR_DESCRIPT value.
            Assert.Equal(new EntityBaseRef[] { new AR_DESCRIPT_Ref(91102) }, PapiHeadResover.ResolveDapi("AR_CATEGORY", category));
        }

        /// <summary>
        /// Loads one row of type T by the given key column through DataContextHelperService and
        /// casts it to T.
        /// </summary>
        private static T DataContextHelperServiceRow<T>(string table, string key, object value) where T : class, IKeyedEntity =>
            (T)Briraria.Delo.Platform.Storage.Services.DataContextHelperService.LoadRow(typeof(T), key, value);
    }

    /// <summary>
    /// Test-only extension of IHead for reading a whole row with one call.
    /// </summary>
    internal static class HeadTestExtensions
    {
        /// <summary>The values of the first row of a query.</summary>
        public static object[] Query1(this IHead head, string sql, params (string Name, object Value)[] args)
        {
            // Stays null when the query returns no rows, so a test comparing a row with an
            // expected array fails on a missing row.
            object[] row = null;
            // The parameter tuples become a dictionary by name. Passing the same name twice makes
            // ToDictionary throw before the query runs.
            head.Query(sql, args.ToDictionary(a => a.Name, a => a.Value), (r, names) =>
            {
                // Only one Read is done, so any rows after the first are ignored.
                if (r.Read())
                {
                    // The array is sized by the column names, and GetValues fills it in column
                    // order, matching the SELECT list.
                    row = new object[names.Length];
                    r.GetValues(row);
                }
            });
            return row;
        }
    }
}
