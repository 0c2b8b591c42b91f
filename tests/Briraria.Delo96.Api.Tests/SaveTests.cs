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
        private readonly DeloFixture _fixture;

        public SaveTests(DeloFixture fixture) { _fixture = fixture; }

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
            AddAddress(changes, cit, 1, "1234567", "ул. Первая, 1", "Москва");
            changes.Save();

            Assert.True(cit.ISN_CITIZEN > 0);
            var loaded = EntityHelper.Load<CITIZEN_Entity>(new CITIZEN_Ref(cit.ISN_CITIZEN), LoadOptions.Reload);
            Assert.Equal("123456", loaded.ZIPCODE);
            Assert.Equal("ул. Первая, 1", loaded.CITIZEN_ADDR);
            Assert.Equal("Москва", loaded.CITIZEN_CITY);
            Assert.Equal(2, loaded.ADDRESS_List.Count);
            Assert.All(loaded.ADDRESS_List, a => Assert.True(a.ISN_ADDRESS > 0 && a.ISN_OWNER == cit.ISN_CITIZEN && a.KIND_OWNER == 109));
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

            var e = Assert.ThrowsAny<AppException>(() => changes.Save());
            Assert.Contains("не может иметь больше одной записи", e.Message);
            var q = new Query<CITIZEN_Entity>();
            q.SetCriterion(c => c.CITIZEN_SURNAME, "Сидоров-отказ");
            Assert.Empty(EntityHelper.Search(q));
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
            Assert.Equal(new[] { "A_PARM", "B_PARM", "C_PARM" }, found.Select(p => (string)p["PARM_NAME"]));
            Assert.Equal(3, q.SA.TotalRecords);
        }
    }
}
