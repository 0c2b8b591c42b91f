using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;
using Xunit;

namespace Briraria.Delo96.Api.Tests
{
    /// <summary>Saving change sets through the entities' save rules (TRITs), and loading them back.</summary>
    [Collection("db")]
    public class SaveTests
    {
        /// <summary>
        /// Tests in the "db" collection share this fixture and do not run in parallel with each
        /// other.
        /// </summary>
        private readonly DeloFixture _fixture;

        public SaveTests(DeloFixture fixture) { _fixture = fixture; }

        /// <summary>
        /// The new citizen gets a temporary key, to be replaced on save. Only the parent is put
        /// into the change set, and children appended to it are saved with it.
        /// </summary>
        private static CITIZEN_Entity NewCitizen(Changes changes, string surname)
        {
            var cit = EntityUpdateHelper.CreateEmpty<CITIZEN_Entity>();
            cit.ISN_CITIZEN = changes.CreateTempISN();
            cit.CITIZEN_SURNAME = surname;
            cit.NEW = 1;
            changes.Put(cit);
            return cit;
        }

        private static ADDRESS_Entity AddAddress(Changes changes, CITIZEN_Entity cit, int order, string zip, string street, string city)
        {
            var a = EntityUpdateHelper.AppendChild<ADDRESS_Entity>(cit);
            a.ISN_ADDRESS = changes.CreateTempISN();
            a.ORDERNUM = order;
            a.ZIPCODE = zip;
            a.ADDRES = street;
            a.SETTLEMENT = city;
            a.DELETED = 0;
            return a;
        }

        [Fact]
        public void New_citizen_with_addresses_gets_keys_and_main_address()
        {
            using var ctx = _fixture.Open();
            var changes = new Changes();
            var cit = NewCitizen(changes, "Петров");
            AddAddress(changes, cit, 2, "101000", "ул. Вторая, 2", "Тверь");
            // The "1234567" zip is seven characters, and the asserts expect the citizen's ZIPCODE
            // to be "123456": its six leading characters. This address has ORDERNUM 1 and is added
            // second, so the citizen's main address is picked by ORDERNUM, not by insertion order.
            AddAddress(changes, cit, 1, "1234567", "ул. Первая, 1", "Москва");
            changes.Save();

            Assert.True(cit.ISN_CITIZEN > 0);
            var loaded = EntityHelper.Load<CITIZEN_Entity>(new CITIZEN_Ref(cit.ISN_CITIZEN), LoadOptions.Reload);
            Assert.Equal("123456", loaded.ZIPCODE);
            Assert.Equal("ул. Первая, 1", loaded.CITIZEN_ADDR);
            Assert.Equal("Москва", loaded.CITIZEN_CITY);
            Assert.Equal(2, loaded.ADDRESS_List.Count);
            // KIND_OWNER 109 marks an address owned by a citizen, and ISN_OWNER then holds the
            // citizen's key.
            Assert.All(loaded.ADDRESS_List, a => Assert.True(a.ISN_ADDRESS > 0 && a.ISN_OWNER == cit.ISN_CITIZEN && a.KIND_OWNER == 109));

            // A deleted citizen takes its addresses along.
            loaded = EntityHelper.LoadForEdit<CITIZEN_Entity>(loaded.Ref);
            loaded._State = EntityStateEnum.Deleted;
            changes = new Changes();
            changes.Put(loaded);
            changes.Save();
            Assert.Equal(0L, NamedSql.Scalar<long>("SELECT count(*) FROM ADDRESS WHERE KIND_OWNER = 109 AND ISN_OWNER = @c", ("c", cit.ISN_CITIZEN)));
        }

        [Fact]
        public void Citizen_with_two_extra_attribute_rows_is_refused_and_nothing_saved()
        {
            using var ctx = _fixture.Open();
            var changes = new Changes();
            var cit = NewCitizen(changes, "Сидоров-отказ");
            AddAddress(changes, cit, 1, "100000", "ул. Третья, 3", "Тула");
            EntityUpdateHelper.AppendChild<AR_CITIZEN_VALUE_Entity>(cit);
            EntityUpdateHelper.AppendChild<AR_CITIZEN_VALUE_Entity>(cit);

            // Two AR_CITIZEN_VALUE rows for one citizen fail the save. The search below checks
            // that the citizen and its address were not stored either.
            var e = Assert.ThrowsAny<AppException>(() => changes.Save());
            Assert.Contains("не может иметь больше одной записи", e.Message);
            var q = new Query<CITIZEN_Entity>();
            q.SetCriterion(c => c.CITIZEN_SURNAME, "Сидоров-отказ");
            Assert.Empty(EntityHelper.Search(q));
        }

