// Replacement for the framework library Briraria.Delo.Model (not served by any registry): the
// base of the application's helpers. A helper works in a request context, keeps the answers it
// already worked out (Known/RegisterAnswer) and the warnings it gave, and creates keys for the
// entities it builds in its change set.
using System;
using System.Collections.Generic;
using Briraria.Delo.Common;

namespace Briraria.Delo.Model
{
    public interface IEntityHelper
    {
        /// <summary>Checks before a save; false stops it.</summary>
        bool BeforeSave();
    }

    public partial class HelperBase : IEntityHelper
    {
        private readonly Dictionary<string, object> _answers = new();
        private Changes _changes;

        public HelperBase() { }

        public HelperBase(RequestContextBase context) { Context = context; }

        public RequestContextBase Context { get; set; }

        /// <summary>The change set the helper builds into: the context's, else its own.</summary>
        public Changes Changes
        {
            get => _changes ??= Context?.Changes ?? new Changes();
            set => _changes = value;
        }

        /// <summary>Whether new entities get temporary keys (fixed when saved) rather than sequence values.</summary>
        public bool UseTempIsn { get; set; }

        /// <summary>The warnings the helper gave.</summary>
        public List<string> Warnings { get; } = new();

        public long CreateISN(string sequence) => UseTempIsn ? Changes.CreateTempISN() : Changes.CreateISN(sequence);

        /// <summary>An answer worked out before under this key.</summary>
        public bool Known<T>(string key, out T value)
        {
            if (_answers.TryGetValue(key, out var v))
            {
                value = (T)v;
                return true;
            }
            value = default;
            return false;
        }

        /// <summary>Keeps an answer under a key and gives it back.</summary>
        public T RegisterAnswer<T>(string key, T value)
        {
            _answers[key] = value;
            return value;
        }

        /// <summary>Gives the condition back; when it is false, the message becomes a warning.</summary>
        public bool WarnIfNot(bool condition, string message, params object[] args)
        {
            if (!condition)
                WarnFalse(message, args);
            return condition;
        }

        /// <summary>Adds a warning and gives false.</summary>
        public bool WarnFalse(string message, params object[] args)
        {
            Warnings.Add(AppTrace.Format(message, args));
            return false;
        }

        public virtual bool BeforeSave() => true;
    }

    /// <summary>A helper over one entity of type T.</summary>
    public partial class TypedHelper<T> : HelperBase where T : EntityBase
    {
        public TypedHelper() { }

        public TypedHelper(RequestContextBase context, T entity) : base(context) { Entity = entity; }

        public T Entity { get; set; }
    }
}
