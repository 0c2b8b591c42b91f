// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the members of a typed search that the classifier rules call.
using System;
using System.Linq.Expressions;

namespace Briraria.Delo.Common
{
    public partial class Query<T>
    {
        /// <summary>Adds a text criterion on a property of any type (its text form).</summary>
        public Query<T> TextCriterion<TProp>(Expression<Func<T, TProp>> property, string text, bool exact)
        {
            SA.TextCriteria.Add((PathOf(property.Body), text, exact));
            return this;
        }
    }
}
