using System;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;
using Xunit;
using static Briraria.Delo96.Api.Tests.NamedSql;

namespace Briraria.Delo96.Api.Tests
{
    /// <summary>The operations on users of the web layer (UserOperationsHelper) and the user audit record.</summary>
    [Collection("db")]
    public class UserOperationTests
    {
        private readonly DeloFixture _fixture;

        public UserOperationTests(DeloFixture fixture) { _fixture = fixture; }

        /// <summary>A department with a card and an official in it, made with SQL.</summary>
        private static void NewOfficial(string dueDep, string dueDl, string surname)
        {
            Sql("INSERT INTO DEPARTMENT (DUE, ISN_NODE, CLASSIF_NAME, PROTECTED, DELETED, IS_NODE, PARENT_DUE, CARD_FLAG, DEPARTMENT_DUE, WEIGHT) " +
                "VALUES (@d, nextval('SEQ_CLASSIF'), @n, 0, 0, 0, '0.', 1, @d, 1)", ("d", dueDep), ("n", "Отдел " + surname));
            Sql("INSERT INTO DEPARTMENT (DUE, ISN_NODE, CLASSIF_NAME, PROTECTED, DELETED, IS_NODE, PARENT_DUE, CARD_FLAG, DEPARTMENT_DUE, SURNAME, DUTY, WEIGHT) " +
                "VALUES (@l, nextval('SEQ_CLASSIF'), @s, 0, 0, 1, @d, 0, @d, @s, 'Инспектор', 1)", ("l", dueDl), ("d", dueDep), ("s", surname));
        }

        private static USER_CL_Entity Reload(long isn) => EntityHelper.Load<USER_CL_Entity>(new USER_CL_Ref(isn), LoadOptions.Reload);

        [Fact]
        public void Created_user_gets_password_role_rights_card_and_new_login()
        {
            using var ctx = _fixture.Open();
            NewOfficial("0.93.", "0.93.1.", "Петров П.П.");
            NewOfficial("0.94.", "0.94.1.", "Ролев Р.Р.");
            long role = UserOperationsHelper.CreateUserCl(ctx, "op_role", "0.94.1.", "Секретарь", 0, null, null);
            Sql("UPDATE USER_CL SET DELO_RIGHTS = @r WHERE ISN_LCLASSIF = @u", ("r", "0120" + new string('0', 33)), ("u", role));

            long isn = UserOperationsHelper.CreateUserCl(ctx, "op_user", "0.93.1.", "Делопроизводитель", 0, null, null, 3);
            var u = Reload(isn);
            Assert.Equal(("op_user", "0.93.1.", "0.93.", "Отдел Петров П.П."), (u.CLASSIF_NAME, u.DUE_DEP, u.TECH_DUE_DEP, u.NOTE));
            Assert.Equal("Делопроизводитель", u.Parms.CATEGORY);
            var card = Assert.Single(u.USERCARD_List);
            Assert.Equal(("0.93.", 1), (card.DUE, card.HOME_CARD));
            Assert.Equal(1, Assert.Single(card.USER_CABINET_List).HOME_CABINET);
            Assert.True(u.Rights.HasExecProjectFor("0.93.1."));

            Assert.Equal(0, UserOperationsHelper.ChangeLogin(ctx, isn, 3, "op_user_new", "Пароль-1"));
            u = Reload(isn);
            Assert.Equal(("op_user_new", "op_user_new", 1), (u.CLASSIF_NAME, u.ORACLE_ID, u.IS_PASSWORD));
            Assert.StartsWith("PBKDF2$", Scalar<string>("SELECT PWD_HASH FROM USER_CL WHERE ISN_LCLASSIF = @u", ("u", isn)));

            Assert.Equal(1, UserOperationsHelper.AssignRole(ctx, isn, role));
            u = Reload(isn);
            Assert.StartsWith("0120", u.DELO_RIGHTS);
            Assert.Equal("Секретарь", u.Parms.CATEGORY);
            // The role's own card becomes the user's card.
            Assert.Equal("0.93.", Assert.Single(u.USERCARD_List).DUE);
        }

