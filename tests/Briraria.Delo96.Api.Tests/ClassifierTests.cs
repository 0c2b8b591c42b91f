/*
 * Exercises the save rules of classifier entries, both flat lists keyed by ISN_LCLASSIF and trees
 * keyed by DUE codes, against a database opened through DeloFixture. Each test opens a context
 * first, builds entities with EntityUpdateHelper.CreateEmpty or AppendChild, gives new ones
 * temporary keys from changes.CreateTempISN, puts them and any rule objects (the _TRule types)
 * into a Changes, and calls Save. It then reloads with LoadOptions.Reload or counts rows with
 * NamedSql to check the result. A refusal is checked by catching the expected exception type with
 * Assert.ThrowsAny and comparing its message. The tests read real keys back from the same objects
 * after Save, so they expect Save to write the stored keys into them.
 */
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo96.Api.Entities.Helpers;
using Xunit;

namespace Briraria.Delo96.Api.Tests
{
    /// <summary>Saving classifier entries, flat and tree, through their save rules.</summary>
    [Collection("db")]
    public class ClassifierTests
    {
        /// <summary>
        /// Shared by every test of the "db" collection. Open() gives a context that each test
        /// disposes at its end; Open with a user ISN is used to save as that USER_CL row.
        /// </summary>
        private readonly DeloFixture _fixture;

        public ClassifierTests(DeloFixture fixture) { _fixture = fixture; }

        /// <summary>
        /// Puts the rubric into the Changes before returning it, so the caller can read its DUE and
        /// nest further rubrics under it in the same Changes before one Save. isNode defaults to 0;
        /// the tree test passes 1 for its last rubric and then expects a child under that rubric to
        /// be refused as a leaf.
        /// </summary>
        private static RUBRIC_CL_Entity NewRubric(Changes changes, string parentDue, string name, string code, int isNode = 0)
        {
            var r = EntityUpdateHelper.CreateEmpty<RUBRIC_CL_Entity>();
            r.DUE = ClassifTree.CreateDue(changes.CreateTempISN(), parentDue);
            r.IS_NODE = isNode;
            r.CLASSIF_NAME = name;
            r.RUBRIC_CODE = code;
            changes.Put(r);
            return r;
        }

        /// <summary>
        /// All three rubrics go into one Changes and one Save, so B and C are built on the
        /// temporary DUE codes of their parents.
        /// </summary>
        [Fact]
        public void Tree_of_three_rubrics_gets_nested_due_codes_and_delete_marks_children()
        {
            using var ctx = _fixture.Open();
            var changes = new Changes();
            var a = NewRubric(changes, "0.", "Рубрика А", "A1");
            var b = NewRubric(changes, a.DUE, "Рубрика Б", "B1");
            var c = NewRubric(changes, b.DUE, "Рубрика В", "C1", 1);
            changes.Save();

            // The root code "0." must survive as the prefix of the top rubric's code.
            Assert.StartsWith("0.", a.DUE);
            Assert.Equal(a.DUE, b.PARENT_DUE);
            Assert.Equal(b.DUE, c.PARENT_DUE);
            Assert.True(a.ISN_NODE > 0 && b.ISN_NODE > 0 && c.ISN_NODE > 0);
            // Rebuilding C's code from the stored ISN_NODE values of A, B and C shows that every
            // temporary ISN inside the nested DUE codes was replaced after Save, not just the last
            // one.
            Assert.Equal(ClassifTree.CreateDue(c.ISN_NODE, ClassifTree.CreateDue(b.ISN_NODE, ClassifTree.CreateDue(a.ISN_NODE, "0."))), c.DUE);
            Assert.NotNull(EntityHelper.Load<RUBRIC_CL_Entity>(new RUBRIC_CL_Ref(c.DUE), LoadOptions.Reload));

            // Only A is marked deleted; B and C are never put into this Changes, so their DELETED
            // = 1 can only come from the save rule.
            var edit = EntityHelper.LoadForEdit<RUBRIC_CL_Entity>(new RUBRIC_CL_Ref(a.DUE));
            edit.DELETED = 1;
            changes = new Changes();
            changes.Put(edit);
            changes.Save();
            Assert.Equal(1, EntityHelper.Load<RUBRIC_CL_Entity>(new RUBRIC_CL_Ref(b.DUE), LoadOptions.Reload).DELETED);
            Assert.Equal(1, EntityHelper.Load<RUBRIC_CL_Entity>(new RUBRIC_CL_Ref(c.DUE), LoadOptions.Reload).DELETED);

            // No child under a leaf, nor a live child under a deleted entry.
            changes = new Changes();
            NewRubric(changes, c.DUE, "Под листом", "L1");
            // A fresh Changes holds only the refused rubric. Assert.ThrowsAny also accepts
            // exceptions derived from AppException, and only part of the message is matched ("is a
            // leaf").
            Assert.Contains("является \"листом\"", Assert.ThrowsAny<AppException>(() => changes.Save()).Message);
            changes = new Changes();
            NewRubric(changes, a.DUE, "Под удалённой", "D1");
            // A is the deleted parent here, so the new rubric is refused as a live child under a
            // logically deleted entry, with a LogicException this time.
            Assert.Contains("логически удалена", Assert.ThrowsAny<LogicException>(() => changes.Save()).Message);
        }

        /// <summary>
        /// A flat entry with a temporary ISN_LCLASSIF and only a name; the rest comes from
        /// CreateEmpty and the save rules.
        /// </summary>
        private static DELIVERY_CL_Entity NewDelivery(Changes changes, string name)
        {
            var d = EntityUpdateHelper.CreateEmpty<DELIVERY_CL_Entity>();
            d.ISN_LCLASSIF = changes.CreateTempISN();
            d.CLASSIF_NAME = name;
            changes.Put(d);
            return d;
        }

        /// <summary>
        /// Reloads from the database; the join test expects null here once the row is gone.
        /// </summary>
        private static DELIVERY_CL_Entity LoadDelivery(long isn) =>
            EntityHelper.Load<DELIVERY_CL_Entity>(new DELIVERY_CL_Ref(isn), LoadOptions.Reload);

