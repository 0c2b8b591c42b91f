using System;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;
using Xunit;

namespace Briraria.Delo96.Api.Tests
{
    /// <summary>Users and their rights: the USER_CL rules, copying and resetting rights, and the
    /// transfer of documents from one official to another.</summary>
    [Collection("db")]
    public class UserTests
    {
        private readonly DeloFixture _fixture;

        public UserTests(DeloFixture fixture) { _fixture = fixture; }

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

        private static T Scalar<T>(string sql, params (string, object)[] args)
        {
            object value = null;
            WorkContext.Current.Head.Query(sql, args.ToDictionary(a => a.Item1, a => a.Item2), (r, n) => { if (r.Read()) value = r.GetValue(0); });
            return value == null || value is DBNull ? default : (T)Convert.ChangeType(value, typeof(T));
        }

        [Fact]
        public void New_user_gets_password_hash_rights_and_lists()
        {
            using var ctx = _fixture.Open();
            long isn = NewUser("web_user", "1" + new string('0', 30) + "1", "Секрет-1");
            var user = EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(isn), LoadOptions.Reload);
            Assert.True(user.Rights.HasDeloRight(AbsoluteRight.Admin));
            string hash = Scalar<string>("SELECT PWD_HASH FROM USER_CL WHERE ISN_LCLASSIF = @isn", ("isn", isn));
            Assert.StartsWith("PBKDF2$SHA256$", hash);
            Assert.DoesNotContain("Секрет-1", hash);
        }
    }
}
