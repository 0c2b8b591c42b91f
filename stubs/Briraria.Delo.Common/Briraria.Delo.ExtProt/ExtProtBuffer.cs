// Replacement for the framework library Briraria.Delo.ExtProt (not served by any registry):
// the buffer of audit records of one operation. The application registers its builders
// (ExtProtInfoBuilder); a builder turns an entity (or a whole change set) into records, which the
// buffer gathers and writes to the request's protocol (IExtProt) with the operation's outcome.
using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Abstractions.ExtProt;
using Briraria.Delo.Common;

namespace Briraria.Delo.ExtProt
{
    public class ExtProtBuffer
    {
        private static readonly List<ExtProtInfoBuilder> _builders = new();
        private readonly List<ExtProtInfo> _items = new();

        /// <summary>Registers a builder; a builder of the same type registered before is replaced.</summary>
        public static void Register(ExtProtInfoBuilder builder)
        {
            if (builder == null)
                return;
            lock (_builders)
            {
                _builders.RemoveAll(b => b.GetType() == builder.GetType());
                _builders.Add(builder);
            }
        }

        private static ExtProtInfoBuilder[] Builders
        {
            get
            {
                lock (_builders)
                    return _builders.ToArray();
            }
        }

        public ExtProtBuffer()
        {
        }

        public ExtProtBuffer(Changes changes)
        {
            Changes = changes;
        }

        /// <summary>The change set the records are made from, if any.</summary>
        public Changes Changes { get; set; }

        /// <summary>The records gathered so far.</summary>
        public IReadOnlyList<ExtProtInfo> Items => _items;

        /// <summary>Adds a record (once).</summary>
        public void Add(ExtProtInfo info)
        {
            if (info != null && !_items.Contains(info))
                _items.Add(info);
        }

        /// <summary>Adds the record a registered builder makes of an entity; the comment, when
        /// given, describes the operation.</summary>
        public ExtProtInfo Add(EntityBase entity, ExtProtOperation oper, string comment = null)
        {
            if (entity == null)
                return null;
            foreach (var b in Builders)
            {
                var info = b.AddProtInfo(this, entity, oper);
                if (info != null)
                {
                    if (!string.IsNullOrEmpty(comment))
                        info.operDesc = info.operDesc == null ? comment : info.operDesc + " " + comment;
                    Add(info);
                    return info;
                }
            }
            return null;
        }

        /// <summary>Adds the records the registered builders make of a change set.</summary>
        public void Add(Changes changes)
        {
            Changes = changes;
            foreach (var b in Builders)
                b.AddProtInfo(this);
        }

        /// <summary>Whether the builders want the framework to record an entity by itself: the first
        /// builder with an answer decides; null when none knows the entity.</summary>
        public static bool? NeedProtRender(EntityBase entity)
        {
            foreach (var b in Builders)
            {
                var need = b.NeedProtRender(entity);
                if (need != null)
                    return need;
            }
            return null;
        }

        /// <summary>The description of an entity made by the given function; null for no entity.</summary>
        public string Describe<T>(T entity, Func<T, ExtProtBuffer, string> describe) where T : EntityBase =>
            entity == null ? null : describe(entity, this);

        /// <summary>The description of the parent of an entity made by the given function; null for
        /// no entity.</summary>
        public string ParentDescribe<T>(T entity, Func<T, ExtProtBuffer, string> describe) where T : EntityBase =>
            entity == null ? null : describe(entity, this);

        /// <summary>The operation the state of an entity stands for.</summary>
        public static ExtProtOperation Oper(EntityBase entity)
        {
            if (entity.IsState(EntityStateEnum.New))
                return ExtProtOperation.Create;
            if (entity.IsState(EntityStateEnum.Deleted))
                return ExtProtOperation.Delete;
            return ExtProtOperation.Update;
        }

        /// <summary>Writes the gathered records to the protocol: successes, or failures with the
        /// error's text when an error is given. Nothing is written without a protocol.</summary>
        public void Write(IExtProt protocol, Exception error)
        {
            if (protocol == null)
                return;
            foreach (var info in _items)
            {
                string comment = error != null ? error.Message : info.comment;
                protocol.Write(info, error == null, comment);
            }
        }
    }
}
