// Replacement for the framework library Briraria.Delo.Model (not served by any registry): the
// read check every helper offers. A helper over an entity with no rights of its own lets it be
// seen; the card helpers override it with their rights. The last warning; loading an entity from a helper.
using Briraria.Delo.Common;

namespace Briraria.Delo.Model
{
    public partial class HelperBase
    {
        /// <summary>Whether the user of the context may see the helper's object.</summary>
        public virtual bool CanView() => true;

        /// <summary>The last warning the helper gave (why its last check failed), or null.</summary>
        public string LastMessage => Warnings.Count > 0 ? Warnings[Warnings.Count - 1] : null;

        /// <summary>The entity of a reference.</summary>
        protected T Load<T>(EntityBaseRef reference) where T : EntityBase => EntityHelper.Load<T>(reference);
    }
}