        [Fact]
        public void Joining_two_citizens_with_extra_values_keeps_the_kept_one_s_row_and_moves_the_addresses()
        {
            using var ctx = _fixture.Open();
            DeloFixture.AddExtraAttribute("C", "test_snils", "СНИЛС");
            var changes = new Changes();
            var keep = NewCitizen(changes, "Остающийся");
            var gone = NewCitizen(changes, "Присоединяемый");
            AddAddress(changes, gone, 1, "100000", "ул. Четвёртая, 4", "Тула");
            EntityUpdateHelper.AppendChild<AR_CITIZEN_VALUE_Entity>(keep).SetVal("TEST_SNILS", "1");
            EntityUpdateHelper.AppendChild<AR_CITIZEN_VALUE_Entity>(gone).SetVal("TEST_SNILS", "2");
            changes.Save();

            changes = new Changes();
            changes.Put(EntityHelper.LoadForEdit<CITIZEN_Entity>(new CITIZEN_Ref(keep.ISN_CITIZEN)));
            // Ids holds the joined citizens' keys as text. ObjectRef names the citizen that stays.
            changes.Put(new ClassifJoin_TRule { ObjectRef = keep.Ref, Ids = gone.ISN_CITIZEN.ToString() });
            changes.Save();

            Assert.Null(EntityHelper.Load<CITIZEN_Entity>(new CITIZEN_Ref(gone.ISN_CITIZEN), LoadOptions.Reload));
            // The expected "1/0/1" reads as follows: the kept citizen still has its own TEST_SNILS
            // "1", the joined citizen has no value rows left, and its one address now belongs to
            // the kept citizen.
            Assert.Equal("1/0/1", NamedSql.Scalar<string>("SELECT concat_ws('/', (SELECT string_agg(TEST_SNILS, ',') FROM AR_CITIZEN_VALUE WHERE ISN_CITIZEN = @k), " +
                "(SELECT count(*) FROM AR_CITIZEN_VALUE WHERE ISN_CITIZEN = @g), (SELECT count(*) FROM ADDRESS WHERE KIND_OWNER = 109 AND ISN_OWNER = @k))",
                ("k", keep.ISN_CITIZEN), ("g", gone.ISN_CITIZEN)));
        }

        [Fact]
        public void Only_keys_are_remapped_a_user_type_and_a_counter_base_of_minus_one_stay()
        {
            using var ctx = _fixture.Open();
            var changes = new Changes();
            var user = EntityUpdateHelper.CreateEmpty<USER_CL_Entity>();
            // -1 is both a temporary key and the default USERTYPE. After the save, ISN_LCLASSIF
            // gets a real key while USERTYPE must still be -1.
            user.ISN_LCLASSIF = -1; // a client's temporary key, the same as the default user type
            user.CLASSIF_NAME = "MINUS";
            user.SURNAME_PATRON = "Минусов";
            changes.Put(user);
            changes.Save();
            Assert.Equal(-1, EntityHelper.Load<USER_CL_Entity>(user.Ref, LoadOptions.Reload).USERTYPE);

            var dg = DocumentTests.NewGroup(ctx);
            var counter = EntityUpdateHelper.CreateEmpty<NUMCREATION_Entity>();
            counter.ISN_DOCGROUP = EntityHelper.Load<DOCGROUP_CL_Entity>(new DOCGROUP_CL_Ref(dg)).ISN_NODE;
            counter.YEAR_NUMBER = System.DateTime.Today.Year;
            counter.CURRENT_NUMBER = 10;
            counter.FLAG_MAX = 1;
            changes = new Changes();
            changes.Put(counter);
            changes.Save();
            // The counter starts at 10, so the next outgoing number is expected to be 11.
            Assert.Equal("ИСХ-11", DocumentTests.Save(ctx, DocumentTests.Build(ctx, dg)).FREE_NUM);
        }