        /// <summary>
        /// The first block runs as the fixture's default user; the second as a user made here with
        /// no rights.
        /// </summary>
        [Fact]
        public void Flat_entry_takes_its_isn_as_weight_and_is_refused_for_duplicate_or_missing_name_or_missing_right()
        {
            using (var ctx = _fixture.Open())
            {
                var changes = new Changes();
                var d = NewDelivery(changes, "Курьер-уник");
                changes.Save();
                Assert.True(d.ISN_LCLASSIF > 0);
                // The stored WEIGHT is expected to equal the entry's own stored ISN, e.g. ISN 5123
                // gives WEIGHT 5123.
                Assert.Equal(d.ISN_LCLASSIF, LoadDelivery(d.ISN_LCLASSIF).WEIGHT);

                changes = new Changes();
                NewDelivery(changes, "курьер-уник");
                // The new name differs from the saved one only by the case of its first letter, so
                // the duplicate check is expected to ignore case at least this far.
                Assert.Equal("Запись с таким наименованием уже существует.", Assert.ThrowsAny<LogicException>(() => changes.Save()).Message);

                changes = new Changes();
                NewDelivery(changes, null);
                Assert.Equal("Не заполнено поле \"Наименование\".", Assert.ThrowsAny<LogicException>(() => changes.Save()).Message);

                // Inserts the user that the second block opens as, with both rights strings made
                // of zeros only (52 and 61 characters). ON CONFLICT DO NOTHING lets the insert
                // pass when that row is already in the database.
                ctx.Head.NonQuery("INSERT INTO USER_CL (ISN_LCLASSIF, CLASSIF_NAME, SURNAME_PATRON, PROTECTED, DELETED, USERTYPE, DELO_RIGHTS, TECH_RIGHTS) "
                    + "VALUES (@isn, 'NORIGHTS', 'Без прав', 0, 0, 0, @d, @t) ON CONFLICT DO NOTHING",
                    new Dictionary<string, object> { ["isn"] = 77001L, ["d"] = new string('0', 52), ["t"] = new string('0', 61) });
            }
            // The first context is disposed at the end of the block above before this one is
            // opened as user 77001.
            using (var ctx = _fixture.Open(77001))
            {
                var changes = new Changes();
                NewDelivery(changes, "Без права");
                // The same kind of entry that saved for the default user is refused for this user,
                // and the refusal names the missing right.
                Assert.Equal("Нет права \"Системный технолог\".", Assert.ThrowsAny<LogicException>(() => changes.Save()).Message);
            }
        }

        /// <summary>
        /// A department, two cabinets and an official under the department all go into one Changes
        /// and one Save.
        /// </summary>
        [Fact]
        public void Department_card_with_cabinet_and_official_saves()
        {
            using var ctx = _fixture.Open();
            var changes = new Changes();
            var dep = EntityUpdateHelper.CreateEmpty<DEPARTMENT_Entity>();
            // A department with IS_NODE 0, which the official below is nested under.
            dep.DUE = ClassifTree.CreateDue(changes.CreateTempISN(), "0.");
            dep.IS_NODE = 0;
            dep.CLASSIF_NAME = "Отдел кадров";
            dep.CARD_FLAG = 1;
            dep.CARD_NAME = "Картотека кадров";
            changes.Put(dep);
            var cab = EntityUpdateHelper.CreateEmpty<CABINET_Entity>();
            // Each cabinet gets a temporary ISN; the official names the first cabinet by that
            // temporary key before anything is saved.
            cab.ISN_CABINET = changes.CreateTempISN();
            cab.DUE = dep.DUE;
            cab.CABINET_NAME = "Кабинет кадров";
            changes.Put(cab);
            var spare = EntityUpdateHelper.CreateEmpty<CABINET_Entity>();
            (spare.ISN_CABINET, spare.DUE, spare.CABINET_NAME) = (changes.CreateTempISN(), dep.DUE, "Пустой кабинет");
            // The second cabinet is named by no official, so the deletion loop below expects it to
            // be removable.
            changes.Put(spare);
            var man = EntityUpdateHelper.CreateEmpty<DEPARTMENT_Entity>();
            man.DUE = ClassifTree.CreateDue(changes.CreateTempISN(), dep.DUE);
            man.IS_NODE = 1;
            man.SURNAME = "Иванов И.И.";
            man.DUTY = "Начальник отдела";
            // The temporary cabinet key is copied here; the later assertion that it equals the
            // stored cabinet ISN shows Save replaced it in the official as well.
            man.ISN_CABINET = cab.ISN_CABINET;
            changes.Put(man);
            changes.Save();

            var savedDep = EntityHelper.Load<DEPARTMENT_Entity>(new DEPARTMENT_Ref(dep.DUE), LoadOptions.Reload);
            var savedMan = EntityHelper.Load<DEPARTMENT_Entity>(new DEPARTMENT_Ref(man.DUE), LoadOptions.Reload);
            var savedCab = EntityHelper.Load<CABINET_Entity>(new CABINET_Ref(cab.ISN_CABINET), LoadOptions.Reload);
            // The department's own DEPARTMENT_DUE is expected to be its DUE, and the official's to
            // be the department's DUE.
            Assert.Equal(savedDep.DUE, savedDep.DEPARTMENT_DUE);
            Assert.Equal(savedDep.DUE, savedMan.DEPARTMENT_DUE);
            Assert.Equal(savedDep.DUE, savedCab.DUE);
            Assert.Equal(savedCab.ISN_CABINET, savedMan.ISN_CABINET);
            // The official's ISN_HIGH_NODE is expected to be the stored ISN_NODE of the department
            // it was nested under.
            Assert.Equal(savedDep.ISN_NODE, savedMan.ISN_HIGH_NODE);
            // A new cabinet is expected to get exactly one folder of each kind from 1 to 9.
            Assert.Equal(Enumerable.Range(1, 9), savedCab.FOLDER_List.Select(f => f.FOLDER_KIND).OrderBy(k => k));

            // New dates of the department bound the official's period.
            var edit = EntityHelper.LoadForEdit<DEPARTMENT_Entity>(savedDep.Ref);
            // Only the department is edited and put; the official's dates must follow from the
            // save rule.
            edit.START_DATE = new System.DateTime(2026, 1, 1);
            edit.END_DATE = new System.DateTime(2026, 12, 31);
            changes = new Changes();
            changes.Put(edit);
            changes.Save();
            savedMan = EntityHelper.Load<DEPARTMENT_Entity>(new DEPARTMENT_Ref(man.DUE), LoadOptions.Reload);
            Assert.Equal(new System.DateTime(2026, 1, 1), savedMan.START_DATE);
            Assert.Equal(new System.DateTime(2026, 12, 31), savedMan.END_DATE);

            // A cabinet that an official names stays; one that nothing names goes with its folders.
            foreach (var c in new[] { savedCab, spare })
            {
                // Each cabinet is loaded for edit and marked deleted in a Changes of its own, so
                // the refusal of the first does not touch the second. The second is the object
                // built before the first Save, whose Ref already carries its stored key.
                var del = EntityHelper.LoadForEdit<CABINET_Entity>(c.Ref);
                del._State = EntityStateEnum.Deleted;
                changes = new Changes();
                changes.Put(del);
                if (c == savedCab)
                    Assert.Equal("Кабинет не может быть удалён.", Assert.ThrowsAny<LogicException>(() => changes.Save()).Message);
                else
                    changes.Save();
            }
            Assert.NotNull(EntityHelper.Load<CABINET_Entity>(savedCab.Ref, LoadOptions.Reload));
            // Zero means both the spare cabinet and every folder made for it were removed.
            Assert.Equal(0L, NamedSql.Scalar<long>("SELECT (SELECT count(*) FROM CABINET WHERE ISN_CABINET = @c) + (SELECT count(*) FROM FOLDER WHERE ISN_CABINET = @c)", ("c", spare.ISN_CABINET)));
        }

