using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;
using Xunit;

namespace Briraria.Delo96.Api.Tests
{
    /// <summary>Saving classifier entries, flat and tree, through their save rules.</summary>
    [Collection("db")]
    public class ClassifierTests
    {
        private readonly DeloFixture _fixture;

        public ClassifierTests(DeloFixture fixture) { _fixture = fixture; }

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

        [Fact]
        public void Tree_of_three_rubrics_gets_nested_due_codes_and_delete_marks_children()
        {
            using var ctx = _fixture.Open();
            var changes = new Changes();
            var a = NewRubric(changes, "0.", "Рубрика А", "A1");
            var b = NewRubric(changes, a.DUE, "Рубрика Б", "B1");
            var c = NewRubric(changes, b.DUE, "Рубрика В", "C1", 1);
            changes.Save();

            Assert.StartsWith("0.", a.DUE);
            Assert.Equal(a.DUE, b.PARENT_DUE);
            Assert.Equal(b.DUE, c.PARENT_DUE);
            Assert.True(a.ISN_NODE > 0 && b.ISN_NODE > 0 && c.ISN_NODE > 0);
            Assert.Equal(ClassifTree.CreateDue(c.ISN_NODE, ClassifTree.CreateDue(b.ISN_NODE, ClassifTree.CreateDue(a.ISN_NODE, "0."))), c.DUE);
            Assert.NotNull(EntityHelper.Load<RUBRIC_CL_Entity>(new RUBRIC_CL_Ref(c.DUE), LoadOptions.Reload));

            var edit = EntityHelper.LoadForEdit<RUBRIC_CL_Entity>(new RUBRIC_CL_Ref(a.DUE));
            edit.DELETED = 1;
            changes = new Changes();
            changes.Put(edit);
            changes.Save();
            Assert.Equal(1, EntityHelper.Load<RUBRIC_CL_Entity>(new RUBRIC_CL_Ref(b.DUE), LoadOptions.Reload).DELETED);
            Assert.Equal(1, EntityHelper.Load<RUBRIC_CL_Entity>(new RUBRIC_CL_Ref(c.DUE), LoadOptions.Reload).DELETED);
        }
    }
}
