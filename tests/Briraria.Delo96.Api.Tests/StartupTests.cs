using Briraria.Delo.Common;
using Briraria.Delo.DB;
using Briraria.Delo96.Api.Entities;
using Xunit;

namespace Briraria.Delo96.Api.Tests
{
    [Collection("db")]
    public class StartupTests
    {
        private readonly DeloFixture _fixture;

        public StartupTests(DeloFixture fixture) { _fixture = fixture; }

        [Fact]
        public void Start_registers_entities_rules_orders_commands_and_hooks()
        {
            using var ctx = _fixture.Open();
            Assert.Equal(typeof(CITIZEN_Entity), EntitiesFactory.GetEntityType("CITIZEN"));
            Assert.Equal("SEV_REPORT_TRIT", EntitiesFactory.GetTritType(typeof(SEV_REPORT_Entity))?.Name);
            Assert.Equal("SEND_DATE|ISN_JOURNAL", EntitiesFactory.GetDefaultOrderBy(typeof(JOURNAL_Entity)));
            Assert.NotNull(CmdDescManager.Find("last_ISL_EVENT", "defsimple"));
            Assert.True(PostChangeActions.IsRegistered(typeof(Startup).Assembly.FullName));
            Assert.True(PapiHeadResover.DapiCount > 0 && PapiHeadResover.PapiCount > 0);
            Assert.Equal("Администратор", ctx.User().SURNAME_PATRON);
        }
    }
}
