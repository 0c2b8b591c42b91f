/*
 * Integration tests for draft documents (projects, PRJ_RC) and resolutions, built through their
 * builders and helpers and saved under the save rules. The constructor seeds shared reference data
 * once per process: document groups, departments, user parameters, a link kind, two cards and
 * rights for user 0. Tests then add their own rows by raw SQL where needed. Each test assigns a
 * new Changes to ctx.Changes before building, because the builders and helpers put what they
 * create into the context's change set. Projects are therefore saved by that change set without an
 * explicit Put. After a save, entities are loaded again with LoadOptions.Reload to read what the
 * database now holds. Expected errors are checked by their message text from AppException or
 * LogicException.
 */
using System;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo.Utils;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo96.Api.Entities.Helpers;
using Briraria.Delo96.Example;
using Npgsql;
using Xunit;

namespace Briraria.Delo96.Api.Tests
{
    /// <summary>Draft projects (PRJ_RC) and resolutions (RESOLUTION) through their builders, rules and tree helper.</summary>
    [Collection("db")]
    public class ProjectResolutionTests
    {
        private readonly DeloFixture _fixture;
        /// <summary>
        /// Static, so the flag is shared by every instance xunit creates (one per test). It is set
        /// before the SQL runs, so the seed is not tried again by later tests, even if it throws.
        /// </summary>
        private static bool _seeded;

