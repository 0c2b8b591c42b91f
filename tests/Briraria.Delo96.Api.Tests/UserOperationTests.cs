using System;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;
using Xunit;

namespace Briraria.Delo96.Api.Tests
{
    /// <summary>The operations on users of the web layer (UserOperationsHelper) and the user audit record.</summary>
    [Collection("db")]
    public class UserOperationTests
    {
        private readonly DeloFixture _fixture;

        public UserOperationTests(DeloFixture fixture) { _fixture = fixture; }

        private static T Scalar<T>(string sql, params (string, object)[] args)
        {
            object value = null;
            WorkContext.Current.Head.Query(sql, args.ToDictionary(a => a.Item1, a => a.Item2), (r, n) => { if (r.Read()) value = r.GetValue(0); });
            return value == null || value is DBNull ? default : (T)Convert.ChangeType(value, typeof(T));
        }

        private static void Sql(string sql, params (string, object)[] args) =>
            WorkContext.Current.Head.NonQuery(sql, args.ToDictionary(a => a.Item1, a => a.Item2));

        /// <summary>A department with a card and an official in it, made with SQL.</summary>
        private static void NewOfficial(string dueDep, string dueDl, string surname)
        {
            Sql("INSERT INTO DEPARTMENT (DUE, ISN_NODE, CLASSIF_NAME, PROTECTED, DELETED, IS_NODE, PARENT_DUE, CARD_FLAG, DEPARTMENT_DUE, WEIGHT) " +
                "VALUES (@d, nextval('SEQ_CLASSIF'), @n, 0, 0, 0, '0.', 1, @d, 1)", ("d", dueDep), ("n", "Отдел " + surname));
            Sql("INSERT INTO DEPARTMENT (DUE, ISN_NODE, CLASSIF_NAME, PROTECTED, DELETED, IS_NODE, PARENT_DUE, CARD_FLAG, DEPARTMENT_DUE, SURNAME, DUTY, WEIGHT) " +
                "VALUES (@l, nextval('SEQ_CLASSIF'), @s, 0, 0, 1, @d, 0, @d, @s, 'Инспектор', 1)", ("l", dueDl), ("d", dueDep), ("s", surname));
        }

        [Fact]
        public void Created_user_gets_password_role_rights_card_and_new_login()
        {
            using var ctx = _fixture.Open();
            NewOfficial("0.93.", "0.93.1.", "Петров П.П.");
            long isn = UserOperationsHelper.CreateUserCl(ctx, "op_user", "0.93.1.", "Делопроизводитель", 0, null, null, 3);
            var u = EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(isn), LoadOptions.Reload);
            Assert.Equal(("op_user", "0.93.1.", "0.93."), (u.CLASSIF_NAME, u.DUE_DEP, u.TECH_DUE_DEP));
            Assert.Equal("Делопроизводитель", u.Parms.CATEGORY);
            var card = Assert.Single(u.USERCARD_List);
            Assert.Equal(("0.93.", 1), (card.DUE, card.HOME_CARD));
            Assert.Single(card.USER_CABINET_List);
            Assert.True(u.Rights.HasExecProjectFor("0.93.1."));

            Assert.Equal(0, UserOperationsHelper.ChangeLogin(ctx, isn, 3, "op_user_new", "Пароль-1"));
            u = EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(isn), LoadOptions.Reload);
            Assert.Equal(("op_user_new", "op_user_new", 1), (u.CLASSIF_NAME, u.ORACLE_ID, u.IS_PASSWORD));
            Assert.StartsWith("PBKDF2$", Scalar<string>("SELECT PWD_HASH FROM USER_CL WHERE ISN_LCLASSIF = @u", ("u", isn)));
        }
    }
}
