// Replacement for the framework library Briraria.Delo.Common (not served by any registry): a
// chain of conditions over a value, value.If(cond, then).If(cond, then).Default(otherwise); the
// first condition that holds gives the result.
using System;

namespace Briraria.Delo.Common
{
    public static class ConditionalExtensions
    {
        public static Conditional<TIn, TOut> If<TIn, TOut>(this TIn value, Func<TIn, bool> condition, Func<TIn, TOut> then) =>
            new Conditional<TIn, TOut>(value).If(condition, then);
    }

    public sealed class Conditional<TIn, TOut>
    {
        private readonly TIn _value;
        private bool _matched;
        private TOut _result;

        public Conditional(TIn value) { _value = value; }

        public Conditional<TIn, TOut> If(Func<TIn, bool> condition, Func<TIn, TOut> then)
        {
            if (!_matched && condition(_value))
            {
                _matched = true;
                _result = then(_value);
            }
            return this;
        }

        /// <summary>The result of the first condition that held, else <paramref name="otherwise"/>.</summary>
        public TOut Default(TOut otherwise) => _matched ? _result : otherwise;
    }
}