        /// <summary>
        /// Sets up a user in its own context, then opens a second context as that user.
        /// </summary>
        [Fact]
        public void Technologist_of_departments_without_the_cabinets_right_adds_a_department_with_no_cabinet_only()
        {
            using (var ctx = _fixture.Open())
            {
                // Inserts user 77002 with a '1' at the first place of DELO_RIGHTS and at the tenth
                // place of TECH_RIGHTS, plus a USER_TECH row for FUNC_NUM 10 over the root "0.".
                // This insert has no ON CONFLICT clause.
                ctx.Head.NonQuery("INSERT INTO USER_CL (ISN_LCLASSIF, CLASSIF_NAME, SURNAME_PATRON, PROTECTED, DELETED, USERTYPE, DELO_RIGHTS, TECH_RIGHTS) "
                    + "VALUES (77002, 'DEPTECH', 'Технолог подразделений', 0, 0, 0, @d, @t); INSERT INTO USER_TECH (ISN_LCLASSIF, FUNC_NUM, DUE, ALLOWED) VALUES (77002, 10, '0.', 1)",
                    new Dictionary<string, object> { ["d"] = "1" + new string('0', 51), ["t"] = new string('0', 9) + "1" + new string('0', 51) });
            }
            using (var ctx = _fixture.Open(77002))
            {
                // Local helper: a top department under "0." with IS_NODE 0 and no cabinet.
                DEPARTMENT_Entity NewDepartment(Changes changes, string name)
                {
                    var dep = EntityUpdateHelper.CreateEmpty<DEPARTMENT_Entity>();
                    dep.DUE = ClassifTree.CreateDue(changes.CreateTempISN(), "0.");
                    dep.IS_NODE = 0;
                    dep.CLASSIF_NAME = name;
                    changes.Put(dep);
                    return dep;
                }
                var changes = new Changes();
                var dep = NewDepartment(changes, "Отдел без кабинета");
                changes.Save();
                Assert.NotNull(EntityHelper.Load<DEPARTMENT_Entity>(new DEPARTMENT_Ref(dep.DUE), LoadOptions.Reload));

                changes = new Changes();
                // ISN_CABINET is set after the department was put into the Changes; the expected
                // refusal shows Save sees changes made to an entity after Put.
                NewDepartment(changes, "Отдел с кабинетом").ISN_CABINET = 1;
                Assert.Equal("Нет права редактирования справочника \"Кабинеты\".", Assert.ThrowsAny<LogicException>(() => changes.Save()).Message);
            }
        }

        /// <summary>
        /// One Save creates the organisation with two contacts, an address and a bank account.
        /// </summary>
        [Fact]
        public void Organization_with_two_contacts_saves_and_joining_them_leaves_one()
        {
            using var ctx = _fixture.Open();
            var changes = new Changes();
            // The new organisation is created under the root organisation entry loaded by the DUE
            // "0.".
            var org = ClassifHelper.CreateEmptyOrganization(EntityHelper.Load<ORGANIZ_CL_Entity>(new ORGANIZ_CL_Ref("0.")), changes);
            org.IS_NODE = 1;
            org.CLASSIF_NAME = "ООО Ромашка";
            ClassifHelper.AppendContact(org, changes).SURNAME = "Петров П.П.";
            ClassifHelper.AppendContact(org, changes).SURNAME = "Петров Пётр";
            var address = EntityUpdateHelper.AppendChild<ADDRESS_Entity>(org);
            (address.ISN_ADDRESS, address.ADDRES) = (changes.CreateTempISN(), "ул. Садовая, 1");
            var bank = EntityUpdateHelper.AppendChild<BANK_RECVISIT_Entity>(org);
            // Bank details are set by column name through SetVal.
            bank.SetVal("ISN_BANK_RECV", changes.CreateTempISN());
            bank.SetVal("CLASSIF_NAME", "Расчётный счёт");
            changes.Save();

            var saved = EntityHelper.Load<ORGANIZ_CL_Entity>(new ORGANIZ_CL_Ref(org.DUE), LoadOptions.Reload);
            // Contacts appended by the test are the ones with ORDERNUM above zero; they are sorted
            // so the first one is the one expected to be kept after the join.
            var contacts = saved.CONTACT_List.Where(c => c.ORDERNUM > 0).OrderBy(c => c.ORDERNUM).ToList();
            Assert.Equal(2, contacts.Count);
            // A contact with ORDERNUM 0 whose ISN_CONTACT equals the organisation's ISN_NODE is
            // expected to exist though the test never appended one.
            Assert.Contains(saved.CONTACT_List, c => c.ORDERNUM == 0 && c.ISN_CONTACT == saved.ISN_NODE);

            var edit = EntityHelper.LoadForEdit<ORGANIZ_CL_Entity>(saved.Ref);
            changes = new Changes();
            changes.Put(edit);
            // The organisation goes into the Changes together with the rule. The contact ISNs are
            // joined by a space, and the first one listed is the one expected to remain.
            changes.Put(new ContactJoin_TRule { ObjectRef = edit.Ref, Ids = contacts[0].ISN_CONTACT + " " + contacts[1].ISN_CONTACT });
            changes.Save();

            var joined = EntityHelper.Load<ORGANIZ_CL_Entity>(saved.Ref, LoadOptions.Reload).CONTACT_List.Where(c => c.ORDERNUM > 0).ToList();
            Assert.Equal(contacts[0].ISN_CONTACT, Assert.Single(joined).ISN_CONTACT);

            // A deleted organisation takes its addresses and bank details along.
            edit = EntityHelper.LoadForEdit<ORGANIZ_CL_Entity>(saved.Ref);
            edit._State = EntityStateEnum.Deleted;
            changes = new Changes();
            changes.Put(edit);
            changes.Save();
            // The sum of both counts is expected to be zero, so neither an address nor a bank row
            // of the deleted organisation is left.
            Assert.Equal(0L, NamedSql.Scalar<long>("SELECT (SELECT count(*) FROM ADDRESS WHERE DUE_ORGANIZ = @d) + (SELECT count(*) FROM BANK_RECVISIT WHERE DUE = @d)", ("d", org.DUE)));
        }

