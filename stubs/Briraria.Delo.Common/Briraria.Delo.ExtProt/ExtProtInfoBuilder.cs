// Replacement for the framework library Briraria.Delo.ExtProt (not served by any registry):
// the base of the application's audit record builders, with the helpers they use to reach the
// owners of an entity (from the change set, else from the database) and to give the keys the
// save fixed for temporary ones.
using System;
using Briraria.Delo.Abstractions.ExtProt;
using Briraria.Delo.Common;

namespace Briraria.Delo.ExtProt
{
    public abstract class ExtProtInfoBuilder
    {
        /// <summary>Whether the framework records the entity by itself: true, false, or null when
        /// the builder does not know the entity.</summary>
        public virtual bool? NeedProtRender(EntityBase entity) => null;

        /// <summary>Makes the record of one entity and adds it to the buffer; null when the entity
        /// gets none.</summary>
        public abstract ExtProtInfo AddProtInfo(ExtProtBuffer buffer, EntityBase entity, ExtProtOperation oper);

        /// <summary>Makes the records of the buffer's change set.</summary>
        public abstract void AddProtInfo(ExtProtBuffer buffer);

        /// <summary>The entity of the reference: the one of the change set, else the stored one.</summary>
        protected static T GetHead<T>(Changes changes, EntityBaseRef reference) where T : EntityBase
        {
            if (reference == null)
                return null;
            return changes?.GetMerged<T>(reference) ?? EntityHelper.Load<T>(reference);
        }

        /// <summary>The child entity of the reference: the one of the change set, else the stored
        /// one; when <paramref name="required"/> a missing child is an error.</summary>
        protected static T GetChild<T>(Changes changes, EntityBaseRef reference, bool required) where T : EntityBase
        {
            var child = GetHead<T>(changes, reference);
            if (child == null && required)
                throw AppTrace.Err("Не найден объект {0} для протокола.", reference);
            return child;
        }

        /// <summary>The key a save fixed for a temporary one (the key itself otherwise).</summary>
        protected static long? FixIsn(object isn, ExtProtBuffer buffer)
        {
            if (isn == null)
                return null;
            var map = buffer?.Changes?.SequenceMap;
            if (map != null && map.TryGetFixed(isn, out var fixedIsn))
                isn = fixedIsn;
            return Convert.ToInt64(isn);
        }
    }
}
