// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the save rules of an entity (its TRIT): a change set runs BeforeSave, Save, AfterSave and,
// after the commit, AfterCommit on the TRIT of each changed entity.
namespace Briraria.Delo.Common
{
    public interface IEntityTRIT
    {
        EntityBase Entity { get; }
        EntityBase Original { get; }
    }

    public partial class EntityTRIT : IEntityTRIT
    {
        public EntityTRIT(EntityBase entity, EntityBase original)
        {
            Entity = entity;
            Original = original;
        }

        public EntityBase Entity { get; }

        public EntityBase Original { get; }

        /// <summary>The context of the request that saves.</summary>
        public RequestContextBase Context => WorkContext.Current;
    }
}