        [Fact]
        public void Print_info_of_a_stored_contact_is_saved_without_its_organization()
        {
            using var ctx = _fixture.Open();
            // The organisation and its two contacts are inserted with plain SQL, so no
            // organisation entity is loaded or put in this test.
            NamedSql.Sql("INSERT INTO ORGANIZ_CL (DUE, ISN_NODE, IS_NODE, PARENT_DUE, CLASSIF_NAME, DELETED) VALUES ('0.8300.', 8300, 1, '0.', 'ООО Печать', 0)");
            NamedSql.Sql("INSERT INTO CONTACT (ISN_CONTACT, ISN_ORGANIZ, DUE, ORDERNUM, SURNAME, DELETED, IS_NODE) VALUES (8300, 8300, '0.8300.', 0, 'ООО Печать', 0, 1), (8310, 8300, '0.8300.', 1, 'Сидоров', 0, 1)");
            var changes = new Changes();
            var info = EntityUpdateHelper.CreateEmpty<CB_PRINT_INFO_Entity>();
            (info.ISN_OWNER, info.OWNER_KIND, info.PRINT_SURNAME) = (8310, 630, "Сидорову");
            changes.Put(info);
            // Only the print info is put; the test expects it to save for the stored contact 8310
            // with owner kind 630, and reads it back by that same pair.
            changes.Save();
            Assert.Equal("Сидорову", EntityHelper.Load<CB_PRINT_INFO_Entity>(new CB_PRINT_INFO_Ref(8310, 630), LoadOptions.Reload).PRINT_SURNAME);
        }

        /// <summary>
        /// Both organisations are saved first, then a department that links to the one to be
        /// joined, so the join has a reference to move.
        /// </summary>
        [Fact]
        public void Joining_an_organisation_points_its_references_at_the_kept_one_and_passes_its_contacts()
        {
            using var ctx = _fixture.Open();
            var root = EntityHelper.Load<ORGANIZ_CL_Entity>(new ORGANIZ_CL_Ref("0."));
            var changes = new Changes();
            var keep = ClassifHelper.CreateEmptyOrganization(root, changes);
            (keep.IS_NODE, keep.CLASSIF_NAME) = (1, "ООО Первое");
            var gone = ClassifHelper.CreateEmptyOrganization(root, changes);
            (gone.IS_NODE, gone.CLASSIF_NAME) = (1, "ООО Второе");
            ClassifHelper.AppendContact(gone, changes).SURNAME = "Контакт Второго";
            changes.Save();
            changes = new Changes();
            var dep = EntityUpdateHelper.CreateEmpty<DEPARTMENT_Entity>();
            dep.DUE = ClassifTree.CreateDue(changes.CreateTempISN(), "0.");
            (dep.IS_NODE, dep.CLASSIF_NAME, dep.CARD_FLAG, dep.CARD_NAME, dep.DUE_LINK_ORGANIZ) = (0, "Картотека связи", 1, "Картотека связи", gone.DUE);
            changes.Put(dep);
            changes.Save();

            changes = new Changes();
            changes.Put(EntityHelper.LoadForEdit<ORGANIZ_CL_Entity>(keep.Ref));
            // For a tree classifier the rule's Ids carry the DUE of the entry being joined; the
            // flat join tests give an ISN instead.
            changes.Put(new ClassifJoin_TRule { ObjectRef = keep.Ref, Ids = gone.DUE });
            changes.Save();

            Assert.Null(EntityHelper.Load<ORGANIZ_CL_Entity>(gone.Ref, LoadOptions.Reload));
            // The department's link is expected to point at the kept organisation after the join.
            Assert.Equal(keep.DUE, EntityHelper.Load<DEPARTMENT_Entity>(dep.Ref, LoadOptions.Reload).DUE_LINK_ORGANIZ);
            var contacts = EntityHelper.Load<ORGANIZ_CL_Entity>(keep.Ref, LoadOptions.Reload).CONTACT_List;
            // The kept organisation must still have exactly one ORDERNUM 0 contact, its own, even
            // though the joined one had its own such contact too.
            Assert.Equal(keep.ISN_NODE, Assert.Single(contacts, c => c.ORDERNUM == 0).ISN_CONTACT);
            // The joined organisation's contact is expected to move over with the DUE of the kept
            // one.
            Assert.Contains(contacts, c => c.SURNAME == "Контакт Второго" && c.DUE == keep.DUE);
        }

        /// <summary>
        /// Creates and saves status entries in one Changes and gives their stored ISNs in the order
        /// of the names. ToList runs the lambda, and so every Put, before Save; with lazy Select
        /// the Changes would still be empty when saved.
        /// </summary>
        private static List<long> NewStatuses(params string[] names)
        {
            var changes = new Changes();
            var list = names.Select(n =>
            {
                var e = EntityUpdateHelper.CreateEmpty<STATUS_REPLY_CL_Entity>();
                e.ISN_LCLASSIF = changes.CreateTempISN();
                e.CLASSIF_NAME = n;
                changes.Put(e);
                return e;
            }).ToList();
            changes.Save();
            return list.Select(e => e.ISN_LCLASSIF).ToList();
        }

        /// <summary>
        /// Searches only the given ISNs, joined by "|" into one criterion, and orders them by
        /// WEIGHT; an entry that was removed is missing from the list.
        /// </summary>
        private static List<string> StatusesByWeight(IEnumerable<long> isns)
        {
            var q = new Query<STATUS_REPLY_CL_Entity>();
            q.SA.AppendCriterion("ISN_LCLASSIF", string.Join("|", isns));
            return EntityHelper.Search(q).OrderBy(e => e.WEIGHT).Select(e => e.CLASSIF_NAME).ToList();
        }

        /// <summary>
        /// The status names are written A, B, C in the comments here, in the order they were
        /// created.
        /// </summary>
        [Fact]
        public void Changing_weights_reorders_entries()
        {
            using var ctx = _fixture.Open();
            var isns = NewStatuses("Вес-А", "Вес-Б", "Вес-В");
            Assert.Equal(new[] { "Вес-А", "Вес-Б", "Вес-В" }, StatusesByWeight(isns));

            // Down to an anchor puts the moved entries before it, up to an anchor after it.
            ClassifHelper.ChangeWeight("STATUS_REPLY_CL", isns[2].ToString(), false, isns[0].ToString());
            // Starting from A, B, C, entry C moved down to anchor A is put before A, giving C, A,
            // B.
            Assert.Equal(new[] { "Вес-В", "Вес-А", "Вес-Б" }, StatusesByWeight(isns));

            // From C, A, B, entry C moved up to anchor B is put after B, giving A, B, C again.
            ClassifHelper.ChangeWeight("STATUS_REPLY_CL", isns[2].ToString(), true, isns[1].ToString());
            Assert.Equal(new[] { "Вес-А", "Вес-Б", "Вес-В" }, StatusesByWeight(isns));
            // Without swapping, the entries shifted to make room are written again in the order given.
            ClassifHelper.ChangeWeight("STATUS_REPLY_CL", $"{isns[0]},{isns[2]}", false, null, false);
            // From A, B, C, entries A and C are moved together with no anchor and no swapping, and
            // the test expects A, C, B.
            Assert.Equal(new[] { "Вес-А", "Вес-В", "Вес-Б" }, StatusesByWeight(isns));

            // Tree siblings, moved without an anchor: up goes after the heaviest sibling.
            var changes = new Changes();
            // A top rubric with three children W1, W2 and W3, all saved in one Changes so that
            // their weights follow that order.
            var top = NewRubric(changes, "0.", "Веса", "W0");
            var kids = new[] { "W1", "W2", "W3" }.Select(c => NewRubric(changes, top.DUE, "Вес " + c, c, 1)).ToList();
            changes.Save();
            ClassifHelper.ChangeWeight("RUBRIC_CL", kids[0].DUE, true, null);
            var q = new Query<RUBRIC_CL_Entity>();
            q.SetCriterion(e => e.ISN_HIGH_NODE, top.ISN_NODE);
            // W1 moved up with no anchor lands after W3, the heaviest of its siblings, giving W2,
            // W3, W1.
            Assert.Equal(new[] { "W2", "W3", "W1" }, EntityHelper.Search(q).OrderBy(e => e.WEIGHT).Select(e => e.RUBRIC_CODE));
        }