        [Fact]
        public void User_filled_from_a_donor_is_erased_with_its_rights()
        {
            using var ctx = _fixture.Open();
            NewOfficial("0.95.", "0.95.1.", "Сидоров С.С.");
            long donor = UserOperationsHelper.CreateUserCl(ctx, "op_donor", "0.95.1.", "Донор", 0, null, null);
            Sql("UPDATE USER_CL SET DELO_RIGHTS = @r, STREAM_SCAN_RIGHTS = '101' WHERE ISN_LCLASSIF = @u", ("r", "2" + new string('0', 36)), ("u", donor));
            long isn = UserOperationsHelper.CreateUserCl(ctx, "op_filled", null, null, 0, "0.95.", "Заметка", 3);
            Sql("UPDATE USER_CL SET DUE_DEP = '0.95.1.', DELO_RIGHTS = @r WHERE ISN_LCLASSIF = @u", ("r", "1" + new string('0', 36)), ("u", isn));

            Assert.Equal(0, UserOperationsHelper.FillUserCl(ctx, isn, "Исполнитель", donor, "12346"));
            var u = Reload(isn);
            // The donor's limited right ('2') replaces the full one, and the donor's role the one given.
            Assert.Equal(('2', "101", "Донор"), (u.DELO_RIGHTS[0], u.STREAM_SCAN_RIGHTS, u.Parms.CATEGORY));
            Assert.Equal("0.95.", Assert.Single(u.USERCARD_List).DUE);

            Assert.Equal(0, UserOperationsHelper.EraseUser(ctx, isn));
            u = Reload(isn);
            Assert.Equal((" ", 1, null, 0), (u.CLASSIF_NAME, u.DELETED, u.DUE_DEP, u.IS_PASSWORD));
            Assert.DoesNotContain('1', u.DELO_RIGHTS + u.STREAM_SCAN_RIGHTS);
            Assert.Empty(u.USERCARD_List);
            Assert.Equal(0L, Scalar<long>("SELECT count(*) FROM USERDEP WHERE ISN_LCLASSIF = @u", ("u", isn)));
            Assert.Equal("Пользователь уже удалён.", Assert.ThrowsAny<AppException>(() => UserOperationsHelper.EraseUser(ctx, isn)).Message);
        }

        [Fact]
        public void User_filled_without_the_cards_digit_gets_no_card_of_the_donor()
        {
            using var ctx = _fixture.Open();
            NewOfficial("0.96.", "0.96.1.", "Картов К.К.");
            NewOfficial("0.97.", "0.97.1.", "Чужов Ч.Ч.");
            long donor = UserOperationsHelper.CreateUserCl(ctx, "op_donor2", "0.96.1.", "Донор", 0, null, null);
            Sql("INSERT INTO USERCARD (ISN_LCLASSIF, DUE, HOME_CARD, FUNCLIST) VALUES (@u, '0.97.', 0, '010000000000000000')", ("u", donor));
            long isn = UserOperationsHelper.CreateUserCl(ctx, "op_masked", null, null, 0, "0.96.", null, 3);
            Sql("UPDATE USER_CL SET DUE_DEP = '0.96.1.' WHERE ISN_LCLASSIF = @u", ("u", isn));

            Assert.Equal(0, UserOperationsHelper.FillUserCl(ctx, isn, "Исполнитель", donor, "3"));
            Assert.Equal("0.96.", Assert.Single(Reload(isn).USERCARD_List).DUE);
        }

        [Fact]
        public void User_filled_from_a_donor_gets_every_cabinet_of_its_card()
        {
            using var ctx = _fixture.Open();
            NewOfficial("0.98.", "0.98.1.", "Кабинетов К.К.");
            long donor = UserOperationsHelper.CreateUserCl(ctx, "op_donor3", "0.98.1.", "Донор", 0, null, null);
            Sql("INSERT INTO CABINET (ISN_CABINET, DUE, CABINET_NAME) VALUES (98001, '0.98.', 'Первый'), (98002, '0.98.', 'Второй');" +
                "INSERT INTO USER_CABINET (ISN_CABINET, ISN_LCLASSIF, FOLDERS_AVAILABLE, HOME_CABINET, DEPARTMENT_DUE) " +
                "VALUES (98001, @u, '123456789A', 0, '0.98.'), (98002, @u, '123456789A', 0, '0.98.')", ("u", donor));
            long isn = UserOperationsHelper.CreateUserCl(ctx, "op_cabinets", null, null, 0, "0.98.", null, 3);
            Sql("UPDATE USER_CL SET DUE_DEP = '0.98.1.' WHERE ISN_LCLASSIF = @u", ("u", isn));

            Assert.Equal(0, UserOperationsHelper.FillUserCl(ctx, isn, "Исполнитель", donor, "2"));
            var cabinets = Assert.Single(Reload(isn).USERCARD_List).USER_CABINET_List.Select(c => c.ISN_CABINET).ToList();
            Assert.Contains(98001L, cabinets);
            Assert.Contains(98002L, cabinets);
        }

