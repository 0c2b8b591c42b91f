// Replacement for the framework library Briraria.Delo.Common (not served by any registry): the
// checks and defaults the card rules use: values and children allowed only for some kinds of
// the owner, defaults, children taken out of a save.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo.Common
{
    public partial class EntityTRIT
    {
        /// <summary>Sets a field that has no value.</summary>
        public static void SetDefaultVal<T>(T entity, string field, object value) where T : EntityBase =>
            SetDefaultVal(entity, field, value, false);

        /// <summary>
        /// For an owner whose kind is one of <paramref name="kinds"/> the value is required (when
        /// <paramref name="required"/>); for any other kind it must be empty (when
        /// <paramref name="emptyOtherwise"/>).
        /// </summary>
        public static void ValidateValueRequiredAndExistsByKind(object value, string name, string section, bool required, bool emptyOtherwise, object kind, params object[] kinds)
        {
            if (kinds != null && kinds.Any(k => ValuesEqual(k, kind)))
            {
                if (required)
                    ValidateValueRequired(value, name, section);
            }
            else if (emptyOtherwise)
                ValidateValueIsEmpty(value, name, section);
        }

        /// <summary>
        /// For an owner whose kind is one of <paramref name="allowedKinds"/> the children are required
        /// (when <paramref name="isRequired"/>); for any other kind there must be none.
        /// </summary>
        protected void ValidateChildRequiredAndExistsByKind<TChild>(IEnumerable<TChild> children, string childName, bool isRequired, object kind, params object[] allowedKinds) where TChild : EntityBase
        {
            bool any = children != null && children.Any(c => c._State != EntityStateEnum.Deleted);
            if (allowedKinds != null && allowedKinds.Any(k => ValuesEqual(k, kind)))
            {
                if (isRequired && !any)
                    throw LogicTrace.Err("Не заполнен реквизит \"" + childName + "\".");
            }
            else if (any)
                throw LogicTrace.Err("Реквизит \"" + childName + "\" должен быть пустым.");
        }

        /// <summary>Takes out of the list (so they are not saved) the entities that match.</summary>
        public static void DiscardFromList<T>(List<T> list, Func<T, bool> match) where T : EntityBase
        {
            list?.RemoveAll(e => match(e));
        }

        /// <summary>Marks the owner's children with the given references deleted.</summary>
        protected static void DeleteChildren<TRef>(EntityBase owner, IEnumerable<TRef> refs) where TRef : EntityBaseRef =>
            EntityUpdateHelper.DeleteChildren(owner, refs);
    }
}
