// Replacement for the framework library Briraria.Delo.Common (not served by any registry): the
// checks of values and children that are allowed only for some kinds of their owner (files of a
// project: who locked it, the access list of a file).
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo.Common
{
    public partial class EntityTRIT
    {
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
    }
}