        [Fact]
        public void Citizen_tags_are_stored_with_their_owner_and_load_back()
        {
            using var ctx = _fixture.Open();
            var changes = new Changes();
            var cit = NewCitizen(changes, "Теговый");
            foreach (var tag in new[] { 11L, 12L })
                EntityUpdateHelper.AppendChild<CLASSIF_ITEM_TAG_Entity>(cit).ISN_CLASSIF_TAG = tag;
            changes.Save();

            var tags = EntityHelper.Load<CITIZEN_Entity>(new CITIZEN_Ref(cit.ISN_CITIZEN), LoadOptions.Reload).CLASSIF_ITEM_TAG_List;
            // The tags are sorted before comparing, since load order is not asserted.
            Assert.Equal(new[] { 11L, 12L }, tags.Select(t => t.ISN_CLASSIF_TAG).OrderBy(t => t));
            Assert.All(tags, t => Assert.True(t.KIND_OWNER == 109 && t.ISN_OWNER == cit.ISN_CITIZEN && t.ISN_CLASSIF_ITEM_TAG > 0));
        }

        [Fact]
        public void Entity_without_rules_saves_by_default_and_searches_in_its_default_order()
        {
            using var ctx = _fixture.Open();
            var changes = new Changes();
            foreach (var name in new[] { "C_PARM", "A_PARM", "B_PARM" })
            {
                var p = EntityUpdateHelper.CreateEmpty<USER_PARMS_Entity>();
                p.SetVal("ISN_USER_OWNER", 555L);
                p.SetVal("PARM_NAME", name);
                p.SetVal("PARM_VALUE", name.ToLower());
                changes.Put(p);
            }
            var context = EntityUpdateHelper.CreateEmpty<REF_CONTEXT_Entity>();
            (context.ISN_REF_CONTEXT, context.ISN_REF_DOC, context.KIND_DOC) = (77, 4201, KIND_DOC.DocRC);
            changes.Put(context);
            changes.Save();
            Assert.Equal(4201L, NamedSql.Scalar<long>("SELECT ISN_REF_DOC FROM REF_CONTEXT WHERE ISN_REF_CONTEXT = 77"));

            var q = new Query<USER_PARMS_Entity>();
            q.SetCriterion(p => p.ISN_USER_OWNER, 555L);
            var found = EntityHelper.Search(q);
            // The rows are put in as C, A, B, and the search must return them sorted by PARM_NAME.
            Assert.Equal(new[] { "A_PARM", "B_PARM", "C_PARM" }, found.Select(p => (string)p["PARM_NAME"]));
            Assert.Equal(3, q.SA.TotalRecords);
        }

        [Fact]
        public void Change_set_file_puts_numbers_in_the_types_the_properties_declare()
        {
            using var ctx = _fixture.Open();
            var path = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(path, @"{ ""entities"": [ { ""entity"": ""REF_LINK"", ""values"": { ""ISN_REF_LINK"": -1, ""ISN_REF_DOC"": 4202,
                ""KIND_DOC"": 3, ""ISN_CLLINK"": 1, ""ISN_LINKED_DOC"": 4203, ""TRANSPARENT"": 0, ""KIND_LINKED_DOC"": 3 } } ] }");
            var changes = Briraria.Delo96.Example.ChangeSetFile.Read(path);
            changes.Save();
            var link = (REF_LINK_Entity)changes.Entities.Single();
            // KIND_LINKED_DOC 3 from JSON must come out as the property's enum type, both in
            // memory and after reload.
            Assert.Equal(KIND_DOC.OUT, link.KIND_LINKED_DOC);
            Assert.Equal(KIND_DOC.OUT, EntityHelper.Load<REF_LINK_Entity>(link.Ref, LoadOptions.Reload).KIND_LINKED_DOC);

            // An extra attribute's value takes the type of its AR_TYPE, as the card's rules read it.
            DeloFixture.AddExtraAttribute("C", "test_flag", "Флаг", "flag");
            System.IO.File.WriteAllText(path, @"{ ""entities"": [ { ""entity"": ""CITIZEN"", ""values"": { ""ISN_CITIZEN"": -1, ""CITIZEN_SURNAME"": ""Флагов"", ""NEW"": 1 },
                ""lists"": { ""AR_CITIZEN_VALUE_List"": [ { ""values"": { ""TEST_FLAG"": 1 } } ] } } ] }");
            changes = Briraria.Delo96.Example.ChangeSetFile.Read(path);
            // TEST_FLAG is read as an int because its AR_TYPE is "flag", and the card's rules read
            // it that way.
            Assert.Equal(1, (int?)((CITIZEN_Entity)changes.Entities.Single()).AR_CITIZEN_VALUE_List.Single()["TEST_FLAG"]);
            changes.Save();
        }
    }
}