        [Fact]
        public void Joining_a_flat_entry_moves_its_references_and_removes_it_and_delete_removes_the_row()
        {
            using var ctx = _fixture.Open();
            var isns = NewStatuses("Объед-1", "Объед-2");
            // A REPLY row pointing at the second status, for the join to repoint.
            NamedSql.Sql("INSERT INTO REPLY (ISN_REPLY, ISN_STATUS_REPLY) VALUES (99101, @s)", ("s", isns[1]));
            var keep = EntityHelper.LoadForEdit<STATUS_REPLY_CL_Entity>(new STATUS_REPLY_CL_Ref(isns[0]));
            var changes = new Changes();
            changes.Put(keep);
            // For a flat classifier the rule's Ids carry the ISN of the entry being joined.
            changes.Put(new ClassifJoin_TRule { ObjectRef = keep.Ref, Ids = isns[1].ToString() });
            changes.Save();
            Assert.Equal(new[] { "Объед-1" }, StatusesByWeight(isns));
            // The reply is expected to point at the kept status after the join.
            Assert.Equal(isns[0], NamedSql.Scalar<long>("SELECT ISN_STATUS_REPLY FROM REPLY WHERE ISN_REPLY = 99101"));

            keep = EntityHelper.LoadForEdit<STATUS_REPLY_CL_Entity>(new STATUS_REPLY_CL_Ref(isns[0]));
            keep._State = EntityStateEnum.Deleted;
            changes = new Changes();
            changes.Put(keep);
            changes.Save();
            // An empty list means the deleted status row is removed from the table, not only
            // marked.
            Assert.Empty(StatusesByWeight(isns));
        }

        /// <summary>
        /// The kept entry is new and its Ref still holds a temporary key when the rule is made.
        /// </summary>
        [Fact]
        public void A_new_entry_joins_the_entry_its_rule_names_by_the_new_entry_s_temporary_key()
        {
            using var ctx = _fixture.Open();
            var changes = new Changes();
            var old = NewDelivery(changes, "Присоединяемая доставка");
            changes.Save();
            changes = new Changes();
            var keep = NewDelivery(changes, "Остающаяся доставка");
            // The rule names the kept entry by that temporary Ref, and both go into one Changes;
            // the test expects Save to resolve it.
            changes.Put(new ClassifJoin_TRule { ObjectRef = keep.Ref, Ids = old.ISN_LCLASSIF.ToString() });
            changes.Save();
            Assert.Null(LoadDelivery(old.ISN_LCLASSIF));
            Assert.NotNull(LoadDelivery(keep.ISN_LCLASSIF));
        }

        /// <summary>
        /// Each path is tried in a fresh Changes: a UNC path to a share that does not exist, and a
        /// path of a form the rule does not accept.
        /// </summary>
        [Fact]
        public void Library_with_a_missing_or_malformed_folder_is_refused()
        {
            using var ctx = _fixture.Open();
            foreach (var (path, message) in new[] { (@"\\localhost\no_such_share\lib", "не существует"), ("/tmp", "Не правильный формат пути") })
            {
                var changes = new Changes();
                var lib = EntityUpdateHelper.CreateEmpty<LIB_LIBRARY_Entity>();
                lib.SetVal("ISN_LIBRARY", changes.CreateTempISN());
                lib.SetVal("NAME", "Том 1");
                var p = EntityUpdateHelper.AppendChild<LIB_PARAM_Entity>(lib);
                // The parameter row is set up under the name PATH with a fixed ISN_LIB_PARAM.
                p.SetVal("ISN_LIB_PARAM", 1003L);
                p.SetVal("PARAM_NAME", "PATH");
                p.SetVal("PARAM_VALUE", path);
                changes.Put(lib);
                Assert.Contains(message, Assert.ThrowsAny<LogicException>(() => changes.Save()).Message);
            }
        }

        /// <summary>
        /// Each helper is given its own Changes and then saved through it.
        /// </summary>
        [Fact]
        public void Blank_extra_value_rows_of_the_citizen_and_organisation_helpers_belong_to_their_owner()
        {
            using var ctx = _fixture.Open();
            var citizens = new CITIZEN_Helper { Changes = new Changes() };
            citizens.Create().CITIZEN_SURNAME = "Помощников";
            citizens.Changes.Save();
            Assert.Equal("Помощников", EntityHelper.Load<CITIZEN_Entity>(citizens.Citizen.Ref, LoadOptions.Reload).CITIZEN_SURNAME);

            // Adds an extra organisation attribute whose column appears in AR_ORGANIZ_VALUE in
            // upper case.
            DeloFixture.AddExtraAttribute("O", "test_kpp", "КПП");
            var orgs = new ORGANIZ_CL_Helper { Changes = new Changes() };
            orgs.Create(0).CLASSIF_NAME = "ООО Помощник";
            // Create is expected to have appended exactly one blank extra value row, which the
            // test fills.
            orgs.Organiz.AR_ORGANIZ_VALUE_List.Single().SetVal("TEST_KPP", "770101001");
            orgs.Changes.Save();
            var value = EntityHelper.Load<ORGANIZ_CL_Entity>(orgs.Organiz.Ref, LoadOptions.Reload).AR_ORGANIZ_VALUE_List.Single();
            // The value row is expected to carry the new organisation's stored ISN_NODE.
            Assert.Equal((orgs.Organiz.ISN_NODE, "770101001"), (value.ISN_NODE, value["TEST_KPP"]));
        }