        public ProjectResolutionTests(DeloFixture fixture)
        {
            _fixture = fixture;
            if (_seeded)
                return;
            _seeded = true;
            // Seeds the following: group '0.PRJ1.' with the project flag and the template
            // '{1}-{2}', group '0.PRJ2.' without the flag, and group '0.INP1.' for card 95001;
            // departments D1 (author, POST_H 1), D2 and D3 (visas) and D4 (signer); user 0 placed
            // in D1; link kind 93001; card 95002 in the project group. The last statements grant
            // user 0 function numbers 1 to 40 in the card index '0.' and further rights. Most
            // inserts carry ON CONFLICT DO NOTHING.
            Sql(@"
INSERT INTO DOCGROUP_CL (DUE, ISN_NODE, ISN_HIGH_NODE, PARENT_DUE, IS_NODE, CLASSIF_NAME, DELETED, PROTECTED, WEIGHT, RC_TYPE, DOCGROUP_INDEX,
    PRJ_NUM_FLAG, PRJ_SHABLON, SHABLON, E_DOCUMENT, PRJ_AUTO_REG, PRJ_DEL_AFTER_REG, PRJ_APPLY_EDS, PRJ_APPLY2_EDS, PRJ_APPLY_EXEC_EDS)
VALUES ('0.PRJ1.', 91001, 0, '0.', 1, 'Проекты писем', 0, 0, 1, 3, 'ПП', 1, '{1}-{2}', '{1}-{2}', 0, 0, 0, 0, 0, 0),
       ('0.PRJ2.', 91002, 0, '0.', 1, 'Без проектов', 0, 0, 2, 3, 'БП', 0, '{1}-{2}', '{1}-{2}', 0, 0, 0, 0, 0, 0),
       ('0.INP1.', 91003, 0, '0.', 1, 'Входящие', 0, 0, 3, 1, 'ВХ', 0, NULL, '{1}-{2}', 0, 0, 0, 0, 0, 0);
INSERT INTO DEPARTMENT (DUE, ISN_NODE, ISN_HIGH_NODE, PARENT_DUE, IS_NODE, CLASSIF_NAME, DELETED, PROTECTED, WEIGHT, DEPARTMENT_DUE, ISN_CABINET, SURNAME, DUTY, POST_H)
VALUES ('0.D1.', 92001, 0, '0.', 1, 'Автор А.А.', 0, 0, 1, '0.', 1, 'Автор', 'Начальник', 1),
       ('0.D2.', 92002, 0, '0.', 1, 'Визирующий Б.Б.', 0, 0, 2, '0.', 1, 'Визирующий', 'Юрист', 0),
       ('0.D3.', 92003, 0, '0.', 1, 'Визирующий В.В.', 0, 0, 3, '0.', 1, 'Второй', 'Бухгалтер', 0),
       ('0.D4.', 92004, 0, '0.', 1, 'Подписант Г.Г.', 0, 0, 4, '0.', 1, 'Подписант', 'Директор', 0)
ON CONFLICT DO NOTHING;
UPDATE USER_CL SET DUE_DEP = '0.D1.' WHERE ISN_LCLASSIF = 0;
INSERT INTO USER_PARMS (ISN_USER_OWNER, PARM_NAME, PARM_GROUP, PARM_VALUE)
VALUES (0, 'FIRST_PRJEXEC_FROM_PREV', 1, 'NO'),
       (-99, 'VS_SELF', -99, 'N'),
       (-99, 'REP_SELF', 0, 'YES'),
       (-99, 'FILE_WITH_EDS_PROTECTED', 0, 'NO'),
       (-99, 'PRJ_BLOCK_DELETED_NUMBERS', 0, 'NO'),
       (-99, 'PRJ_GROUP_FILE_PROTECTED', 0, ''),
       (-99, 'PRJ_RC_SECURLEVEL_CONSIDER', 0, 'NO'),
       (-99, 'PRJ_REGTODAY_LIMIT', 0, ''),
       (-99, 'PRJ_STAGE_FILE_PROTECTED', 0, '000000000'),
       (-99, 'PRJ_STAGE_SIGN_PROTECTED', 0, '000000000'),
       (-99, 'PRJ_STAGE_VISA_PROTECTED', 0, '000000000'),
       (-99, 'PRJ_VERSION_PROTECTED', 0, 'NO'),
       (-99, 'REPLY_CTRL_RESOLUTION_PROTECTED', 0, 'NO'),
       (-99, 'RESOLUTION_REPLY_PROTECTED', 0, 'NO'),
       (-99, 'RES_DATE_LESS_PARENT', 0, 'NO'),
       (-99, 'RES_PLAN_MORE_PARENT', 0, 'NO'),
       (-99, 'RC_CTRL_ABS', 0, '0'),
       (-99, 'RC_CTRL', 0, '0'),
       (-99, 'RESOLUTION_REPLY_DELETE_PROTECTED', 0, 'NO'),
       (-99, 'PRJ_VISA_PROTECTED', 0, 'NO')
ON CONFLICT DO NOTHING;
INSERT INTO LINK_CL (ISN_LCLASSIF, WEIGHT, CLASSIF_NAME, PROTECTED, DELETED, LINK_TYPE, LINK_DIR, ISN_PARE_LINK, TRANSPARENT)
VALUES (93001, 1, 'Копия', 0, 0, 0, 0, 93001, 0) ON CONFLICT DO NOTHING;
INSERT INTO DOC_RC (ISN_DOC, KIND_DOC, DUE_DOCGROUP, DOC_DATE, DOC_YEAR, SECURLEVEL, FREE_NUM, ORDER_NUM, DUE_CARD_REG, ISN_CARD_REG,
    ACCESS_MODE, DELETED, E_DOCUMENT, ANNOTAT)
VALUES (95001, 1, '0.INP1.', '2026-03-02', 2026, 1, 'ВХ-1', 1, '0.', 0, 0, 0, 0, 'Письмо о поставке'),
       (95002, 3, '0.PRJ1.', '2026-03-02', 2026, 1, 'ИС-1', 1, '0.', 0, 0, 0, 0, 'Ответ о поставке') ON CONFLICT DO NOTHING;
INSERT INTO REF_ACCESS_CARD (ISN_REF_DOC, DUE, KIND_DOC) VALUES (95001, '0.', 1), (95002, '0.', 3) ON CONFLICT DO NOTHING;
INSERT INTO USERCARD (ISN_LCLASSIF, DUE, HOME_CARD, FUNCLIST) VALUES (0, '0.', 1, '1111111111111111111111111111111111111111') ON CONFLICT DO NOTHING;
INSERT INTO USER_CARD_DOCGROUP (ISN_LCLASSIF, DUE_CARD, DUE, FUNC_NUM, ALLOWED)
SELECT 0, '0.', '0.', n, 1 FROM generate_series(1, 40) n ON CONFLICT DO NOTHING;
INSERT INTO USER_CABINET (ISN_CABINET, ISN_LCLASSIF, DEPARTMENT_DUE, HOME_CABINET, FOLDERS_AVAILABLE, HIDE_INACCESSIBLE) VALUES (1, 0, '0.', 1, '123456789', 0) ON CONFLICT DO NOTHING;
INSERT INTO USERSECUR (ISN_LCLASSIF, SECURLEVEL) VALUES (0, 1) ON CONFLICT DO NOTHING;
INSERT INTO USER_DOCGROUP_ACCESS (ISN_LCLASSIF, DUE, ALLOWED) VALUES (0, '0.', 1) ON CONFLICT DO NOTHING;
INSERT INTO USERDEP (ISN_LCLASSIF, DUE, FUNC_NUM, WEIGHT, DEEP, ALLOWED) VALUES (0, '0.D1.', 32, 1, 1, 1), (0, '0.D1.', 5, 1, 1, 1) ON CONFLICT DO NOTHING;
INSERT INTO USER_RIGHT_DOCGROUP (ISN_LCLASSIF, DUE, FUNC_NUM, ALLOWED) VALUES (0, '0.', 29, 1) ON CONFLICT DO NOTHING;");
        }

        /// <summary>
        /// Runs the SQL on a connection of its own and not on ctx.Head. The connection and the
        /// command are disposed at the end of the method.
        /// </summary>
        private void Sql(string sql)
        {
            using var c = new NpgsqlConnection(_fixture.ConnectionStringFor());
            c.Open();
            using var cmd = new NpgsqlCommand(sql, c);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Every project of these tests gets the same document date, so the dates of different
        /// projects match.
        /// </summary>
        private static PRJ_RC_Builder.RegParams Reg(string group) =>
            new PRJ_RC_Builder.RegParams { DUE_DOCGROUP = group, DOC_DATE = new DateTime(2026, 3, 2) };

        /// <summary>Builds a project of the group with two visas and a signer and saves it.</summary>
        private static PRJ_RC_Entity SaveProject(WorkContext context, string group)
        {
            // The same change set is put into the context and kept in a local variable, so the
            // builder, the helper and the final Save share it.
            var changes = context.Changes = new Changes();
            var prj = PRJ_RC_Builder.Create(context, Reg(group), null);
            // UseTempIsn is set, as in every test that appends rows to a project that is not yet
            // saved.
            var helper = new PRJ_RC_Helper(context, prj) { UseTempIsn = true };
            helper.Append_PRJ_VISA_SIGN(new DEPARTMENT_Ref("0.D2."), null, VisaSignKind.VISA);
            helper.Append_PRJ_VISA_SIGN(new DEPARTMENT_Ref("0.D3."), null, VisaSignKind.VISA);
            // Two visas and one signer. Several tests count on exactly three visa/sign rows and on
            // D4 being the only signer.
            helper.Append_PRJ_VISA_SIGN(new DEPARTMENT_Ref("0.D4."), null, VisaSignKind.SIGN);
            prj.ANNOTAT = "О поставке";
            changes.Save();
            // The reload returns the numbers and the batch key that the save rules assigned, not
            // the values of the unsaved object.
            return EntityHelper.Load<PRJ_RC_Entity>(new PRJ_RC_Ref(prj.ISN_PRJ), LoadOptions.Reload);
        }

        [Fact]
        public void Project_with_two_visas_and_signer_saves_with_numbers_of_its_group()
        {
            using var ctx = _fixture.Open();
            // ISL_SID is set on the context before numbers are drawn. Other tests that draw
            // numbers set their own values.
            ctx.ISL_SID = 4242;
            var first = SaveProject(ctx, "0.PRJ1.");
            var second = SaveProject(ctx, "0.PRJ1.");

            Assert.Equal(2, first.PRJ_VISA_SIGN_List.Count(v => v.KIND == VisaSignKind.VISA));
            Assert.Single(first.PRJ_VISA_SIGN_List, v => v.KIND == VisaSignKind.SIGN && v.DUE_PERSON == "0.D4.");
            // Two projects of one group get consecutive numbers; for example, 5 is followed by 6.
            Assert.Equal(second.ORDER_NUM, first.ORDER_NUM + 1);
            // FREE_NUM follows the template '{1}-{2}': the group index, a dash and ORDER_NUM.
            // ORDER_NUM 5 gives "ПП-5".
            Assert.Equal("ПП-" + first.ORDER_NUM, first.FREE_NUM);
            Assert.Equal("ПП-" + second.ORDER_NUM, second.FREE_NUM);
            // A new project starts its own batch, so its batch key is its own key.
            Assert.Equal(first.ISN_PRJ, first.ISN_PRJ_BATCH);
        }

        [Fact]
        public void A_visa_of_an_official_standing_for_an_organisation_may_view_the_organisations_report()
        {
            using var ctx = _fixture.Open();
            // Adds organisation '0.OR5.', a contact of it, and department D5, which stands for
            // that contact and organisation through ISN_CONTACT and DUE_ORGANIZ.
            Sql(@"INSERT INTO ORGANIZ_CL (DUE, ISN_NODE, IS_NODE, ISN_HIGH_NODE, PARENT_DUE, CLASSIF_NAME, DELETED, PROTECTED, WEIGHT) VALUES ('0.OR5.', 92105, 1, 0, '0.', 'Партнёр', 0, 0, 5);
INSERT INTO CONTACT (ISN_CONTACT, ISN_ORGANIZ, DUE, ORDERNUM, SURNAME, DELETED, IS_NODE) VALUES (92205, 92105, '0.OR5.', 0, 'Партнёров', 0, 1);
INSERT INTO DEPARTMENT (DUE, ISN_NODE, ISN_HIGH_NODE, PARENT_DUE, IS_NODE, CLASSIF_NAME, DELETED, PROTECTED, WEIGHT, DEPARTMENT_DUE, ISN_CABINET, SURNAME, DUTY, POST_H, ISN_CONTACT, DUE_ORGANIZ)
VALUES ('0.D5.', 92005, 0, '0.', 1, 'Партнёров Д.Д.', 0, 0, 5, '0.', 1, 'Партнёров', 'Представитель', 0, 92205, '0.OR5.');");
            var changes = ctx.Changes = new Changes();
            var prj = PRJ_RC_Builder.Create(ctx, Reg("0.PRJ1."), null);
            var helper = new PRJ_RC_Helper(ctx, prj) { UseTempIsn = true };
            helper.Append_PRJ_VISA_SIGN(new DEPARTMENT_Ref("0.D5."), null, VisaSignKind.VISA);
            helper.Append_PRJ_VISA_SIGN(new DEPARTMENT_Ref("0.D2."), null, VisaSignKind.VISA);
            prj.ANNOTAT = "О партнёрстве";
            changes.Save();
            // A second helper is made on the reloaded project with a change set of its own. That
            // change set is then saved through helper.Changes and not through ctx.Changes.
            helper = new PRJ_RC_Helper(ctx, EntityHelper.Load<PRJ_RC_Entity>(new PRJ_RC_Ref(prj.ISN_PRJ), LoadOptions.Reload)) { Changes = new Changes() };
            // CanViewReport takes the visa key as a string, so the local function finds the visa
            // row of a person and formats its key.
            string Visa(string due) => helper.PrjRc.PRJ_VISA_SIGN_List.Single(v => v.DUE_PERSON == due).ISN_PRJ_VISA_SIGN.ToString();
            // Before a report of the organisation exists, its representative may not view it.
            Assert.False(helper.CanViewReport(Visa("0.D5.")));

            helper.Append_SEV_REPORT(new ORGANIZ_CL_Ref("0.OR5."));
            helper.Changes.Save();
            // Once the report of '0.OR5.' is saved, D5's visa may view it, because D5 stands for
            // that organisation. D2's visa may not.
            Assert.True(helper.CanViewReport(Visa("0.D5.")));
            Assert.False(helper.CanViewReport(Visa("0.D2.")));
        }

        [Fact]
        public void New_version_keeps_batch_number_and_visas_and_copy_starts_a_batch_of_its_own()
        {
            using var ctx = _fixture.Open();
            var orig = SaveProject(ctx, "0.PRJ1.");

            var changes = ctx.Changes = new Changes();
            // The version is built from the original in the context's change set and is committed
            // by the next line.
            var version = PRJ_RC_Builder.CreateVersion(ctx, new PRJ_RC_Builder.VersionParams { FromISN_PRJ = orig.ISN_PRJ }, null);
            changes.Save();
            version = EntityHelper.Load<PRJ_RC_Entity>(new PRJ_RC_Ref(version.ISN_PRJ), LoadOptions.Reload);
            Assert.Equal(orig.ISN_PRJ_BATCH, version.ISN_PRJ_BATCH);
            Assert.Equal(2, version.PRJ_VERSION);
            Assert.Equal(1, version.CURRENT_FLAG);
            Assert.Equal(orig.FREE_NUM, version.FREE_NUM);
            Assert.Equal(orig.ANNOTAT, version.ANNOTAT);
            // The visa persons are compared after sorting, so their order in the list does not
            // matter.
            Assert.Equal(orig.PRJ_VISA_SIGN_List.Select(v => v.DUE_PERSON).OrderBy(d => d), version.PRJ_VISA_SIGN_List.Select(v => v.DUE_PERSON).OrderBy(d => d));
            // Making a new version clears CURRENT_FLAG on the stored original.
            Assert.Equal(0, EntityHelper.Load<PRJ_RC_Entity>(new PRJ_RC_Ref(orig.ISN_PRJ), LoadOptions.Reload).CURRENT_FLAG);

            // The first version lists the batch: it knows the current one, and the next version is the third.
            var old = EntityHelper.Load<PRJ_RC_Entity>(new PRJ_RC_Ref(orig.ISN_PRJ), LoadOptions.Reload);
            // A helper on the old version finds the current version through the shared batch.
            Assert.Equal(version.ISN_PRJ, new PRJ_RC_Helper(ctx, old).GetCurrentVersionRef().ISN_PRJ);
            changes = ctx.Changes = new Changes();
            // A new version made from version 1 still gets number 3: the number follows the batch
            // and not the version it is made from.
            Assert.Equal(3, PRJ_RC_Builder.CreateVersion(ctx, new PRJ_RC_Builder.VersionParams { FromISN_PRJ = orig.ISN_PRJ }, null).PRJ_VERSION);
            changes.Save();

            changes = ctx.Changes = new Changes();
            var reg = Reg("0.PRJ1.");
            reg.isn_linkDoc = orig.ISN_PRJ;
            reg.linktype = 93001;
            // The copy template is passed on as it is, together with the seeded link kind 93001
            // and the original as the linked document.
            reg.Copy_shablon = "1111111110000";
            reg.takeDeleted = 0;
            var copy = PRJ_RC_Builder.CreatePrjCopy(ctx, reg);
            changes.Save();
            copy = EntityHelper.Load<PRJ_RC_Entity>(new PRJ_RC_Ref(copy.ISN_PRJ), LoadOptions.Reload);
            // Unlike a version, a copy starts its own batch at version 1. It draws a new number of
            // the group but copies the annotation and all three visa rows.
            Assert.Equal(copy.ISN_PRJ, copy.ISN_PRJ_BATCH);
            Assert.Equal(1, copy.PRJ_VERSION);
            Assert.Equal(orig.ANNOTAT, copy.ANNOTAT);
            Assert.NotEqual(orig.ORDER_NUM, copy.ORDER_NUM);
            Assert.Equal("ПП-" + copy.ORDER_NUM, copy.FREE_NUM);
            Assert.Equal(3, copy.PRJ_VISA_SIGN_List.Count);
            // The copy also gets one link row back to the original, with the project kind.
            Assert.Single(copy.REF_LINK_List, l => l.ISN_LINKED_DOC == orig.ISN_PRJ && l.KIND_DOC == KIND_DOC.PRJ);
        }

        /// <summary>The registered API_Build_PRJ_RC operation, run as the example runs it.</summary>
        private static PRJ_RC_Entity ApiBuildPrjRc(PRJ_RC_Builder.RegParams reg) =>
            (PRJ_RC_Entity)Program.InvokeOperation("API_Build_PRJ_RC", JsonConverter.Serialize(reg));

        [Fact]
        public void Project_built_by_the_operation_from_an_outgoing_card_is_saved_with_its_link()
        {
            using var ctx = _fixture.Open();
            var changes = ctx.Changes = new Changes();
            var reg = Reg("0.PRJ1.");
            // regPrjfromRc with isn_linkDoc makes the operation build the project from card 95002
            // and not from nothing.
            reg.regPrjfromRc = 1;
            reg.isn_linkDoc = 95002;
            reg.linktype = 93001;
            reg.Copy_shablon = "10000000000000";
            var prj = ApiBuildPrjRc(reg);
            changes.Save();
            prj = EntityHelper.Load<PRJ_RC_Entity>(new PRJ_RC_Ref(prj.ISN_PRJ), LoadOptions.Reload);
            // Card 95002 was seeded with KIND_DOC 3, and its link is expected to carry
            // KIND_DOC.OUT.
            Assert.Single(prj.REF_LINK_List, l => l.ISN_LINKED_DOC == 95002 && l.KIND_LINKED_DOC == KIND_DOC.OUT);
        }

        [Fact]
        public void Values_from_a_card_make_the_users_department_already_executing_the_project_its_author()
        {
            using var ctx = _fixture.Open();
            ctx.Changes = new Changes();
            var prj = PRJ_RC_Builder.Create(ctx, Reg("0.PRJ1."), null);
            // Create has already made the user's department D1 (from the seeded DUE_DEP) an
            // executor. Its fields are cleared so the test sees what ValuesFromRc sets.
            var exec = prj.PRJ_EXEC_List.Single(e => e.DUE_PERSON == "0.D1.");
            (exec.ADDINFO, exec.CAN_MANAGE_EXEC) = (null, 0);

            new PRJ_RC_Helper(ctx, prj).ValuesFromRc(EntityHelper.Load<DOC_RC_Entity>(new DOC_RC_Ref(95002)), null, "10000000000000");
            // ADDINFO is read through a new lookup and CAN_MANAGE_EXEC through the object captured
            // before. Single throws if a second D1 executor was added, so ValuesFromRc must have
            // updated the existing executor.
            Assert.Equal(("Автор", 1), (prj.PRJ_EXEC_List.Single(e => e.DUE_PERSON == "0.D1.").ADDINFO, exec.CAN_MANAGE_EXEC));
        }

        [Fact]
        public void Project_built_by_the_operation_from_a_resolution_takes_its_executors_without_rights()
        {
            using var ctx = _fixture.Open();
            var res = OutgoingCardResolution(ctx, "Подготовить проект");
            // D3 becomes an executor of the resolution, and the resolution is saved before the
            // project is built from it.
            res.Append_REPLY_Department(new DEPARTMENT_Ref("0.D3."));
            ctx.Changes.Save();

            var changes = ctx.Changes = new Changes();
            var reg = Reg("0.PRJ1.");
            (reg.regPrjfromRc, reg.isn_linkDoc, reg.res_id, reg.linktype) = (1, 95002, res.Res.ISN_RESOLUTION, 93001);
            reg.Copy_shablon = "10000000000010";
            var prj = ApiBuildPrjRc(reg);
            changes.Save();
            var exec = EntityHelper.Load<PRJ_RC_Entity>(new PRJ_RC_Ref(prj.ISN_PRJ), LoadOptions.Reload).PRJ_EXEC_List.Single(e => e.DUE_PERSON == "0.D3.");
            // The executor taken from the resolution gets all four rights as 0.
            Assert.Equal((0, 0, 0, 0), (exec.CAN_MANAGE_EXEC, exec.CAN_WORK_WITH_PRJ, exec.CAN_WORK_WITH_FILES, exec.CAN_MANAGE_APPROVAL));
        }

        [Fact]
        public void Project_of_group_without_projects_flag_is_refused_by_the_operation_and_the_rules()
        {
            using var ctx = _fixture.Open();
            const string message = "должно указывать на запись с отмеченным флагом \"Проекты документов\"";
            // The operation refuses '0.PRJ2.' because that group was seeded without the project
            // flag.
            Assert.Contains(message, Assert.ThrowsAny<AppException>(() => ApiBuildPrjRc(Reg("0.PRJ2."))).Message);

            // Built past the operation, the project is refused by its save rules with the same message.
            var changes = ctx.Changes = new Changes();
            var prj = PRJ_RC_Builder.Create(ctx, Reg("0.PRJ2."), null);
            Assert.Contains(message, Assert.ThrowsAny<AppException>(() => changes.Save()).Message);
            // The refused save stores nothing, so a reload by the key gives null.
            Assert.Null(EntityHelper.Load<PRJ_RC_Entity>(new PRJ_RC_Ref(prj.ISN_PRJ), LoadOptions.Reload));
        }

        [Fact]
        public void Project_of_a_group_without_a_project_template_is_built_with_an_empty_number()
        {
            using var ctx = _fixture.Open();
            Sql(@"INSERT INTO DOCGROUP_CL (DUE, ISN_NODE, ISN_HIGH_NODE, PARENT_DUE, IS_NODE, CLASSIF_NAME, DELETED, PROTECTED, WEIGHT, RC_TYPE, DOCGROUP_INDEX,
    PRJ_NUM_FLAG, PRJ_SHABLON, SHABLON, E_DOCUMENT, PRJ_AUTO_REG, PRJ_DEL_AFTER_REG, PRJ_APPLY_EDS, PRJ_APPLY2_EDS, PRJ_APPLY_EXEC_EDS)
VALUES ('0.PRJ5.', 91005, 0, '0.', 1, 'Без шаблона проектов', 0, 0, 5, 3, 'БШ', 1, NULL, '{1}-{2}', 0, 0, 0, 0, 0, 0)");
            ctx.Changes = new Changes();
            // The group has the numbering flag but a NULL project template. Both a null and an
            // empty FREE_NUM pass the check.
            Assert.Equal("", PRJ_RC_Builder.Create(ctx, Reg("0.PRJ5."), null).FREE_NUM ?? "");
        }

        [Fact]
        public void Deleted_project_takes_its_batch_along_and_gives_its_number_back()
        {
            using var ctx = _fixture.Open();
            // A session value of its own keeps this test's numbers apart from those of the other
            // tests.
            ctx.ISL_SID = 4343;
            var prj = SaveProject(ctx, "0.PRJ1.");
            var gone = EntityHelper.LoadForEdit<PRJ_RC_Entity>(new PRJ_RC_Ref(prj.ISN_PRJ));
            gone._State = EntityStateEnum.Deleted;
            var changes = ctx.Changes = new Changes();
            changes.Put(gone);
            // The rule object with return_num set is put beside the deleted project, and it asks
            // for the number to be given back.
            changes.Put(new PRJ_RC_TRule { ObjectRef = gone.Ref, return_num = true });
            changes.Save();

            Assert.Null(EntityHelper.Load<PRJ_RC_Entity>(new PRJ_RC_Ref(prj.ISN_PRJ), LoadOptions.Reload));
            var visas = new Query<PRJ_VISA_SIGN_Entity>();
            visas.SetCriterion(v => v.ISN_PRJ, prj.ISN_PRJ);
            // The visa rows are gone with the project, so none is found by its key.
            Assert.Empty(EntityHelper.Search(visas));
            // The last number given comes back for the next project of the group.
            Assert.Equal(prj.ORDER_NUM, SaveProject(ctx, "0.PRJ1.").ORDER_NUM);
        }

        [Fact]
        public void Project_without_number_draws_one_and_refuses_an_unreserved_number_or_a_changed_visa_person()
        {
            using var ctx = _fixture.Open();
            ctx.ISL_SID = 4444;
            var changes = ctx.Changes = new Changes();
            var prj = PRJ_RC_Builder.Create(ctx, Reg("0.PRJ1."), null);
            // A number this session did not reserve is refused when saved, and the project is not
            // stored.
            prj.ORDER_NUM = 9999;
            prj.FREE_NUM = null;
            Assert.Contains("Номер не был зарезервирован в текущей сессии", Assert.ThrowsAny<AppException>(() => changes.Save()).Message);
            Assert.Null(EntityHelper.Load<PRJ_RC_Entity>(new PRJ_RC_Ref(prj.ISN_PRJ), LoadOptions.Reload));

            // With no number given, the rules draw the next one of the group.
            changes = ctx.Changes = new Changes();
            prj = PRJ_RC_Builder.Create(ctx, Reg("0.PRJ1."), null);
            // Create has already reserved a number. Setting ORDER_NUM to 0 makes the rules draw
            // the next one, so a reserved 12 gives a stored 13.
            int reserved = prj.ORDER_NUM;
            prj.ORDER_NUM = 0;
            prj.FREE_NUM = null;
            changes.Save();
            var drawn = EntityHelper.Load<PRJ_RC_Entity>(new PRJ_RC_Ref(prj.ISN_PRJ), LoadOptions.Reload);
            Assert.Equal(reserved + 1, drawn.ORDER_NUM);
            Assert.Equal("ПП-" + drawn.ORDER_NUM, drawn.FREE_NUM);

            // The person of a stored visa cannot be changed.
            var saved = SaveProject(ctx, "0.PRJ1.");
            var edit = EntityHelper.LoadForEdit<PRJ_RC_Entity>(new PRJ_RC_Ref(saved.ISN_PRJ));
            // Moving a stored visa from D2 to another person is refused by the save rules.
            edit.PRJ_VISA_SIGN_List.Single(v => v.DUE_PERSON == "0.D2.").DUE_PERSON = "0.D1.";
            changes = ctx.Changes = new Changes();
            changes.Put(edit);
            Assert.Contains("Изменение должностного лица", Assert.ThrowsAny<AppException>(() => changes.Save()).Message);
        }

        [Fact]
        public void Stored_addressee_of_a_project_keeps_its_kind_and_is_changed_checked_and_deleted()
        {
            using var ctx = _fixture.Open();
            var changes = ctx.Changes = new Changes();
            var prj = PRJ_RC_Builder.Create(ctx, Reg("0.PRJ1."), null);
            new PRJ_RC_Helper(ctx, prj) { UseTempIsn = true }.Append_PRJ_REF_SEND(new DEPARTMENT_Ref("0.D2."));
            prj.ANNOTAT = "Адресату";
            changes.Save();
            // Loads the project for edit, applies the change to its single addressee and saves it
            // in a new change set. It then returns the reloaded project; when the save is refused,
            // it throws before returning.
            PRJ_RC_Entity Edit(Action<PRJ_REF_SEND_Entity> change)
            {
                var edit = EntityHelper.LoadForEdit<PRJ_RC_Entity>(new PRJ_RC_Ref(prj.ISN_PRJ));
                change(edit.PRJ_REF_SEND_List.Single());
                changes = ctx.Changes = new Changes();
                changes.Put(edit);
                changes.Save();
                return EntityHelper.Load<PRJ_RC_Entity>(edit.Ref, LoadOptions.Reload);
            }

            var send = Edit(s => s.NOTE = "Срочно").PRJ_REF_SEND_List.Single();
            // After only the note changed, the addressee keeps KIND_DOC 7 and stores the note.
            Assert.Equal((7, "Срочно"), (send.KIND_DOC, send.NOTE));
            Assert.Contains("\"Подразделение\" не может быть заполнено если заполнено поле \"Гражданин\"",
                Assert.ThrowsAny<AppException>(() => Edit(s => s.ISN_CITIZEN = 1)).Message);
            // Marking the addressee deleted removes it, and the reloaded project has none.
            Assert.Empty(Edit(s => s._State = EntityStateEnum.Deleted).PRJ_REF_SEND_List);
        }

        [Fact]
        public void Security_level_loads_and_saves_through_its_substituted_names()
        {
            using var ctx = _fixture.Open();
            var changes = new Changes();
            var sec = EntityUpdateHelper.CreateEmpty<SECURITY_CL_Entity>();
            sec.SECURLEVEL = 7;
            // The level is saved through SECURLEVEL and GRIF_NAME and is read back through
            // ISN_LCLASSIF and CLASSIF_NAME with the same values.
            sec.GRIF_NAME = "Для служебного пользования";
            sec.CONFIDENTIONAL = SECURITY_CL_Helper.CONFIDENTIONAL_RESTRICTIVE;
            sec.DELETED = 0;
            changes.Put(sec);
            changes.Save();

            var loaded = EntityHelper.Load<SECURITY_CL_Entity>(new SECURITY_CL_Ref(7), LoadOptions.Reload);
            Assert.Equal(7, loaded.ISN_LCLASSIF);
            Assert.Equal("Для служебного пользования", loaded.CLASSIF_NAME);
            Assert.Equal(SECURITY_CL_Helper.CONFIDENTIONAL_RESTRICTIVE, loaded.CONFIDENTIONAL);
        }

        /// <summary>A resolution of the saved card (under a parent resolution, if given), by the author.</summary>
        private static RESOLUTION_Entity NewResolution(DOC_RC_Helper docHelper, RESOLUTION_Entity parent, string text)
        {
            var helper = new RESOLUTION_Helper(docHelper) { UseTempIsn = true };
            // A null parent gives a top-level resolution; otherwise the new resolution is made
            // under the parent's ref.
            var res = helper.Create(KIND_RESOLUTION_Values.REZOLUTION, (RESOLUTION_Ref)parent?.Ref);
            // D1 is the seeded author department. A fixed date keeps resolution dates equal across
            // tests.
            res.DUE = "0.D1.";
            res.RESOLUTION_DATE = new DateTime(2026, 3, 3);
            res.RESOLUTION_TEXT = text;
            return res;
        }

        /// <summary>The helper of a new resolution of the stored outgoing card, in a new change set of the context.</summary>
        private static RESOLUTION_Helper OutgoingCardResolution(WorkContext ctx, string text)
        {
            // A new change set is put into the context, so the resolution and what is appended to
            // it are saved by the next ctx.Changes.Save().
            ctx.Changes = new Changes();
            var docHelper = new DOC_RC_Helper(ctx, EntityHelper.Load<DOC_RC_Entity>(new DOC_RC_Ref(95002)));
            // Every helper returned here works on card 95002.
            return docHelper.CreateResolutionHelper(NewResolution(docHelper, null, text));
        }

        /// <summary>A file of the resolution with its content, of security level 1 and the given access.</summary>
        private static REF_FILE_Entity NewFile(RESOLUTION_Helper res, string name, KIND_ACCESS_Values access)
        {
            var rf = res.Append_REF_FILE(name, null);
            (rf.SECURLEVEL, rf.ACCESS_MODE) = (1, (int)access);
            // The file's content is the UTF-8 bytes of its name.
            rf.SetContents(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(name)));
            return rf;
        }

        [Fact]
        public void Resolution_tree_saves_moves_refuses_a_cycle_and_deletes_a_subtree()
        {
            using var ctx = _fixture.Open();
            var changes = ctx.Changes = new Changes();
            var docHelper = new DOC_RC_Helper(ctx, EntityHelper.Load<DOC_RC_Entity>(new DOC_RC_Ref(95001)));
            var root = NewResolution(docHelper, null, "Рассмотреть");
            // The root gets executor D2; the two resolutions below are its children.
            docHelper.CreateResolutionHelper(root).Append_REPLY_Department(new DEPARTMENT_Ref("0.D2."));
            var first = NewResolution(docHelper, root, "Подготовить ответ");
            var second = NewResolution(docHelper, root, "Проверить сроки");
            changes.Save();

            var saved = new Query<RESOLUTION_Entity>();
            saved.SetCriterion(r => r.ISN_REF_DOC, 95001L);
            var tree = EntityHelper.Search(saved);
            Assert.Equal(3, tree.Count);
            // Both children are stored with the root as their parent.
            Assert.Equal(2, tree.Count(r => r.ISN_PARENT_RESOLUTION == root.ISN_RESOLUTION));

            var rootSaved = EntityHelper.Load<RESOLUTION_Entity>(new RESOLUTION_Ref(root.ISN_RESOLUTION), LoadOptions.Reload);
            Assert.Equal("0.D2.", Assert.Single(rootSaved.REPLY_List).DUE);
            // The root also gets one RESOLUTION_CARD row in the seeded card index '0.'.
            Assert.Equal("0.", Assert.Single(rootSaved.RESOLUTION_CARD_List).DUE);

            // The second child moves under the first; the root may not move under that grandchild.
            var moved = EntityHelper.LoadForEdit<RESOLUTION_Entity>(new RESOLUTION_Ref(second.ISN_RESOLUTION));
            // The second child is moved under the first, which the save accepts.
            moved.ISN_PARENT_RESOLUTION = first.ISN_RESOLUTION;
            changes = ctx.Changes = new Changes();
            changes.Put(moved);
            changes.Save();
            Assert.Equal(first.ISN_RESOLUTION, EntityHelper.Load<RESOLUTION_Entity>(new RESOLUTION_Ref(second.ISN_RESOLUTION), LoadOptions.Reload).ISN_PARENT_RESOLUTION);

            var cycle = EntityHelper.LoadForEdit<RESOLUTION_Entity>(new RESOLUTION_Ref(root.ISN_RESOLUTION));
            // The second child is now a grandchild of the root, so putting the root under it would
            // make a cycle; the save refuses it.
            cycle.ISN_PARENT_RESOLUTION = second.ISN_RESOLUTION;
            changes = ctx.Changes = new Changes();
            changes.Put(cycle);
            Assert.Contains("подчиненной своей дочерней резолюции", Assert.ThrowsAny<AppException>(() => changes.Save()).Message);
            // After the refusal, the stored root still has no parent.
            Assert.Null(EntityHelper.Load<RESOLUTION_Entity>(new RESOLUTION_Ref(root.ISN_RESOLUTION), LoadOptions.Reload).ISN_PARENT_RESOLUTION);

            // Deleted through the tree helper without its children, the first child hands the second up to the root.
            docHelper = new DOC_RC_Helper(ctx, EntityHelper.Load<DOC_RC_Entity>(new DOC_RC_Ref(95001), LoadOptions.Reload));
            var firstStored = docHelper.ResolutionTreeHelper.GetResolution(new RESOLUTION_Ref(first.ISN_RESOLUTION));
            // Deleting without children lifts the second resolution to the root and gives it the
            // deleted resolution's LAYER. Two of the three resolutions remain.
            docHelper.ResolutionTreeHelper.DeleteResolution(firstStored, false);
            var lifted = EntityHelper.Load<RESOLUTION_Entity>(new RESOLUTION_Ref(second.ISN_RESOLUTION), LoadOptions.Reload);
            Assert.Equal(root.ISN_RESOLUTION, lifted.ISN_PARENT_RESOLUTION);
            Assert.Equal(firstStored.LAYER, lifted.LAYER);
            Assert.Equal(2, EntityHelper.Search(saved).Count);

            // Deleted through the tree helper with its children, the root takes its subtree along.
            docHelper = new DOC_RC_Helper(ctx, EntityHelper.Load<DOC_RC_Entity>(new DOC_RC_Ref(95001), LoadOptions.Reload));
            var rootLoaded = docHelper.ResolutionTreeHelper.GetResolution(new RESOLUTION_Ref(root.ISN_RESOLUTION));
            // Deleting with children takes the whole subtree along, so no resolution of the card
            // remains.
            docHelper.ResolutionTreeHelper.DeleteResolution(rootLoaded, true);
            Assert.Empty(EntityHelper.Search(saved));
        }

        [Fact]
        public void Resolutions_under_a_parent_are_numbered_under_its_number_without_the_children_of_a_sibling_of_equal_weight()
        {
            using var ctx = _fixture.Open();
            // Card 95003 is used only by this test, so its resolution tree holds nothing but what
            // the test builds.
            Sql(@"INSERT INTO DOC_RC (ISN_DOC, KIND_DOC, DUE_DOCGROUP, DOC_DATE, DOC_YEAR, SECURLEVEL, FREE_NUM, ORDER_NUM, DUE_CARD_REG, ISN_CARD_REG,
    ACCESS_MODE, DELETED, E_DOCUMENT, ANNOTAT)
VALUES (95003, 1, '0.INP1.', '2026-03-02', 2026, 1, 'ВХ-3', 3, '0.', 0, 0, 0, 0, 'Письмо о сроках') ON CONFLICT DO NOTHING;
INSERT INTO REF_ACCESS_CARD (ISN_REF_DOC, DUE, KIND_DOC) VALUES (95003, '0.', 1) ON CONFLICT DO NOTHING;");
            var changes = ctx.Changes = new Changes();
            var docHelper = new DOC_RC_Helper(ctx, EntityHelper.Load<DOC_RC_Entity>(new DOC_RC_Ref(95003)));
            RESOLUTION_Entity Res(RESOLUTION_Entity parent, string text, long weight)
            {
                var res = NewResolution(docHelper, parent, text);
                res.WEIGHT = weight;
                return res;
            }
            // The second and the third top-level resolution have the same weight.
            var first = Res(null, "Рассмотреть", 1);
            var second = Res(null, "Подготовить ответ", 2);
            var third = Res(null, "Проверить сроки", 2);
            var children = new[] { Res(second, "Собрать сведения", 1), Res(second, "Согласовать", 2) };
            Res(third, "Уточнить даты", 1);
            changes.Save();
            ctx.Changes = null;

            var tree = new DOC_RC_Helper(ctx, EntityHelper.Load<DOC_RC_Entity>(new DOC_RC_Ref(95003), LoadOptions.Reload)).ResolutionTreeHelper;
            // GetItems under second returns exactly its two children in weight order. Third's
            // child is not among them, although third has the same weight as second.
            Assert.Equal(children.Select(r => r.ISN_RESOLUTION), tree.GetItems(ResolutionKind.ProjectAndSent, ResolutionFilter.None, (RESOLUTION_Ref)second.Ref).Select(r => r.ISN_RESOLUTION));
            var under = tree.GetNumberedItems(ResolutionKind.ProjectAndSent, ResolutionFilter.None, (RESOLUTION_Ref)second.Ref).ToList();
            var all = tree.GetNumberedItems(ResolutionKind.ProjectAndSent, ResolutionFilter.None, null).ToDictionary(kv => kv.Key.ISN_RESOLUTION, kv => kv.Value);
            // The first top-level resolution is numbered "1".
            Assert.Equal("1", all[first.ISN_RESOLUTION]);
            // Children are numbered under their parent's number: if second is "2", its children
            // are "2.1" and "2.2".
            Assert.Equal(new[] { all[second.ISN_RESOLUTION] + ".1", all[second.ISN_RESOLUTION] + ".2" }, under.Select(kv => kv.Value));
            Assert.Equal(children.Select(r => r.ISN_RESOLUTION), under.Select(kv => kv.Key.ISN_RESOLUTION));
        }

        [Fact]
        public void Final_delete_of_a_deleted_card_removes_it_with_its_resolution_and_the_resolutions_reply()
        {
            using var ctx = _fixture.Open();
            // The administrator registers in the card index "0.K8.".
            Sql(@"INSERT INTO DEPARTMENT (DUE, ISN_NODE, ISN_HIGH_NODE, PARENT_DUE, IS_NODE, CLASSIF_NAME, DELETED, PROTECTED, WEIGHT, DEPARTMENT_DUE, CARD_FLAG, POST_H)
VALUES ('0.K8.', 92008, 0, '0.', 0, 'Экспедиция', 0, 0, 8, '0.K8.', 1, 0);
INSERT INTO USERCARD (ISN_LCLASSIF, DUE, HOME_CARD, FUNCLIST) VALUES (0, '0.K8.', 0, repeat('1', 40));
INSERT INTO USER_CARD_DOCGROUP (ISN_LCLASSIF, DUE_CARD, DUE, FUNC_NUM, ALLOWED) SELECT 0, '0.K8.', '0.', n, 1 FROM generate_series(1, 40) n;");
            EntityHelper.RegisterChanged(new USER_CL_Ref(0));
            ctx.ViewContext().CURRENT_CARD = "0.K8.";
            ctx.Changes = new Changes();
            var doc = DOC_RC_Builder.Create(ctx, new DOC_RC_Builder.RegParams { DUE_DOCGROUP = "0.PRJ1.", DOC_DATE = DateTime.Today });
            doc.ANNOTAT = "Удаляемое письмо";
            ctx.Changes.Save();
            var changes = ctx.Changes = new Changes();
            var docHelper = new DOC_RC_Helper(ctx, EntityHelper.Load<DOC_RC_Entity>(doc.Ref, LoadOptions.Reload));
            var res = NewResolution(docHelper, null, "Исполнить");
            docHelper.CreateResolutionHelper(res).Append_REPLY_Department(new DEPARTMENT_Ref("0.D2."));
            changes.Save();

            // The first pass deletes the card itself. The second pass gets null and instead loads
            // the card through DOC_DELETED by its key and deletes that, so the card is deleted
            // twice. Each pass puts a DOC_RC_TRule for the deleted object beside it.
            foreach (var stored in new EntityBase[] { EntityHelper.LoadForEdit<DOC_RC_Entity>(doc.Ref), null })
            {
                var del = stored ?? EntityHelper.LoadForEdit<DOC_DELETED_Entity>(new DOC_DELETED_Ref(doc.ISN_DOC));
                del._State = EntityStateEnum.Deleted;
                changes = ctx.Changes = new Changes();
                changes.Put(del);
                changes.Put(new DOC_RC_TRule { ObjectRef = del.Ref });
                changes.Save();
            }

            Assert.Null(EntityHelper.Load<DOC_RC_Entity>(doc.Ref, LoadOptions.Reload));
            // The sum of the resolutions of the card and the replies of its resolution must be 0.
            // With one of each stored, that means both are gone.
            Assert.Equal(0L, NamedSql.Scalar<long>("SELECT (SELECT count(*) FROM RESOLUTION WHERE ISN_REF_DOC = @d) + (SELECT count(*) FROM REPLY WHERE ISN_RESOLUTION = @r)",
                ("d", doc.ISN_DOC), ("r", res.ISN_RESOLUTION)));
        }

        [Fact]
        public void Resolution_with_a_file_saves_the_file_under_the_resolutions_key()
        {
            using var ctx = _fixture.Open();
            var res = OutgoingCardResolution(ctx, "Ознакомиться с приложением");
            var rf = NewFile(res, "приложение.txt", KIND_ACCESS_Values.FULL);
            ctx.Changes.Save();
            // The file is stored with the resolution's key in ISN_REF_DOC, not the card's.
            Assert.Equal(res.Res.ISN_RESOLUTION, EntityHelper.Load<REF_FILE_Entity>(rf.Ref, LoadOptions.Reload).ISN_REF_DOC);
        }

        [Fact]
        public void Author_comment_file_order_of_a_resolution_is_checked_by_the_authors_rights()
        {
            using var ctx = _fixture.Open();
            var res = OutgoingCardResolution(ctx, "С комментарием автора");
            Assert.True(res.CanEditFileWeight(null));
            Assert.True(res.CanEditFileWeight("Comments_Ass"));
            // The change set is dropped without a save, so nothing from this test is stored.
            ctx.Changes = null;
        }

        [Fact]
        public void Resolution_file_with_an_access_list_saves_with_its_row_and_is_refused_without_one()
        {
            using var ctx = _fixture.Open();
            var res = OutgoingCardResolution(ctx, "Только для юриста");
            var file = NewFile(res, "договор.txt", KIND_ACCESS_Values.LEVEL_EXCEPT);
            // A file with LEVEL_EXCEPT access is saved together with its access row for D2.
            res.Append_REF_FILE_ACCESS((REF_FILE_Ref)file.Ref, new DEPARTMENT_Ref("0.D2."));
            ctx.Changes.Save();
            Assert.Equal("0.D2.", Assert.Single(EntityHelper.Load<REF_FILE_Entity>(file.Ref, LoadOptions.Reload).REF_FILE_ACCESS_List).DUE_DEP);

            NewFile(OutgoingCardResolution(ctx, "Только для бухгалтера"), "смета.txt", KIND_ACCESS_Values.LEVEL_EXCEPT);
            // A second LEVEL_EXCEPT file without an access row is refused by a LogicException that
            // names the empty list. OutgoingCardResolution has replaced ctx.Changes, so only the
            // second resolution is in this save.
            Assert.Contains("Не заполнено поле \"REF_FILE_ACCESS_List\"", Assert.ThrowsAny<LogicException>(() => ctx.Changes.Save()).Message);
        }

        [Fact]
        public void File_of_a_project_version_is_read_through_the_versions_helper()
        {
            using var ctx = _fixture.Open();
            var prj = SaveProject(ctx, "0.PRJ1.");
            var changes = new Changes();
            var version = EntityUpdateHelper.CreateEmpty<REF_FILE_VERSION_Entity>();
            // The version row points to the saved project, and the file is appended to the
            // version, so the file is owned by the version.
            version.ISN_REF_DOC = prj.ISN_PRJ;
            var rf = EntityUpdateHelper.AppendChild<REF_FILE_Entity>(version);
            (rf.DESCRIPTION, rf.NAME, rf.SECURLEVEL, rf.ACCESS_MODE) = ("версия.txt", "-?irf?.txt", 1, 1);
            changes.Put(version);
            changes.Save();

            rf = EntityHelper.Load<REF_FILE_Entity>(rf.Ref, LoadOptions.Reload);
            // For this file, GetFileHelper returns the version helper, and the file's owner ref is
            // the version's ref.
            Assert.IsType<RefFileVersionHelper>(RefFileHelper.GetFileHelper(rf, ctx));
            Assert.IsType<REF_FILE_VERSION_Ref>(rf.OwnerRef);
        }

        [Fact]
        public void Outside_executor_of_a_new_resolution_becomes_an_addressee_of_the_card_once()
        {
            using var ctx = _fixture.Open();
            // Adds an outside organisation and its contact, which becomes the executor of the
            // resolution.
            Sql("INSERT INTO ORGANIZ_CL (DUE, ISN_NODE, IS_NODE, ISN_HIGH_NODE, PARENT_DUE, CLASSIF_NAME, DELETED, PROTECTED, WEIGHT) VALUES ('0.O95.', 95101, 1, 0, '0.', 'Поставщик', 0, 0, 95) ON CONFLICT DO NOTHING;" +
                "INSERT INTO CONTACT (ISN_CONTACT, ISN_ORGANIZ, DUE, ORDERNUM, SURNAME, DELETED, IS_NODE) VALUES (95201, 95101, '0.O95.', 0, 'Снабженцев', 0, 1) ON CONFLICT DO NOTHING");
            ctx.Changes = new Changes();
            var docHelper = new DOC_RC_Helper(ctx, EntityHelper.Load<DOC_RC_Entity>(new DOC_RC_Ref(95001)));
            var helper = docHelper.CreateResolutionHelper(NewResolution(docHelper, null, "Ответить поставщику"));
            helper.Append_REPLY_Contact(new CONTACT_Ref(95201));
            // The first call adds the contact to the card's addressees and returns true.
            Assert.True(helper.UpdateRcAddressee());
            Assert.Equal(95201L, Assert.Single(docHelper.DocRc.REF_SEND_List).ISN_CONTACT);
            // The contact is an unsent addressee now: nothing more is added.
            Assert.False(helper.UpdateRcAddressee());
            ctx.Changes = null;
        }

        [Fact]
        public void A_department_already_an_executor_of_the_resolution_is_refused_a_second_time()
        {
            using var ctx = _fixture.Open();
            ctx.Changes = new Changes();
            var docHelper = new DOC_RC_Helper(ctx, EntityHelper.Load<DOC_RC_Entity>(new DOC_RC_Ref(95001)));
            var helper = docHelper.CreateResolutionHelper(NewResolution(docHelper, null, "Исполнить один раз"));
            helper.Append_REPLY_Department(new DEPARTMENT_Ref("0.D2."));
            // Adding D2 a second time throws, and the list still holds a single reply.
            Assert.Contains("Дублирование исполнителей", Assert.ThrowsAny<AppException>(() => helper.Append_REPLY_Department(new DEPARTMENT_Ref("0.D2."))).Message);
            Assert.Single(helper.Res.REPLY_List);
            ctx.Changes = null;
        }

        [Fact]
        public void Signed_project_is_registered_as_a_card_once_and_its_queued_notifications_follow_the_card()
        {
            using var ctx = _fixture.Open();
            // The administrator signs for the whole tree and registers in the card index "0.K9.".
            Sql(@"INSERT INTO USERDEP (ISN_LCLASSIF, DUE, FUNC_NUM, WEIGHT, DEEP, ALLOWED) VALUES (0, '0.', 12, 1, 1, 1);
INSERT INTO DEPARTMENT (DUE, ISN_NODE, ISN_HIGH_NODE, PARENT_DUE, IS_NODE, CLASSIF_NAME, DELETED, PROTECTED, WEIGHT, DEPARTMENT_DUE, CARD_FLAG, POST_H)
VALUES ('0.K9.', 92009, 0, '0.', 0, 'Канцелярия', 0, 0, 9, '0.K9.', 1, 0);
INSERT INTO USERCARD (ISN_LCLASSIF, DUE, HOME_CARD, FUNCLIST) VALUES (0, '0.K9.', 0, repeat('1', 40));
INSERT INTO USER_CARD_DOCGROUP (ISN_LCLASSIF, DUE_CARD, DUE, FUNC_NUM, ALLOWED) SELECT 0, '0.K9.', '0.', n, 1 FROM generate_series(1, 40) n;");
            EntityHelper.RegisterChanged(new USER_CL_Ref(0));
            ctx.ViewContext().CURRENT_CARD = "0.K9.";
            var prj = EntityHelper.LoadForEdit<PRJ_RC_Entity>(SaveProject(ctx, "0.PRJ1.").Ref);
            var sign = prj.PRJ_VISA_SIGN_List.Single(v => v.KIND == VisaSignKind.SIGN);
            (sign.SIGN_TYPE, sign.REP_DATE, prj.PRJ_STAGE) = (1, DateTime.Now, PrjStage.Approved);
            ctx.Changes = new Changes();
            ctx.Changes.Put(prj);
            ctx.Changes.Save();
            // Queues a notification with object kind 7 for the project's key, so the test can see
            // where it points after registration.
            Sql($"INSERT INTO EVNT_QUEUE_ITEM (ISN_SUBSCRIPTION, ISN_EVENT, KIND_OBJECT, OBJECT_ID) VALUES (1, 1, 7, '{prj.ISN_PRJ}')");

            ctx.Changes = new Changes();
            // Registration returns the new card's key; the key is also used as the failure
            // message.
            long isnDoc = DOC_RC_Builder.AutoRegFromPrj(ctx, prj.ISN_PRJ);
            Assert.True(isnDoc > 0, isnDoc.ToString());
            Assert.StartsWith("ПП-", EntityHelper.Load<DOC_RC_Entity>(new DOC_RC_Ref(isnDoc), LoadOptions.Reload).FREE_NUM);
            // The queued item now points to the card, with kind 1 and the card's key.
            Assert.Equal("1:" + isnDoc, NamedSql.Scalar<string>("SELECT KIND_OBJECT || ':' || OBJECT_ID FROM EVNT_QUEUE_ITEM WHERE ISN_SUBSCRIPTION = 1"));

            // The save made the project registered, and no card is registered from it again.
            Assert.Equal(PrjStage.Registered, EntityHelper.Load<PRJ_RC_Entity>(prj.Ref, LoadOptions.Reload).PRJ_STAGE);
            var again = new DOC_RC_Builder.RegParams { DUE_DOCGROUP = "0.PRJ1.", DOC_DATE = DateTime.Today, regfromprj = 1, isn_prj = prj.ISN_PRJ };
            // A second registration of the same project, through API_Build_DOC_RC in card '0.K9.',
            // is refused with this message.
            Assert.Equal("Проект, из которого регистрируется РК, уже зарегистрирован",
                Assert.ThrowsAny<LogicException>(() => Program.InvokeOperation("API_Build_DOC_RC", JsonConverter.Serialize(again), "0.K9.")).Message);
        }

        [Fact]
        public void Approved_project_without_a_signature_is_refused_auto_registration()
        {
            using var ctx = _fixture.Open();
            ctx.ViewContext().CURRENT_CARD = "0.";
            var prj = EntityHelper.LoadForEdit<PRJ_RC_Entity>(SaveProject(ctx, "0.PRJ1.").Ref);
            // The project is approved, but its signer row is never signed.
            prj.PRJ_STAGE = PrjStage.Approved;
            ctx.Changes = new Changes();
            ctx.Changes.Put(prj);
            ctx.Changes.Save();

            // Refused cleanly: nothing is registered and the reason goes to the protocol of the project.
            ctx.Changes = new Changes();
            // AutoRegFromPrj returns 0 rather than throwing, and the project stays approved.
            Assert.Equal(0L, DOC_RC_Builder.AutoRegFromPrj(ctx, prj.ISN_PRJ));
            Assert.Equal(PrjStage.Approved, EntityHelper.Load<PRJ_RC_Entity>(prj.Ref, LoadOptions.Reload).PRJ_STAGE);
            // The reason is written to the PROT row of table 'P' for the project.
            Assert.Contains("должен быть подписывающий", NamedSql.Scalar<string>("SELECT OPER_COMMENT FROM PROT WHERE TABLE_ID = 'P' AND REF_ISN = @p", ("p", prj.ISN_PRJ)));
        }

        [Fact]
        public void Project_of_a_group_with_unique_numbers_is_refused_a_number_another_project_has()
        {
            using var ctx = _fixture.Open();
            // Group '0.PRJ3.' has the template '{1}' and PRJ_TEST_UNIQ_FLAG set, so every project
            // of the group gets only the group index as its number.
            Sql(@"INSERT INTO DOCGROUP_CL (DUE, ISN_NODE, ISN_HIGH_NODE, PARENT_DUE, IS_NODE, CLASSIF_NAME, DELETED, PROTECTED, WEIGHT, RC_TYPE, DOCGROUP_INDEX,
    PRJ_NUM_FLAG, PRJ_SHABLON, SHABLON, E_DOCUMENT, PRJ_AUTO_REG, PRJ_DEL_AFTER_REG, PRJ_APPLY_EDS, PRJ_APPLY2_EDS, PRJ_APPLY_EXEC_EDS, PRJ_TEST_UNIQ_FLAG)
VALUES ('0.PRJ3.', 91004, 0, '0.', 1, 'Уникальные', 0, 0, 4, 3, 'ПУ', 1, '{1}', '{1}-{2}', 0, 0, 0, 0, 0, 0, 1)");
            var first = SaveProject(ctx, "0.PRJ3.");
            // FREE_NUM is only the index "ПУ", without ORDER_NUM.
            Assert.Equal("ПУ", first.FREE_NUM);
            var e = Assert.ThrowsAny<LogicException>(() => SaveProject(ctx, "0.PRJ3."));
            // The second project would get the same "ПУ", so it is refused. The message contains
            // the first project's PRJ_DATE in dd.MM.yyyy form.
            Assert.Equal($"Документ с № ПУ от {first.PRJ_DATE:dd.MM.yyyy} уже зарегистрирован в системе.", e.Message);
        }
    }
}
