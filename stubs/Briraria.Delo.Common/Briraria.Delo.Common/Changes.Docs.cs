// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// starting the edit of an entity of the change set by its reference.
using System;

namespace Briraria.Delo.Common
{
    public partial class Changes
    {
        /// <summary>
        /// The entity of the set with this reference, else the stored one loaded for edit and put into
        /// the set; its original is kept. The check decides whether the entity may be edited: when it
        /// is false the edit is refused.
        /// </summary>
        public T StartEdit<T>(EntityBaseRef reference, Func<T, bool> canEdit) where T : EntityBase
        {
            if (reference == null)
                return null;
            var entity = GetMerged<T>(reference);
            if (entity == null)
            {
                entity = EntityHelper.LoadForEdit<T>(reference)
                    ?? throw AppTrace.Err("Объект {0} не найден.", reference);
                StartEdit(entity);
                Put(entity);
            }
            if (canEdit != null && !canEdit(entity))
                throw AppTrace.Err("Нет прав на редактирование объекта {0}.", reference);
            return entity;
        }
    }
}
