// Replacement for the framework library Briraria.Delo.Model (not served by any registry): a web
// service operation of the application. It has a name, an HTTP method, its arguments (name and
// type, in the order the function reads them from its argument array) and the function that runs
// it in a request context.
using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Common;

namespace Briraria.Delo.Model
{
    public abstract class ServiceOperationStub
    {
        protected ServiceOperationStub(string name, KeyValuePair<string, Type>[] args)
        {
            Name = name;
            Arguments = args ?? Array.Empty<KeyValuePair<string, Type>>();
        }

        public string Name { get; }

        /// <summary>The HTTP method of the operation; GET unless given.</summary>
        public string Method { get; set; } = "GET";

        /// <summary>The arguments, in the order the operation reads them.</summary>
        public IReadOnlyList<KeyValuePair<string, Type>> Arguments { get; }

        /// <summary>The type of the result (of its items, when the operation gives a list).</summary>
        public abstract Type ResultType { get; }

        /// <summary>Runs the operation with positional arguments, each converted to its declared type.</summary>
        public object Invoke(RequestContextBase context, params object[] args)
        {
            args ??= Array.Empty<object>();
            if (args.Length != Arguments.Count)
                throw AppTrace.Err("Операция {0} ожидает аргументов: {1}, передано: {2}.", Name, Arguments.Count, args.Length);
            var converted = args.Select((a, i) => Convert(a, Arguments[i].Value)).ToArray();
            return Run(context ?? WorkContext.Current, converted);
        }

        /// <summary>Runs the operation with arguments given by name (missing ones are null).</summary>
        public object Invoke(RequestContextBase context, IDictionary<string, object> args) =>
            Invoke(context, Arguments.Select(a => args != null && args.TryGetValue(a.Key, out var v) ? v : null).ToArray());

        protected abstract object Run(RequestContextBase context, object[] args);

        private static object Convert(object value, Type type)
        {
            if (value == null || value is DBNull)
                return null;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value))
                return value;
            if (target == typeof(string))
                return System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            return System.Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class ServiceOperationStub<T> : ServiceOperationStub
    {
        private readonly Func<RequestContextBase, object[], object> _func;

        public ServiceOperationStub(string name, Func<RequestContextBase, object[], object> func, params KeyValuePair<string, Type>[] args)
            : base(name, args)
        {
            _func = func;
        }

        public override Type ResultType => typeof(T);

        protected override object Run(RequestContextBase context, object[] args) => _func(context, args);
    }
}