        [Fact]
        public void User_filled_from_a_donor_without_a_role_keeps_the_role_given()
        {
            using var ctx = _fixture.Open();
            NewOfficial("0.99.", "0.99.1.", "Безролев Б.Б.");
            long donor = UserOperationsHelper.CreateUserCl(ctx, "op_norole", null, null, 0, "0.99.", null, 3);
            long isn = UserOperationsHelper.CreateUserCl(ctx, "op_roled", null, null, 0, "0.99.", null, 3);
            Sql("UPDATE USER_CL SET DUE_DEP = '0.99.1.' WHERE ISN_LCLASSIF = @u", ("u", isn));
            Sql("DELETE FROM USER_PARMS WHERE PARM_NAME = 'CATEGORY' AND ISN_USER_OWNER = @d", ("d", donor));

            Assert.Equal(0, UserOperationsHelper.FillUserCl(ctx, isn, "Исполнитель", donor, "1"));
            Assert.Equal("Исполнитель", Reload(isn).Parms.CATEGORY);
        }

        [Fact]
        public void Os_login_is_checked_among_the_accounts_of_this_machine()
        {
            using var ctx = _fixture.Open();
            Assert.Equal(0, UserOperationsHelper.TestUserDomain(ctx, "root"));
            var e = Assert.ThrowsAny<AppException>(() => UserOperationsHelper.TestUserDomain(ctx, "no_such_account_42@example"));
            Assert.Equal("Пользователь no_such_account_42@example не найден в домене.", e.Message);
        }

        [Fact]
        public void A_user_without_the_admin_right_is_refused()
        {
            long plain, other;
            using (var admin = _fixture.Open())
            {
                plain = UserOperationsHelper.CreateUserCl(admin, "op_plain", null, null, 0, null, null, 3);
                other = UserOperationsHelper.CreateUserCl(admin, "op_other", null, null, 0, null, null, 3);
            }
            using var ctx = _fixture.Open(plain);
            Assert.Equal("Недостаточно прав для создания пользователя.",
                Assert.ThrowsAny<AppException>(() => UserOperationsHelper.CreateUserCl(ctx, "op_refused", null, null, 0, null, null)).Message);
            Assert.Equal("Нет абсолютного права \"Системный технолог\" для редактирования пользователя.",
                Assert.ThrowsAny<AppException>(() => UserOperationsHelper.ChangeLogin(ctx, other, 3, "op_stolen", "x")).Message);
            Assert.Equal("Недостаточно прав для удаления пользователя.",
                Assert.ThrowsAny<AppException>(() => UserOperationsHelper.EraseUser(ctx, other)).Message);
            Assert.Equal(0L, Scalar<long>("SELECT count(*) FROM USER_CL WHERE CLASSIF_NAME IN ('op_refused', 'op_stolen')"));
        }

        private static USER_AUDIT_Entity NewAudit(Changes changes, long user, long who, UserAuditEventKindEnum kind)
        {
            var a = EntityUpdateHelper.CreateEmpty<USER_AUDIT_Entity>();
            a.ISN_EVENT = changes.CreateTempISN();
            a.ISN_USER = user;
            a.ISN_WHO = who;
            a.EVENT_KIND = kind;
            a.DESCRIPTION = "Запись " + kind;
            changes.Put(a);
            return a;
        }

        [Fact]
        public void User_audit_record_is_saved_by_the_caller_and_refused_in_another_name()
        {
            long plain;
            using (var admin = _fixture.Open())
            {
                plain = UserOperationsHelper.CreateUserCl(admin, "op_audited", null, null, 0, null, null, 3);
                var changes = new Changes();
                var a = NewAudit(changes, plain, 0, UserAuditEventKindEnum.USER_CREATE);
                changes.Save();
                Assert.Equal("0:3", Scalar<string>("SELECT ISN_WHO || ':' || EVENT_KIND FROM USER_AUDIT WHERE ISN_EVENT = @e AND EVENT_DATE IS NOT NULL", ("e", a.ISN_EVENT)));

                changes = new Changes();
                NewAudit(changes, plain, plain, UserAuditEventKindEnum.USER_LOGIN_CHANGE);
                Assert.Equal("Попытка записи протокола пользователя от чужого имени.", Assert.ThrowsAny<AppException>(() => changes.Save()).Message);
            }
            using var ctx = _fixture.Open(plain);
            var own = new Changes();
            NewAudit(own, plain, plain, UserAuditEventKindEnum.USER_DELO_CHANGE);
            Assert.Equal("Нет абсолютного права \"Системный технолог\".", Assert.ThrowsAny<AppException>(() => own.Save()).Message);
            Assert.Equal(1L, Scalar<long>("SELECT count(*) FROM USER_AUDIT WHERE ISN_USER = @u", ("u", plain)));
        }
    }
}