        [Fact]
        public void Extra_attribute_description_adds_and_drops_its_column()
        {
            using var ctx = _fixture.Open();
            var ar = DeloFixture.AddExtraAttribute("O", "test_okved", "ОКВЭД");
            // The description named test_okved is expected to add a TEST_OKVED column.
            Assert.Contains("TEST_OKVED", EntityHelper.TableColumns("AR_ORGANIZ_VALUE"));

            // An organisation's value takes its ISN from the organisation; a second record is refused.
            var changes = new Changes();
            var org = ClassifHelper.CreateEmptyOrganization(EntityHelper.Load<ORGANIZ_CL_Entity>(new ORGANIZ_CL_Ref("0.")), changes);
            (org.IS_NODE, org.CLASSIF_NAME) = (1, "ООО Программы");
            changes.Save();
            var saved = EntityHelper.LoadForEdit<ORGANIZ_CL_Entity>(org.Ref);
            // The value row is appended to an organisation that was already saved, so it is new
            // while its owner is stored.
            EntityUpdateHelper.AppendChild<AR_ORGANIZ_VALUE_Entity>(saved).SetVal("TEST_OKVED", "62.01");
            changes = new Changes();
            changes.Put(saved);
            changes.Save();
            var stored = EntityHelper.Load<ORGANIZ_CL_Entity>(org.Ref, LoadOptions.Reload);
            Assert.Equal("62.01", stored.AR_ORGANIZ_VALUE_List.Single()["TEST_OKVED"]);
            Assert.Equal(stored.ISN_NODE, stored.AR_ORGANIZ_VALUE_List.Single().ISN_NODE);
            // The stored record is changed in place.
            saved = EntityHelper.LoadForEdit<ORGANIZ_CL_Entity>(org.Ref);
            // The same single row is edited; the check below expects still one row with the new
            // value.
            saved.AR_ORGANIZ_VALUE_List.Single().SetVal("TEST_OKVED", "62.02");
            changes = new Changes();
            changes.Put(saved);
            changes.Save();
            Assert.Equal("62.02", EntityHelper.Load<ORGANIZ_CL_Entity>(org.Ref, LoadOptions.Reload).AR_ORGANIZ_VALUE_List.Single()["TEST_OKVED"]);
            saved = EntityHelper.LoadForEdit<ORGANIZ_CL_Entity>(org.Ref);
            // A second value row for the same organisation is refused with an AppException.
            EntityUpdateHelper.AppendChild<AR_ORGANIZ_VALUE_Entity>(saved);
            changes = new Changes();
            changes.Put(saved);
            Assert.Contains("больше одной записи", Assert.ThrowsAny<AppException>(() => changes.Save()).Message);
            // A deleted organisation takes its values along.
            saved = EntityHelper.LoadForEdit<ORGANIZ_CL_Entity>(org.Ref);
            saved._State = EntityStateEnum.Deleted;
            changes = new Changes();
            changes.Put(saved);
            changes.Save();
            Assert.Equal(0L, NamedSql.Scalar<long>("SELECT count(*) FROM AR_ORGANIZ_VALUE WHERE DUE = @d", ("d", org.DUE)));

            var edit = EntityHelper.LoadForEdit<AR_DESCRIPT_Entity>(ar.Ref);
            edit._State = EntityStateEnum.Deleted;
            changes = new Changes();
            changes.Put(edit);
            changes.Save();
            // The dictionary manager is refreshed before the column list and the description are
            // checked.
            OneForAll<ArDictionaryManager>.Current.Refresh(true);
            Assert.DoesNotContain("TEST_OKVED", EntityHelper.TableColumns("AR_ORGANIZ_VALUE"));
            Assert.Null(EntityHelper.Load<AR_DESCRIPT_Entity>(ar.Ref, LoadOptions.Reload));
        }

        [Fact]
        public void Extra_attribute_category_is_added_and_changed_and_a_linked_one_goes_with_its_description()
        {
            using var ctx = _fixture.Open();
            // A top category (IS_NODE 0, ISN_HIGH_NODE 0), first saved and then renamed.
            var node = EntityUpdateHelper.CreateEmpty<AR_CATEGORY_Entity>();
            (node.IS_NODE, node.ISN_HIGH_NODE, node.CLASSIF_NAME) = (0, 0, "Реквизиты организаций");
            var changes = new Changes();
            changes.Put(node);
            changes.Save();
            var edit = EntityHelper.LoadForEdit<AR_CATEGORY_Entity>(node.Ref);
            edit.CLASSIF_NAME = "Реквизиты";
            changes = new Changes();
            changes.Put(edit);
            changes.Save();
            Assert.Equal("Реквизиты", EntityHelper.Load<AR_CATEGORY_Entity>(node.Ref, LoadOptions.Reload).CLASSIF_NAME);

            var ar = DeloFixture.AddExtraAttribute("O", "test_kpp", "КПП");
            var linked = EntityUpdateHelper.CreateEmpty<AR_CATEGORY_Entity>();
            (linked.IS_NODE, linked.ISN_HIGH_NODE, linked.CLASSIF_NAME, linked.ISN_AR_DESCRIPT) = (1, node.ISN_NODE, "КПП", ar.ISN_AR_DESCRIPT);
            changes = new Changes();
            changes.Put(linked);
            changes.Save();
            changes = new Changes();
            // The description and the category linked to it are both marked deleted and put into
            // one Changes.
            foreach (var e in new EntityBase[] { EntityHelper.LoadForEdit<AR_DESCRIPT_Entity>(ar.Ref), EntityHelper.LoadForEdit<AR_CATEGORY_Entity>(linked.Ref) })
            {
                e._State = EntityStateEnum.Deleted;
                changes.Put(e);
            }
            changes.Save();
            OneForAll<ArDictionaryManager>.Current.Refresh(true);
            Assert.Null(EntityHelper.Load<AR_CATEGORY_Entity>(linked.Ref, LoadOptions.Reload));
        }

        [Fact]
        public void Organization_tags_name_it_by_its_isn_node_and_are_changed_and_deleted()
        {
            using var ctx = _fixture.Open();
            var changes = new Changes();
            var org = ClassifHelper.CreateEmptyOrganization(EntityHelper.Load<ORGANIZ_CL_Entity>(new ORGANIZ_CL_Ref("0.")), changes);
            (org.IS_NODE, org.CLASSIF_NAME) = (1, "ООО Метка");
            changes.Save();
            // Loads the organisation for edit, applies the change, saves it in a new Changes and
            // gives the reloaded tags. It assigns the captured outer changes variable each time.
            List<CLASSIF_ITEM_TAG_Entity> Saved(System.Action<ORGANIZ_CL_Entity> change)
            {
                var edit = EntityHelper.LoadForEdit<ORGANIZ_CL_Entity>(org.Ref);
                change(edit);
                changes = new Changes();
                changes.Put(edit);
                changes.Save();
                return EntityHelper.Load<ORGANIZ_CL_Entity>(org.Ref, LoadOptions.Reload).CLASSIF_ITEM_TAG_List;
            }
            var tag = Assert.Single(Saved(e => EntityUpdateHelper.AppendChild<CLASSIF_ITEM_TAG_Entity>(e).ISN_CLASSIF_TAG = 21));
            // A new tag is expected to get owner kind 106 and the organisation's stored ISN_NODE
            // as its owner.
            Assert.True(tag.KIND_OWNER == 106 && tag.ISN_OWNER == org.ISN_NODE);
            Assert.Equal(22, Assert.Single(Saved(e => e.CLASSIF_ITEM_TAG_List.Single().ISN_CLASSIF_TAG = 22)).ISN_CLASSIF_TAG);
            Assert.Empty(Saved(e => e.CLASSIF_ITEM_TAG_List.Single()._State = EntityStateEnum.Deleted));
        }

        [Fact]
        public void Medo_node_keeps_a_hash_of_its_password_and_needs_one()
        {
            using var ctx = _fixture.Open();
            var changes = new Changes();
            var node = EntityUpdateHelper.CreateEmpty<MEDO_NODE_CL_Entity>();
            node.ISN_LCLASSIF = changes.CreateTempISN();
            node.CLASSIF_NAME = "Узел МЭДО";
            node.DIRECTORY = "medo_exchange";
            changes.Put(node);
            // The node is refused without a password, but it stays in the same Changes.
            Assert.Equal("Не заполнено поле \"Пароль\".", Assert.ThrowsAny<LogicException>(() => changes.Save()).Message);

            // The password rule is added to the Changes whose Save was just refused, and Save is
            // called again; the test expects it to succeed.
            changes.Put(new MEDO_NODE_CL_TRule { ObjectRef = node.Ref, SetPassword = true, NewPassword = "секрет" });
            changes.Save();
            var stored = EntityHelper.Load<MEDO_NODE_CL_Entity>(node.Ref, LoadOptions.Reload).PASSWORD;
            Assert.False(string.IsNullOrEmpty(stored));
            // The stored value must be set and must not contain the password as given.
            Assert.DoesNotContain("секрет", stored);
        }

        [Fact]
        public void Medo_node_with_the_exchange_directory_of_another_is_refused()
        {
            using var ctx = _fixture.Open();
            // Builds a Changes with a new node and a password rule, so only the exchange directory
            // can cause a refusal.
            Changes Node(string name, string directory)
            {
                var changes = new Changes();
                var node = EntityUpdateHelper.CreateEmpty<MEDO_NODE_CL_Entity>();
                node.ISN_LCLASSIF = changes.CreateTempISN();
                node.CLASSIF_NAME = name;
                node.DIRECTORY = directory;
                changes.Put(node);
                changes.Put(new MEDO_NODE_CL_TRule { ObjectRef = node.Ref, SetPassword = true, NewPassword = "пароль" });
                return changes;
            }
            Node("Узел А", "medo_a").Save();
            Assert.Equal("Запись с таким именем каталога обмена уже существует.", Assert.ThrowsAny<LogicException>(() => Node("Узел Б", "medo_a").Save()).Message);
            // After the refusal the same name saves with another directory, so the refusal came
            // from the directory alone.
            Node("Узел Б", "medo_b").Save();
        }

        [Fact]
        public void Holiday_saved_in_the_calendar_is_skipped_by_working_days_and_cannot_repeat()
        {
            using var ctx = _fixture.Open();
            // Puts a calendar day of DATE_TYPE 3 on a fixed Monday into the given Changes.
            CALENDAR_CL_Entity Holiday(Changes ch)
            {
                var day = EntityUpdateHelper.CreateEmpty<CALENDAR_CL_Entity>();
                day.SetVal("ISN_CALENDAR", ch.CreateTempISN());
                day.SetVal("DATE_CALENDAR", new System.DateTime(2026, 3, 2));
                day.SetVal("DATE_TYPE", 3);
                ch.Put(day);
                return day;
            }
            var changes = new Changes();
            Holiday(changes);
            changes.Save();

            // Friday + 1 working day: Saturday, Sunday and the Monday holiday are skipped.
            Assert.Equal(new System.DateTime(2026, 3, 3), ClassifHelper.AddWorkDays(new System.DateTime(2026, 2, 27), 1));
            // With these arguments DateAddDays is expected to give the very next day, a Saturday,
            // though AddWorkDays skips it.
            Assert.Equal(new System.DateTime(2026, 2, 28), ClassifHelper.DateAddDays(new System.DateTime(2026, 2, 27), 1, 1));

            changes = new Changes();
            Holiday(changes);
            // The same date a second time is refused, with a message about an existing record with
            // that date.
            Assert.Equal("Запись с таким значением даты уже существует.", Assert.ThrowsAny<LogicException>(() => changes.Save()).Message);
        }

        [Fact]
        public void Working_day_and_day_off_are_saved_in_the_calendar()
        {
            using var ctx = _fixture.Open();
            var changes = new Changes();
            foreach (var (date, type) in new[] { (new System.DateTime(2026, 4, 7), 4), (new System.DateTime(2026, 4, 11), 5) })
            {
                var day = EntityUpdateHelper.CreateEmpty<CALENDAR_CL_Entity>();
                day.SetVal("ISN_CALENDAR", changes.CreateTempISN());
                day.SetVal("DATE_CALENDAR", date);
                day.SetVal("DATE_TYPE", type);
                changes.Put(day);
            }
            changes.Save();
            // Exactly two rows with DATE_TYPE 4 or 5 are expected in the table after this save.
            Assert.Equal(2, NamedSql.Scalar<int>("SELECT count(*) FROM CALENDAR_CL WHERE DATE_TYPE IN (4, 5)"));
        }

        [Fact]
        public void Document_group_saves_purges_empty_defaults_and_cascades_its_protection_down()
        {
            using var ctx = _fixture.Open();
            var changes = new Changes();
            var folder = EntityUpdateHelper.CreateEmpty<DOCGROUP_CL_Entity>();
            // A folder (IS_NODE 0) and a group under it (IS_NODE 1) go into one Changes.
            folder.DUE = ClassifTree.CreateDue(changes.CreateTempISN(), "0.");
            folder.IS_NODE = 0;
            folder.CLASSIF_NAME = "Входящие";
            changes.Put(folder);
            var group = EntityUpdateHelper.CreateEmpty<DOCGROUP_CL_Entity>();
            group.DUE = ClassifTree.CreateDue(changes.CreateTempISN(), folder.DUE);
            group.IS_NODE = 1;
            group.CLASSIF_NAME = "Письма";
            group.SetVal("RC_TYPE", 1);
            group.SetVal("SHABLON", "{2}");
            group.SetVal("DOCGROUP_INDEX", "П");
            // A default value with an empty VALUE, which the save is expected to drop.
            var empty = EntityUpdateHelper.AppendChild<DOC_DEFAULT_VALUE_Entity>(group);
            empty.SetVal("DEFAULT_ID", "ANNOTAT");
            empty.SetVal("VALUE", "");
            // A default value with a value set, next to the empty one.
            var kept = EntityUpdateHelper.AppendChild<DOC_DEFAULT_VALUE_Entity>(group);
            kept.SetVal("DEFAULT_ID", "SECURLEVEL");
            kept.SetVal("VALUE", "1");
            changes.Put(group);
            changes.Save();

            var saved = EntityHelper.Load<DOCGROUP_CL_Entity>(new DOCGROUP_CL_Ref(group.DUE), LoadOptions.Reload);
            // With the number template "{2}" the group is expected to be saved with TEST_UNIQ_FLAG
            // 0.
            Assert.Equal(0, saved.TEST_UNIQ_FLAG);
            Assert.DoesNotContain(saved.DOC_DEFAULT_VALUE_List, v => v.DEFAULT_ID == "ANNOTAT");

            var edit = EntityHelper.LoadForEdit<DOCGROUP_CL_Entity>(new DOCGROUP_CL_Ref(folder.DUE));
            edit.SetVal("REG_DATE_PROTECTED", 1);
            changes = new Changes();
            changes.Put(edit);
            // Only the folder is edited; the cascade rule put next to it is what carries
            // REG_DATE_PROTECTED down to the group.
            changes.Put(new DocGroupCascade_TRule { ObjectRef = edit.Ref, CascadeUpdate_REG_DATE_PROTECTED = true });
            changes.Save();
            Assert.Equal(1, EntityHelper.Load<DOCGROUP_CL_Entity>(new DOCGROUP_CL_Ref(group.DUE), LoadOptions.Reload)["REG_DATE_PROTECTED"]);

            // A deleted group takes its default values and file limits along.
            edit = EntityHelper.LoadForEdit<DOCGROUP_CL_Entity>(new DOCGROUP_CL_Ref(group.DUE));
            edit._State = EntityStateEnum.Deleted;
            changes = new Changes();
            changes.Put(edit);
            changes.Save();
            // Zero means no default value and no file limit row of the deleted group is left.
            Assert.Equal(0L, NamedSql.Scalar<long>("SELECT (SELECT count(*) FROM DOC_DEFAULT_VALUE WHERE DUE = @d) + (SELECT count(*) FROM DG_FILE_CONSTRAINT WHERE DUE = @d)", ("d", group.DUE)));
        }

        [Fact]
        public void Document_group_with_an_order_number_template_saves_without_uniqueness_checking()
        {
            using var ctx = _fixture.Open();
            var changes = new Changes();
            var group = EntityUpdateHelper.CreateEmpty<DOCGROUP_CL_Entity>();
            group.DUE = ClassifTree.CreateDue(changes.CreateTempISN(), "0.");
            group.IS_NODE = 1;
            group.CLASSIF_NAME = "Приказы";
            group.SetVal("RC_TYPE", 1);
            group.SetVal("SHABLON", "{E}");
            group.SetVal("DOCGROUP_INDEX", "Пр");
            changes.Put(group);
            changes.Save();

            // The template "{E}" also gives TEST_UNIQ_FLAG 0.
            Assert.Equal(0, EntityHelper.Load<DOCGROUP_CL_Entity>(new DOCGROUP_CL_Ref(group.DUE), LoadOptions.Reload).TEST_UNIQ_FLAG);
        }

        [Fact]
        public void Link_pair_saves_pointing_at_each_other_and_a_one_sided_pair_is_refused()
        {
            using var ctx = _fixture.Open();
            // Local helper: a link of type 1 whose ISN_PARE_LINK names its pair.
            LINK_CL_Entity Link(Changes ch, long isn, long pair, string name, int dir)
            {
                var l = EntityUpdateHelper.CreateEmpty<LINK_CL_Entity>();
                l.ISN_LCLASSIF = isn;
                l.ISN_PARE_LINK = pair;
                l.CLASSIF_NAME = name;
                l.LINK_TYPE = 1;
                l.LINK_DIR = dir;
                ch.Put(l);
                return l;
            }
            var changes = new Changes();
            // Both temporary keys are made before either link, so each link can name the other.
            long a = changes.CreateTempISN(), b = changes.CreateTempISN();
            var la = Link(changes, a, b, "Во исполнение", 0);
            var lb = Link(changes, b, a, "Исполнено в", 1);
            changes.Save();
            Assert.True(la.ISN_LCLASSIF > 0 && lb.ISN_LCLASSIF > 0);
            // Each stored link is expected to point at the stored key of the other, so Save
            // replaced the temporary keys inside ISN_PARE_LINK too.
            Assert.Equal(lb.ISN_LCLASSIF, EntityHelper.Load<LINK_CL_Entity>(la.Ref, LoadOptions.Reload).ISN_PARE_LINK);
            Assert.Equal(la.ISN_LCLASSIF, EntityHelper.Load<LINK_CL_Entity>(lb.Ref, LoadOptions.Reload).ISN_PARE_LINK);

            changes = new Changes();
            // The pair named is a temporary key that no entity in this Changes has; LINK_TYPE is
            // changed after Put.
            var lone = Link(changes, changes.CreateTempISN(), changes.CreateTempISN(), "Без пары", 0);
            lone.LINK_TYPE = 2;
            Assert.Equal("Парный элемент отсутствует или не ссылается на текущий.", Assert.ThrowsAny<AppException>(() => changes.Save()).Message);
        }

        [Fact]
        public void Two_new_formats_in_one_save_get_keys_of_their_own_and_a_stored_one_is_changed()
        {
            using var ctx = _fixture.Open();
            // The STREAMSCAN_FUNCTIONS parameter is set to YES and saved in its own Changes before
            // any format is made.
            var sys = EntityHelper.LoadForEdit<SYS_PARMS_Entity>(new SYS_PARMS_Ref());
            var scan = sys.USER_PARMS_List.Single(p => p.PARM_NAME == "STREAMSCAN_FUNCTIONS");
            scan.PARM_VALUE = "YES";
            var changes = new Changes();
            changes.Put(scan);
            changes.Save();
            // Format captures the variable changes, not its value, so the formats go into the new
            // Changes assigned just below.
            FORMAT_CL_Entity Format(string graphic, string text)
            {
                var f = EntityUpdateHelper.CreateEmpty<FORMAT_CL_Entity>();
                f.ISN_LCLASSIF = changes.CreateTempISN();
                f.CLASSIF_NAME = graphic + "/" + text;
                f.FORMAT_GNAME = graphic;
                f.FORMAT_TNAME = text;
                changes.Put(f);
                return f;
            }
            changes = new Changes();
            var pdf = Format("pdf", "no");
            var txt = Format("no", "txt");
            changes.Save();
            // Two formats from one Save are expected to get distinct stored keys.
            Assert.True(pdf.ISN_LCLASSIF > 0 && txt.ISN_LCLASSIF > 0 && pdf.ISN_LCLASSIF != txt.ISN_LCLASSIF);
            var edit = EntityHelper.LoadForEdit<FORMAT_CL_Entity>(pdf.Ref);
            (edit.NOTE, edit.FORMAT_TNAME) = ("PDF с текстом", "pdf");
            changes = new Changes();
            changes.Put(edit);
            changes.Save();
            // Only the text name of the stored format is checked after the edit.
            Assert.Equal("pdf", EntityHelper.Load<FORMAT_CL_Entity>(pdf.Ref, LoadOptions.Reload).FORMAT_TNAME);
        }
    }
}
